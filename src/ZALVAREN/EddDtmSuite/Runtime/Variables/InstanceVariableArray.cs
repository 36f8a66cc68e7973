/*
 * Models an array variable as an InstanceVariable that also holds one InstanceVariable per element
 * in Variables, which the XmlArrayItem attribute serializes as InstanceVariable items. Each
 * element copies the array's block number, block type, data type, modified flag and status, and
 * uses the array ID with the element index appended as its ID. InitVariableArray builds the
 * elements from the array's own meta data. ImportFrom rebuilds them from another array but keeps
 * the current element count, and Clone makes a new array with cloned elements.
 */
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.Variables
{
    /// <summary>
    /// class to store a DTM array variable
    /// </summary>
    public class InstanceVariableArray : InstanceVariable
    {
        /// <summary>
        /// the list of the partial variables
        /// </summary>
        [XmlArrayItem(typeof(InstanceVariable))]
        public InstanceVariableCollection Variables;

        /// <summary>
        /// constructor
        /// </summary>
        public InstanceVariableArray()
        {
            // Created here too because XmlSerializer needs the parameterless constructor, and it
            // leaves an empty list instead of null.
            Variables = new InstanceVariableCollection();
        }

        /// <summary>
        /// constructor
        /// </summary>
        public InstanceVariableArray(string Id, InstanceVariables.InstanceDataTypes dataType) :
            base(Id, dataType)
        {
            Variables = new InstanceVariableCollection();
        }

        /// <summary>
        /// constructor
        /// </summary>
        public InstanceVariableArray(string Id, InstanceVariables.InstanceDataTypes dataType, int itemCount) :
            base(Id, dataType)
        {
            Variables = new InstanceVariableCollection();
            // The base constructor has already set ID and DataType, so the elements built here
            // take those values.
            InitVariableArray(itemCount);
        }

        /// <summary>
        /// Initialize the partial variables with copy of the array meta data.
        /// </summary>
        /// <param name="itemCount">number of array elements</param>
        public void InitVariableArray(int itemCount)
        {
            // Clearing first means a repeated call replaces the elements instead of adding to
            // them.
            Variables.Clear();

            for (int idx = 0; idx < itemCount; idx++)
            {
                InstanceVariable newVar = new InstanceVariable();
                newVar.BlockNo = this.BlockNo;
                newVar.BlockType = this.BlockType;
                newVar.DataType = this.DataType;
                // The index is appended without a separator: ID "Arr" with itemCount 3 gives the
                // element IDs "Arr0", "Arr1" and "Arr2".
                newVar.ID = this.ID + idx.ToString();
                newVar.Modified = this.Modified;
                newVar.Status = this.Status;
                // Each element starts with the array's whole ValueStr, not a part of it.
                newVar.ValueStr = this.ValueStr;
                Variables.Add(newVar);
            }
        }

        /// <summary>
        /// clears the ModifiedFlag of the partial variables
        /// </summary>
        public override void ResetModified()
        {
            Modified = 0;
            foreach (InstanceVariable variable in Variables)
            {
                variable.Modified = 0;
            }
        }

        /// <summary>
        /// import data and meta data from another source
        /// </summary>
        /// <param name="newData">new data</param>
        public void ImportFrom(InstanceVariableArray newData, bool setModified)
        {
            // The count is read before Clear, so the result has as many elements as this array
            // had, however many newData holds; a count of 0 leaves the array empty.
            int itemCount = Variables.Count;
            Variables.Clear();

            for (int idx = 0; idx < itemCount; idx++)
            {
                InstanceVariable newVar = new InstanceVariable();
                // Only the elements take newData's meta data; the array's own BlockNo, ID, Status
                // and ValueStr stay unchanged.
                newVar.BlockNo = newData.BlockNo;
                newVar.BlockType = newData.BlockType;
                newVar.DataType = newData.DataType;
                newVar.ID = newData.ID + idx.ToString();
                // With setModified, each element gets flag 1 and status validModified instead of
                // newData's flag and status.
                if (setModified) {
                    newVar.Modified = 1;
                    newVar.Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
                }
                else
                {
                    newVar.Modified = newData.Modified;
                    newVar.Status = newData.Status;
                }
                // With 4 current elements and 2 in newData, only indexes 0 and 1 take a ValueStr
                // from newData.
                if (idx < newData.Variables.Count) newVar.ValueStr = newData.Variables[idx].ValueStr;
                Variables.Add(newVar);
            }
        }

        /// <summary>
        /// create a clone
        /// </summary>
        /// <returns>reference to the cloned variable</returns>
        public InstanceVariableArray Clone()
        {
            InstanceVariableArray clonedVar = new InstanceVariableArray();
            clonedVar.BlockNo = this.BlockNo;
            clonedVar.BlockType = this.BlockType;
            clonedVar.DataType = this.DataType;
            clonedVar.ID = this.ID;
            clonedVar.Modified = this.Modified;
            // Unlike InitVariableArray and ImportFrom, Clone also copies ParameterStatus.
            clonedVar.ParameterStatus = this.ParameterStatus;
            clonedVar.Status = this.Status;
            clonedVar.ValueStr = this.ValueStr;

            clonedVar.Variables = new InstanceVariableCollection();
            for (int idx = 0; idx < (this.Variables.Count); idx++)
            {
                // Each element goes through its own Clone instead of being added by reference.
                clonedVar.Variables.Add(Variables[idx].Clone());
            }

            return clonedVar;
        }
    }
}
