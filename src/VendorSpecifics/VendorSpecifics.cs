/*
 * Loads vendor settings by finding VendorSpecifics.xml, walking up from the executing assembly's
 * folder, and deserializing it with XmlSerializer into a VendorSpecifics graph. It then looks for
 * an extra folder, under common application data for the vendor name or else beside the main XML,
 * and appends each subfolder's vendor name and file extensions to AdditionalFileExtensions.
 * SubDevId's static lookup goes through GetInstance, so each lookup reads and deserializes the
 * files again. DeviceNameSubDevIdCollection holds name-to-id pairs, matched by comparing
 * upper-cased names.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;

namespace VendorSpecifics
{
	public class SubDevId
	{
        /// <summary>
        /// Builds a fresh VendorSpecifics from disk on every call and returns its SubDevId, so
        /// exceptions from a missing main XML surface here.
        /// </summary>
        private static SubDevId GetInstance()
        {
            return VendorSpecifics.GetInstance().SubDevId;
        }





		/// <summary>
		/// Starts empty, but XmlSerializer may replace it through the SubDevIds setter when the
		/// file holds DeviceSubDevId items.
		/// </summary>
		private DeviceNameSubDevIdCollection subDevIds = new DeviceNameSubDevIdCollection();



        public SubDevId()
		{
		}

        [XmlArrayItem("DeviceSubDevId")]
        public DeviceNameSubDevIdCollection SubDevIds
        {
            get { return subDevIds; }
            set { subDevIds = value; }
        }

        /// <summary>
        /// Leaves exactly one default entry, reusing the existing collection when there is one, so
        /// stale entries never survive.
        /// </summary>
        internal void CreateSubIds()
        {
            if (subDevIds != null)
                subDevIds.Clear();
            else
                subDevIds = new DeviceNameSubDevIdCollection();

            subDevIds.Add(new DeviceNameSubDevId("Modbus Module", "160770"));
        }

        /// <summary>
        /// Yields an empty string, not null, when the list is absent or no name matches, so callers
        /// can test with IsNullOrEmpty.
        /// </summary>
        public static string GetSubDeviceId(string sDeviceName)
        {
            SubDevId vendor = GetInstance();
            if (vendor == null || vendor.SubDevIds == null)
                return string.Empty;

            DeviceNameSubDevId item = vendor.SubDevIds.GetItemByDeviceName(sDeviceName);
            if (item == null)
                return string.Empty;

            return item.SubDeviceId;
        }
	}


    [Serializable()]
    public class DeviceNameSubDevIdCollection : System.Collections.CollectionBase
    {
        public DeviceNameSubDevId this[int index]
        {
            get { return (DeviceNameSubDevId)List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// The setter replaces the first entry whose name matches the key, ignoring case, and
        /// appends the value when none matches, so it never adds a duplicate.
        /// </summary>
        public DeviceNameSubDevId this[string deviceName]
        {
            get { return GetItemByDeviceName(deviceName); }
            set
            {
                for (int i = 0; i < List.Count; ++i)
                {
                    if (((DeviceNameSubDevId)List[i]).DeviceName.ToUpper(invariantCulture) == deviceName.ToUpper(invariantCulture))
                    {
                        List[i] = value;
                        return;
                    }
                }
                List.Add(value);
            }
        }

        /// <summary>
        /// A name already present, in any case, trips the debug assert and is not added; 0 is
        /// returned, which is also the index of the first item.
        /// </summary>
        public int Add(DeviceNameSubDevId value)
        {
            if (null != GetItemByDeviceName(value.DeviceName))
            {
                Debug.Assert(false, "Item already in Collection", "Class:" + this.GetType().Name + " Item:" + value.DeviceName);
                return 0;
            }
            return List.Add(value);
        }

        public int IndexOf(DeviceNameSubDevId value)
        {
            return List.IndexOf(value);
        }

        public void Insert(int index, DeviceNameSubDevId value)
        {
            List.Insert(index, value);
        }

        public void Remove(DeviceNameSubDevId value)
        {
            List.Remove(value);
        }

        public bool Contains(DeviceNameSubDevId value)
        {
            return List.Contains(value);
        }

        /// <summary>
        /// Linear scan returning the first case-insensitive match, or null; e.g. "modbus module"
        /// finds "Modbus Module".
        /// </summary>
        public DeviceNameSubDevId GetItemByDeviceName(string deviceName)
        {
            for (int i = 0; i < List.Count; ++i)
            {
                if (((DeviceNameSubDevId)List[i]).DeviceName.ToUpper(invariantCulture) == deviceName.ToUpper(invariantCulture))
                {
                    return (DeviceNameSubDevId)List[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Upper-casing uses the "en" culture, so the comparison does not follow the current thread
        /// culture.
        /// </summary>
        System.Globalization.CultureInfo invariantCulture = new System.Globalization.CultureInfo("en");
    }



    [Serializable()]
    public class DeviceNameSubDevId
    {
        private string deviceName;
        private string subDeviceId;



        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create items before setting the
        /// attributes.
        /// </summary>
        public DeviceNameSubDevId()
        {
        }

        public DeviceNameSubDevId(string deviceName, string subDeviceId)
        {
            DeviceName = deviceName;
            SubDeviceId = subDeviceId;
        }


        [XmlAttribute]
        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; }
        }

        [XmlAttribute]
        public string SubDeviceId
        {
            get { return subDeviceId; }
            set { subDeviceId = value; }
        }
    }





    [Serializable()]
    public class VendorSpecifics
    {
        /// <summary>
        /// Name looked up both for the main file and inside each additional vendor subfolder.
        /// </summary>
        static readonly string VendorSpecificsXmlFileName = "VendorSpecifics.xml";

        static readonly string AdditionalVendorSpecificsPath = "AdditionalVendorSpecifics";

        protected internal static VendorSpecifics GetInstance()
        {
            VendorSpecifics vendor;
            string filePath = string.Empty;
            try
            {
                // Search starts at the folder holding the executing assembly; an empty result
                // fails File.Exists and ends in LoadXmlException.
                filePath = FindPathToVendorSpecificsXml(
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
                if (File.Exists(filePath))
                {
                    using (FileStream fs = File.OpenRead(filePath))
                    {
                        using (TextReader reader = new StreamReader(fs, Encoding.UTF8))
                        {
                            XmlSerializer s = new XmlSerializer(typeof(VendorSpecifics));
                            vendor = (VendorSpecifics)s.Deserialize(reader);
                            reader.Close();
                        }
                    }
                }
                else
                {
                    Debugger.Log(0, "err", " Could not load file \"" + filePath + "\"");
                    throw new LoadXmlException(VendorSpecificsXmlFileName, "File \"" + filePath + "\" not found");
                }
            }
            catch (Exception ex)
            {
                // Both a missing file and a deserialization failure are logged and rethrown, so
                // callers get no partial object.
                Debugger.Log(0, "err", " error" + ex.Message + ex.StackTrace);
                throw ex;
            }
            // Falls back to all defaults if deserialization produced no object.
            if (vendor == null)
            {
                vendor = new VendorSpecifics();
            }
            // Failures from here on are only logged; the main settings are still returned, keeping
            // any extensions appended before the failure.
            try
            {
                // Additional vendor specifics should be placed here 
                string oemDir = string.Empty;
                // The common application data folder takes priority; the folder beside the main
                // XML is tried only when that one does not exist.
                string oemDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    vendor.VendorName);
                string additionalVendorSpecPath = Path.Combine(oemDataDir, AdditionalVendorSpecificsPath);
                if (Directory.Exists(additionalVendorSpecPath))
                {
                    oemDir = additionalVendorSpecPath;
                }
                else
                {
                    string helpPath = Path.Combine(Path.GetDirectoryName(filePath), AdditionalVendorSpecificsPath);
                    Trace.WriteLine("try to read OEM vendor from \"" + helpPath + "\"");
                    if (Directory.Exists(helpPath))
                        oemDir = helpPath;
                }
                Trace.WriteLine("OEM found in \"" + oemDir + "\"");

                // With neither folder present, oemDir stays empty and no additional vendors are
                // read.
                if (false == string.IsNullOrEmpty(oemDir))
                {
                    string[] directories = Directory.GetDirectories(oemDir);

                    foreach (string directory in directories)
                    {
                        string additionalFilePath = Path.Combine(directory, VendorSpecificsXmlFileName);
                        // Subfolders without their own VendorSpecifics.xml are skipped silently.
                        if (File.Exists(additionalFilePath))
                        {
                            using (FileStream fs = File.OpenRead(additionalFilePath))
                            {
                                using (TextReader reader = new StreamReader(fs, Encoding.UTF8))
                                {
                                    XmlSerializer s = new XmlSerializer(typeof(VendorSpecifics));
                                    VendorSpecifics vendorspecifics = (VendorSpecifics)s.Deserialize(reader);
                                    reader.Close();

                                    // Only the vendor name and file extensions of each additional
                                    // file are kept; the rest of that object is dropped.
                                    vendor.AdditionalFileExtensions.VendorFileExts.Add(
                                        new VendorFileExtension(vendorspecifics.VendorName, vendorspecifics.FileExtensions));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debugger.Log(0, "err", " error" + ex.Message + ex.StackTrace);
            }
            return vendor;
        }

        /// <summary>
        /// Checks filePath, then filePath\XML, then moves to the parent. It stops with an empty
        /// string after checking a folder whose name ends in "DTM", any case, or whose parent is a
        /// drive root. E.g. C:\A\B checks B, then A; A's parent C:\ is a root, so C:\ itself is
        /// never searched.
        /// </summary>
        static string FindPathToVendorSpecificsXml(string filePath)
        {
            string fileName = Path.GetFileName(filePath);
            string directory = Path.GetDirectoryName(filePath);
            if (File.Exists(Path.Combine(filePath, VendorSpecificsXmlFileName)))
            {
                return Path.Combine(filePath, VendorSpecificsXmlFileName);
            }
            else
            {
                string xmlDirectory = Path.Combine(filePath, "XML");
                if (Directory.Exists(xmlDirectory))
                {
                    if (File.Exists(Path.Combine(xmlDirectory, VendorSpecificsXmlFileName)))
                    {
                        return Path.Combine(xmlDirectory, VendorSpecificsXmlFileName);
                    }
                }
                if (fileName.ToUpper(System.Globalization.CultureInfo.InvariantCulture).EndsWith("DTM"))
                {
                    return string.Empty;
                }
                else if (directory.Equals(Path.GetPathRoot(directory)))
                {
                    return string.Empty;
                }
                else
                    return FindPathToVendorSpecificsXml(directory);
            }
        }


		/// <summary>
		/// Every sub-object gets a default because the serializer only sets elements present in the
		/// XML; AdditionalFileExtensions must also exist before GetInstance appends to it.
		/// </summary>
		public VendorSpecifics()
		{
            VendorName = "";
            HasMultiViewer = false;
            FileExtensions = new FileExtensions();
            DtmProgIds = new DtmProgIds();
            Service = new Service();
            SubDevId = new SubDevId();
            PathReferences = new PathReferences();
            AdditionalFileExtensions = new AdditionalFileExtensions();
        }

        [XmlAttribute]
        public string VendorName { get; set; }

        [XmlAttribute]
        public bool HasMultiViewer { get; set; }

        [XmlElement]
        public FileExtensions FileExtensions { get; set; }

        [XmlElement]
        public DtmProgIds DtmProgIds { get; set; }

        [XmlElement]
        public Service Service { get; set; }

        [XmlElement]
        public SubDevId SubDevId { get; set; }

        [XmlElement]
        public PathReferences PathReferences { get; set; }


        /// <summary>
        /// Never read from or written to XML; filled only at runtime from the additional vendor
        /// folders.
        /// </summary>
        [XmlIgnore]
        public AdditionalFileExtensions AdditionalFileExtensions { get; set; }
	}
}
