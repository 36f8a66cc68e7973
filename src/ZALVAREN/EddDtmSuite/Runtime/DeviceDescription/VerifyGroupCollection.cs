using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// Group list built on NamedItemList. Ids are not checked for uniqueness, so GetItemById
    /// returns the first match.
    /// </summary>
    public class VerifyGroupCollection : NamedItemList<VerifyGroup>
    {
        //--------------------------------------------------------------------------------
        //#region Constructor/Destructor of VerifyGroupCollection Class
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Standard Constructor for VerifyGroupCollection Class
        /// </summary>
        public VerifyGroupCollection() : base()
        {
        }
        //--------------------------------------------------------------------------------
        //#endregion Constructor/Destructor of VerifyGroupCollection Class
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        //#region Route Methodes of VerifyGroupCollection Class
        //--------------------------------------------------------------------------------
        /// <summary>
        /// waits for a String and searches for the GroupObject with the specified ID
        /// will be returned
        /// </summary>
        /// <param name="id">the Id to set</param>
        /// <returns>if found, the GroupObject with the specified ID, otherwise NULL</returns>
        public VerifyGroup GetItemById(string id)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Id == id)
                {
                    return this[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the group names.
        /// </summary>
        /// <returns>String-Array with the group names</returns>
        public string[] GetGroupNames()
        {
            // The array keeps list order and has the same length as the list. Empty names stay in
            // place as empty strings, so position i still lines up with GetGroupIDs()[i].
            string[] names = new string[this.Count];
            for (int i = 0; i < this.Count; i++)
            {
                names[i] = this[i].Name;
            }
            return names;
        }

        /// <summary>
        /// Gets the group ids
        /// </summary>
        /// <returns>String-Array with  the group ids </returns>
        public string[] GetGroupIDs()
        {
            // The result is index-aligned with GetGroupNames when both are called on an unchanged
            // list.
            string[] id = new string[this.Count];
            for (int i = 0; i < this.Count; i++)
            {
                id[i] = this[i].Id;
            }
            return id;
        }
        //--------------------------------------------------------------------------------
        //#endregion Route Methodes of VerifyGroupCollection Class
        //--------------------------------------------------------------------------------
    }
}
