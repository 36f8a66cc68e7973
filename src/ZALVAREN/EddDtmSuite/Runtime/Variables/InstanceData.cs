/*
 * Holds a device's parameter values as text, each with a data type, a status and a modified flag,
 * either in one global list or grouped by block type and block number, and moves the whole set to
 * and from XML. InstanceVariables owns the global Variables list and the Groups list; each
 * BlockGroup holds Blocks, and each Block has its own variable list. Lookups choose a list from
 * the block type and number. Merge walks this structure to copy values from another set, while the
 * reset methods and BuildDatasetStatus walk it to clear flags or fold every status into one.
 * InstanceVariable keeps a single text value and converts it on demand to int, long, bool, double
 * or float, reading parse failures as zero.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.Variables
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// Root of a parameter set. XmlSerializer writes it as four int attributes, the Variables list
    /// and the Groups list, and DeSerialize rebuilds it from that text.
    /// </summary>
    public class InstanceVariables
    {
        #region Enums

        /// <summary>
        /// The values 0 to 9 follow the same order in which the bool constructor adds groups, so in
        /// a set built that way a group's index equals its enum value.
        /// </summary>
        public enum BlockTypes
        {
            none = -1,
            SB = 0,
            EB = 1,
            FB = 2,
            AB = 3,
            LT = 4,
            PB = 5,
            MB = 6,
            FFB = 7,
            TB = 8,
            CB = 9,
        }

        /// <summary>
        /// status2GtStatus1 ranks only the values 1 to 4; once one of the other values is reached,
        /// no later status replaces it.
        /// </summary>
        public enum InstanceDataStatusTypes { defaultData = 1, validModified = 2, allDataLoaded = 3, invalidModified = 4, SimulationValue = 5, PartImportValue = 6, General = 7, Import = 8 }
        public enum InstanceDataTypes { Int, Real, Ascii, Bool, DateTime, IpAddress, Version, BinHex, Special }
        public enum StorageState { transient, persistent }

        public enum UploadStateInfo
        {
            legacyDataset = -1,
            noUpload = 0,
            partialUpload = 1,
            standardUpload = 2
        }

        #endregion Enums

        #region Fields

        /// <summary>
        /// persistent, dataSetState and uploadState hold enum values as ints, so they serialize as
        /// numeric XML attributes; provDataSetState is not serialized at all.
        /// </summary>
        private int persistent;
        private int dataSetState;
        private int modifiedInDevice;
        private InstanceDataStatusTypes provDataSetState;
        private int uploadState;
        /// <summary>
        /// Both element types are declared so that one XML list can hold plain variables and array
        /// variables side by side.
        /// </summary>
        [XmlArrayItem(typeof(InstanceVariable))]
        [XmlArrayItem(typeof(InstanceVariableArray))]
        public InstanceVariableCollection Variables;
        [XmlArrayItem(typeof(BlockGroup))]
        public BlockGroups Groups;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Leaves Groups empty. XmlSerializer calls this constructor and then fills Groups from the
        /// stored groups, and DeSerialize appends CB afterwards if it is absent.
        /// </summary>
        public InstanceVariables()
        {
            this.Variables = new InstanceVariableCollection();
            persistent = (int)StorageState.transient;
            dataSetState = (int)InstanceDataStatusTypes.defaultData;
            modifiedInDevice = 0;
            Groups = new BlockGroups();
            provDataSetState = InstanceDataStatusTypes.allDataLoaded;
            uploadState = (int)UploadStateInfo.legacyDataset;
        }

        /// <summary>
        /// When initializeGroups is true, adds one empty group per block type in BlockTypes order.
        /// Merge depends on this order because it pairs groups by index.
        /// </summary>
        public InstanceVariables(Boolean initializeGroups)
        {
            this.Variables = new InstanceVariableCollection();
            persistent = (int)StorageState.transient;
            dataSetState = (int)InstanceDataStatusTypes.defaultData;
            modifiedInDevice = 0;
            uploadState = (int)UploadStateInfo.legacyDataset;
            Groups = new BlockGroups();

            if (initializeGroups)
            {
                Groups.Add(new BlockGroup("SB"));
                Groups.Add(new BlockGroup("EB"));
                Groups.Add(new BlockGroup("FB"));
                Groups.Add(new BlockGroup("AB"));
                Groups.Add(new BlockGroup("LT"));
                Groups.Add(new BlockGroup("PB"));
                Groups.Add(new BlockGroup("MB"));
                Groups.Add(new BlockGroup("FFB"));
                Groups.Add(new BlockGroup("TB"));
                Groups.Add(new BlockGroup("CB"));
            }
        }

        #endregion Constructors

        #region Properties

        [XmlAttribute]
        public int Persistent
        {
            get => persistent;
            set => persistent = value;
        }

        [XmlAttribute]
        public int DataSetState
        {
            get => dataSetState;
            set => dataSetState = value;
        }

        [XmlAttribute]
        public int ModifiedInDevice
        {
            get => modifiedInDevice;
            set => modifiedInDevice = value;
        }

        [XmlAttribute]
        public int UploadState
        {
            get => uploadState;
            set => uploadState = value;
        }

        [XmlIgnore]
        public InstanceDataStatusTypes ProvDataSetState
        {
            get => provDataSetState;
            set => provDataSetState = value;
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns the stored variable or, if there is none, a new Ascii variable holding the
        /// fallback. The fallback is only returned, not added to Variables, so Exists(name) stays
        /// false afterwards.
        /// </summary>
        public InstanceVariable GetVariableOrDefault(String name, string defaultValue)
        {
            InstanceVariable iv = GetVariable(name);
            if (iv == null)
            {
                iv = new InstanceVariable(name, InstanceDataTypes.Ascii) { ValueStr = defaultValue };
            }

            return iv;
        }

        public InstanceVariable GetVariableOrDefault(String name, int defaultValue)
        {
            InstanceVariable iv = GetVariable(name);
            if (iv == null)
            {
                // The int fallback is stored as text under the Ascii type, e.g. 42 becomes "42".
                iv = new InstanceVariable(name, InstanceDataTypes.Ascii) { ValueInt = defaultValue };
            }

            return iv;
        }

        public InstanceVariable GetVariableOrDefault(String name, double defaultValue)
        {
            InstanceVariable iv = GetVariable(name);
            if (iv == null)
            {
                iv = new InstanceVariable(name, InstanceDataTypes.Ascii) { ValueDbl = defaultValue };
            }

            return iv;
        }

        public InstanceVariable GetVariableOrDefault(String name, String blockType, Int32 blockNo, string defaultValue)
        {
            InstanceVariable iv = GetVariable(name, blockType, blockNo);
            if (iv == null)
            {
                // The fallback carries the requested block number and type but is not placed in
                // any block.
                iv = new InstanceVariable(name, InstanceDataTypes.Ascii) { ValueStr = defaultValue, BlockNo = blockNo, BlockType = blockType };
            }

            return iv;
        }

        public InstanceVariable GetVariable(String name)
        {
            return Variables.GetItemByID(name);
        }

        // added additionally blockNo param for block-parameters to improve performance
        // otherwise when reading a lot of parameters from different block-instances the InstanceVariables-sets grow rapidly with
        // the number of block-instances.
        public InstanceVariable GetVariable(String name, String blockType, Int32 blockNo)
        {
            InstanceVariable result = null;

            // A null, "none" or empty block type means a global parameter, looked up in Variables
            // regardless of blockNo.
            if (blockType == null)
            {
                return GetVariable(name);
            }
            else if (blockType == "none" || blockType == String.Empty)
            {
                return GetVariable(name);
            }
            else
            {
                // Groups are found by their BlockType string and blocks by the decimal text of
                // blockNo, e.g. 12 becomes "12", matching Block.BlockNo.
                BlockGroup gb = Groups.GetItemByType(blockType);
                if (gb != null)
                {
                    Block bl = gb.Blocks.GetItemByName(blockNo.ToString());
                    if (bl != null)
                        result = bl.Variables.GetItemByID(name);
                    else
                        result = null;

                    return result;
                }
                else
                {
                    // An unknown block type trips the assertion only in debug builds; in every
                    // build the call then returns null.
                    System.Diagnostics.Debug.Assert(false, $"Parameter:{name} / Undefined BlockGroup:{blockType}");
                }
            }
            return null;
        }

        public InstanceVariable GetVariable(String name, String blockType, Int32 blockNo, Int32 arrayIndex)
        {
            // Array elements live in the array variable's own list under the name followed by the
            // index, e.g. "P" with index 3 gives "P3". A missing or non-array variable gives null.
            InstanceVariableArray var = GetVariable(name, blockType, blockNo) as InstanceVariableArray;
            if (var == null)
                return null;

            return var.Variables.GetItemByID(name + arrayIndex.ToString());
        }

        public bool Exists(String name)
        {
            return (GetVariable(name) != null);
        }

        // added additionally blockNo param for block-parameters to improve performance
        // otherwise when reading a lot of parameters from different block-instances the InstanceVariables-sets grow rapidly with
        // the number of block-instances.
        public bool Exists(String name, String blockType, Int32 blockNo)
        {
            return (GetVariable(name, blockType, blockNo) != null);
        }

        /// <summary>
        /// Merges all data from the InstanceVariables in globals and data group structures
        /// with data from other targetVariables
        /// Only the values of instance variables are changed, existing ones are overwritten, not existing
        /// ones are copied from target.
        /// </summary>
        /// <param name="data">Contains the data to merge into this variables</param>
        /// <returns>returns true, if merge was sucessfully</returns>
        public bool Merge(InstanceVariables data)
        {
            // The default merge overwrites existing values, drops variables the source lacks,
            // copies the global state and ignores modified status.
            return Merge(data, true, true, true, false);
        }

        /// <summary>
        /// Merges all data from the InstanceVariables in globals and data group structures
        /// with data from other targetVariables
        /// </summary>
        /// <param name="data">Contains the data to merge into this variables</param>
        /// <param name="overwriteExisting">if true, existing variables are overwritten bz data of target variables. If false, 
        /// existing variables are remain unchanged, only not existing variables are added</param>
        /// <param name="removeDataNotInSrc">if true, than all data of this variables set is deleted that not exists in 
        /// the set of the target variables.</param>
        /// <param name="copyGlobalState">if true, the values of the global properties are copied from the target</param>
        /// <param name="excludeModifiedState">if true, than no data is copied from the source with InstanceDataStatusTypes.validModified</param>
        /// <returns>returns true, if merge was sucessfully</returns>
        public bool Merge(InstanceVariables data, bool overwriteExisting, bool removeDataNotInSrc,
                          bool copyGlobalState, bool excludeModifiedState)
        {
            // Merging a set into itself does nothing and reports success.
            if (this == data)
                return true;

            MergeParameters(data.Variables, Variables, overwriteExisting, removeDataNotInSrc, excludeModifiedState);

            // Groups are paired by position, not by BlockType, so both sets need the same group
            // order. Source groups beyond this set's count are ignored, and blocks or groups
            // present only here keep their variables even when removeDataNotInSrc is true.
            for (int i = 0; i < Groups.Count; i++)
            {
                if (i < data.Groups.Count)
                {
                    foreach (Block b in data.Groups[i].Blocks)
                    {
                        Block thisBlock = Groups[i].Blocks.GetItemByName(b.BlockNo);
                        if (thisBlock == null)
                        {
                            // A missing block is created from the source's BlockNo, which must
                            // parse as an int; otherwise int.Parse throws and the merge stops
                            // part-way.
                            thisBlock = new Block(int.Parse(b.BlockNo));
                            Groups[i].Blocks.Add(thisBlock);
                            thisBlock.BlockType = b.BlockType;
                        }

                        MergeParameters(b.Variables, thisBlock.Variables, overwriteExisting, removeDataNotInSrc, excludeModifiedState);
                    }
                } // if
            }

            // Copies Persistent, DataSetState, ProvDataSetState and UploadState; ModifiedInDevice
            // is never taken from the source.
            if (copyGlobalState)
            {
                Persistent = data.Persistent;
                DataSetState = data.DataSetState;
                provDataSetState = data.provDataSetState;
                uploadState = data.uploadState;
            }

            return true;
        }

        public bool MergeParameters(InstanceVariableCollection varListSrc,
                                    InstanceVariableCollection varListDest,
                                    bool overwriteExisting,
                                    bool removeDataNotInSrc,
                                    bool excludeModifiedState)
        {
            // When both sides are the same list there is nothing to merge.
            if (varListSrc == varListDest)
                return true;

            foreach (InstanceVariable ivSrc in varListSrc)
            {
                // Variables are matched by ID. With overwriteExisting false, variables already
                // here keep their values and only absent IDs are added.
                if (varListDest.GetItemByID(ivSrc.ID) != null)
                {
                    if (overwriteExisting)
                    {
                        if (excludeModifiedState)
                        {
                            // With excludeModifiedState set, a destination entry whose status is
                            // validModified is kept, so edits marked by SetOfflineValue survive
                            // the merge.
                            if (!(varListDest.GetItemByID(ivSrc.ID).Status == InstanceDataStatusTypes.validModified))
                            {
                                varListDest[ivSrc.ID] = ivSrc;
                            }
                        }
                        else
                            varListDest[ivSrc.ID] = ivSrc;
                    } // if
                }
                else
                {
                    // A missing ID is first added as an empty entry of the same type and only then
                    // assigned through the indexer, just like an existing one.
                    varListDest.Add(new InstanceVariable(ivSrc.ID, ivSrc.DataType));
                    varListDest[ivSrc.ID] = ivSrc;
                } // if (varListDest.GetItemByID(ivSrc.ID) != null)
            } // foreach (InstanceVariable ivSrc in varListSrc)

            if (removeDataNotInSrc)
            {
                // Removals are collected first and applied after the loop, so varListDest is not
                // changed while it is being enumerated.
                ArrayList rmList = new ArrayList();
                foreach (InstanceVariable dest in varListDest)
                {
                    if (varListSrc.GetItemByID(dest.ID) == null)
                    {
                        rmList.Add(dest);
                    }
                }
                for (int i = 0; i < rmList.Count; i++)
                {
                    InstanceVariable iv = rmList[i] as InstanceVariable;
                    varListDest.Remove(iv);
                }
            } // if

            return true;
        }

        /// <summary>
        /// Clears the modified flag of every global and block variable; statuses stay as they are.
        /// </summary>
        public void ResetModified()
        {
            foreach (InstanceVariable iv in Variables)
            {
                iv.ResetModified();
            }

            for (int i = 0; i < Groups.Count; i++)
            {
                foreach (Block b in Groups[i].Blocks)
                {
                    foreach (InstanceVariable iv in b.Variables)
                    {
                        iv.ResetModified();
                    }
                }
            }
        }

        /// <summary>
        /// Sets every global and block variable back to defaultData through the Status property;
        /// modified flags are left untouched.
        /// </summary>
        public void ResetStateOfAllParameters()
        {
            foreach (InstanceVariable iv in Variables)
            {
                iv.Status = InstanceDataStatusTypes.defaultData;
            } // foreach (InstanceVariable iv in Variables) 

            for (int i = 0; i < Groups.Count; i++)
            {
                foreach (Block b in Groups[i].Blocks)
                {
                    foreach (InstanceVariable iv in b.Variables)
                    {
                        iv.Status = InstanceDataStatusTypes.defaultData;
                    } // foreach (InstanceVariable iv in b.Variables) 
                }
            }
        } // ResetStateOfAllParameters

        /// <summary>
        /// Works like the overload above but skips variables whose ID appears in the array. IDs are
        /// compared exactly, and a null array makes Contains throw.
        /// </summary>
        public void ResetStateOfAllParameters(string[] excludedParameters)
        {
            foreach (InstanceVariable iv in Variables)
            {
                if (!excludedParameters.Contains(iv.ID))
                    iv.Status = InstanceDataStatusTypes.defaultData;
            } // foreach (InstanceVariable iv in Variables) 

            for (int i = 0; i < Groups.Count; i++)
            {
                foreach (Block b in Groups[i].Blocks)
                {
                    foreach (InstanceVariable iv in b.Variables)
                    {
                        if (!excludedParameters.Contains(iv.ID))
                            iv.Status = InstanceDataStatusTypes.defaultData;
                    } // foreach (InstanceVariable iv in b.Variables) 
                }
            }
        } // ResetStateOfAllParameters

        // Returns the list of all existing block types of the indxi data set 
        public string[] BlockNames
        {
            get
            {
                // Lists each group's BlockType in Groups order, duplicates included; an empty
                // Groups list gives an empty array.
                ArrayList bl = new ArrayList();
                for (int i = 0; i < Groups.Count; i++)
                {
                    bl.Add(Groups[i].BlockType);
                }

                string[] blockTypes = new string[bl.Count];
                bl.CopyTo(blockTypes);
                return blockTypes;
            }
        } // BlockNames

        /// <summary>
        /// Starts at defaultData and replaces the running value whenever status2GtStatus1 ranks the
        /// next status higher. Example: allDataLoaded, validModified, defaultData steps 1 to 3,
        /// then to 2, then stays at 2, giving validModified.
        /// </summary>
        public InstanceDataStatusTypes BuildDatasetStatus()
        {
            int retCode = (int)InstanceDataStatusTypes.defaultData;
            foreach (InstanceVariable iv in Variables)
            {
                int status = (int)iv.Status;
                if (status2GtStatus1(retCode, status))
                    retCode = status;
            }

            for (int i = 0; i < Groups.Count; i++)
            {
                foreach (Block block in Groups[i].Blocks)
                {
                    foreach (InstanceVariable iv in block.Variables)
                    {
                        int status = (int)iv.Status;
                        if (status2GtStatus1(retCode, status))
                            retCode = status;
                    }
                } // foreach (Block block in Groups[i].Blocks)
            } // for (int i = 0; i < Groups.Count; i++)

            return (InstanceDataStatusTypes)retCode;
        }

        /// <summary>
        /// The ranking runs defaultData (or 0) &lt; allDataLoaded &lt; validModified &lt;
        /// invalidModified. From 0 or defaultData any different value wins, including values such
        /// as SimulationValue, and invalidModified and the values 5 to 8 never yield. So after a
        /// value above 4 is taken, later statuses are ignored and the result depends on visit
        /// order.
        /// </summary>
        private bool status2GtStatus1(int stat1, int stat2)
        {
            switch (stat1)
            {
                case 0:
                case (int)InstanceDataStatusTypes.defaultData:
                    if (stat2 != stat1)
                        return true;
                    return false;

                case (int)InstanceDataStatusTypes.validModified:
                    if (stat2 == (int)InstanceDataStatusTypes.invalidModified)
                        return true;
                    return false;

                case (int)InstanceDataStatusTypes.allDataLoaded:
                    if ((stat2 == (int)InstanceDataStatusTypes.validModified) ||
                        (stat2 == (int)InstanceDataStatusTypes.invalidModified))
                        return true;
                    return false;

                case (int)InstanceDataStatusTypes.invalidModified:
                    return false;

                default:
                    return false;
            }
        } // status2GtStatus1

        /// <summary>
        /// An unknown string maps to none.
        /// </summary>
        public static BlockTypes StringToBlockTypes(string strType)
        {
            // Matching is exact and case-sensitive, so "sb" falls to the default branch and gives
            // none, as "none" does.
            switch (strType)
            {
                case "SB":
                    return BlockTypes.SB;
                case "EB":
                    return BlockTypes.EB;
                case "FB":
                    return BlockTypes.FB;
                case "AB":
                    return BlockTypes.AB;
                case "PB":
                    return BlockTypes.PB;
                case "LT":
                    return BlockTypes.LT;
                case "MB":
                    return BlockTypes.MB;
                case "TB":
                    return BlockTypes.TB;
                case "CB":
                    return BlockTypes.CB;
                case "FFB":
                    return BlockTypes.FFB;

                default:
                    return BlockTypes.none;
            }
        } // StringToBlockTypes

        public void UpdateBlockGroups()
        {
            // Appends CB at the end only when it is missing. For example, a set loaded with the
            // nine groups SB to TB gets CB at index 9, matching the order the bool constructor
            // builds, which Merge pairs by position.
            if (Groups.GetItemByType("CB") == null)
            {
                Groups.Add(new BlockGroup("CB"));
            }
        }

        #region Serialization
        public string Serialize()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(InstanceVariables));
            StringWriter sw = new StringWriter();

            serializer.Serialize(sw, this);

            string xmlStr = sw.ToString();

            // Every tab in the produced text becomes a character reference. An XML parser
            // normalizes literal tabs in attribute values to spaces, but the reference keeps them
            // as tabs on reading.
            if (xmlStr.IndexOf("\t") >= 0)
            {
                xmlStr = xmlStr.Replace("\t", "&#x9;");
            }

            return xmlStr;
        }

        public static InstanceVariables DeSerialize(String content)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(InstanceVariables));
            StringReader sr = new StringReader(content);
            // DTD processing is prohibited and no resolver is set, so the input cannot pull in a
            // DTD or external entities.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };

            try
            {
                InstanceVariables iv = (InstanceVariables)serializer.Deserialize(XmlReader.Create(sr, settings));
                // A set loaded without a CB group gets one appended before it is returned.
                iv.UpdateBlockGroups();
                return iv;
            }
            catch (Exception ex)
            {
                // Any failure, including malformed XML, is only written to the debug output; the
                // caller gets null and must check for it.
                System.Diagnostics.Debug.WriteLine("unknown instance data: " + ex.Message);

                if (ex.InnerException != null)
                    System.Diagnostics.Debug.WriteLine("unknown instance data: " + ex.InnerException.Message);
            }
            return null;
        }
        #endregion Serialization

        #endregion Methods
    }

    /// <summary>
    /// Holds the blocks of one block type. The parameterless constructor serves XmlSerializer and
    /// leaves BlockType empty until the attribute is read.
    /// </summary>
    public class BlockGroup
    {
        #region Fields

        [XmlArrayItem(typeof(Block))]
        public BlockList Blocks;
        private string blockType;

        #endregion Fields

        #region Constructors

        public BlockGroup()
        {
            Blocks = new BlockList();
            blockType = "";
        }

        public BlockGroup(string blockType)
        {
            Blocks = new BlockList();
            this.blockType = blockType;
        }

        #endregion Constructors

        #region Properties

        [XmlAttribute]
        public string BlockType
        {
            get => blockType;
            set => blockType = value;
        }

        #endregion Properties
    }

    /// <summary>
    /// One block instance: its number kept as text, its type and its own variable list. Blocks are
    /// looked up by that number text.
    /// </summary>
    public class Block
    {
        #region Fields

        private string blockNo;
        private string blockType;
        [XmlArrayItem(typeof(InstanceVariable))]
        [XmlArrayItem(typeof(InstanceVariableArray))]
        public InstanceVariableCollection Variables;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Leaves blockNo null, so BlockNoInt throws until BlockNo is set.
        /// </summary>
        public Block()
        {
            this.Variables = new InstanceVariableCollection();
        }

        public Block(int no)
        {
            blockNo = no.ToString();
            this.Variables = new InstanceVariableCollection();
        }

        #endregion Constructors

        #region Properties

        [XmlAttribute]
        public string BlockNo
        {
            get => blockNo;
            set => blockNo = value;
        }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public int BlockNoInt
        {
            // Parses on every read; a null or non-numeric BlockNo makes int.Parse throw.
            get { return int.Parse(blockNo); }
        }

        [XmlAttribute]
        public string BlockType
        {
            get => blockType;
            set => blockType = value;
        }

        #endregion Properties

        #region Methods

        public void ResetModified()
        {
            foreach (InstanceVariable iv in Variables)
            {
                iv.ResetModified();
            }
        }

        public bool Modified
        {
            get
            {
                // True when any variable has a nonzero modified flag; a block with no variables
                // reports false.
                bool isModified = false;
                foreach (InstanceVariable iv in Variables)
                {
                    isModified |= (iv.Modified != 0);
                }

                return isModified;
            }
        } // Modified

        /// <summary>
        /// Gives every variable the same status and sets modified to 1 when the flag is true,
        /// otherwise 0.
        /// </summary>
        public void SetStatus(InstanceVariables.InstanceDataStatusTypes stat, bool modified)
        {
            foreach (InstanceVariable iv in Variables)
            {
                iv.Status = stat;
                iv.Modified = (modified) ? 1 : 0;
            }
        }

        #endregion Methods
    }

    /// <summary>
    /// One parameter value stored as text, with its type, status, modified flag and block
    /// placement. Mo, St, VS, DT, BN and BT are the XML attributes; their long-named twins read and
    /// write the same fields and are skipped by XML and JSON serialization.
    /// </summary>
    public class InstanceVariable
    {
        #region Fields

        private string id;
        private string valueStr;
        private InstanceVariables.InstanceDataTypes dataType;
        private InstanceVariables.InstanceDataStatusTypes status;
        private int modified;
        private int blockNo;
        private string blockType;
        /// <summary>
        /// ParameterStatus is XmlIgnore, so this field is back at 0 after an XML round trip; only
        /// Clone carries it over.
        /// </summary>
        private int parameterStatus;

        /// <summary>
        /// Text stored for infinite values; DoubleParse and FloatParse check for exactly these
        /// strings before any numeric parsing.
        /// </summary>
        public static String PositiveInfinite = "Infinity";
        public static String NegativeInfinite = "-Infinity";

        #endregion Fields

        #region Constructors

        public InstanceVariable()
        {
            id = "";
            valueStr = "";
            status = InstanceVariables.InstanceDataStatusTypes.defaultData;
            dataType = InstanceVariables.InstanceDataTypes.Ascii;
            modified = 0;
            blockNo = 0;
            blockType = "";
            parameterStatus = 0;
        }

        public InstanceVariable(String Id, InstanceVariables.InstanceDataTypes dataType)
        {
            this.id = Id;
            this.valueStr = "";
            this.dataType = dataType;
            this.status = InstanceVariables.InstanceDataStatusTypes.defaultData;
            this.blockNo = 0;
            this.blockType = "";
        }

        public InstanceVariable(String Id, InstanceVariables.InstanceDataTypes dataType, int blockNo, String blockType)
        {
            this.id = Id;
            this.valueStr = "";
            this.dataType = dataType;
            this.status = InstanceVariables.InstanceDataStatusTypes.defaultData;
            this.blockNo = blockNo;
            this.blockType = blockType;
        }

        /// <summary>
        /// Copies every field through the properties, so the Status setter runs. The copy refers to
        /// the same immutable value string.
        /// </summary>
        public InstanceVariable Clone()
        {
            InstanceVariable newVar = new InstanceVariable();
            newVar.BlockNo = BlockNo;
            newVar.BlockType = BlockType;
            newVar.DataType = DataType;
            newVar.ID = ID;
            newVar.Modified = Modified;
            newVar.ParameterStatus = ParameterStatus;
            newVar.Status = Status;
            newVar.ValueStr = ValueStr;

            return newVar;
        }

        #endregion Constructors

        #region Properties

        [XmlAttribute]
        public int Mo
        {
            get => modified;
            set => modified = value;
        }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public int Modified
        {
            get => modified;
            set => modified = value;
        }

        [XmlAttribute]
        public string ID
        {
            get => id;
            set => id = value;
        }

        [XmlAttribute]
        public InstanceVariables.InstanceDataStatusTypes St
        {
            get => status;
            set => status = value;
        }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public InstanceVariables.InstanceDataStatusTypes Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
                SetDebug(true);
            }
        }

        [XmlIgnore]
        public int ParameterStatus
        {
            get => parameterStatus;
            set => parameterStatus = value;
        }

        [XmlAttribute]
        public string VS
        {
            get { return this.ValueStr; }
            set { ValueStr = value; }
        }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public string ValueStr
        {
            get
            {
                return valueStr;
            }
            set
            {
                this.valueStr = value;
                SetDebug();
            }
        }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public int ValueInt
        {
            get
            {
                int val = 0;

                // Empty text reads as 0. Null, non-numeric or out-of-range text makes int.Parse
                // throw; the exception is caught and also gives 0. Parsing follows the current
                // culture.
                if (ValueStr == "")
                    return 0;

                try
                {
                    val = int.Parse(ValueStr);
                }
                catch
                {
                    val = 0;
                }

                return val;
            }
            set
            {
                ValueStr = value.ToString();
            }
        }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public long ValueLong
        {
            get
            {
                // Follows the same rules with the long range, e.g. "5000000000" reads correctly
                // here but reads as 0 through ValueInt because int.Parse overflows.
                if (ValueStr == "")
                    return 0;
                long val;
                try
                {
                    val = long.Parse(ValueStr);
                }
                catch
                {
                    val = 0;
                }

                return val;
            }
            set
            {
                ValueStr = value.ToString();
            }
        }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public bool ValueBool
        {
            get
            {
                if (String.IsNullOrEmpty(ValueStr))
                {
                    return false;
                }

                // Only the exact text "1" is true; "true", "0" and any other text read as false.
                return ValueStr == "1";
            }
            set
            {
                this.ValueStr = value ? "1" : "0";
            }
        }

        private void SetDebug(bool stat = false)
        {
        }


        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public double ValueDbl
        {
            set
            {
                // Infinities are written as the fixed strings so that DoubleParse can recognise
                // them; other values use ToString with the current culture.
                if (double.IsNegativeInfinity(value))
                {
                    ValueStr = NegativeInfinite; // = -Infinity
                }
                else if (double.IsPositiveInfinity(value))
                {
                    ValueStr = PositiveInfinite; // = Infinity
                }
                else
                {
                    ValueStr = value.ToString();
                }
            }
            get
            {
                double val = 0.0;

                // Parse failures read as 0.0. Null text throws on Trim inside DoubleParse and is
                // caught the same way.
                if (ValueStr == "")
                    return 0.0;

                try
                {
                    val = DoubleParse(ValueStr);
                }
                catch
                {
                    val = 0.0;
                }

                return val;
            }
        }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public float ValueFloat
        {
            get
            {
                float val = 0.0f;

                if (ValueStr == "")
                    return 0.0f;

                try
                {
                    val = FloatParse(ValueStr);
                }
                catch
                {
                    val = 0.0f;
                }

                return val;
            }
            set
            {
                // Float infinities use the same strings as double infinities, so either reader
                // maps them back.
                if (Single.IsNegativeInfinity(value))
                {
                    ValueStr = NegativeInfinite; // = -Infinity
                }
                else if (Single.IsPositiveInfinity(value))
                {
                    ValueStr = PositiveInfinite; // = Infinity
                }
                else
                {
                    ValueStr = value.ToString();
                }
            }
        }

        [XmlAttribute]
        public InstanceVariables.InstanceDataTypes DT
        {
            get { return this.dataType; }
            set { this.dataType = value; }
        }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public InstanceVariables.InstanceDataTypes DataType
        {
            set
            {
                this.dataType = value;
            }
            get
            {
                return dataType;
            }
        }

        [XmlAttribute]
        public int BN
        {
            get { return blockNo; }
            set { blockNo = value; }
        }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public int BlockNo
        {
            get => blockNo;
            set => blockNo = value;
        }


        [XmlAttribute]
        public string BT
        {
            get { return blockType; }
            set { blockType = value; }
        }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public string BlockType
        {
            get => blockType;
            set => blockType = value;
        }

        /// <summary>
        /// Clears only the modified flag; Status keeps its value.
        /// </summary>
        public virtual void ResetModified()
        {
            modified = 0;
        }

        /// <summary>
        /// Marks the value as changed offline without altering its text.
        /// </summary>
        public void SetOfflineChanged()
        {
            this.modified = 1;
            this.status = InstanceVariables.InstanceDataStatusTypes.validModified;
        }

        public void SetOfflineValue(String value)
        {
            ValueStr = value;
            // Status and modified are written to the fields directly, after the value setter has
            // stored the text.
            this.status = InstanceVariables.InstanceDataStatusTypes.validModified;
            this.modified = 1;
        }

        public void SetOfflineValue(int value)
        {
            ValueInt = value;
            this.status = InstanceVariables.InstanceDataStatusTypes.validModified;
            this.modified = 1;
        }

        public void SetOfflineValue(double value)
        {
            ValueDbl = value;
            this.status = InstanceVariables.InstanceDataStatusTypes.validModified;
            this.modified = 1;
        }

        public void SetOfflineValue(bool value)
        {
            this.ValueBool = value;
            this.status = InstanceVariables.InstanceDataStatusTypes.validModified;
            this.modified = 1;
        }

        public void SetOnlineValue(String value)
        {
            ValueStr = value;
            // Online values count as loaded and unmodified, the opposite of SetOfflineValue.
            this.status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            this.modified = 0;
        }

        public void SetOnlineValue(int value)
        {
            ValueInt = value;
            this.status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            this.modified = 0;
        }

        public void SetOnlineValue(double value)
        {
            ValueDbl = value;
            this.status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            this.modified = 0;
        }

        public void SetOnlineValue(bool value)
        {
            this.ValueBool = value;
            this.status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            this.modified = 0;
        }

        /// <summary>
        /// Correct conversion from string to double independant from conversion settings of double format from OS.
        /// </summary>
        /// <param name="stringNum">number as string</param>
        /// <returns>conversion double</returns>
        private static double DoubleParse(String stringNum)
        {
            // Text that is empty after trimming reads as 0.0, and the infinity strings are checked
            // before any separator rewriting.
            stringNum = stringNum.Trim();

            if (String.IsNullOrEmpty(stringNum))
                return 0.0;

            if (stringNum == PositiveInfinite)
                return Double.PositiveInfinity;

            if (stringNum == NegativeInfinite)
                return Double.NegativeInfinity;

            string decimalSeparator = SystemProperties.NumberDecimalSeparator();
            // Both '.' and ',' are replaced by the separator string from SystemProperties, and
            // TryParse then reads with the current culture. For example, with separator ',' the
            // text "3.25" becomes "3,25" and parses to 3.25.
            stringNum = stringNum.Replace(".", decimalSeparator);
            stringNum = stringNum.Replace(",", decimalSeparator);

            Double result;

            try
            {
                // Text that TryParse rejects returns 0.0 instead of throwing.
                if (!Double.TryParse(stringNum, out result))
                {
                    return 0.0;
                }
            }
            catch
            {
                return 0.0;
            }

            return result;
        }

        /// <summary>
        /// Correct conversion from string to float independant from conversion settings of double format from OS.
        /// </summary>
        /// <param name="stringNum">number as string</param>
        /// <returns>conversion float</returns>
        private static float FloatParse(String stringNum)
        {
            stringNum = stringNum.Trim();

            if (String.IsNullOrEmpty(stringNum))
                return 0.0f;

            if (stringNum == PositiveInfinite)
                return Single.PositiveInfinity;

            if (stringNum == NegativeInfinite)
                return Single.NegativeInfinity;

            string decimalSeparator = SystemProperties.NumberDecimalSeparator();
            // Uses the same rewriting as DoubleParse, so both readers accept either separator.
            stringNum = stringNum.Replace(".", decimalSeparator);
            stringNum = stringNum.Replace(",", decimalSeparator);

            float result;

            try
            {
                if (!Single.TryParse(stringNum, out result))
                {
                    return 0.0f;
                }
            }
            catch
            {
                return 0.0f;
            }

            return result;
        }

        #endregion Methods
    }
}
