/*
 * Models Modbus vendors, each holding a list of its products, in a shape XmlSerializer can read
 * and write: plain string fields become XML attributes and the collections become nested elements.
 * ModbusIdentify wraps the vendor collection and finds a vendor by name without regard to case.
 * Each vendor's DeviceList holds products that can be looked up by product code. Both collections
 * derive from CollectionBase and add two typed indexers: an integer one by position, and a string
 * one whose getter searches and whose setter replaces the first match or appends.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace ZALVAREN.ProjectWizzardPW5
{
    public class ModbusIdentify
    {
        /// <summary>
        /// Created empty by the constructor, so GetManufacturer can loop over it before any vendor
        /// is added.
        /// </summary>
        public ModbusManufacturerCollection Items;

        public ModbusIdentify()
        {
            Items = new ModbusManufacturerCollection();
        }

        /// <summary>
        /// Get manufacturer for vendor name
        /// </summary>
        /// <param name="VendorName">Name ov manufacturer/vendor</param>
        /// <returns></returns>
        public Manufacturer GetManufacturer(string VendorName)
        {
            // Linear scan that returns the first vendor whose name matches, so with duplicate
            // names the earlier entry wins.
            foreach (Manufacturer m in Items)
            {
                // Both sides are lowered, so "ACME" and "acme" match; a null VendorName argument
                // throws here.
                if (m.VendorName.ToLower() == VendorName.ToLower())
                {
                    return m;
                }
            }

            // No match gives null rather than an exception, so callers have to check the result.
            return null;
        }
    }

    /// <summary>
    /// Modbus manufacturer/vendor
    /// </summary>
    public class Manufacturer
    {
        /// <summary>
        /// XmlAttribute makes these fields serialize as attributes of the vendor element instead of
        /// child elements.
        /// </summary>
        [XmlAttribute]
        public string VendorName;
        [XmlAttribute]
        public string ManufacturerId;

        /// <summary>
        /// The constructor does not create this list, so it stays null until something assigns it.
        /// </summary>
        public ModbusDeviceCollection DeviceList;

        /// <summary>
        /// Empty strings rather than null keep the ToLower and ToUpper comparisons in the lookups
        /// from throwing on a new instance.
        /// </summary>
        public Manufacturer() 
        {
            VendorName = string.Empty;
            ManufacturerId = string.Empty;
        }



    }

    /// <summary>
    /// Modbus manufacturer/product
    /// </summary>
    public class ModbusDevice
    {
        [XmlAttribute]
        public string ProductCode;
        [XmlAttribute]
        public string DeviceTypeId;
        [XmlAttribute]
        public string SubdeviceTypeId;

        /// <summary>
        /// All three codes start as empty strings, so an unset ProductCode still compares without
        /// throwing.
        /// </summary>
        public ModbusDevice()
        {
            ProductCode = string.Empty;
            DeviceTypeId = string.Empty;
            SubdeviceTypeId = string.Empty;
        }


    }

    /// <summary>
    /// Collection of modbus manufacturers/vendors
    /// </summary>
    public class ModbusManufacturerCollection : System.Collections.CollectionBase
    {
        public Manufacturer this[string VendorName]
        {
            get { return (GetItemByProductName(VendorName)); }
            // Replaces the first vendor whose name matches ignoring case, or appends if none does;
            // for example, setting ["Acme"] when "ACME" exists overwrites that entry in place.
            set
            {
                for (int i = 0; i < this.List.Count; i++)
                {
                    if (((Manufacturer)this.List[i]).VendorName.ToUpper() == VendorName.ToUpper())
                    {
                        this.List[i] = value;
                        return;
                    }
                }
                // Reached only when no entry matched, so the string setter never fails and works
                // as an add-or-replace.
                List.Add(value);
            }
        }

        public Manufacturer this[int index]
        {
            get { return ((Manufacturer)List[index]); }
            set { List[index] = value; }
        }

        public int Add(Manufacturer value)
        {
            return List.Add(value);
        }

        public int IndexOf(Manufacturer value)
        {
            return List.IndexOf(value);
        }

        public void Insert(int index, Manufacturer value)
        {
            this.List.Insert(index, value);
        }

        public void Remove(Manufacturer value)
        {
            List.Remove(value);
        }

        public bool Contains(Manufacturer value)
        {
            return List.Contains(value);
        }

        /// <summary>
        /// Despite its name, this searches by VendorName, ignoring case, and returns null when
        /// nothing matches.
        /// </summary>
        public Manufacturer GetItemByProductName(string VendorName)
        {
            for (int i = 0; i < this.List.Count; i++)
            {
                if (((Manufacturer)this.List[i]).VendorName.ToUpper() == VendorName.ToUpper())
                {
                    return ((Manufacturer)this.List[i]);
                }
            }
            return null;
        }

    }

    /// <summary>
    /// Collection of modbus devices
    /// </summary>
    public class ModbusDeviceCollection : System.Collections.CollectionBase
    {
        public ModbusDevice this[string ProductCode]
        {
            get { return (GetItemByProductName(ProductCode)); }
            set
            {
                for (int i = 0; i < this.List.Count; i++)
                {
                    // Unlike the getter, this match is case-sensitive, so setting ["ab1"] while
                    // "AB1" is stored appends a second entry.
                    if (((ModbusDevice)this.List[i]).ProductCode == ProductCode)
                    {
                        this.List[i] = value;
                        return;
                    }
                }
                List.Add(value);
            }
        }

        public ModbusDevice this[int index]
        {
            get { return ((ModbusDevice)List[index]); }
            set { List[index] = value; }
        }

        public int Add(ModbusDevice value)
        {
            return List.Add(value);
        }

        public int IndexOf(ModbusDevice value)
        {
            return List.IndexOf(value);
        }

        public void Insert(int index, ModbusDevice value)
        {
            this.List.Insert(index, value);
        }

        public void Remove(ModbusDevice value)
        {
            List.Remove(value);
        }

        public bool Contains(ModbusDevice value)
        {
            return List.Contains(value);
        }

        public ModbusDevice GetItemByProductName(string ProductCode)
        {
            for (int i = 0; i < this.List.Count; i++)
            {
                // Compares ProductCode ignoring case and returns the first match, or null if none.
                if (((ModbusDevice)this.List[i]).ProductCode.ToUpper() == ProductCode.ToUpper())
                {
                    return ((ModbusDevice)this.List[i]);
                }
            }
            return null;
        }

    }
}
