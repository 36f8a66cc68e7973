using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.Variables
{
    /// <summary>
    /// A List of the block groups
    /// </summary>
    public class BlockGroups : System.Collections.Generic.List<BlockGroup>
    {
        /// <summary>
        /// search BlockGroup by blockType
        /// </summary>
        /// <param name="blockType">BlockType to search</param>
        /// <returns>found BlockGroup or null</returns>
        public BlockGroup this[string blockType]
        {
            get
            {
                // Returns null when no group has this type, so callers must check for null.
                return GetItemByType(blockType);
            }
            set
            {
                // Replaces the first group with a matching BlockType. Otherwise the value is
                // appended without checking that its type equals the key, so duplicates are
                // possible.
                for (int idx = 0; idx < Count; idx++)
                {
                    if (this[idx].BlockType == blockType)
                    {
                        this[idx] = value;
                        return;
                    }
                }
                Add(value);
            }
        }



        /// <summary>
        /// search by block type
        /// </summary>
        /// <param name="blockType">BlockType to search</param>
        /// <returns>found BlockGroup or null</returns>
        public BlockGroup GetItemByType(string blockType)
        {
            // Uses a first-match linear scan with ordinal string comparison.
            for (int idx = 0; idx < Count; idx++)
            {
                if (this[idx].BlockType == blockType)
                {
                    return (this[idx]);
                }
            }
            return null;
        }

    }
}
