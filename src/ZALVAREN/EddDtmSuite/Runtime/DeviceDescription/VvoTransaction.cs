/*
 * Describes a VVO parameter transaction: a parameter Number, an escape mode and an ordered
 * IndexList of constant, reference or enumeration indices, together with the Content inherited
 * from Transaction. EddGetRequest turns these into a comma-separated request line, and
 * EddGetResponse into the list of "var" names that receive the data. GetDescriptionString and
 * GetIndicesString render the same number and indices as readable text. IndexCount and DataLength
 * are recomputed on each read and left out of JSON. CompareTo checks scalar fields, then content,
 * then each index position by kind.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    public class VvoTransaction : Transaction
    {
        /// <summary>
        /// define the decimal values of different vvo-data types
        /// corresponding to the VvoConst class.
        /// </summary>
        public enum VVODataTypes
        {
            BYTE = 0,
            UBYTE = 1,
            WORD = 2,
            UWORD = 3,
            LONG = 4,
            ULONG = 5,
            FLOAT = 6,
            ASCII = 7,
            BYTEARRAY = 8,
            STRUCT = 9,
        };

        /// <summary>
        /// contains the parameter number
        /// </summary>
        private int number;

        /// <summary>
        /// number of digit for the transaction. possible values are 1 and 2
        /// testMode is not support yet (and won't)
        /// </summary>
        private int escape;

        /// <summary>
        /// Constructor for my class VvoTransaction
        /// </summary>
        public VvoTransaction()
        {
            Protocol = "vvo";
            // Starts with an empty array so that IndexCount, EddGetRequest and the description
            // methods can run before any index is added.
            IndexList = new VvoIndex[0];
        }

        /// <summary>
        /// contains the indexlist of the transaction
        /// </summary>
        [XmlArrayItem(typeof(VvoIndex))]
        [XmlArrayItem(typeof(VvoIndexConst))]
        [XmlArrayItem(typeof(VvoIndexRef))]
        [XmlArrayItem(typeof(VvoIndexEnum))]
        public VvoIndex[] IndexList;

        [XmlAttribute]
        public int Number
        {
            get { return number; }
            set { number = value; }
        }
        
        [XmlAttribute]
        public int Escape
        {
            get { return escape; }
            set { escape = value; }
        }

        [JsonIgnore]
        public int IndexCount
        {
            get
            {
                // Adds 3 when Escape is non-zero and 1 otherwise. For example, two indices give 3
                // with Escape 0 and 5 with Escape 1.
                if (escape != 0)
                {
                    return IndexList.Length + 3;
                }
                else
                {
                    return IndexList.Length + 1;
                }
            }
        }

        [JsonIgnore]
        public int DataLength
        {
            get
            {
                int length = 0;

                // Numeric types add 1, 2 or 4 bytes. ASCII adds ArrayLength when it is positive
                // and 16 otherwise. BYTEARRAY, STRUCT and other values add nothing. For example,
                // UWORD, FLOAT and ASCII with ArrayLength 0 give 2 + 4 + 16 = 22.
                for (int i = 0; i < Content.Length; i++)
                {
                    switch (Content[i].DataType)
                    {
                        case VvoTransaction.VVODataTypes.BYTE:
                        case VvoTransaction.VVODataTypes.UBYTE:
                            length += 1;
                            break;
                        case VvoTransaction.VVODataTypes.WORD:
                        case VvoTransaction.VVODataTypes.UWORD:
                            length += 2;
                            break;
                        case VvoTransaction.VVODataTypes.LONG:
                        case VvoTransaction.VVODataTypes.ULONG:
                        case VvoTransaction.VVODataTypes.FLOAT:
                            length += 4;
                            break;
                        case VvoTransaction.VVODataTypes.ASCII:
                            if (Content[i].ArrayLength > 0)
                                length += Content[i].ArrayLength;
                            else
                                length += 16;
                            break;
                    }
                }

                return length;
            }
        }

        public bool CompareTo(VvoTransaction obj)
        {
            // Scalar fields are checked before content and indices, and the first difference
            // returns false. Content itself is compared by CompareContensAndProperties.
            if (this.Name != obj.Name) return false;
            if (this.Protocol != obj.Protocol) return false;
            if (this.IsCommand != obj.IsCommand) return false;
            if (this.FFrecordName != obj.FFrecordName) return false;
            if (this.Number != obj.Number) return false;
            if (this.Escape != obj.Escape) return false;
            if (this.Note != obj.Note) return false;
            if (!this.CompareContensAndProperties(obj)) return false;
            // Escape already matched, so equal IndexCount means both IndexList arrays have the
            // same length, which lets the loop index obj.IndexList with i.
            if (this.IndexCount != obj.IndexCount) return false;

            for (int i = 0; i < IndexList.Length; i++)
            {
                // Each position must hold the same kind of index on both sides. Constants match by
                // IndexValue, references by VariableReference, and enum indices by IndexType and
                // Offset. A mixed pair, or a pair of any other VvoIndex type, returns false.
                VvoIndexConst indexConstThis = this.IndexList[i] as VvoIndexConst;
                VvoIndexConst indexConstObj = obj.IndexList[i] as VvoIndexConst;

                //Konstanten vergleichen
                if (indexConstThis != null && indexConstObj != null)
                {
                    if (indexConstThis.IndexValue != indexConstObj.IndexValue) return false;
                }
                else
                {
                    VvoIndexRef indexRefThis = this.IndexList[i] as VvoIndexRef;
                    VvoIndexRef indexRefObj = obj.IndexList[i] as VvoIndexRef;

                    //Referenzen vergleichen
                    if (indexRefThis != null && indexRefObj != null)
                    {
                        if (indexRefThis.VariableReference != indexRefObj.VariableReference) return false;
                    }
                    else
                    {
                        VvoIndexEnum indexEnumThis = this.IndexList[i] as VvoIndexEnum;
                        VvoIndexEnum indexEnumObj = obj.IndexList[i] as VvoIndexEnum;

                        //Enumerationen vergleichen
                        if (indexEnumThis != null && indexEnumObj != null)
                        {
                            if (indexEnumThis.IndexType != indexEnumObj.IndexType) return false;
                            if (indexEnumThis.Offset != indexEnumObj.Offset) return false;
                        }
                        else
                            return false;
                    }
                }

            }
            return true;
        }

        /// <summary>
        /// Get a Request method line
        /// </summary>
        /// <returns>a String with the request method</returns>
        public override string EddGetRequest()
        {
            string t = "";

            // Only Escape 1 produces the escaped form, with the low byte first: Number 300 gives
            // "0xfe,44, 1". Any other Escape, including 2, emits the plain number, such as "300".
            if (escape == 1)
            {
                int iInstanceLo = 0;
                int iInstanceHi = 0;
                iInstanceLo = number & 0xff;
                iInstanceHi = (number >> 8) & 0xff;

                t = "0xfe," + iInstanceLo.ToString() + ", " + iInstanceHi.ToString();
            }
            else
            {
                t = number.ToString();
            }

            // Each index appends ", " and its text. A constant adds its GetData() value, a
            // reference adds "var" plus the reference plus "(INFO)", and an itemNo enum adds the
            // placeholder that VvoArrayTransaction replaces. Enum indices of other types add
            // nothing. For example, Number 200 with a reference to Level gives "200,
            // varLevel(INFO)".
            foreach (VvoIndex item in IndexList)
            {
                if (item is VvoIndexConst)
                {
                    t += ", " + ((VvoIndexConst)item).GetData().ToString();
                }

                if (item is VvoIndexRef)
                {
                    VvoIndexRef t_item = (item as VvoIndexRef);
                    t += ", var" + t_item.VariableReference + "(INFO)";
                }

                if (item is VvoIndexEnum)
                {
                    VvoIndexEnum t_item = (item as VvoIndexEnum);

                    switch (t_item.IndexType)
                    {
                        case VvoIndexEnum.IndexEnumType.itemNo:
                            {
                                t += ", tmpIdx(INFO,INDEX)";
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                }

            }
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
                // For contents A and B the result is "varA, varB"; with no contents it is an empty
                // string.
                t += "var" + Content[i].ParameterName;
            }
            return t;
        }
        /// <summary>
        /// Returns the number and the indices of the transaction in the form like P&lt;1234&gt;.I&lt;1234&gt;
        /// </summary>
        public string GetDescriptionString()
        {
            string descr = string.Empty;

            // Number 1234 with constant 5, reference Level and an itemNo enum index gives
            // "P<1234>.I<5>.I<Level>.I<itemNo>". Indices of any other kind are skipped without a
            // segment.
            descr = "P<" + number.ToString() + ">";

            for (int i = 0; i < this.IndexList.Length; i++)
            {
                VvoIndexConst indexTempConst = this.IndexList[i] as VvoIndexConst;
                if (indexTempConst != null)
                {
                    descr += ".I<" + indexTempConst.IndexValue.ToString() + ">";
                }
                else
                {
                    VvoIndexRef indexTempRef = this.IndexList[i] as VvoIndexRef;
                    if (indexTempRef != null)
                    {
                        descr += ".I<" + indexTempRef.VariableReference + ">";
                    }
                    else
                    {
                        VvoIndexEnum indexTempEnum = this.IndexList[i] as VvoIndexEnum;
                        if (indexTempEnum != null)
                        {
                            descr += ".I<" + indexTempEnum.IndexType.ToString() + ">";
                        }
                    }
                }
            }

            return descr;
        }
        /// <summary>
        /// Returns the indices of the transaction joined by the given separator
        /// </summary>
        public string GetIndicesString(string separator)
        {
            string descr = string.Empty;

            for (int i = 0; i < this.IndexList.Length; i++)
            {
                // Unlike GetDescriptionString, the number is left out and an index of another kind
                // still gets a separator. Constant 5 and an itemNo enum joined by "/" give
                // "5/itemNo".
                if (this.IndexList[i] is VvoIndexConst)
                    descr += ((VvoIndexConst)this.IndexList[i]).IndexValue.ToString();
                else
                    if (this.IndexList[i] is VvoIndexEnum)
                        descr += ((VvoIndexEnum)this.IndexList[i]).IndexType.ToString();
                    else
                        if (this.IndexList[i] is VvoIndexRef)
                            descr += ((VvoIndexRef)this.IndexList[i]).VariableReference.ToString();

                //add separator if more possible indices exits
                if ((i + 1) != this.IndexList.Length)
                    descr += separator;
            }

            return descr.ToString();
        }

        /// <summary>
        /// Returns the index of the transaction in the form "1234.1234" 
        /// </summary>
        public string GetIndicesString()
        {
            // Uses "." as the separator, so the same indices give "5.itemNo".
            return GetIndicesString(".");
        }
    }
}
