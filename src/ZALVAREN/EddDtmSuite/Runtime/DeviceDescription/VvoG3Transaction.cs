/*
 * Transaction variant whose request is built from a single instance number, Index, rather than a
 * parameter number and index list. EddGetRequest emits the prefix "0xfc," followed by the high and
 * low byte of Index. The response lists one "var" name per Content entry in order, and DataLength
 * sums per-element byte sizes over the same entries. The fieldbus slot, index, type, handling and
 * record-type fields are only serialized and compared here.
 */
using System;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    public class VvoG3Transaction : Transaction
    {
        /// <summary>
        /// contains the variables for one transaction of an device
        /// </summary>
        private int index;

        /// <summary>
        /// Not set by the constructor, so it starts as false.
        /// </summary>
        private bool communicateSeparatly;
        private int fieldbusSlot;
        private int fieldbusIndex;
        private HandlingType handling;
        private BusType fieldbusType;
        private string ffRecordType;

        /// <summary>
        /// Initializes member variables of Class Transaction
        /// </summary>
        public VvoG3Transaction()
        {
            index = 0;
            fieldbusSlot = 0;
            fieldbusIndex = 0;
            handling = HandlingType.None;
            fieldbusType = BusType.undefined;
            ffRecordType = string.Empty;
        }

        [XmlAttribute]
        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        [XmlAttribute]
        public bool CommunicateSeparately
        {
            get { return communicateSeparatly; }
            set { communicateSeparatly = value; }
        }

        [XmlAttribute]
        public int FieldbusSlot
        {
            get { return fieldbusSlot; }
            set { fieldbusSlot = value; }
        }

        [XmlAttribute]
        public int FieldbusIndex
        {
            get { return fieldbusIndex; }
            set { fieldbusIndex = value; }
        }

        [XmlAttribute]
        public HandlingType Handling
        {
            get { return handling; }
            set { handling = value; }
        }

        [XmlAttribute]
        public BusType FieldbusType
        {
            get { return fieldbusType; }
            set { fieldbusType = value; }
        }

        [XmlAttribute]
        public string FFrecordType
        {
            get { return ffRecordType; }
            set { ffRecordType = value; }
        }

        /// <summary>
        /// Get a Request method line for a VVo3
        /// </summary>
        /// <returns>a String with the Vvo3 Request method</returns>
        public override string EddGetRequest()
        {
            string t = "";
            int iInstanceLo = 0;
            int iInstanceHi = 0;

            // Only the low 16 bits of index are used. For index 300, lo = 300 & 0xff = 44 and hi =
            // (300 >> 8) & 0xff = 1, giving "0xfc,1, 44". Higher bits are dropped, so 65836 yields
            // the same text.
            iInstanceLo = index & 0xff;
            iInstanceHi = (index >> 8) & 0xff;

            // The high byte comes before the low byte here, the opposite order from the escaped
            // request in VvoTransaction.
            t = "0xfc," + iInstanceHi.ToString() + ", " + iInstanceLo.ToString();
            return t;
        }
        /// <summary>
        /// Liefert die Eigenschaften der Transaktion
        /// </summary>
        public override string EddGetResponse(int iElement)
        {
            string t = "";

            // iElement must be a valid position in Content. An out-of-range value throws instead
            // of returning text.
            t = "var" + Content[iElement].ParameterName;
            return t;
        }
        /// <summary>
        /// Liefert die Eigenschaften der Transaktion
        /// </summary>
        public override string EddGetResponse()
        {
            string t = "";
            int i;

            for (i = 0; i < Content.Length; i++)
            {
                if (i > 0) t += ", ";
                t += EddGetResponse(i);
            }
            return t;
        }
        /// <summary>
        /// Liefert die Datenlänge des Elements
        /// </summary>
        public int DataLength(int iElement)
        {
            int l = 0;
            // Byte size per type is 1 for BYTE and UBYTE, 2 for WORD and UWORD, and 4 for LONG,
            // ULONG and FLOAT. ASCII and BYTEARRAY take ArrayLength as is, with no fallback.
            // STRUCT and any other value give 0.
            switch (Content[iElement].DataType)
            {
                case VvoTransaction.VVODataTypes.BYTE:
                case VvoTransaction.VVODataTypes.UBYTE:
                    l = 1;
                    break;
                case VvoTransaction.VVODataTypes.WORD:
                case VvoTransaction.VVODataTypes.UWORD:
                    l = 2;
                    break;
                case VvoTransaction.VVODataTypes.LONG:
                case VvoTransaction.VVODataTypes.ULONG:
                case VvoTransaction.VVODataTypes.FLOAT:
                    l = 4;
                    break;
                case VvoTransaction.VVODataTypes.ASCII:
                case VvoTransaction.VVODataTypes.BYTEARRAY:
                    l = Content[iElement].ArrayLength;
                    break;
            }
            return l;
        }

        public int DataLength()
        {
            int l = 0;
            int i;

            // Sums DataLength(i) over every Content entry. BYTE, FLOAT and ASCII with ArrayLength
            // 8 give 1 + 4 + 8 = 13.
            for (i = 0; i < Content.Length; i++)
            {
                l += DataLength(i);
            }
            return l;
        }

        public bool CompareTo(VvoG3Transaction obj)
        {

            if (this.Name != obj.Name) return false;
            if (this.Protocol != obj.Protocol) return false;
            if (this.IsCommand != obj.IsCommand) return false;
            if (this.FFrecordName != obj.FFrecordName) return false;
            if (this.CommunicateSeparately != obj.CommunicateSeparately) return false;
            if (this.Index != obj.Index) return false;
            if (this.FieldbusSlot != obj.FieldbusSlot) return false;
            if (this.FieldbusIndex != obj.FieldbusIndex) return false;
            if (this.Handling != obj.Handling) return false;
            if (this.FieldbusType != obj.FieldbusType) return false;
            if (this.FFrecordType != obj.FFrecordType) return false;
            if (this.Note != obj.Note) return false;
            // Content is compared by CompareContensAndProperties. Unlike VvoTransaction, there is
            // no index list to check afterwards.
            if (!this.CompareContensAndProperties(obj)) return false;

            return true;
        }

        public string GetDescriptionString()
        {
            string descr = string.Empty;

            // For index 300 this returns "I<300>", with no parameter number part.
            descr = "I<" + index.ToString() + ">";

            return descr;
        }

        public int GetSubIndexForParameter(string parameter)
        {
            // Returns the position of the first Content entry whose ParameterName matches exactly,
            // or -1 when none matches. That position is the kind of argument EddGetResponse(int)
            // and DataLength(int) take.
            for (int i = 0; i < this.Content.Length; i++)
            {
                if (this.Content[i].ParameterName == parameter)
                {
                    return i;
                }
            }
            return -1;            
        }
    }
}
