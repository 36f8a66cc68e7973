/*
 * Describes a search text entry as a text ID paired with a visibility expression, both as XML
 * attributes defaulting to empty strings. A list type compares two collections entry by entry.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{

//<SearchText TextId="SWVENDOR1" VisibleFunction="AN clear_selection = 0 "/>

    public class SearchText
    {
        [XmlAttribute]
        public string TextId { get; set; }

        [XmlAttribute]
        public string VisibleFunction { get; set; }
        
        public SearchText()
        {
            this.TextId = string.Empty;
            this.VisibleFunction = string.Empty;
        }
    }

    public class SearchTextCollection : List<SearchText>
    {
        /// <summary>
        /// Two collections are equal only when they have the same count and the same TextId and
        /// VisibleFunction at each position, so the same entries in a different order compare as
        /// unequal.
        /// </summary>
        public bool CompareTo(SearchTextCollection obj)
        {
            if(Count != obj.Count) return false;

            for(int i=0; i < Count; i++)
            {
                if(this[i].TextId != obj[i].TextId)
                    return false;
                if(this[i].VisibleFunction != obj[i].VisibleFunction)
                    return false;
            }
            return true;
        }
    }
}
