using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALVAREN
{
  namespace EddDtmSuite
  {
    namespace Runtime
    {
      namespace Controls
      {
        namespace ExListControl
        {
          namespace Page
          {

            /// <summary>
            /// Collection of ExListPageBase objects, with direct access by the string key
            /// </summary>
            public class Items : System.Collections.CollectionBase
            {
              /// <summary>
              /// Indexator to access the collection items by the index
              /// </summary>
              public ExListPageBase this[int index]
              {
                get { return (ExListPageBase)List[index]; }
                set { List[index] = value; }
              }

              /// <summary>
              /// Indexator to access the collection items by the string item key
              /// </summary>
              public ExListPageBase this[string id]
              {
                // Returns null when no page has this ID.
                get { return GetItemByID(id); }
                // Replaces the first page with a matching ID, or appends when none matches. Later
                // pages with the same ID are left as they are.
                set
                {
                  for (int i = 0; i < List.Count; i++)
                  {
                    // IDs are compared as strings with ==, which is case-sensitive; a null ID
                    // matches only a null key.
                    if (((ExListPageBase)List[i]).ID == id)
                    {
                      List[i] = value;
                      return;
                    }
                  }
                  this.List.Add(value);
                }
              }


              /// <summary>
              /// Append new item to the collection tail
              /// </summary>
              public int Add(ExListPageBase value)
              {
                // Returns the new item's index. A duplicate ID is not checked, so a page added
                // here can be hidden by an earlier page with the same ID when looked up by key.
                return this.List.Add(value);
              }

              /// <summary>
              /// returns the position of the item in the collection
              /// </summary>
              public int IndexOf(ExListPageBase value)
              {
                return this.List.IndexOf(value);
              }

              /// <summary>
              /// Insert new item at position index
              /// </summary>
              public void Insert(int index, ExListPageBase value)
              {
                this.List.Insert(index, value);
              }

              /// <summary>
              /// Remove item from the collection
              /// </summary>
              public void Remove(ExListPageBase value)
              {
                this.List.Remove(value);
              }

              /// <summary>
              /// return true if the specified item is present in the collection
              /// </summary>
              public bool Contains(ExListPageBase value)
              {
                return this.List.Contains(value);
              }


              /// <summary>
              /// returns the item with the given key, or null if there is none
              /// </summary>
              public ExListPageBase GetItemByID(string id)
              {
                for (int i = 0; i < List.Count; i++)
                {
                  // Linear search; the first page with a matching ID wins when IDs repeat.
                  if (((ExListPageBase)List[i]).ID == id) return (ExListPageBase)List[i];
                }
                return null;
              }
            }
          }
        }
      }
    }
  }
}
