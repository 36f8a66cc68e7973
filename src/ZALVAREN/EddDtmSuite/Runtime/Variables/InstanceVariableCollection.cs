using System.Collections.Generic;


namespace ZALVAREN.EddDtmSuite.Runtime.Variables
{
    /// <summary>
    /// A List of the variables
    /// </summary>
    public class InstanceVariableCollection :
        System.Collections.Generic.List<InstanceVariable>
    {
        /// <summary>
        /// search variable by ID
        /// </summary>
        /// <param name="id">ID to search</param>
        /// <returns>found variable or null</returns>
        public InstanceVariable this[string id]
        {
            get
            {
                // Returns null rather than throwing when the ID is absent, unlike the int indexer.
                return GetItemByID(id);
            }
            set
            {
                // Replaces the first variable with an equal ID, or else appends. The added value's
                // ID is not compared to the key.
                for (int idx = 0; idx < Count; idx++)
                {
                    if (this[idx].ID == id)
                    {
                        this[idx] = value;
                        return;
                    }
                }
                Add(value);
            }
        }

        /// <summary>
        /// search variable by ID
        /// </summary>
        /// <param name="id">ID to search</param>
        /// <returns>found variable or null</returns>
        public InstanceVariable GetItemByID(string id)
        {
            // A linear scan where the first match wins, so later duplicates are never returned.
            for (int idx = 0; idx < Count; idx++)
            {
                if (this[idx].ID == id)
                {
                    return (this[idx]);
                }
            }
            return null;
        }
    }
}
