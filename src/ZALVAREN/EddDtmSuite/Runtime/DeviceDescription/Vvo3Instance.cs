using System;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// Named instance with a group and an index. Index keeps its default of 0 until it is set.
    /// </summary>
    public class Vvo3Instance : INamedItem
    {
        /// <summary>
        /// contains the name of the Parameter
        /// </summary>
        private string name;

        /// <summary>
        /// contains the groupname of the parameter
        /// </summary>
        private string group;

        /// <summary>
        /// contains the vvo index of the parameter
        /// </summary>
        private Int32 index;

        /// <summary>
        /// the construktor
        /// </summary>
        public Vvo3Instance()
        {
            name = string.Empty;
            group = string.Empty;
        }

        /// <summary>
        /// Gets or sets the Name of the instance.
        /// </summary>
        /// <value>The Name.</value>
        [XmlAttribute]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets or sets the name of the parameters group.
        /// </summary>
        /// <value>The name of the parameters group.</value>
        [XmlAttribute]
        public string Group
        {
            get { return group; }
            set { group = value; }
        }

        /// <summary>
        /// Gets or sets the Index of a parameter.
        /// </summary>
        /// <value>The Vvo Index.</value>
        [XmlAttribute]
        public Int32 Index
        {
            get { return index; }
            set { index = value; }
        }
    }
}
