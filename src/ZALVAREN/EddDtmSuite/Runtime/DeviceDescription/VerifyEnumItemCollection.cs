using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// Contain a list of enum items from produced ZALVAREN-Device. Only items of the entity
    /// verify can be managed by this class.
    /// </summary>
    public class VerifyEnumItemCollection : NamedItemList<VerifyEnumItem>
    {
        //--------------------------------------------------------------------------------
        //#region Route Methodes of VerifyEnumItemCollection Class
        //--------------------------------------------------------------------------------
        
        /// <summary>
        /// Go through the collection for the wanted item. Items index must correspond
        /// the given index. If the item index couldn't found NULL will be returned
        /// </summary>
        /// <param name="index">unique index of the item to look for</param>
        /// <returns>if exists a VerifyEnum item else NULL</returns>
        public VerifyEnumItem GetItemByIndex(int index)
        {
            // Searches by the stored Index and not by list position, so the items do not have to
            // be sorted or contiguous.
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Index == index)
                {
                    return this[i];
                }
            }
            return null;
        }


        /// <summary>
        /// Go through the collection for the wanted item. Items id must correspond
        /// the given id. If the item id couldn't found NULL will be returned
        /// </summary>
        /// <param name="id">unique id of the item to look for</param>
        /// <returns>if exists a VerifyEnum item else NULL</returns>
        public VerifyEnumItem GetItemById(string id)
        {
            // Returns the first item with the id, or null. Duplicate ids are not detected.
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Id == id)
                {
                    return this[i];
                }
            }
            return null;
        }
        //--------------------------------------------------------------------------------
        //#endregion Route Methodes of VerifyEnumItemCollection Class
        //--------------------------------------------------------------------------------
    }
}
