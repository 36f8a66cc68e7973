using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// One index of a VVO transaction (VvoTransaction.IndexList).
    /// </summary>
    public class VvoIndex
    {
    }

    /// <summary>
    /// Index with a fixed value.
    /// </summary>
    public class VvoIndexConst : VvoIndex
    {
        private int indexValue;

        [XmlAttribute]
        public int IndexValue
        {
            get { return indexValue; }
            set { indexValue = value; }
        }

        public int GetData()
        {
            return indexValue;
        }
    }

    /// <summary>
    /// Index taken from the value of another variable.
    /// </summary>
    public class VvoIndexRef : VvoIndex
    {
        private string variableReference;

        public VvoIndexRef()
        {
            variableReference = string.Empty;
        }

        [XmlAttribute]
        public string VariableReference
        {
            get { return variableReference; }
            set { variableReference = value; }
        }

        /// <summary>
        /// Value of the referenced variable: the one in the block of the transferred variable,
        /// else the device-level one; 0 if there is none.
        /// </summary>
        /// <param name="variable">the variable being transferred, or null</param>
        /// <param name="devData">the instance data</param>
        public int GetData(InstanceVariable variable, InstanceVariables devData)
        {
            InstanceVariable reference = null;
            if (variable != null)
            {
                reference = devData.GetVariable(variableReference, variable.BlockType, variable.BlockNo);
            }
            if (reference == null)
            {
                reference = devData.GetVariable(variableReference);
            }
            return (reference != null) ? reference.ValueInt : 0;
        }
    }

    /// <summary>
    /// Index given by the block (or array item) being transferred.
    /// </summary>
    public class VvoIndexEnum : VvoIndex
    {
        /// <summary>
        /// itemNo: the item or block number as it is (plus Offset). The other names, one per
        /// device family, all mean the block number counted from 1.
        /// </summary>
        public enum IndexEnumType
        {
            itemNo = 0,
            oneBased = 1,
            sub = oneBased,
            block = oneBased,
            BlockIndex = oneBased,
            BlNoOffset = oneBased,
            IndexOffset = oneBased,
            IncrementSubdevice = oneBased,
            absoluteWithRef = oneBased,
        }

        private IndexEnumType indexType;
        private int offset;

        [XmlAttribute]
        public IndexEnumType IndexType
        {
            get { return indexType; }
            set { indexType = value; }
        }

        [XmlAttribute]
        public int Offset
        {
            get { return offset; }
            set { offset = value; }
        }
    }
}
