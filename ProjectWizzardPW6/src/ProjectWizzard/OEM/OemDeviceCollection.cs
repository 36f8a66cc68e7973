/*
 * Typed wrapper over CollectionBase that holds OEMDevice entries and serves as a manufacturer's
 * device list. Besides positional access, it offers lookups by device name or by sub device type
 * id. These lookups compare case-insensitively via ToUpper, return the first match and return null
 * when nothing matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZALVAREN.ProjectWizzard.OEM
{
    public class OemDeviceCollection : CollectionBase
    {
        /// <summary>
        /// The getter goes through GetItemByDeviceName, which ignores case. The setter replaces the
        /// first entry whose DeviceName equals the key exactly (case-sensitive), or appends the
        /// value if none does.
        /// </summary>
        public OEMDevice this[string DeviceName]
        {
            get { return GetItemByDeviceName(DeviceName); }
            set
            {
                for (int i = 0; i < List.Count; i++)
                    if (((OEMDevice)List[i]).DeviceName == DeviceName)
                    {
                        List[i] = value;
                        return;
                    }
                List.Add(value);
            }
        }

        public OEMDevice this[int index]
        {
            get { return (OEMDevice)List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Returns the index at which the device was appended.
        /// </summary>
        public int Add(OEMDevice value)
        {
            return (List.Add(value));
        }

        public int IndexOf(OEMDevice value)
        {
            return (List.IndexOf(value));
        }

        public void Insert(int index, OEMDevice value)
        {
            List.Insert(index, value);
        }

        public void Remove(OEMDevice value)
        {
            List.Remove(value);
        }

        public Boolean Contains(OEMDevice value)
        {
            return (List.Contains(value));
        }

        /// <summary>
        /// Linear scan in list order, so with duplicate names the earliest entry wins.
        /// </summary>
        public OEMDevice GetItemByDeviceName(string DeviceName)
        {
            for (int i = 0; i < List.Count; i++)
                if (((OEMDevice)List[i]).DeviceName.ToUpper() == DeviceName.ToUpper())
                {
                    return (OEMDevice)List[i];
                }
            return null;
        }

        /// <summary>
        /// Used by IdentDevices_PL after the manufacturer is found; the first device whose
        /// SubDeviceTypeId matches in any case is returned.
        /// </summary>
        public OEMDevice GetItemBySubDeviceType(string subDeviceType)
        {
            for (int i = 0; i < List.Count; i++)
                if (((OEMDevice)List[i]).SubDeviceTypeId.ToUpper() == subDeviceType.ToUpper())
                {
                    return (OEMDevice)List[i];
                }
            return null;
        }
    }
}
