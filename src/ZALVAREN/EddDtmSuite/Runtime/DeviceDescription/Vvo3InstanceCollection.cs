using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    public class Vvo3InstanceCollection : NamedItemList<Vvo3Instance>
    {

        /// <summary>
        /// Compares two instancelists.
        /// </summary>
        /// <param name="obj">The Object instance to Compare.</param>
        /// <returns>Gibt true zurück, wenn sie gleich sind.</returns>
        public bool CompareTo(Vvo3InstanceCollection obj)
        {
            // Equal means the same length and the same name, group and index at each position, so
            // order matters. obj must not be null.
            if (this.Count != obj.Count) return false;
            else
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (this[i].Name != obj[i].Name) return false;
                    if (this[i].Group != obj[i].Group) return false;
                    if (this[i].Index != obj[i].Index) return false;
                }
                return true;
            }
        }
    }
}
