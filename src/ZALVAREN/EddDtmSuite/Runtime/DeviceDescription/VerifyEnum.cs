using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// Enumeration referenced by VerifyParameter.EnumId. It holds the selectable items with their
    /// indices and per-language names.
    /// </summary>
    public class VerifyEnum : INamedItem
    {
        //--------------------------------------------------------------------------------
        //#region Member Variables of Class VerifyEnum
        //--------------------------------------------------------------------------------
         /// <summary>
        /// name of the evaluating enum. Must be a unique Identifier for the software
        /// </summary>
        private string name;
        /// <summary>
        /// unique identifier for the enum
        /// </summary>
        private string id;

        private string idNo;

        /// <summary>
        /// List of items available for the enum
        /// </summary>
        private VerifyEnumItemCollection items;
         //--------------------------------------------------------------------------------
        //#endregion Member Variables of Class VerifyEnum
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        //#region Property Methodes of Class VerifyEnum
        //--------------------------------------------------------------------------------

        [XmlAttribute]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        
        [XmlAttribute]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        [XmlAttribute]
        public string IdNo
        {
            get { return idNo; }
            set { idNo = value; }
        }

        public VerifyEnumItemCollection Items
        {
            get { return items; }
            set { items = value; }
        }

        //--------------------------------------------------------------------------------
        //#endregion Property Methodes of Class VerifyEnum
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        //#region Constructor/Destructor of Class VerifyEnum
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Initializes member variables of Class VerifyEnum
        /// </summary>
        public VerifyEnum()
        {
            // All strings empty and an empty item list, so deserialization without attributes
            // never leaves null here.
            id = string.Empty;
            idNo = string.Empty;
            name = string.Empty;
            items = new VerifyEnumItemCollection();
        }

        /// <summary>
        /// The convenience constructors differ only in which strings they set. Strings left out
        /// become empty rather than null.
        /// </summary>
        public VerifyEnum(string id)
        {
            this.id = id;
            this.idNo = string.Empty;
            this.name = string.Empty;
            items = new VerifyEnumItemCollection();
        }

        public VerifyEnum(string id, string name)
        {
            this.id = id;
            this.idNo = string.Empty;
            this.name = name;
            items = new VerifyEnumItemCollection();
        }

        public VerifyEnum(string id, string name, string idNo)
        {
            this.id = id;
            this.idNo = idNo;
            this.name = name;
            items = new VerifyEnumItemCollection();
        }
        //--------------------------------------------------------------------------------
        //#endregion Constructor/Destructor of Class VerifyEnum
        //--------------------------------------------------------------------------------
    }
}
