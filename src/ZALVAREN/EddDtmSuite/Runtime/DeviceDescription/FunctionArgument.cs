using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using System.Xml.Serialization;


namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// Class to represent a single function argument in DTMFunctions.xml 
    /// </summary>
    public class FunctionArgument : INamedItem
    {
        private string name;
        private string nameSpace;
        private string id;
        private string block;

        /// <summary>
        /// Initialize a single function argument
        /// </summary>
        public FunctionArgument()
        {
            name = "";
            nameSpace = "";
            id = "";
        }

        /// <summary>
        /// Name of the Function Argument
        /// </summary>
        [XmlAttribute("Name")]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Usually Namespace of the Argument
        /// </summary>
        [XmlAttribute("NameSpace")]
        public string NameSpace
        {
            get { return nameSpace; }
            set { nameSpace = value; }
        }

        /// <summary>
        /// Identification/Key of a specific function seen within the Full/Flat ISO-639 language file.
        /// </summary>
        [XmlAttribute("Id")]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Key of a block within the Full/Flat ISO-639 language file.
        /// </summary>
        [XmlAttribute("Block")]
        public string Block
        {
            get { return block; }
            set { block = value; }
        }


    }
}
