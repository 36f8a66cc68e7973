/*
 * Describes a hierarchy serialized as XML. A root holds device families, each family holds
 * applications, and each application holds three lists of block configurations. Each block
 * configuration holds named parameter references with a value and a dictionary id. Applications
 * are found by the pair of AppNo and AppId, families and parameter references by name through
 * NamedItemList. Every container creates its child lists in its constructor, so a freshly built
 * object can be filled without null checks. ApplicationBlockMet stands apart and holds three
 * strings with fixed defaults.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    public class MetApplications
    {
        DeviceFamilyCollection items;

        /// <summary>
        /// Tells XmlSerializer that the elements of Items are DeviceFamily objects.
        /// </summary>
        [XmlArrayItem(typeof(DeviceFamily))]
        public DeviceFamilyCollection Items 
        { 
            get 
            { 
                return items; 
            }
            set
            {
                items = value;
            }
        }

        public MetApplications()
        {
            items = new DeviceFamilyCollection();
        }
    }

    public class DeviceFamilyCollection : NamedItemList<DeviceFamily>
    { 
    }

    public class DeviceFamily : INamedItem
    {
        /// <summary>
        /// Not set by the constructor, so it is null until assigned; NamedItemList lookups call
        /// ToUpper on it and throw on a family without a name.
        /// </summary>
        private string name;
        private ApplicationCollection applicationList;

        [XmlAttribute]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public ApplicationCollection ApplicationList
        {
            get
            {
                return applicationList;
            }
            set
            {
                applicationList = value;
            }
        }

        public DeviceFamily()
        {
            applicationList = new ApplicationCollection();
        }
    }

    public class ApplicationCollection : List<MetApplication>
    {
        /// <summary>
        /// Both numbers must match: AppNo 2 with AppId 5 does not find an entry with AppNo 2 and
        /// AppId 6. The first matching application is returned, or null, so a later entry with the
        /// same pair is never found.
        /// </summary>
        public MetApplication GetItemByApp(int appNo, int appId)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].AppNo == appNo && this[i].AppId == appId)
                {
                    return this[i];
                }
            }
            return null;
        }
    }


    public class MetApplication
    {
        private int appNo;
        private int appId;
        private string appName;
        private string appNameTextId;
        private EbList ebList;
        private FbList fbList;
        private AbList abList;

        [XmlAttribute]
        public int AppNo
        {
            get
            {
                return appNo;
            }
            set
            {
                appNo = value;
            }
        }

        [XmlAttribute]
        public int AppId
        {
            get
            {
                return appId;
            }
            set
            {
                appId = value;
            }
        }

        [XmlAttribute]
        public string AppName
        {
            get
            {
                return appName;
            }
            set
            {
                appName = value;
            }
        }

        [XmlAttribute]
        public string AppNameTextId
        {
            get
            {
                return appNameTextId;
            }
            set
            {
                appNameTextId = value;
            }
        }

        public EbList EbList
        {
            get
            {
                return ebList;
            }
            set
            {
                ebList = value;
            }
        }

        public FbList FbList
        {
            get
            {
                return fbList;
            }
            set
            {
                fbList = value;
            }

        }

        public AbList AbList
        {
            get
            {
                return abList;
            }
            set
            {
                abList = value;
            }
        }

        /// <summary>
        /// All three block lists are created here, so they are empty rather than null after
        /// construction.
        /// </summary>
        public MetApplication()
        {
            ebList = new EbList();
            fbList = new FbList();
            abList = new AbList();
        }
    }

    /// <summary>
    /// Typed wrapper over CollectionBase: Add and the indexer accept only BlockConfiguration, and
    /// Add returns the index at which the item was stored. Items added through the untyped IList
    /// interface of CollectionBase are cast on read and throw InvalidCastException if they are not
    /// BlockConfiguration.
    /// </summary>
    public class EbList : System.Collections.CollectionBase
    {
        public BlockConfiguration this[int index]
        {
            // An index outside 0 to Count-1 throws ArgumentOutOfRangeException.
            get { return (BlockConfiguration)List[index]; }
            set { List[index] = value; }
        }

        public int Add(BlockConfiguration value)
        {
            return List.Add(value);
        }
    }

    /// <summary>
    /// Same typed wrapper as EbList, kept as its own type.
    /// </summary>
    public class FbList : System.Collections.CollectionBase
    {
        public BlockConfiguration this[int index]
        {
            get { return (BlockConfiguration)List[index]; }
            set { List[index] = value; }
        }

        public int Add(BlockConfiguration value)
        {
            return List.Add(value);
        }
    }

    /// <summary>
    /// Same typed wrapper as EbList, kept as its own type.
    /// </summary>
    public class AbList : System.Collections.CollectionBase
    {
        public BlockConfiguration this[int index]
        {
            get { return (BlockConfiguration)List[index]; }
            set { List[index] = value; }
        }

        public int Add(BlockConfiguration value)
        {
            return List.Add(value);
        }
    }

    public class BlockConfiguration
    {
        private int blockNo;
        private string name;
        /// <summary>
        /// Defaults to the string "0" when no version is given; BlockNo defaults to 0 and Name to
        /// null.
        /// </summary>
        private string version = "0";

        private ParameterRefCollection items;

        public BlockConfiguration()
        {
            items = new ParameterRefCollection();
        }

        [XmlAttribute]
        public int BlockNo
        {
            get
            {
                return blockNo;
            }
            set
            {
                blockNo = value;
            }
        }

        [XmlAttribute]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        [XmlAttribute]
        public string Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }

        /// <summary>
        /// Tells XmlSerializer that the elements are ParameterRef objects.
        /// </summary>
        [XmlArrayItem(typeof(ParameterRef))]
        public ParameterRefCollection Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
            }
        }

    }
    /// <summary>
    /// Finds parameter references by Name, ignoring case.
    /// </summary>
    public class ParameterRefCollection : NamedItemList<ParameterRef>
    { 
    }

    public class ParameterRef : INamedItem
    {
        /// <summary>
        /// Has no initial value, so an unnamed entry makes ParameterRefCollection.GetItemByName
        /// throw when the search reaches it; AppValue and DictionaryId are also null until set.
        /// </summary>
        private string name;
        private string appValue;
        private string dictionaryId;

        [XmlAttribute]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        [XmlAttribute]
        public string AppValue
        {
            get
            {
                return appValue;
            }
            set
            {
                appValue = value;
            }

        }

        [XmlAttribute]
        public string DictionaryId
        {
            get
            {
                return dictionaryId;
            }
            set
            {
                dictionaryId = value;
            }
        }

    }


    public class ApplicationBlockMet
    {
        private string blockLabel;
        private string blockValue;
        private string blockConflict;

        /// <summary>
        /// Label and value start empty, and the conflict field starts as the string "0".
        /// </summary>
        public ApplicationBlockMet()
        {

            blockLabel = "";
            blockValue = "";
            blockConflict = "0";
        }

        public string BlockLabel
        {
            get
            {
                return blockLabel;
            }
            set
            {
                blockLabel = value;
            }
        }
        public string BlockValue
        {
            get
            {
                return blockValue;
            }
            set
            {
                blockValue = value;
            }
        }
        public string BlockConflict
        {
            get
            {
                return blockConflict;
            }
            set
            {
                blockConflict = value;
            }
        }
    }
}
