using System;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// Flat list of verify parameters. Ids are not checked for uniqueness, so single-item lookups
    /// return the first match.
    /// </summary>
    public class VerifyParameterCollection : List<VerifyParameter>
    {
        //--------------------------------------------------------------------------------
        //#region Route Methodes of VerifyParameterCollection Class
        //--------------------------------------------------------------------------------
        
        /// <summary>
        /// Expects the item with the specified id and returns this item
        /// </summary>
        /// <param name="id">The unique id of the Parameter</param>
        /// <returns>Returns the item of the List with the specified id. If not found
        /// it returns null</returns>
        public VerifyParameter GetItemByID(string id)
        {
            // Ordinal, case-sensitive comparison. Returns the first match, or null when there is
            // none.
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
        /// Expects the item with the specified SuiteParameterName and returns this item
        /// </summary>
        /// <param name="name">The SuiteParameterName of the Parameter</param>
        /// <returns>Returns the item of the List with the specified name. If not found
        /// it returns null</returns>
        public VerifyParameter GetItemBySuiteParametername(string name)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].SuiteParameterName == name)
                {
                    return this[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the parameter with the specified Aliasname
        /// </summary>
        /// <param name="name">the Aliasname to look for</param>
        /// <returns>
        /// Returns the item of the List with the specified Aliasname. If not found
        /// returns null</returns>
        public VerifyParameter GetItemByAliasname(string name)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // An empty AliasName is the default, so searching with string.Empty finds the
                // first parameter that has no alias.
                if (this[i].AliasName == name)
                {
                    return this[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Collects the parameters with the specified enum ID
        /// </summary>
        /// <param name="enumID">the ID of the enum</param>
        /// <returns>
        /// Returns the parameters with the specified enumID. If no Parameter is found,
        /// the returned collection is empty.
        /// </returns>
        public VerifyParameterCollection GetItemsByEnumID(string enumID)
        {
            // Always returns a new collection, never null. It holds references to the same
            // parameter objects and does not copy them.
            VerifyParameterCollection par = new VerifyParameterCollection();

            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].EnumId == enumID)
                    par.Add(this[i]);
            }

            return par;
        }

        /// <summary>
        /// Collects the parameters with the specified ID
        /// </summary>
        /// <param name="ID">the ID of the parameter</param>
        /// <returns>
        /// Returns the Collection of the parameters with the specified ID. If no Parameter is found,
        /// the returned collection is empty.
        /// </returns>
        public VerifyParameterCollection GetVerifyParametersByID(string ID)
        {
            VerifyParameterCollection Params = new VerifyParameterCollection();

            // Unlike GetItemByID, this collects every parameter that shares the id, so duplicates
            // become visible here.
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Id == ID)
                    Params.Add(this[i]);
            }

            return Params;

        }

        /// <summary>
        /// Collects the parameters whose german name matches the specified text, ignoring case
        /// </summary>
        /// <param name="germanVerifyText">the german text to look for</param>
        /// <returns>
        /// Returns the Collection of the matching parameters. If no Parameter is found,
        /// the returned collection is empty.
        /// </returns>
        public VerifyParameterCollection GetVerifyParametersByGermanVerifyText(string germanVerifyText)
        {
            VerifyParameterCollection Params = new VerifyParameterCollection();

            for (int i = 0; i < this.Count; i++)
            {
                // A parameter with several DE entries that all match is added once per matching
                // entry.
                foreach (Text t in this[i].VerifyParameterName)
                {
                    if (t.Language.ToString().ToUpper() == "DE")
                    {
                        // Case-insensitive comparison under the current culture. A null Textvalue
                        // or a null argument throws.
                        if (t.Textvalue.ToLower() == germanVerifyText.ToLower())
                            Params.Add(this[i]);
                    }
                }
            }
            return Params;

        }

        //--------------------------------------------------------------------------------
        //#endregion Route Methodes of VerifyParameterCollection Class
        //--------------------------------------------------------------------------------
    }
}
