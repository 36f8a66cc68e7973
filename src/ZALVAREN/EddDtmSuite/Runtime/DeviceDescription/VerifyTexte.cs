/*
 * Holds one device's verification texts: device type and firmware version strings plus three
 * collections of parameters, enumerations and groups, shaped for XmlSerializer with the two
 * strings as attributes and the collections as nested elements. Parameters point into the other
 * two lists by value. VerifyParameter.EnumId is matched against VerifyEnum.Id through
 * VerifyEnumCollection.GetItemById. VerifyParameter.GroupId is matched against VerifyGroup.Id
 * through VerifyGroupCollection.GetItemById. No check is made that those ids exist.
 */
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    public class VerifyTexte
    {
        //--------------------------------------------------------------------------------
        //#region Member Variables of VerifyTexte Class
        //--------------------------------------------------------------------------------

        private string deviceType;
        private string firmwareVersion;
        /// <summary>
        /// Plain List of parameters. GetItemByID returns the first entry with that id, while
        /// GetVerifyParametersByID collects every such entry, so duplicate ids are kept and not
        /// rejected.
        /// </summary>
        private VerifyParameterCollection verifyParameterList;
        private VerifyEnumCollection verifyEnumsList;
        private VerifyGroupCollection verifyGroupList;
        //--------------------------------------------------------------------------------
        //#endregion Member Variables of VerifyTexte Class
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        //#region Property Methodes of VerifyTexte Class
        //--------------------------------------------------------------------------------

        [XmlAttribute]
        public string DeviceType
        {
            get { return deviceType; }
            set { deviceType = value; }
        }

        [XmlAttribute]
        public string FirmwareVersion
        {
            get { return firmwareVersion; }
            set { firmwareVersion = value; }
        }

        public VerifyParameterCollection VerifyParameterList
        {
            get { return verifyParameterList; }
            set { verifyParameterList = value; }
        }

        public VerifyEnumCollection VerifyEnumsList
        {
            get { return verifyEnumsList; }
            set { verifyEnumsList = value; }
        }

        public VerifyGroupCollection VerifyGroupList
        {
            get { return verifyGroupList; }
            set { verifyGroupList = value; }
        }

        //--------------------------------------------------------------------------------
        //#endregion Property Methodes of VerifyTexte Class
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        //#region Constructor/Destructor of VerifyTexte Class
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Initial Values
        /// </summary>
        public VerifyTexte()
        {
            deviceType = string.Empty;
            firmwareVersion = string.Empty;

            // Each collection starts empty rather than null, so a new instance can be searched or
            // filled at once. If the XML lacks one of the lists, XmlSerializer leaves that empty
            // list in place.
            verifyParameterList = new VerifyParameterCollection();
            verifyEnumsList = new VerifyEnumCollection();
            verifyGroupList = new VerifyGroupCollection();
        }
        //--------------------------------------------------------------------------------
        //#endregion Constructor/Destructor of VerifyTexte Class
        //--------------------------------------------------------------------------------
    }
}
