/*
 * Models a device description's transactions and the lookups over them. Transactions holds a
 * TransactionCollection whose items may be any of several Transaction subclasses, each mapped to
 * its own XML element. Transactions finds the transaction that carries a parameter, and it groups
 * transactions by a "TransactionGroup" constant in each one's PropertyList. Transaction keeps its
 * scalar fields in XML attributes and keeps the UsedByDtm and UsedByEdd flags as constants in
 * PropertyList. It offers a scalar comparison and a deeper content and property comparison that
 * ComplexTransaction combines. TransactionContent describes one parameter inside a transaction,
 * and TransactionCollection finds VvoG3Transaction items by index and bus type.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
     public class Transactions
    {
        private string version;
        
        /// <summary>
        /// Each XmlArrayItem type lets the serializer write and read that subclass inside Items; a
        /// subclass not listed here cannot be serialized in this array.
        /// </summary>
        [XmlArray("Items")]
        [XmlArrayItem(typeof(Transaction)),
        XmlArrayItem(typeof(VvoTransaction)),
        XmlArrayItem(typeof(VvoArrayTransaction)),
        XmlArrayItem(typeof(ComplexTransaction)),
        XmlArrayItem(typeof(VvoG3Transaction)),
        XmlArrayItem(typeof(HartTransaction))]
        public TransactionCollection Items;

        public Transactions()
        {
            Items = new TransactionCollection();
            version="0.0.0";
        }

        [XmlAttribute("Version")]
        public string Version
        {
            get { return version; }
            set { version=value; }
        }

        /// <summary>
        /// Liefert die Transaktion, die für einen bestimmten Parameter zuständig ist.
        /// Es wird von 1 : n ausgegangen. Ein Open_DTM_TA ist jedoch 0 : n
        /// </summary>
        /// <param name="contentName">Parametername</param>
        /// <returns>gefundene oder nicht gefundene Transaktion</returns>
        public Transaction GetItemForContent(string contentName)
        {
            // Returns the first transaction, in Items order, whose content names the parameter,
            // even if later transactions carry it too; returns null when none does.
            foreach(Transaction item in Items)
            {
                foreach(TransactionContent cont in item.Content)
                {
                    if (cont.ParameterName == contentName)
                    {
                        return  item;
                    }
                }
            }
            return null;
        }


        public string[] GetGroupNames()
        {
            // Collects distinct group names in first-seen order; ArrayList.Contains uses string
            // equality, so a group used by many transactions is listed once, and transactions
            // without a "TransactionGroup" constant add nothing.
            ArrayList groupNames= new ArrayList();	

            foreach(Transaction item in Items)
            {
                ElementPropertyConst prop = item.PropertyList.GetItemByName("TransactionGroup") as ElementPropertyConst;
                if ( prop != null )
                {
                    if( !groupNames.Contains(prop.ConstValue) )
                        groupNames.Add(prop.ConstValue);
                }
            }

            string[] groupList = new  string[groupNames.Count];

            for(int i = 0; i < groupNames.Count; i++)
            {
                groupList[i] = groupNames[i].ToString();
            }
            return groupList;
        }

        /// <summary>
        /// Grouped transactions matching the name go into theList, and transactions with no
        /// "TransactionGroup" constant go into theList2. An empty name returns only the ungrouped
        /// ones. For example, with T1 in group "A", T2 ungrouped and T3 whose group constant is "",
        /// passing "" returns [T2] and passing "A" returns [T1]; T3 is found by neither.
        /// </summary>
        public TransactionCollection GetTransactionsForGroup(string TransactionGroupName)
        {
            TransactionCollection theList = new TransactionCollection();
            TransactionCollection theList2 = new TransactionCollection();

            foreach(Transaction item in Items)
            {
                ElementPropertyConst prop = item.PropertyList.GetItemByName("TransactionGroup") as ElementPropertyConst;
                if ( prop != null )
                {
                    if(prop.ConstValue == TransactionGroupName)
                        theList.Add(item);
                }
                else
                {
                    theList2.Add(item);
                }
            }

            if(TransactionGroupName==string.Empty)
                return theList2;
            else
                return theList;
        }


    }

    // Transaction Objekt 
    public class Transaction : INamedItem
    {
        /// <summary>
        /// Compared against VvoG3Transaction.FieldbusType by
        /// TransactionCollection.GetVVO3TransactionByAdressAndBusType.
        /// </summary>
        public enum BusType
        {
            undefined = 0,
            HART = 1,
            PB = 2,
            FF = 3,
            MODBUS = 4,
            IOLINK = 5
        }

        /// <summary>
        /// The numeric value of ReadWrite (3) equals Read (1) combined bitwise with Write (2).
        /// </summary>
        public enum HandlingType
        {
            None=0,
            Read=1,
            Write=2,
            ReadWrite=3
        }


        private string name;
        private string protocol;
        private bool isCommand;
        private string ffRecordName;
        private string note;

        /// <summary>
        /// The listed element types let PropertyList round-trip the constant, method and reference
        /// property kinds that the comparison and flag code below inspect.
        /// </summary>
        [XmlArray("PropertyList")]
        [XmlArrayItem(typeof(ElementProperty)),
        XmlArrayItem(typeof(ElementPropertyConst)),
        XmlArrayItem(typeof(ElementPropertyMethod)),
        XmlArrayItem(typeof(ElementPropertyReference))]
        public ElementProperties	PropertyList;

        [XmlArray("Content")]
        [XmlArrayItem(typeof(TransactionContent))]		
        public TransactionContent[] Content;


        /// <summary>
        /// Content starts as an empty array so that the Length checks in
        /// CompareContensAndProperties never meet a null array.
        /// </summary>
        public Transaction()
        {
            name="";
            protocol="";
            Content=new TransactionContent[0];
            PropertyList=new ElementProperties();
            isCommand=false;
            ffRecordName="";
            note="";
        }

        [XmlAttribute("Name")]
        public string Name
        {
            get { return name; }
            // The stored name has leading and trailing whitespace removed, so " X " and "X" end up
            // equal for CompareTo.
            set { name=value.Trim(); }
            }

        [XmlAttribute("Protocol")]
        public string Protocol
        {
            get { return protocol; }
            set { protocol=value; }
        }

        /// <summary>
        /// The flag has no field of its own and is ignored by both serializers; it survives
        /// serialization only through the "UsedByDtm" entry in PropertyList.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public bool UsedByDtm
        {
            get
            {
                ElementPropertyConst prop = PropertyList.GetItemByName("UsedByDtm") as ElementPropertyConst;
                if(prop != null)
                {
                    // The value is written as bool.ToString(), "True" or "False", which
                    // Convert.ToBoolean parses case-insensitively; a missing property reads as
                    // false.
                    return Convert.ToBoolean(prop.ConstValue);
                }
                else
                    return false;

            }
            set 
            {
                ElementPropertyConst prop = PropertyList.GetItemByName("UsedByDtm") as ElementPropertyConst;
                if(prop != null)
                {
                    prop.ConstValue = value.ToString();
                }
                else
                {
                    // The first write creates a tBool constant property, so setting false on a
                    // transaction without the property still adds an entry and changes
                    // PropertyList.Count.
                    prop = new ElementPropertyConst();
                    prop.Name = "UsedByDtm";
                    prop.ReturnType = ZALVAREN.EddDtmSuite.Editor.KnownProperty.AttributeReturnTypes.tBool;
                    prop.ConstValue = value.ToString();
                    PropertyList.Add(prop);
                }
            }
        }

        /// <summary>
        /// Works the same way as UsedByDtm, but on a separate "UsedByEdd" constant in PropertyList.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public bool UsedByEdd
        {
            get
            {
                ElementPropertyConst prop = PropertyList.GetItemByName("UsedByEdd") as ElementPropertyConst;
                if(prop != null)
                {
                    return Convert.ToBoolean(prop.ConstValue);
                }
                else
                    return false;

            }
            set 
            {
                ElementPropertyConst prop = PropertyList.GetItemByName("UsedByEdd") as ElementPropertyConst;
                if(prop != null)
                {
                    prop.ConstValue = value.ToString();
                }
                else
                {
                    prop = new ElementPropertyConst();
                    prop.Name = "UsedByEdd";
                    prop.ReturnType = ZALVAREN.EddDtmSuite.Editor.KnownProperty.AttributeReturnTypes.tBool;
                    prop.ConstValue = value.ToString();
                    PropertyList.Add(prop);
                }
            }
        }


        [XmlAttribute("IsCommand")]
        public bool IsCommand
        {
            get { return isCommand; }
            set { isCommand=value; }
        }


        [XmlAttribute("FFrecordName")]
        public string FFrecordName
        {
            get { return ffRecordName; }
            set { ffRecordName=value; }
        }

        [XmlAttribute("Note")]
        public string Note
        {
            get { return note; }
            set { note=value; }
        }

        /// <summary>
        /// Compares only Name, Protocol, IsCommand, FFrecordName and Note; Content and PropertyList
        /// are not inspected here, so two transactions with different contents can compare as
        /// equal.
        /// </summary>
        public bool CompareTo(Transaction obj)
        {
            if(this.name != obj.Name)
                return false;
            
            if(this.protocol != obj.Protocol)
                return false;	
            
            if(this.isCommand != obj.isCommand )
                return false;	
            
            if(this.ffRecordName != obj.ffRecordName)
                return false;	
            
            if(this.note != obj.note)
                return false;	

            return true;
        }

        /// <summary>
        /// Content and PropertyList are matched position by position, so the same items in a
        /// different order compare as unequal. ArrayLength and ReturnType are compared through
        /// their string forms.
        /// </summary>
        protected bool CompareContensAndProperties(Transaction obj)
        {
            if(this.Content.Length != obj.Content.Length )
                return false;

            for(int i=0; i < this.Content.Length;i++)
            {
                if(this.Content[i].ParameterName != obj.Content[i].ParameterName)
                    return false;
                
                if(this.Content[i].DataType != obj.Content[i].DataType)
                    return false;	

                if(this.Content[i].ItemMask != obj.Content[i].ItemMask)
                    return false;

                if(this.Content[i].StructureElementName != obj.Content[i].StructureElementName)
                    return false;
                
                if(this.Content[i].ArrayLength.ToString() != obj.Content[i].ArrayLength.ToString())
                    return false;
            
            }

            if(this.PropertyList.Count != obj.PropertyList.Count)
                return false;

            for(int i=0; i < this.PropertyList.Count;i++)
            {
                // The property kinds are tried in order: constant, then reference, then method. A
                // pair of different kinds at the same index, or a pair of plain ElementProperty
                // items, falls through to the final false.
                ElementPropertyConst const1 = this.PropertyList[i] as ElementPropertyConst;
                ElementPropertyConst const2 = obj.PropertyList[i] as ElementPropertyConst;

                if( (const1 != null) && (const2 != null))
                {
                    if(const1.Name != const2.Name)
                        return false;
                
                    if(const1.ReturnType.ToString() != const2.ReturnType.ToString())
                        return false;	

                    if(const1.ConstValue != const2.ConstValue)
                        return false;
                }
                else
                {
                    ElementPropertyReference ref1 = this.PropertyList[i] as ElementPropertyReference;
                    ElementPropertyReference ref2 = obj.PropertyList[i] as ElementPropertyReference;

                    if( (ref1 != null) && (ref2 != null))
                    {
                        if(ref1.Name != ref2.Name)
                            return false;
                
                        if(ref1.ReturnType.ToString() != ref2.ReturnType.ToString())
                            return false;	

                        if(ref1.VariableReference != ref2.VariableReference)
                            return false;
                    }
                    else
                    {
                        ElementPropertyMethod meth1 = this.PropertyList[i] as ElementPropertyMethod;
                        ElementPropertyMethod meth2 = obj.PropertyList[i] as ElementPropertyMethod;

                        if( (meth1 != null) && (meth2 != null))
                        {
                            if(meth1.Name != meth2.Name)
                                return false;
                
                            if(meth1.ReturnType.ToString() != meth2.ReturnType.ToString())
                                return false;	

                            if(meth1.Function != meth2.Function)
                                return false;
                        }
                        else
                            return false;

                    }

                }
            }
            
            return true;
        }
        
        /// <summary>
        /// The base class builds no request or response and returns an empty string; the index
        /// overloads ignore their argument here.
        /// </summary>
        public virtual string EddGetRequest()
        {
            return string.Empty;
        }

        public virtual string EddGetRequest(int idx)
        {
            return string.Empty;
        }

        public virtual string EddGetResponse()
        {
            return string.Empty;
        }
        public virtual string EddGetResponse(int index)
        {
            return string.Empty;
        }

     
        }

        
        /// <summary>
        /// Adds an Algorithm attribute. Algorithm stays null until set, because the constructor
        /// leaves it unassigned.
        /// </summary>
        public class ComplexTransaction : Transaction
        {
            private string algorithm;
            public ComplexTransaction() {}

        [XmlAttribute("Algorithm")]
            public string Algorithm
            {
            get { return algorithm; }
                set { algorithm=value; }
            }

            /// <summary>
            /// Overload resolution uses the static type, so a ComplexTransaction held as a
            /// Transaction is compared with the base CompareTo, which skips Algorithm, Content and
            /// PropertyList.
            /// </summary>
            public bool CompareTo(ComplexTransaction obj)
            {
                if(this.Name != obj.Name)
                    return false;
            
                if(this.Protocol != obj.Protocol)
                    return false;	
            
                if(this.Algorithm != obj.Algorithm)
                    return false;

                if(this.IsCommand != obj.IsCommand )
                    return false;	
            
                if(this.FFrecordName != obj.FFrecordName)
                    return false;	
            
            if(this.Note != obj.Note)
                return false;	
        
            // The scalar checks run first, and only then the content and property comparison
            // inherited from Transaction.
            if(!CompareContensAndProperties(obj))
                return false;	

                return true;
            }
        }


        // Content Objekt von Transaction
        public class TransactionContent
        {
            /// <summary>
            /// Backing fields for the XML attributes below; version starts at 1 and arrayLength at
            /// 0 from the constructor.
            /// </summary>
            private string					parameterName;
            private VvoTransaction.VVODataTypes	vvoDataType;
            private string					itemMask;		// is the real or theoretical length of the parameter
            private int						arrayLength;	// is the real or theoretical length of an array
            private string					structureElementName;
            private int						version;
            private string					note;

        public TransactionContent()
        {
            parameterName="";
            itemMask="";
            arrayLength=0;
        structureElementName="";
            version=1;
            note="";
        }
        
        [XmlAttribute("ParameterName")]
        public string ParameterName
        {
            get { return parameterName; }
            set { parameterName=value; }
        }

        [XmlAttribute("DataType")]
        public VvoTransaction.VVODataTypes DataType
        {
            get { return vvoDataType;}
            set { vvoDataType=value;}
        }

            [XmlAttribute("ItemMask")]
            public string ItemMask
        {
            get { return itemMask; }
            set { itemMask=value; }
        }

            [XmlAttribute("Version")]
            public int Version
        {
            get { return version; }
            set { version=value; }
        }

            [XmlAttribute("ArrayLength")]
            public int ArrayLength
            {
                get { return arrayLength; }
                set { arrayLength=value; }
            }

            [XmlAttribute("StructureElementName")]
            public string StructureElementName
            {
                get { return structureElementName; }
            set { structureElementName=value; }
            }

            [XmlAttribute("Note")]
            public string Note
            {
                get { return note; }
                set { note = value; }
            }	
        }

        /// <summary>
        /// Extends the named-item list with lookups that consider only VvoG3Transaction items and
        /// skip every other transaction type.
        /// </summary>
        public class TransactionCollection : NamedItemList<Transaction>
        {
            /// <summary>
            /// Returns the first VvoG3Transaction whose Index equals the number, whatever its
            /// FieldbusType; null if none matches.
            /// </summary>
            public VvoG3Transaction GetVVO3TransactionByAdress(int number)
            {
                for (int i = 0; i < this.Count; i++)
                {
                    VvoG3Transaction t = this[i] as VvoG3Transaction;
                    if (t != null)
                    {
                        if (t.Index == number)
                        {
                            return t;
                        }
                    }
                }

                return null;
            }

            /// <summary>
            /// Needs both Index and FieldbusType to match, so the same index can resolve to
            /// different transactions on different bus types. For example, (3, HART) skips an
            /// index-3 PB transaction that appears earlier in the list.
            /// </summary>
            public VvoG3Transaction GetVVO3TransactionByAdressAndBusType(int number, Transaction.BusType busType)
            {
                for (int i = 0; i < this.Count; i++)
                {
                    VvoG3Transaction t = this[i] as VvoG3Transaction;
                    if (t != null)
                    {
                        if ((t.Index == number) && (t.FieldbusType == busType))
                        {
                            return t;
                        }
                    }
                }

                return null;
            }
        }
}
