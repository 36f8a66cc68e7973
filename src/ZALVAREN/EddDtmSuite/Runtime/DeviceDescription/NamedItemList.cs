/*
 * Adds a lookup by name to List for any element that exposes a Name. The first entry whose name
 * matches ignoring case is returned, so "Pressure" finds "PRESSURE"; a null or unmatched name
 * gives default(T), which is null for reference types.
 */
using System;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// Generische List mit Named Items
    /// </summary>
	public class NamedItemList<T> : List<T> where T : INamedItem
    {
        public T GetItemByName(String name)
        {
            if (name == null)
            {
                return default(T);
            }

            for (int i = 0; i < Count; i++)
            {
                T temp = this[i];
                if (temp.Name.ToUpper() == name.ToUpper())
                {
                    return this[i];
                }
            }
            return default(T);
        }
    }
}
