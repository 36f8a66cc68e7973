/*
 * Describes one device parameter as read from XML: name, data type, validity, a version range,
 * device types, an import option and a list of typed properties. Most behaviour is a lookup in
 * PropertyList by property name. The GetPropertyValue overloads either evaluate a property against
 * a runtime context or return its raw definition. UsedByEdd, UsedByDtm, TransactionName and
 * EnumerationName read named entries in that list. GetVvoDataType combines the TransactionName
 * property with a transaction list, CheckVersion tests a number against the range, and CompareTo
 * tests two parameters for equal content.
 */
using System;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.Editor.KnownProperty;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Diagnostics;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
	/// <summary>
	/// Summary description for Parameter.
	/// </summary>
    public class Parameter : INamedItem
	{
		private string name;
		private string description;
		private bool valid;
        private InstanceVariables.InstanceDataTypes dtmDataType;
        private string fromVersion;
        private string toVersion;
        private string deviceTypes;
        private ImportableStates importOption;
        private string note;

        // versionDependency
        [XmlArrayItem(typeof(Dependency))]
        public DependencyCollection versionDependency;

        // PropertyList
        [XmlArrayItem(typeof(ElementProperty))]
        [XmlArrayItem(typeof(ElementPropertyConst))]
        [XmlArrayItem(typeof(ElementPropertyMethod))]
        [XmlArrayItem(typeof(ElementPropertyReference))]
        public ElementProperties PropertyList;

        /// <summary>
        /// Constructor
        /// </summary>
        public Parameter()
        {
            // Version bounds and device types default to "*", which CheckVersion treats as no
            // bound. The data type defaults to Ascii and the import option to NotImportable.
            name = "";
            description = "";
            fromVersion = "*";
            toVersion = "*";
            deviceTypes = "*";
            dtmDataType = InstanceVariables.InstanceDataTypes.Ascii;
            valid = false;
            PropertyList = new ElementProperties();
            versionDependency = new DependencyCollection();
            importOption = ImportableStates.NotImportable;
            note = "";
        }

        [XmlAttribute]
        public string Name
        {
            // The setter trims surrounding whitespace, so " Level " is stored as "Level". A null
            // value throws.
            set { name = value.Trim();}
            get { return name; }
        }

        [XmlAttribute]
        public string Description
        {
            set { description = value; }
            get { return description; }
        }

        [XmlAttribute]
        public bool Valid
        {
            set { valid = value; }
            get { return valid; }
        }

        [XmlAttribute]
        public InstanceVariables.InstanceDataTypes DtmDataType
        {
            set { dtmDataType = value; }
            get { return dtmDataType; }
        }

		/// <summary>
		/// Get the associated transaction name
		/// </summary>
        [XmlIgnore]
        [JsonIgnore]
		public string TransactionName
		{
			get
			{
                // Reads the raw definition through the two-argument overload and casts it to
                // string, giving "" when there is no TransactionName property.
                return (string)GetPropertyValue("TransactionName", "");
			}
		}

        [XmlAttribute]
        public string FromVersion
        {
            set { fromVersion = value; }
            get { return fromVersion; }
        }

        [XmlAttribute]
        public string ToVersion
        {
            set { toVersion = value; }
            get { return toVersion; }
        }

        [XmlAttribute]
        public string DeviceTypes
        {
            set { deviceTypes = value; }
            get { return deviceTypes; }
        }

        [XmlIgnore]
        [JsonIgnore]
        public bool UsedByEdd
        {
            get
            {
                // get the true false value of the property and return it
                ElementPropertyConst prop = PropertyList.GetItemByName("UsedByEdd") as ElementPropertyConst;
                // A missing property, or one of another kind that the as cast turns into null,
                // reads as false.
                if (prop != null)
                {
                    return Convert.ToBoolean(prop.ConstValue);
                }
                else
                    return false;
            }
            set
            {
                // prepare the value
                ElementPropertyConst prop = PropertyList.GetItemByName("UsedByEdd") as ElementPropertyConst;
                // Stores "True" or "False" through bool.ToString. An existing constant entry is
                // updated in place, and a new tBool constant entry is appended only when none is
                // found.
                if (prop != null)
                {
                    // modify the value
                    prop.ConstValue = value.ToString();
                }
                else
                {
                    // add the value
                    prop = new ElementPropertyConst();
                    prop.Name = "UsedByEdd";
                    prop.ReturnType = AttributeReturnTypes.tBool;
                    prop.ConstValue = value.ToString();
                    PropertyList.Add(prop);
                }
            }
        }

        [XmlIgnore]
        [JsonIgnore]
        public bool UsedByDtm
        {
            // Follows the same pattern as UsedByEdd under the name UsedByDtm. An absent or
            // non-constant entry reads false, and a set appends a tBool constant only when no
            // constant entry is found.
            get
            {
                // get the true false value of the property and return it
                ElementPropertyConst prop = PropertyList.GetItemByName("UsedByDtm") as ElementPropertyConst;
                if (prop != null)
                {
                    return Convert.ToBoolean(prop.ConstValue);
                }
                else
                    return false;
            }
            set
            {
                // prepare the value
                ElementPropertyConst prop = PropertyList.GetItemByName("UsedByDtm") as ElementPropertyConst;
                if (prop != null)
                {
                    // modify the value
                    prop.ConstValue = value.ToString();
                }
                else
                {
                    // add the value
                    prop = new ElementPropertyConst();
                    prop.Name = "UsedByDtm";
                    prop.ReturnType = AttributeReturnTypes.tBool;
                    prop.ConstValue = value.ToString();
                    PropertyList.Add(prop);
                }
            }
        }

        [XmlAttribute]
        public string Note
        {
            get { return note; }
            set { note = value; }
        }

        [XmlAttribute]
        public ImportableStates ImportOption
        {
            get { return importOption; }
            set { importOption = value; }
        }

        /// <summary>
        /// Evaluates the named property with the full runtime context and no parameter list. A
        /// missing property and a null evaluation result both fall back to defaultReturn.
        /// </summary>
        public object GetPropertyValue(string name, DtmContext context, InstanceVariables deviceData, TextProvider dictionary, string blockType, int blockNo, object defaultReturn)
		{
			ElementProperty prop=PropertyList.GetItemByName(name);
			if(prop==null)
			{
                return defaultReturn;
			}
			else
			{
				object code=prop.GetValue(context,deviceData,dictionary,blockType,blockNo,null);
				if(code==null)
				{
                    return defaultReturn;
				}
				else
				{
					return code;
				}
			}
		}
        /// <summary>
        /// Unlike the overload above, a null evaluation result is returned as is. Here
        /// defaultReturn only covers a missing property.
        /// </summary>
        public object GetPropertyValue(string name, DtmContext context, InstanceVariables deviceData, TextProvider dictionary, string blockType, int blockNo, object defaultReturn, Parameters parameterList)
        {
            ElementProperty prop = PropertyList.GetItemByName(name);
            if (prop == null)
            {
                return defaultReturn;
            }
            else
            {
                return prop.GetValue(context, deviceData, dictionary, blockType, blockNo, parameterList);
            }
        }

        /// <summary>
        /// Returns the definition without needing a runtime context. Constants are evaluated with
        /// null arguments, a method property yields its function name, and a reference property
        /// yields its variable reference. Any other property kind yields defaultReturn.
        /// </summary>
        public object GetPropertyValue(string name, object defaultReturn)
        {
            ElementProperty prop = PropertyList.GetItemByName(name);
            if (prop == null)
            {
                return defaultReturn;
            }
            else
            {
                if (prop is ElementPropertyConst)
                {
                    return prop.GetValue(null,null,null,"",0,null);
                }
                else if (prop is ElementPropertyMethod)
                {
                    return ((ElementPropertyMethod)prop).Function;
                }
                else if (prop is ElementPropertyReference)
                {
                    return ((ElementPropertyReference)prop).VariableReference;
                }
                else
                {
                    return defaultReturn;
                }
            }
        }

        public object GetPropertyValue(string name, object defaultReturn, string blockType, DtmMethodArgument arg)
        {
            ElementProperty prop = PropertyList.GetItemByName(name);
            if (prop == null)
            {
                return defaultReturn;
            }
            else
            {
                // Method properties receive the whole argument. Other kinds get its context,
                // variables, dictionary and block number together with the given block type. arg
                // is dereferenced whenever the property exists, so it must not be null in that
                // case.
                object code = prop is ElementPropertyMethod ? ((ElementPropertyMethod)prop).GetValue(arg) : prop.GetValue(arg.Context, arg.Variables, arg.Dictionary, blockType, arg.BlockNo, null);

                if (code == null)
                {
                    return defaultReturn;
                }
                else
                {
                    return code;
                }
            }
        }

		/// <summary>
		/// get the data type as it can be used within vvo protocol
		/// evaluation goes over mapped transaction content if defined
		/// if not, default data type is evaluated
		/// </summary>
		/// <param name="transactionList">list of the transactions</param>
		/// <returns>data type of the parameter</returns>
		public VvoTransaction.VVODataTypes GetVvoDataType(Transactions transactionList)
		{
			VvoTransaction.VVODataTypes result=VvoTransaction.VVODataTypes.ASCII;
            // An empty transaction name selects the mapping from the parameter's own data type.
            // This includes the default returned when the property is missing.
            string transactionName = (string)GetPropertyValue("TransactionName", string.Empty);
            if (transactionName == string.Empty)
			{
				// Int maps to LONG, Real maps to FLOAT, and every other data type maps to ASCII.
				switch(dtmDataType)
				{
					case InstanceVariables.InstanceDataTypes.Int:
						result=VvoTransaction.VVODataTypes.LONG;
						break;
					case InstanceVariables.InstanceDataTypes.Real:
						result=VvoTransaction.VVODataTypes.FLOAT;
						break;
					default:
						result=VvoTransaction.VVODataTypes.ASCII;
						break;
				}
			}
			else
			{
                Transaction transaction = transactionList.Items.GetItemByName(transactionName);
				if(transaction!=null)
				{
					foreach(TransactionContent transactionContent in transaction.Content)
					{
						// An array suffix is cut off before comparing, so content "Level[2]"
						// matches parameter "Level". Because the bracket index must be above 0, a
						// name starting with '[' is kept whole. The first matching content wins.
						// An unknown transaction or no match leaves ASCII.
						int index = transactionContent.ParameterName.IndexOf('[');
						string parname = index>0?transactionContent.ParameterName.Substring(0,index):transactionContent.ParameterName;
						if(parname==name)
						{
							result=transactionContent.DataType;
							break;
						}
					}				
				}
			}
			return result;
		}

        /// <summary>
        /// get the list function name for enumeration definitions
        /// </summary>
        public string EnumerationName
        {
            get
            {
                // Null when there is no ListFunction property or when that property is not a
                // method property.
                ElementPropertyMethod prop = PropertyList.GetItemByName("ListFunction") as ElementPropertyMethod;
                if (prop == null)
                {
                    return null;
                }
                else
                {
                    return prop.Function;
                }
            }
        }

        /// <summary>
        /// Compares name, description, validity, data type, dependencies, import option, note and
        /// properties, returning false at the first difference. obj must not be null.
        /// </summary>
        public bool CompareTo(Parameter obj)
        {
            if (name != obj.Name) return false;
            if (description != obj.Description) return false;
            if (valid.ToString() != obj.Valid.ToString()) return false;
            if (dtmDataType.ToString() != obj.DtmDataType.ToString()) return false;

            // Dependencies and properties must match position by position, so the same entries in
            // a different order compare unequal.
            if (versionDependency.Count != obj.versionDependency.Count) return false;
            for (int i = 0; i < versionDependency.Count; i++)
            {
                if (versionDependency[i].Name != obj.versionDependency[i].Name) return false;
                if (versionDependency[i].FromVersion != obj.versionDependency[i].FromVersion) return false;
                if (versionDependency[i].ToVersion != obj.versionDependency[i].ToVersion) return false;
                if (versionDependency[i].DeviceTypes != obj.versionDependency[i].DeviceTypes) return false;
            }
            if (importOption.ToString() != obj.importOption.ToString()) return false;
            if (note != obj.note) return false;

            if (PropertyList.Count != obj.PropertyList.Count) return false;
            for (int i = 0; i < PropertyList.Count; i++)
            {
                ElementPropertyConst elementDef1 = PropertyList[i] as ElementPropertyConst;
                ElementPropertyConst elementDef2 = obj.PropertyList[i] as ElementPropertyConst;
                // Each pair must be of the same property kind, tried as constant, then reference,
                // then method. A kind mismatch, or a pair of none of these kinds, returns false.
                if (elementDef1 != null && elementDef2 != null)
                {
                    if (elementDef1.Name != elementDef2.Name) return false;
                    if (elementDef1.ReturnType.ToString() != elementDef2.ReturnType.ToString()) return false;
                    if (elementDef1.ConstValue != elementDef2.ConstValue) return false;
                    continue;
                }
                ElementPropertyReference elementDef3 = PropertyList[i] as ElementPropertyReference;
                ElementPropertyReference elementDef4 = obj.PropertyList[i] as ElementPropertyReference;
                if (elementDef3 != null && elementDef4 != null)
                {
                    if (elementDef3.Name != elementDef4.Name) return false;
                    if (elementDef3.ReturnType.ToString() != elementDef4.ReturnType.ToString()) return false;
                    if (elementDef3.VariableReference != elementDef4.VariableReference) return false;
                    continue;
                }
                ElementPropertyMethod elementDef5 = PropertyList[i] as ElementPropertyMethod;
                ElementPropertyMethod elementDef6 = obj.PropertyList[i] as ElementPropertyMethod;
                if (elementDef5 != null && elementDef6 != null)
                {
                    if (elementDef5.Name != elementDef6.Name) return false;
                    if (elementDef5.ReturnType.ToString() != elementDef6.ReturnType.ToString()) return false;
                    if (elementDef5.Function != elementDef6.Function) return false;
                }
                else return false;
            }
            return true;
        }

        public bool CompareNames(Parameter obj)
        {
            if (name != obj.Name) return false;
            return true;
        }

        /// <summary>
        /// The range is half-open. With fromVersion "3" and toVersion "5", versions 3 and 4 pass
        /// while 2 and 5 fail. A bound of "*" is skipped, and any other non-integer bound makes
        /// int.Parse throw.
        /// </summary>
        public bool CheckVersion(int version)
        {
            bool result = true;

            // check the from version
            if (fromVersion != "*")
            {
                if (version < int.Parse(fromVersion))
                {
                    result = false;
                }
            }
            // check the upper version
            if (toVersion != "*")
            {
                if (version >= int.Parse(toVersion))
                {
                    result = false;
                }
            }
            return result;
        }

        public enum ImportableStates { NotImportable, Importable, Conditional };
    }

    public class ParameterCollection : NamedItemList<Parameter>
    {
        public ParameterCollection()
        {
        }
    }

    public class Dependency : INamedItem
    {
        private string name;
        private string deviceTypes;
        private string fromVersion;
        private string toVersion;

        [XmlAttribute]
        public string Name
        {
            set { name = value; }
            get { return name; }
        }

        [XmlAttribute]
        public string FromVersion
        {
            set { fromVersion = value; }
            get { return fromVersion; }
        }

        [XmlAttribute]
        public string ToVersion
        {
            set { toVersion = value; }
            get { return toVersion; }
        }

        [XmlAttribute]
        public string DeviceTypes
        {
            set { deviceTypes = value; }
            get { return deviceTypes; }
        }

        public Dependency()
        {
            // Like a parameter, a dependency starts with "*" for both version bounds and for
            // device types. Its name stays null until set.
            fromVersion = "*";
            toVersion = "*";
            deviceTypes = "*";
        }
    }

    public class DependencyCollection : NamedItemList<Dependency>
    {
        /// <summary>
        /// Matches the whole DeviceTypes text, ignoring case, and returns the first hit or null. A
        /// stored "*" is compared literally, like any other value.
        /// </summary>
        public Dependency GetItemByDeviceType(string deviceType)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].DeviceTypes.ToLower() == deviceType.ToLower())
                {
                    return this[i];
                }
            }
            return null;
        }
    }
}
