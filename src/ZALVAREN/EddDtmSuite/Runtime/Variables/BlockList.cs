using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.Variables
{
    /// <summary>
    /// A List of the blocks
    /// </summary>
    public class BlockList : System.Collections.Generic.List<Block>
    {
        /// <summary>
        /// search block by blockNo
        /// </summary>
        /// <param name="blockNo">BlockNo to search</param>
        /// <returns>found block or null</returns>
        public Block this[string blockNo]
        {
            get
            {
                // Returns null when nothing matches. The lookup is a linear scan, so each call
                // costs O(n).
                return GetItemByName(blockNo);
            }
            set
            {
                // Only the first block with a matching BlockNo is replaced. If no block matches,
                // the value is appended even when its own BlockNo differs from the key.
                for (int idx = 0; idx < Count; idx++)
                {
                    if (this[idx].BlockNo == blockNo)
                    {
                        this[idx] = value;
                        return;
                    }
                }
                Add(value);
            }
        }

        /// <summary>
        /// Delete a block by block no.
        /// </summary>
        /// <param name="name">BlockNo of the block to delete</param>
        public void RemoveByName(string name)
        {
            Block found = GetItemByName(name);
            // Removes only the first match, so duplicate BlockNo entries survive.
            if (found != null) Remove(found);

        }



        /// <summary>
        /// search block by block no
        /// </summary>
        /// <param name="blockNo">BlockNo to search</param>
        /// <returns>found block or null</returns>
        public Block GetItemByName(string blockNo)
        {
            // Ordinal string equality is used; a null key matches only blocks whose BlockNo is
            // null.
            for (int idx = 0; idx < Count; idx++)
            {
                if (this[idx].BlockNo == blockNo)
                {
                    return (this[idx]);
                }
            }
            return null;
        }

    }
}
