/*
 * Pairs a base VVO data type with a repeat multiplier, both stored as XML attributes. The
 * parameterless constructor, which XmlSerializer needs, defaults to a single VU8.
 */
using System;
using System.Xml.Serialization;

namespace ZALVAREN.Comtest
{
    [Serializable]
    public class paraDataType
    {
        [XmlAttribute()]
        public Transaction.VVODataTypes baseDataType;
        [XmlAttribute()]
        public byte multiplier = 1;

        public paraDataType(Transaction.VVODataTypes dataType_, byte multiplier_)
        {
            baseDataType = dataType_;
            multiplier = multiplier_;
        }
        public paraDataType()
        {
            baseDataType = Transaction.VVODataTypes.VU8;
            multiplier = 1;
        }
    }
}
