using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Root of the selection list files (Enums_&lt;family&gt;.xml), e.g. the enumerations of the
    /// event list.
    /// </summary>
    public class SelectionLists
    {
        [XmlArrayItem(typeof(SelectionList))]
        public SelectionListCollection Items;

        public SelectionLists()
        {
            Items = new SelectionListCollection();
        }
    }
}
