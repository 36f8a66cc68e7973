/*
 * Variant of VvoTransaction for reading one element of an array, where the element position is
 * supplied at call time. The request comes from the base request, with its "tmpIdx(INFO,INDEX)"
 * placeholder replaced by that position plus the enum offsets. The response names each content
 * variable with a subscript, either "[tmpIdx]" or a concrete number. ArrayLen is stored,
 * serialized and compared but not used when building text.
 */
using System;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    public class VvoArrayTransaction : VvoTransaction
    {
        /// <summary>
        /// contains the length of the array type
        /// </summary>
        private int arrayLen;

        /// <summary>
        /// Constructor for my class VvoArrayTransaction
        /// </summary>
        public VvoArrayTransaction()
        {
            arrayLen = 0;
        }

        /// <summary>
        /// contains the length of the array type
        /// </summary>
        [XmlAttribute]
        public int ArrayLen
        {
            get { return arrayLen; }
            set { arrayLen = value; }
        }

        /// <summary>
        /// Get a Request method line
        /// </summary>
        /// <returns>a String with the request method</returns>
        public override string EddGetRequest(int index)
        {
            // Every VvoIndexEnum adds its Offset, whatever its IndexType. For index 3 and one
            // itemNo enum index with Offset 10, t_index is 13, so Number 200 with Escape 0 turns
            // the base text "200, tmpIdx(INFO,INDEX)" into "200, 13".
            int t_index = index;
            foreach (VvoIndex item in IndexList)
            {
                if (item is VvoIndexEnum)
                {
                    VvoIndexEnum t_item = (item as VvoIndexEnum);
                    t_index = t_index + t_item.Offset;
                }
            }
            // The base request only contains the placeholder when some enum index has type itemNo.
            // Otherwise Replace leaves the text unchanged and the computed position is not used.
            string t = base.EddGetRequest();
            return t.Replace("tmpIdx(INFO,INDEX)", t_index.ToString());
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
                t += "var" + Content[i].ParameterName + "[tmpIdx]";

            }
            return t;
        }
        /// <summary>
        /// Liefert die Eigenschaften der Transaktion
        /// </summary>
        public override string EddGetResponse(int index)
        {
            string t = EddGetResponse();
            // Only the literal "[tmpIdx]" is replaced, so for contents A and B, index 2 gives
            // "varA[2], varB[2]".
            return t.Replace("[tmpIdx]", "[" + index.ToString() + "]");
        }



        /// <summary>
        /// Same checks as VvoTransaction.CompareTo plus ArrayLen. This is an overload, not an
        /// override, so a call made through a VvoTransaction reference runs the base version, which
        /// ignores ArrayLen.
        /// </summary>
        public bool CompareTo(VvoArrayTransaction obj)
        {

            if (this.Name != obj.Name) return false;
            if (this.Protocol != obj.Protocol) return false;
            if (this.IsCommand != obj.IsCommand) return false;
            if (this.FFrecordName != obj.FFrecordName) return false;
            if (this.Number != obj.Number) return false;
            if (this.Escape != obj.Escape) return false;
            if (this.ArrayLen != obj.ArrayLen) return false;
            if (this.Note != obj.Note) return false;
            if (!this.CompareContensAndProperties(obj)) return false;
            // Escape already matched, so equal IndexCount means both IndexList arrays have the
            // same length, which keeps obj.IndexList[i] in range inside the loop.
            if (this.IndexCount != obj.IndexCount) return false;

            for (int i = 0; i < IndexList.Length; i++)
            {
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
    }
}
