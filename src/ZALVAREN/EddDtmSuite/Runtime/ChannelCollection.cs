using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Custom collection of FDTChannel instances.
    /// </summary>
    public class ChannelCollection : List<FdtChannel>
    {
        /// <summary>
        /// Property by channel name.
        /// </summary>
        /// <param name="name">Channel name to use in search.</param>
        /// <returns></returns>
        public FdtChannel this[string name]
        {
            get
            {
                return GetItemByName(name);
            }
            set
            {
                // Replaces the first channel whose id matches; if none matches, the value is
                // appended, so the setter also adds.
                for (int i = 0; i < Count; i++)
                    if (this[i].ChannelId == name)
                    {
                        this[i] = value;
                        return;
                    }

                Add(value);
            }
        }

        /// <summary>
        /// Get channel by name.
        /// </summary>
        /// <param name="name">Channel name to use in search.</param>
        /// <returns>First matching item.</returns>
        public FdtChannel GetItemByName(string name)
        {
            // Returns the first match by exact, case-sensitive id, or null when none matches.
            for (int i = 0; i < Count; i++)
                if (this[i].ChannelId == name)
                    return this[i];

            return null;
        }
    }
}
