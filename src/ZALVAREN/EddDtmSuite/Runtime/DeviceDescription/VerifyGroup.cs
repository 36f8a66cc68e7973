using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// Display group of parameters. Parameters point to it through VerifyParameter.GroupId, and
    /// OrderNo sets the display order of groups.
    /// </summary>
    public class VerifyGroup : INamedItem
    {
        //--------------------------------------------------------------------------------
        //#region Member Variables of Class VerifyGroup
        //--------------------------------------------------------------------------------

        /// <summary>
        /// contains the unique identifier for the group
        /// </summary>
        private string id;

        /// <summary>
        /// contains the GroupName for the current selected language
        /// </summary>
        private string name;

        /// <summary>
        /// Defines the order to display the group in the list
        /// </summary>
        private int orderNo;

        /// <summary>
        /// is an instance of the VerifyGroupName class, which contains the names of
        /// the group for each language
        /// </summary>
        private VerifyGroupName nameOfGroup;
        //--------------------------------------------------------------------------------
        //#endregion Member Variables of Class VerifyGroup
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        //#region Property Methodes of Class VerifyGroup
        //--------------------------------------------------------------------------------

        [XmlAttribute]
        public string Id
        {
            // The value parameters use in GroupId. Changing it here does not update parameters
            // that already point to the group.
            get { return id; }
            set { id = value; }
        }

        [XmlAttribute]
        public string Name
        {
            // A single name kept separately from the per-language texts in VerifyGroupName.
            // Nothing in this class keeps the two in step.
            get { return name; }
            set { name = value; }
        }

        [XmlAttribute]
        public int OrderNo
        {
            get { return orderNo; }
            set { orderNo = value; }
        }

        public VerifyGroupName VerifyGroupName
        {
            get { return nameOfGroup; }
            set { nameOfGroup = value; }
        }

        //--------------------------------------------------------------------------------
        //#endregion Property Methodes of Class VerifyGroup
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        //#region Constructor/Destructor of Class VerifyGroup
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Standard Constructor of Class VerifyGroup
        /// </summary>
        public VerifyGroup()
        {
            // Strings start empty and the name list starts empty. The DE and EN entries come only
            // from CreateDefaultLanguageItems.
            id = string.Empty;
            name = string.Empty;
            orderNo = 0; 
            nameOfGroup = new VerifyGroupName();
        }

        /// <summary>
        /// name is left empty. It is not derived from the language texts.
        /// </summary>
        public VerifyGroup(string id, int orderNo)
        {
            this.id = id;
            this.name = string.Empty;
            this.orderNo = orderNo;
            this.nameOfGroup = new VerifyGroupName();
        }
        //--------------------------------------------------------------------------------
        //#endregion Constructor/Destructor of Class VerifyGroup
        //--------------------------------------------------------------------------------
    }
}
