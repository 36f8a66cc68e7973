/*
 * Lets tank segments be reordered by swapping one item with a neighbour. Each move returns false
 * when the index is already at that end or the list holds a single item.
 */
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    public class TankSegmentCollection : NamedItemList<TankSegment>
    {
        public bool MoveUp(int index)
        {
            if (index > 0 && Count > 1)
            {
                // MoveUp swaps with index − 1, so the item moves toward the start of the list.
                TankSegment help = this[index];
                this[index] = this[index - 1];
                this[index - 1] = help;
                return true;
            }
            else
                return false;
        }

        public bool MoveDown(int index)
        {
            if (index < this.Count - 1 && Count > 1)
            {
                TankSegment help = this[index];
                this[index] = this[index + 1];
                this[index + 1] = help;
                return true;
            }
            else
                return false;
        }
    }
}
