/*
 * Holds one transaction's index bytes, data strings and status for XML storage. The fixed-size idx
 * buffer is also exposed through idxUsed, which covers only its first nIdx entries.
 */
using System;
using System.Xml.Serialization;

namespace ZALVAREN.Comtest
{
    [Serializable]
    public class Vvo1TransactionContent
    {
        [XmlAttribute()]
        public byte nIdx;

        [XmlArray(ElementName="idxUsed"), XmlArrayItem(typeof(byte))]
        public byte[] idxUsed {
            get {
                byte[] tmpi = new byte[nIdx];
                for (int i = 0; i < nIdx; i++)
                    tmpi[i] = idx[i];
                return tmpi;
            }
            // The setter copies into the existing idx buffer and takes nIdx from the array length;
            // for example {3,7} gives nIdx 2 and idx[0..1] = 3,7.
            set {
                nIdx = (byte) value.Length;
                for (int i = 0; i < nIdx; i++)
                    idx[i] = value[i];
            }
        }

        [XmlArray(ElementName="idx"), XmlArrayItem(typeof(byte))]
        public byte[] idx = new byte[Vvo1Transaction.MAX_N_IDX];

        [XmlArray(ElementName="dataPart"), XmlArrayItem(typeof(string))]
        public string[] dataPart = new string[0];

        [XmlAttribute()]
        public string status = "";
    }
}
