/*
 * Keeps a list of CommJob objects on top of CollectionBase, where each member passes the call to
 * the inner List and casts what comes back to CommJob.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Collections;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class CommJobCollection : System.Collections.CollectionBase
    {
        public CommJob this[int index]
        {
            get
            {
                // An index at or past Count returns null instead of throwing. A negative index
                // still reaches List and throws, and the setter makes no bounds check of its own.
                if (index<List.Count)
                    return (CommJob)List[index];
                else
                    return null;
            }
            set
            {
                List[index] = value;
            }
        }

        public int Add(CommJob value)
        {
            return (List.Add(value));
        }

        public int IndexOf(CommJob value)
        {
            return (List.IndexOf(value));
        }

        public void Insert(int index, CommJob value)
        {
            List.Insert(index, value);
        }

        public void Remove(CommJob value)
        {
            List.Remove(value);
        }

        public bool Contains(CommJob value)
        {
            return (List.Contains(value));
        }
    }
}
