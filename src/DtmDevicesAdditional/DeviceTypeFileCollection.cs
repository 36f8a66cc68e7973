/*
 * Typed list of DeviceTypeInfos whose name lookups compare Name, the file path, with an exact,
 * case-sensitive linear search. Add refuses a second item with the same Name: it asserts in debug
 * builds and returns 0 without adding, which looks the same as adding at index 0. The string
 * indexer's setter replaces the first item with that name or appends a new one.
 */
using System;
using System.Collections;
using System.Diagnostics;

namespace DtmDevicesAdditional
{
  public class DeviceTypeFileCollection : CollectionBase
  {
    public DeviceTypeInfos this [int index]
    {
      get
      {
        return ((DeviceTypeInfos)List [index]);
      }
      set
      {
        List [index] = value;
      }
    }

    public DeviceTypeInfos this [string name]
    {
      get
      {
        return (GetItemByName (name));
      }
      set
      {
        for (int i = 0; i < List.Count; i++)
        {
          if (((DeviceTypeInfos)List [i]).Name == name)
          {
            List [i] = value;
            return;
          }
        }

        List.Add (value);
      }
    }

    public int Add (DeviceTypeInfos value)
    {
      if (GetItemByName (value.Name) == null)
        return (List.Add (value));
      else
      {
        Debug.Assert (false, "Item already in Collection", "Class:" + this.GetType ().Name + " Item:" + value.Name);
        return (0);
      }
    }

    public int IndexOf (DeviceTypeInfos value)
    {
      return (List.IndexOf (value));
    }

    public void Insert (int index, DeviceTypeInfos value)
    {
      List.Insert (index, value);
    }

    public void Remove (DeviceTypeInfos value)
    {
      List.Remove (value);
    }

    public bool Contains (DeviceTypeInfos value)
    {
      return (List.Contains (value));
    }

    /// <summary>
    /// Returns null when no item has that name.
    /// </summary>
    public DeviceTypeInfos GetItemByName (string name)
    {
      for (int i = 0; i < List.Count; i++)
      {
        if (((DeviceTypeInfos)List [i]).Name == name)
        {
          return ((DeviceTypeInfos)List [i]);
        }
      }
      return (null);
    }
  }
}
