using System;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// One selectable entry of an enumeration, looked up either by Index or by Id.
    /// </summary>
    public class VerifyEnumItem : INamedItem
    {
        //--------------------------------------------------------------------------------
        //#region Member Variables of Class VerifyEnumItem
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        //#endregion Member Variables of Class VerifyEnumItem
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        //#region Property Methodes of Class VerifyEnumItem
        //--------------------------------------------------------------------------------
        
        /// <summary>
        /// index of the item
        /// </summary>
        private int index;

        /// <summary>
        /// unique id of the enum item
        /// </summary>
        private string id;

        /// <summary>
        /// name that should be displayed in the combobox (e.g. index 0 could be "min", 1 "max", and so on)
        /// </summary>
        private string name;

        /// <summary>
        /// shows the name of the enum for every language
        /// </summary>
        private VerifyEnumerationName verifyEnumName;

        /// <summary>
        /// Neither this value nor Id is checked for uniqueness within the item collection.
        /// </summary>
        [XmlAttribute]
        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        [XmlAttribute]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        [XmlAttribute]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public VerifyEnumerationName VerifyEnumName
        {
            get { return verifyEnumName; }
            set { verifyEnumName = value; }
        }

        //--------------------------------------------------------------------------------
        //#endregion Property Methodes of Class VerifyEnumItem
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        //#region Constructor/Destructor of Class VerifyEnumItem
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Initializes member variables of Class VerifyEnumItem
        /// </summary>
        public VerifyEnumItem()
        {
            // name is not set in either constructor, so it stays null until it is assigned or
            // deserialized.
            index = 0;
            id = string.Empty;
            verifyEnumName = new VerifyEnumerationName();

        }

        /// <summary>
        /// Initializes member variables of Class VerifyEnumItem
        /// </summary>
        public VerifyEnumItem(int index)
        {
            // id starts empty and name stays null, the same as with the parameterless constructor.
            this.index = index;
            this.id = string.Empty;
            verifyEnumName = new VerifyEnumerationName();
        }
        //--------------------------------------------------------------------------------
        //#endregion Constructor/Destructor of Class VerifyEnumItem
        //--------------------------------------------------------------------------------

    }
}
