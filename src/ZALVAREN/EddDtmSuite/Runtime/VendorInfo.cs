namespace ZALVAREN.EddDtmSuite.Runtime
{
    using System.Xml.Serialization;

    public class VendorInfo
    {
        #region Fields

        private string shortName;
        private string fullName;
        private string address;
        private string bitmap;
        private string menuWebLinkLabelId;
        private string menuWebLinkDe;
        private string menuWebLinkEn;
        private string mailAddress;
        private bool webDeviceDoku;
        private string collectionName;
        private string homepage;
        private bool hardwareExchangeFunction;
        private bool showServiceLogin;
        private bool keyStorage;
        private string copyright;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Gives every string a non-null value and turns all four switches on, so an object built
        /// here, or read from XML with attributes missing, is fully populated.
        /// </summary>
        public VendorInfo()
        {
            shortName = "Sample";
            fullName = "Sample Instruments KG";
            // The address is one string whose lines are separated by newline characters.
            address = "Sample Instruments KG\nExample Street 1\n12345 Sampletown\nTel. 0000 00-0\nFax 0000 00-000";
            bitmap = "ZALVAREN.png";
            homepage = "https://www.sample-instruments.example/";
            menuWebLinkLabelId = "151";
            // Two separate link strings are kept, MenuWebLinkDe and MenuWebLinkEn, alongside a
            // label id stored as text; this class does not choose between them.
            menuWebLinkDe = "https://www.sample-instruments.example/de/Software_DTM_Newsletterformular_DTM.aspx";
            menuWebLinkEn = "https://www.sample-instruments.example/en/Software_DTM_Newsletterformular_DTM.aspx";
            webDeviceDoku = true;
            mailAddress = "info@sample-instruments.example";
            collectionName = "Sample DTM Collection";
            hardwareExchangeFunction = true;
            showServiceLogin = true;
            keyStorage = true;
            copyright = "© 2008-2023 Sample Instruments KG";
        }

        #endregion Constructors

        #region Properties

        [XmlAttribute]
        public string ShortName
        {
            get => shortName;
            set => shortName = value;
        }

        [XmlAttribute]
        public string FullName
        {
            get => fullName;
            set => fullName = value;
        }

        [XmlAttribute]
        public string Address
        {
            get => address;
            set => address = value;
        }

        [XmlAttribute]
        public string Bitmap
        {
            get => bitmap;
            set => bitmap = value;
        }

        [XmlAttribute]
        public string Homepage
        {
            get => homepage;
            set => homepage = value;
        }

        [XmlAttribute]
        public string MenuWebLinkLabelId
        {
            get => menuWebLinkLabelId;
            set => menuWebLinkLabelId = value;
        }

        [XmlAttribute]
        public string MenuWebLinkDe
        {
            get => menuWebLinkDe;
            set => menuWebLinkDe = value;
        }

        [XmlAttribute]
        public string MenuWebLinkEn
        {
            get => menuWebLinkEn;
            set => menuWebLinkEn = value;
        }

        /// <summary>
        /// Boolean properties serialize as "true" or "false". A string property set to null is
        /// omitted from the XML and reverts to its constructor default when read back.
        /// </summary>
        [XmlAttribute]
        public bool WebDeviceDoku
        {
            get => webDeviceDoku;
            set => webDeviceDoku = value;
        }

        [XmlAttribute]
        public string MailAddress
        {
            get => mailAddress;
            set => mailAddress = value;
        }

        [XmlAttribute]
        public string CollectionName
        {
            get => collectionName;
            set => collectionName = value;
        }

        [XmlAttribute]
        public bool HardwareExchangeFunction
        {
            get => hardwareExchangeFunction;
            set => hardwareExchangeFunction = value;
        }

        [XmlAttribute]
        public bool ShowServiceLogin
        {
            get => showServiceLogin;
            set => showServiceLogin = value;
        }

        [XmlAttribute]
        public bool KeyStorage
        {
            get => keyStorage;
            set => keyStorage = value;
        }

        [XmlAttribute]
        public string Copyright
        {
            get => copyright;
            set => copyright = value;
        }

        #endregion Properties
    }
}
