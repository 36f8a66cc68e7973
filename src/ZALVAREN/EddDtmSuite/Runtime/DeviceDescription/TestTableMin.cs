using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// Metrology test table as read from MetroCodesP3.xml / MetroCodesPT.xml: categories of test
    /// steps, each step listing the device types it applies to.
    /// </summary>
    public class TestTableMin
    {
        [XmlArrayItem(typeof(TestCategory))]
        public List<TestCategory> Categories;
    }

    /// <summary>
    /// One category of test steps with its header text id.
    /// </summary>
    public class TestCategory
    {
        [XmlAttribute]
        public string TextId;

        [XmlArrayItem(typeof(TestItem))]
        public List<TestItem> Items;
    }

    /// <summary>
    /// One test step: the device type keys it applies to (a type key may be contained anywhere in
    /// the text), its detail text id and the detailed state code.
    /// </summary>
    public class TestItem
    {
        [XmlAttribute]
        public string DeviceTypes;

        [XmlAttribute]
        public string DetailTextTextId;

        [XmlAttribute]
        public string Detail;
    }
}
