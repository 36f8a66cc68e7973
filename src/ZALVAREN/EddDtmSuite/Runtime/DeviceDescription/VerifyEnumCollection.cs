using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// List of all enumerations in a verify text. Searches return the first match or collect every
    /// match.
    /// </summary>
    public class VerifyEnumCollection : NamedItemList<VerifyEnum>
    {
        //--------------------------------------------------------------------------------
        //#region Route Methodes of VerifyEnumCollection Class
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Expects the item with the specified id and returns this item
        /// </summary>
        /// <param name="id">The unique id of the VerifyEnum</param>
        /// <returns>The item with the specified id. If not found
        /// it returns null</returns>
        public VerifyEnum GetItemById(string id)
        {
            // Returns the first enum with the id, or null.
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
        /// Gets the ids of the enums.
        /// </summary>
        /// <returns>String Array with the IDs of all Enums</returns>
        public string[] GetEnumIDs()
        {
            // Arrays keep list order, so the id, IdNo and name arrays line up by position.
            string[] ids = new string[this.Count];
            for (int i = 0; i < this.Count; i++)
            {
                ids[i] = this[i].Id;
            }
            return ids;
        }

        /// <summary>
        /// Gets the idNo of the enums
        /// </summary>
        /// <returns>String Array with the IDNos of all Enums</returns>
        public string[] GetEnumIDNos()
        {
            string[] ids = new string[this.Count];
            for (int i = 0; i < this.Count; i++)
            {
                ids[i] = this[i].IdNo;
            }
            return ids;
        }

        /// <summary>
        /// Gets the names of the enums.
        /// </summary>
        /// <returns>String Array with the names of all Enums</returns>
        public string[] GetEnumNames()
        {
            string[] names = new string[this.Count];
            for (int i = 0; i < this.Count; i++)
            {
                names[i] = this[i].Name;
            }
            return names;
        }

        /// <summary>
        /// Collects the enums that contain an item with the specified ID
        /// </summary>
        /// <param name="ID">the ID of the verify item</param> 
        /// <returns>
        /// Returns the enums with an item of the specified ID. If no enum is found,
        /// the returned collection is empty.
        /// </returns>
        public VerifyEnumCollection GetVerifyEnumsByID(string ID)
        {
            // An enum is added once for every matching item, so an enum with two items of that id
            // appears twice.
            VerifyEnumCollection pVerifyParams = new VerifyEnumCollection();

            for (int i = 0; i < this.Count; i++)
            {
                foreach (VerifyEnumItem item in this[i].Items)
                {
                    if (item.Id == ID)
                        pVerifyParams.Add(this[i]);
                }
            }
            return pVerifyParams;
        }
 
        /// <summary>
        /// Collects the enums in which some item has a DE name equal to the text, ignoring case.
        /// The same enum can appear once per matching item or text.
        /// </summary>
        public VerifyEnumCollection GetVerifyEnumsByGermanVerifyText(string germanVerifyText)
        {
            VerifyEnumCollection pVerifyParams = new VerifyEnumCollection();

            for (int i = 0; i < this.Count; i++)
            {
                foreach (VerifyEnumItem item in this[i].Items)
                {
                    foreach (Text t in item.VerifyEnumName)
                    {
                        if (t.Language.ToString().ToUpper() == "DE")
                        {
                            // Culture-dependent lowercase comparison. A null Textvalue or a null
                            // argument throws.
                            if (t.Textvalue.ToLower() == germanVerifyText.ToLower())
                                pVerifyParams.Add(this[i]);
                        }
                    }
                }
            }
            return pVerifyParams;

        }
        //--------------------------------------------------------------------------------
        //#endregion Route Methodes of VerifyEnumCollection Class
        //--------------------------------------------------------------------------------

    }
}
