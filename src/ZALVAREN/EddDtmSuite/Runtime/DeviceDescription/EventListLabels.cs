/*
 * Maps event-list parameters of a device to display labels and finds them by protocol address. An
 * EventListLabels object is read from XML with a version, a protocol type and a collection of
 * EventListParameterLabel entries. Every lookup scans that collection in order and returns the
 * first match or null. Addresses come in two forms. The first is a string index with dotted sub
 * indices, which is matched exactly or against wildcards after the collection is narrowed to that
 * index. The second is a pair of integers, optionally qualified by a bus type.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
	/// <summary>
	/// Summary description for EventListLabels.
	/// </summary>
	public class EventListLabels
	{
		private string version;
        public enum VVOTypes { VVO1, VVO2, VVO3 };
        private VVOTypes vvoType;

        [XmlArrayItem(typeof(EventListParameterLabel))]
		public EventListParameterLabelCollection Items;

		/// <summary>
		/// A fresh instance reports version "0.0.0" and protocol type VVO3 until the XML supplies
		/// other values.
		/// </summary>
		public EventListLabels()
		{
			Items=new EventListParameterLabelCollection();
			version="0.0.0";
            vvoType = VVOTypes.VVO3;
		}

		[XmlAttribute]
		public string Version
		{
			set{version=value;}
			get{return version;}
		}

        [XmlAttribute]
        public VVOTypes VVOType
        {
            set { vvoType = value; }
            get { return vvoType; }
        }

        /// <summary>
        /// get a specific VVO2 Index from the list 
        /// the variable subIndex may hold a full subIndex (one or two parts of it) or a part of it 
        /// with wild cards for the rest of the subIndex
        /// depending on input variable checkCompleteStringOfSubIndices
        /// sample:
        /// vvo2SubIndices  checkCompleteStringOfSubIndices  Pattern      Description
        /// "1"             false                            "*"          only first part Index will be compared
        /// "1.1"           false                            "1.*"        only first and second part Index will be compared
        /// "1.1.1"         true                             "*.1.1"         
        /// </summary>
        public EventListParameterLabel GetVVO2Item(string vvo2Index, string vvo2SubIndices, bool checkCompleteStringOfSubIndices)
        {
            // Narrowing to entries with the same index first means both passes below only compare
            // sub indices. An unknown index yields an empty collection and therefore null.
            EventListParameterLabelCollection newCollection = Items.GetAFilteredVVO2Collection(vvo2Index);
            //first try to get an exact match
            for (int i = 0; i < newCollection.Count; i++)
            {
                // An exact text match wins over any wildcard match, even when a wildcard entry
                // comes earlier in the collection.
                if (newCollection[i].Vvo2SubIndices == vvo2SubIndices)
                    return newCollection[i];
            }
            // With checkCompleteStringOfSubIndices set, only the exact match above counts and the
            // wildcard pass is skipped.
            if (!checkCompleteStringOfSubIndices)
            {
                //try to get match if the subIndices are defined with wildcards at any level
                for (int i = 0; i < newCollection.Count; i++)
                {
                    string[] collSubIndices = newCollection[i].Vvo2SubIndices.Split('.');
                    string[] subIndices = vvo2SubIndices.Split('.');
                    // A stored pattern can only match a request with the same number of
                    // dot-separated parts, so stored "1.*" never matches "1.2.3".
                    if (collSubIndices.Length == subIndices.Length)
                    {
                        bool found = true;
                        for (int j = 0; j < collSubIndices.Length; j++)
                        {
                            // A "*" in the request matches any stored part. When either part is
                            // not numeric, as a stored "*" is, the part also counts as matching.
                            // Only two numeric parts are compared, and as text, so "01" and "1"
                            // differ. Example: stored "1.*" against request "1.5" passes part 0 by
                            // equality and part 1 because "*" is not numeric, so it is returned.
                            // Against "2.5", part 0 differs and the entry is skipped.
                            if (subIndices[j] != "*")
                            {
                                if (IsNumeric(collSubIndices[j]) && IsNumeric(subIndices[j]))
                                {
                                    if (collSubIndices[j] != subIndices[j])
                                        found = false;
                                }
                            }
                        }
                        if (found) return newCollection[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Index, sub indices and bus type must all be equal as text, with no wildcard handling,
        /// and the whole collection is scanned rather than a pre-filtered one.
        /// </summary>
        public EventListParameterLabel GetVVO2Item(string vvo2Index, string vvo2SubIndices,string busType)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].Vvo2Index == vvo2Index && Items[i].Vvo2SubIndices == vvo2SubIndices && Items[i].BusType == busType)
                {
                    return Items[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Bus type is ignored here, so when several buses share the same index pair, the first
        /// entry in collection order is returned.
        /// </summary>
        public EventListParameterLabel GetItem(int vvo3Index, int vvo3SubIndex)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].Vvo3Index == vvo3Index && Items[i].Vvo3SubIndex == vvo3SubIndex)
                {
                    return Items[i];
                }
            }
            return null;
        }

        public EventListParameterLabel GetItem(int vvo3Index, int vvo3SubIndex, string busType)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].Vvo3Index == vvo3Index && Items[i].Vvo3SubIndex == vvo3SubIndex && Items[i].BusType == busType)
                {
                    return Items[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Both VVO3 lookups only forward to the matching GetItem overload.
        /// </summary>
        public EventListParameterLabel GetVVO3Item(int vvo3Index, int vvo3SubIndex)
        {
            return GetItem(vvo3Index, vvo3SubIndex);
        }

        public EventListParameterLabel GetVVO3Item(int vvo3Index, int vvo3SubIndex, string busType)
        {
            return GetItem(vvo3Index, vvo3SubIndex, busType);
        }

        /// <summary>
        /// Parts are parsed with the invariant culture and float number styles, so "5", "-2" and
        /// "1e3" count as numeric while "*" and "" do not.
        /// </summary>
        private bool IsNumeric(string InputStr)
        {
            bool bRet = true;
            double dL;
            bRet = Double.TryParse(InputStr, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dL);

            return bRet;
        }
	}

	/// <summary>
	/// element of EventListLabels
	/// </summary>
	public class EventListParameterLabel:INamedItem
	{
        private string vvo2Index;
        private string vvo2SubIndices;
        private int vvo3Index;
        private int vvo3SubIndex;
		private string context;
		private string labelId;
		private string label;
        private string labelReplaceText;
        private string selectionList;
        private string selectionListVVO3;
        private string displayMethodForValue;
        private string busType;
		private string suiteParametername;
		private string vvoAdresse;
		private string note;

        [XmlAttribute]
        public string Vvo2Index
        {
            set { vvo2Index = value; }
            get { return vvo2Index; }
        }
        [XmlAttribute]
        public string Vvo2SubIndices
        {
            set { vvo2SubIndices = value; }
            get { return vvo2SubIndices; }
        }
        [XmlAttribute]
        public int Vvo3Index
        {
            set { vvo3Index = value; }
            get { return vvo3Index; }
        }
        [XmlAttribute]
        public int Vvo3SubIndex
        {
            set { vvo3SubIndex = value; }
            get { return vvo3SubIndex; }
        }

		[XmlAttribute]
		public string Context
		{
			set{context=value;}
			get{return context;}
		}

        [XmlAttribute]
        public string LabelId
        {
            set { labelId = value; }
            get { return labelId; }
        }

		[XmlAttribute]
		public string Label
		{
			set{label=value;}
			get{return label;}
		}

        [XmlAttribute]
        public string LabelReplaceText
        {
            set { labelReplaceText = value; }
            get { return labelReplaceText; }
        }

		[XmlAttribute]
		public string SelectionList
		{
			set{selectionList=value;}
			get{return selectionList;}
		}        
        
        [XmlAttribute]
		public string SelectionListVVO3
		{
			set{selectionListVVO3=value;}
			get{return selectionListVVO3;}
		}        
        
        [XmlAttribute]
		public string DisplayMethodForValue
		{
			set{displayMethodForValue=value;}
			get{return displayMethodForValue;}
		}

		[XmlAttribute]
		public string SuiteParametername
		{
			set{suiteParametername=value;}
			get{return suiteParametername;}
		}

		[XmlAttribute]
		public string VvoAdresse
		{
			set{vvoAdresse=value;}
			get{return vvoAdresse;}
		}

		[XmlAttribute]
		public string Note
		{
			set{note=value;}
			get{return note;}
		}

        [XmlAttribute]
        public string BusType
        {
            set { busType = value; }
            get { return busType; }
        }

        /// <summary>
        /// Name of the object for the name of the listElement defined by the combination of VVO3Index and VVO3SubIndex
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public string Name
        {
            // Joins the VVO3 index, sub index and bus type with dots, so 5, 2 and an empty bus
            // type give "5.2.". Entries that differ only in their VVO2 address therefore share a
            // name.
            get { return vvo3Index.ToString() + "." + vvo3SubIndex.ToString() + "." + busType; }
        }

		/// <summary>
		/// Every text field starts empty and both integer indices start at 0. Attributes missing
		/// from the XML therefore compare as "" or 0 in the lookups above.
		/// </summary>
		public EventListParameterLabel()
		{
            vvo2Index = string.Empty;
            vvo2SubIndices = string.Empty;
            vvo3Index = 0;
            vvo3SubIndex = 0;
			context="";
			labelId="";
			label="";
            selectionList = "";
            selectionListVVO3 = "";
            displayMethodForValue = "";
            labelReplaceText = ""; 
            busType = "";
			vvoAdresse="";
			suiteParametername="";
			note="";
		}
	}

	public class EventListParameterLabelCollection:NamedItemList<EventListParameterLabel>
	{
        public EventListParameterLabelCollection GetAFilteredVVO2Collection(string vvo2Index)
        {
            // A new collection is built on each call, holding the entries whose VVO2 index equals
            // the argument exactly, in the order they are visited.
            EventListParameterLabelCollection newCollection = new EventListParameterLabelCollection();
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Vvo2Index == vvo2Index)
                {
                    newCollection.Add(this[i]);
                }
            }
            return newCollection;
        }

        public EventListParameterLabel GetItemBySuiteParameterName(string parameterName)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Case is ignored by upper-casing both sides. A null parameterName, or an entry
                // whose SuiteParametername was set to null, throws instead of matching.
                if (this[i].SuiteParametername.ToUpper() == parameterName.ToUpper())
                {
                    return this[i];
                }
            }
            return null;
        }

	}
}
