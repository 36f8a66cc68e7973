/*
 * Extends Transaction with a HART command number, which defaults to 0 and is serialized as an XML
 * attribute.
 */
using System.Xml.Serialization;


namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    public class HartTransaction : Transaction
    {
        private int commandNumber;

        public HartTransaction()
        {
            commandNumber = 0;
        }
        [XmlAttribute]
        public int CommandNumber
        {
            get
            {
                return commandNumber;
            }
            set
            {
                commandNumber = value;
            }
        }


        /// <summary>
        /// Checks the inherited name, protocol and usage flags, then the command number, and
        /// returns false at the first difference; CompareContensAndProperties is called only when
        /// all of them match.
        /// </summary>
        public bool CompareTo(HartTransaction obj)
        {
            if (Name != obj.Name)
                return false;
            if (Protocol != obj.Protocol)
                return false;
            if (UsedByDtm != obj.UsedByDtm)
                return false;
            if (UsedByEdd != obj.UsedByEdd)
                return false;

            if (CommandNumber != obj.CommandNumber)
                return false;

            if (!CompareContensAndProperties(obj))
                return false;

            return true;
        }
    }
}
