/*
 * Holds the file extensions used for the program's own data files and for importing device data,
 * in a form XmlSerializer reads and writes as attributes and arrays. Each single-extension
 * property stores the raw text and adds a leading dot only on read, so a configuration holding
 * "gnd" and one holding ".gnd" yield the same value. The private list properties gather single
 * extensions and extra arrays into one array per category. The static accessors at the end forward
 * every read to the FileExtensions object returned by VendorSpecifics.GetInstance().
 * CreateFileExtentions fills an instance with the built-in set, including one ImportFileExtension
 * per device type in ImportFileExts; the device-type arrays report each entry's position there.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace VendorSpecifics
{
    /// <summary>
    /// ZALVAREN-files file extensions.
    /// </summary>
    [Serializable]
    public class FileExtensions
    {
        #region private fields

        /// <summary>
        /// Backing fields hold the text exactly as set or deserialized; the public properties below
        /// add the dot only when read.
        /// </summary>
        private string DeviceTrendFileExtValue;
        private string DeviceTrendP3FileExtValue;
        private string DtmTrendFileExtValue;
        private string EchoP1FileExtValue;
        private string EchoP2FileExtValue;
        private string EchoP3FileExtValue;
        private string ImpedanceFileExtValue;
        private string EventListFileExtValue;
        private string NoteFileExtValue;
        private string DataViewerFileExtValue;
        private string PeakIndicatorFileExtValue = ".piv";
        private string BackupDescriptionFileExtValue;
        private string ServiceRecordingInfoFileExtValue = ".sri";
        /// <summary>
        /// Extra trend and echo extensions, merged after the single ones; their getters loop over
        /// them without a null check, so they must hold an array.
        /// </summary>
        private string[] AdditionalTrendExtValue;
        private string[] AdditionalEchoExtValue;

        #endregion

        /// <summary>
        /// Every static accessor in this class goes through here, so it reads whatever
        /// FileExtensions object VendorSpecifics.GetInstance() currently returns, not the instance
        /// it is called on.
        /// </summary>
        private static FileExtensions GetInstance()
        {
            return VendorSpecifics.GetInstance().FileExtensions;
        }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public FileExtensions()
        {
            // Empty arrays rather than null let the AdditionalTrendExt and AdditionalEchoExt
            // getters, which read Length, work on an instance that was never filled.
            this.AdditionalTrendExt = new string[0];
            this.AdditionalEchoExt = new string[0];

            // An empty collection lets the Import list properties run their loops and return empty
            // arrays before any device type is added.
            this.ImportFileExts = new ImportFileExtensionCollection();

            // Empty strings mean no extension: each getter returns them unchanged and the merging
            // lists skip them. This also replaces the initial values given to the peak indicator
            // and service recording info fields; CreateFileExtentions sets the built-in values.
            this.DeviceTrendFileExt = String.Empty;
            this.DeviceTrendP3FileExt = String.Empty;
            this.DtmTrendFileExt = String.Empty;
            this.EchoP1FileExt = String.Empty;
            this.EchoP2FileExt = String.Empty;
            this.EchoP3FileExt = String.Empty;
            this.ImpedanceFileExt = String.Empty;
            this.EventListFileExt = String.Empty;
            this.NoteFileExt = String.Empty;
            this.DataViewerFileExt = String.Empty;
            this.PeakIndicatorFileExt = String.Empty;
            this.BackupDescriptionFileExt = String.Empty;
            this.ServiceRecordingInfoFileExt = String.Empty;
        }

        #region public fields

        #region classical trend/echo file extensions (filed singlewise)

        /// <summary>
        /// Device service trend files extension.
        /// </summary>
        [XmlAttribute("DeviceTrend")]
        public string DeviceTrendFileExt
        {
            // Null or empty is returned as is; otherwise a missing dot is added, so a stored "gnd"
            // reads as ".gnd" and ".gnd" stays unchanged. Every single-extension getter in this
            // file follows these three steps, and because XmlSerializer reads the getter when
            // writing, saved XML gets the dotted form.
            get
            {
                if (string.IsNullOrEmpty(DeviceTrendFileExtValue))
                    return DeviceTrendFileExtValue;

                if (DeviceTrendFileExtValue.StartsWith("."))
                    return DeviceTrendFileExtValue;

                return "." + DeviceTrendFileExtValue;
            }
            // Stores the value untouched, including null; the dot is added only in the getter.
            set { DeviceTrendFileExtValue = value; }
        }

        /// <summary>
        /// Device service trend P3 files extension.
        /// </summary>
        [XmlAttribute("DeviceTrendP3")]
        public string DeviceTrendP3FileExt
        {
            get
            {
                if (string.IsNullOrEmpty(DeviceTrendP3FileExtValue))
                    return DeviceTrendP3FileExtValue;

                if (DeviceTrendP3FileExtValue.StartsWith("."))
                    return DeviceTrendP3FileExtValue;

                return "." + DeviceTrendP3FileExtValue;
            }
            set { DeviceTrendP3FileExtValue = value; }
        }

        /// <summary>
        /// DTM trend files extension.
        /// </summary>
        [XmlAttribute("DtmTrend")]
        public string DtmTrendFileExt
        {
            get
            {
                if (string.IsNullOrEmpty(DtmTrendFileExtValue))
                    return DtmTrendFileExtValue;

                if (DtmTrendFileExtValue.StartsWith("."))
                    return DtmTrendFileExtValue;

                return "." + DtmTrendFileExtValue;
            }
            set { DtmTrendFileExtValue = value; }
        }

        /// <summary>
        /// All known trend files extension.
        /// </summary>
        [XmlIgnore]
        private string[] TrendFileExts
        {
            // Builds a new array on each read in a fixed order: device trend, device trend P3, DTM
            // trend, then every AdditionalTrendExt entry. Null or empty single extensions are left
            // out. Additional entries are copied as they are, and duplicates are kept. With the
            // values from CreateFileExtentions the result is .gnd, .gnd3, .tnd, .t1, .t2, .t3.
            get
            {
                ArrayList list = new ArrayList();

                if (DeviceTrendFileExt != null && DeviceTrendFileExt != "")
                    list.Add(DeviceTrendFileExt);
                if (DeviceTrendP3FileExt != null && DeviceTrendP3FileExt != "")
                    list.Add(DeviceTrendP3FileExt);
                if (DtmTrendFileExt != null && DtmTrendFileExt != "")
                    list.Add(DtmTrendFileExt);
                // Reading AdditionalTrendExt here also rewrites undotted entries in its stored
                // array, as its getter does on every read.
                if (AdditionalTrendExt != null && AdditionalTrendExt.Length > 0)
                    list.AddRange(AdditionalTrendExt);


                // ToArray with typeof(string) yields a string[]; the cast only changes the static
                // type.
                return (String[])list.ToArray(typeof(string));
            }
        }

        /// <summary>
        /// Echo P1 files extension.
        /// </summary>
        [XmlAttribute("EchoP1")]
        public string EchoP1FileExt
        {
            get
            {
                if (string.IsNullOrEmpty(EchoP1FileExtValue))
                    return EchoP1FileExtValue;

                if (EchoP1FileExtValue.StartsWith("."))
                    return EchoP1FileExtValue;

                return "." + EchoP1FileExtValue;
            }
            set { EchoP1FileExtValue = value; }
        }

        /// <summary>
        /// Echo P2 files extension.
        /// </summary>
        [XmlAttribute("EchoP2")]
        public string EchoP2FileExt
        {
            get
            {
                if (string.IsNullOrEmpty(EchoP2FileExtValue))
                    return EchoP2FileExtValue;

                if (EchoP2FileExtValue.StartsWith("."))
                    return EchoP2FileExtValue;

                return "." + EchoP2FileExtValue;
            }
            set { EchoP2FileExtValue = value; }
        }

        /// <summary>
        /// Echo P3 files extension.
        /// </summary>
        [XmlAttribute("EchoP3")]
        public string EchoP3FileExt
        {
            get
            {
                if (string.IsNullOrEmpty(EchoP3FileExtValue))
                    return EchoP3FileExtValue;

                if (EchoP3FileExtValue.StartsWith("."))
                    return EchoP3FileExtValue;

                return "." + EchoP3FileExtValue;
            }
            set { EchoP3FileExtValue = value; }
        }

        /// <summary>
        /// All known echo files extension.
        /// </summary>
        [XmlIgnore]
        private string[] EchoFileExts
        {
            // Same shape as TrendFileExts, for echo files: P1, P2 and P3, then the additional echo
            // extensions. With the built-in values this gives .crv, .cr2, .cr3, .e1, .e2, .e3.
            get
            {
                ArrayList list = new ArrayList();

                if (EchoP1FileExt != null && EchoP1FileExt != "")
                    list.Add(EchoP1FileExt);
                if (EchoP2FileExt != null && EchoP2FileExt != "")
                    list.Add(EchoP2FileExt);
                if (EchoP3FileExt != null && EchoP3FileExt != "")
                    list.Add(EchoP3FileExt);
                if (AdditionalEchoExt != null && AdditionalEchoExt.Length > 0)
                    list.AddRange(AdditionalEchoExt);

                return (String[])list.ToArray(typeof(string));
            }
        }

        /// <summary>
        /// Device service impedance files extension.
        /// </summary>
        [XmlAttribute("Impedance")]
        public string ImpedanceFileExt
        {
            get
            {
                if (string.IsNullOrEmpty(ImpedanceFileExtValue))
                    return ImpedanceFileExtValue;

                if (ImpedanceFileExtValue.StartsWith("."))
                    return ImpedanceFileExtValue;

                return "." + ImpedanceFileExtValue;
            }
            set { ImpedanceFileExtValue = value; }
        }

        /// <summary>
        /// DTM event list files extension.
        /// </summary>
        [XmlAttribute("EventList")]
        public string EventListFileExt
        {
            get
            {
                if (string.IsNullOrEmpty(EventListFileExtValue))
                    return EventListFileExtValue;

                if (EventListFileExtValue.StartsWith("."))
                    return EventListFileExtValue;

                return "." + EventListFileExtValue;
            }
            set { EventListFileExtValue = value; }
        }

        /// <summary>
        /// All known event list files extension.
        /// </summary>
        [XmlIgnore]
        private string[] EventListFileExts
        {
            // Wraps the single event list extension in an array that is empty when none is set, so
            // callers get the same array form as for trends and echoes.
            get
            {
                ArrayList list = new ArrayList();

                if (EventListFileExt != null && EventListFileExt != "")
                    list.Add(EventListFileExt);

                return (String[])list.ToArray(typeof(string));
            }
        }


        /// <summary>
        /// Device service note files extension.
        /// </summary>
        [XmlAttribute("Note")]
        public string NoteFileExt
        {
            get
            {
                if (string.IsNullOrEmpty(NoteFileExtValue))
                    return NoteFileExtValue;

                if (NoteFileExtValue.StartsWith("."))
                    return NoteFileExtValue;

                return "." + NoteFileExtValue;
            }
            set { NoteFileExtValue = value; }
        }

        /// <summary>
        /// Device service data viewer files extension.
        /// </summary>
        [XmlAttribute("DataViewer")]
        public string DataViewerFileExt
        {
            get
            {
                if (string.IsNullOrEmpty(DataViewerFileExtValue))
                    return DataViewerFileExtValue;

                if (DataViewerFileExtValue.StartsWith("."))
                    return DataViewerFileExtValue;

                return "." + DataViewerFileExtValue;
            }
            set { DataViewerFileExtValue = value; }
        }

        /// <summary>
        /// Serialized under the attribute name PeakIndicator; reads add the dot like the other
        /// single extensions.
        /// </summary>
        [XmlAttribute("PeakIndicator")]
        public string PeakIndicatorFileExt
        {
            get
            {
                if (string.IsNullOrEmpty(PeakIndicatorFileExtValue))
                    return PeakIndicatorFileExtValue;

                if (PeakIndicatorFileExtValue.StartsWith("."))
                    return PeakIndicatorFileExtValue;

                return "." + PeakIndicatorFileExtValue;
            }
            set { PeakIndicatorFileExtValue = value; }
        }

        /// <summary>
        /// Device service backup description files extension.
        /// </summary>
        [XmlAttribute("BackupDescription")]
        public string BackupDescriptionFileExt
        {
            get
            {
                if (string.IsNullOrEmpty(BackupDescriptionFileExtValue))
                    return BackupDescriptionFileExtValue;

                if (BackupDescriptionFileExtValue.StartsWith("."))
                    return BackupDescriptionFileExtValue;

                return "." + BackupDescriptionFileExtValue;
            }
            set { BackupDescriptionFileExtValue = value; }
        }

        /// <summary>
        /// Device service recording info files extension.
        /// </summary>
        [XmlAttribute("ServiceRecordingInfo")]
        public string ServiceRecordingInfoFileExt
        {
            get
            {
                if (string.IsNullOrEmpty(ServiceRecordingInfoFileExtValue))
                    return ServiceRecordingInfoFileExtValue;

                if (ServiceRecordingInfoFileExtValue.StartsWith("."))
                    return ServiceRecordingInfoFileExtValue;

                return "." + ServiceRecordingInfoFileExtValue;
            }
            set { ServiceRecordingInfoFileExtValue = value; }
        }

        #endregion

        #region additional classical file extensions (e.g. 3G-devices)

        /// <summary>
        /// Serialized as an AdditionalTrend element holding one Extension element per entry.
        /// </summary>
        [XmlArray("AdditionalTrend")]
        [XmlArrayItem("Extension")]
        public string[] AdditionalTrendExt
        {
            get
            {
                // Adds a missing dot to each non-empty entry by writing back into the stored
                // array. The change therefore persists, and the array returned is that same stored
                // array. Null or empty entries stay as they are. The loop requires the field to be
                // non-null.
                for (int i = 0; i < AdditionalTrendExtValue.Length; i++)
                {
                    string item = AdditionalTrendExtValue[i];

                    if (!String.IsNullOrEmpty(item))
                    {
                        // ensure leading dot
                        if (!item.StartsWith("."))
                            AdditionalTrendExtValue[i] = "." + item;
                    }
                }
                return AdditionalTrendExtValue;
            }
            set
            {
                // Keeps the caller's array itself, so the next read of the getter may change that
                // array's entries in place.
                AdditionalTrendExtValue = value;
            }
        }

        [XmlArray("AdditionalEcho")]
        [XmlArrayItem("Extension")]
        public string[] AdditionalEchoExt
        {
            get
            {
                // Same in-place dot handling as AdditionalTrendExt, applied to the echo array.
                for (int i = 0; i < AdditionalEchoExtValue.Length; i++)
                {
                    string item = AdditionalEchoExtValue[i];
                    if (!String.IsNullOrEmpty(item))
                    {
                        // ensure leading dot
                        if (!item.StartsWith("."))
                            AdditionalEchoExtValue[i] = "." + item;
                    }
                }
                return AdditionalEchoExtValue;
            }
            set
            {
                AdditionalEchoExtValue = value;
            }
        }

        #endregion

        #region additional new file formats (DTM)

        /// <summary>
        /// One ImportFileExtension per device type, each with at most one extension per import file
        /// kind (P1, P2, P3). It is serialized as a DtmDatafiles element with one Extension element
        /// per entry, carrying the DeviceTyp, P1File, P2File and P3File attributes.
        /// </summary>
        [XmlArray("DtmDatafiles")]
        [XmlArrayItem("Extension")]
        public ImportFileExtensionCollection ImportFileExts { get; set; }

        [XmlIgnore]
        private string[] ImportP1FileExts
        {
            // Collects each entry's P1 extension in collection order and skips entries without
            // one. The result lines up index by index with ImportP1FileDeviceTypes, which applies
            // the same test.
            get
            {
                ArrayList list = new ArrayList();

                // ImportFileExts must not be null here; the constructor and CreateFileExtentions
                // both assign a collection.
                for (int i = 0; i < ImportFileExts.Count; i++)
                {
                    ImportFileExtension fi = ImportFileExts[i];
                    if (fi.ImportP1FileExtensions != null && fi.ImportP1FileExtensions != String.Empty)
                    {
                        list.Add(fi.ImportP1FileExtensions);
                    }
                }
                return (String[])list.ToArray(typeof(string));
            }
        }

        [XmlIgnore]
        private string[] ImportP2FileExts
        {
            // Same as ImportP1FileExts, for P2 extensions; with the built-in set all 13 entries at
            // positions 0 to 12 have one.
            get
            {
                ArrayList list = new ArrayList();

                for (int i = 0; i < ImportFileExts.Count; i++)
                {
                    ImportFileExtension fi = ImportFileExts[i];
                    if (fi.ImportP2FileExtensions != null && fi.ImportP2FileExtensions != String.Empty)
                    {
                        list.Add(fi.ImportP2FileExtensions);
                    }
                }
                return (String[])list.ToArray(typeof(string));
            }
        }

        [XmlIgnore]
        private string[] ImportP3FileExts
        {
            // Same as ImportP1FileExts, for P3 extensions, paired by index with
            // ImportP3FileDeviceTypes.
            get
            {
                ArrayList list = new ArrayList();

                for (int i = 0; i < ImportFileExts.Count; i++)
                {
                    ImportFileExtension fi = ImportFileExts[i];
                    if (fi.ImportP3FileExtensions != null && fi.ImportP3FileExtensions != String.Empty)
                    {
                        list.Add(fi.ImportP3FileExtensions);
                    }
                }
                return (String[])list.ToArray(typeof(string));
            }
        }

        [XmlIgnore]
        private int[] ImportP1FileDeviceTypes
        {
            // Returns the collection positions of the entries that have a P1 extension, not device
            // type names. ImportP1FileExtensions[k] therefore belongs to
            // ImportFileExts[ImportP1FileDeviceType[k]]. With the built-in set this is 0, 1, 2, 3,
            // 4, 5, 6, 13, because the one type only P1 knows is added after the 13 P2 entries.
            get
            {
                ArrayList list = new ArrayList();

                for (int i = 0; i < ImportFileExts.Count; i++)
                {
                    ImportFileExtension fi = ImportFileExts[i];
                    if (fi.ImportP1FileExtensions != null && fi.ImportP1FileExtensions != String.Empty)
                    {
                        list.Add(i);
                    }
                }
                return (int[])list.ToArray(typeof(int));
            }
        }

        [XmlIgnore]
        private int[] ImportP2FileDeviceTypes
        {
            // Positions of entries with a P2 extension; with the built-in set these are 0 through
            // 12.
            get
            {
                ArrayList list = new ArrayList();

                for (int i = 0; i < ImportFileExts.Count; i++)
                {
                    ImportFileExtension fi = ImportFileExts[i];
                    if (fi.ImportP2FileExtensions != null && fi.ImportP2FileExtensions != String.Empty)
                    {
                        list.Add(i);
                    }
                }
                return (int[])list.ToArray(typeof(int));
            }
        }

        [XmlIgnore]
        private int[] ImportP3FileDeviceTypes
        {
            // Positions of entries with a P3 extension; with the built-in set these are 0, 1, 2,
            // 3, 4, 6, 14. The entry at position 5 has no P3 extension, and the type only P3 knows
            // is appended last, at 14.
            get
            {
                ArrayList list = new ArrayList();

                for (int i = 0; i < ImportFileExts.Count; i++)
                {
                    ImportFileExtension fi = ImportFileExts[i];
                    if (fi.ImportP3FileExtensions != null && fi.ImportP3FileExtensions != String.Empty)
                    {
                        list.Add(i);
                    }
                }
                return (int[])list.ToArray(typeof(int));
            }
        }

        #endregion

        #endregion

        #region static values

        /// <summary>
        /// Each static accessor fetches the current instance on every call and returns the same
        /// dot-normalized value as the instance property.
        /// </summary>
        public static string DeviceTrendP3FileExtension
        {
            get { return GetInstance().DeviceTrendP3FileExt; }
        }

        public static string DeviceTrendFileExtension
        {
            get { return GetInstance().DeviceTrendFileExt; }
        }

        public static string DTMTrendFileExtension
        {
            get { return GetInstance().DtmTrendFileExt; }
        }

        /// <summary>
        /// Returns a new array built by TrendFileExts on each call.
        /// </summary>
        public static string[] TrendFileExtensions
        {
            get { return GetInstance().TrendFileExts; }
        }

        public static string EchoP1FileExtension
        {
            get { return GetInstance().EchoP1FileExt; }
        }

        public static string EchoP2FileExtension
        {
            get { return GetInstance().EchoP2FileExt; }
        }

        public static string EchoP3FileExtension
        {
            get { return GetInstance().EchoP3FileExt; }
        }

        public static string[] EchoFileExtensions
        {
            get { return GetInstance().EchoFileExts; }
        }

        public static string ImpedanceFileExtension
        {
            get { return GetInstance().ImpedanceFileExt; }
        }

        public static string EventListFileExtension
        {
            get { return GetInstance().EventListFileExt; }
        }

        public static string NoteFileExtension
        {
            get { return GetInstance().NoteFileExt; }
        }

        public static string DataViewerFileExtension
        {
            get { return GetInstance().DataViewerFileExt; }
        }

        /// <summary>
        /// File extension of files storing data viewer analysis metadata.
        /// </summary>
        public static string PeakIndicatorFileExtension
        {
            get { return GetInstance().PeakIndicatorFileExt; }
        }

        public static string BackupDescriptionFileExtension
        {
            get { return GetInstance().BackupDescriptionFileExt; }
        }

        public static string ServiceRecordingInfoFileExtension
        {
            get { return GetInstance().ServiceRecordingInfoFileExt; }
        }

        /// <summary>
        /// P1 import extensions, paired by position with ImportP1FileDeviceType.
        /// </summary>
        public static string[] ImportP1FileExtensions
        {
            get { return GetInstance().ImportP1FileExts; }
        }

        public static int[] ImportP1FileDeviceType
        {
            get { return GetInstance().ImportP1FileDeviceTypes; }
        }

        public static string[] ImportP2FileExtensions
        {
            get { return GetInstance().ImportP2FileExts; }
        }

        public static int[] ImportP2FileDeviceType
        {
            get { return GetInstance().ImportP2FileDeviceTypes; }
        }

        public static string[] ImportP3FileExtensions
        {
            get { return GetInstance().ImportP3FileExts; }
        }

        public static int[] ImportP3FileDeviceType
        {
            get { return GetInstance().ImportP3FileDeviceTypes; }
        }

        #endregion

        #region static methods

        /// <summary>
        /// initialize fields with default values
        /// </summary>
        internal void CreateFileExtentions()
        {
            // Built-in defaults: this overwrites every single extension and replaces both
            // additional arrays with new ones.
            this.DeviceTrendFileExt = ".gnd";
            this.DeviceTrendP3FileExt = ".gnd3";
            this.DtmTrendFileExt = ".tnd";
            this.EchoP1FileExt = ".crv";
            this.EchoP2FileExt = ".cr2";
            this.EchoP3FileExt = ".cr3";
            this.ImpedanceFileExt = ".imp";
            this.EventListFileExt = ".evl";
            this.NoteFileExt = ".notes";
            this.DataViewerFileExt = ".vds";
            this.PeakIndicatorFileExt = ".piv";
            this.BackupDescriptionFileExt = ".bakd";
            this.ServiceRecordingInfoFileExt = ".sri";
            this.AdditionalEchoExt = new string[] { ".e1", ".e2", ".e3" };
            this.AdditionalTrendExt = new string[] { ".t1", ".t2", ".t3" };

            // Parallel arrays: entry i of each extension array belongs to entry i of the matching
            // device type array, so each pair must keep the same length and order.
            string[] fileExts = { ".prs", ".flx", ".pul", ".son", ".cal", ".met", ".prx", ".vlg" };
            string[] deviceType = { "Type.Bar", "Type.Flex", "Type.Puls", "Type.Son", "Type.Cal", "Type.Met", "Type.PlicsRadio", "Type.ZalvarenLog" };

            string[] p2FileExts = { ".prs2", ".flx2", ".pul2", ".son2", ".cal2", ".met2", ".prx2", ".export", ".pmob", ".protrac", ".modbus", ".dis2", ".metv2" };
            string[] p2DeviceType = { "Type.Bar", "Type.Flex", "Type.Puls", "Type.Son", "Type.Cal", "Type.Met", "Type.PlicsRadio", "Type.MetAlt", "Type.PlicsMobile", "Type.PROTRAC", "Type.Modbus", "Type.Dis", "Type.MetV2" };

            string[] p3FileExts = { ".prs3", ".flx3", ".pul3", ".son3", ".cal3", ".prx3" , ".point"};
            string[] p3DeviceType = { "Type.Bar", "Type.Flex", "Type.Puls", "Type.Son", "Type.Cal", "Type.PlicsRadio", "Type.Point" };

            // A new collection discards earlier entries, so calling this again rebuilds the import
            // list from scratch rather than merging into it.
            this.ImportFileExts = new ImportFileExtensionCollection();

            // P2 runs first, so entries are created in P2 order. Its 13 types cover every P1 type
            // except "Type.ZalvarenLog", which P1 then appends at the end. "Type.Point" is
            // appended last by P3. These positions become the indexes returned by the
            // Import*FileDeviceTypes properties.
            for (int i = 0; i < p2FileExts.Length; i++)
            {
                // Looking up the type before adding keeps one entry per device type, so later
                // passes fill further extensions into an existing entry instead of creating
                // duplicates.
                ImportFileExtension fi = this.ImportFileExts.GetItemByDeviceTyp(p2DeviceType[i]);
                if (fi == null)
                {
                    fi = new ImportFileExtension(p2DeviceType[i]);
                    this.ImportFileExts.Add(fi);
                }

                fi.ImportP2FileExtensions = p2FileExts[i];
            }

            for (int i = 0; i < fileExts.Length; i++)
            {
                // Finds the entries made by the P2 pass; only a type with no P2 extension gets a
                // new entry here.
                ImportFileExtension fi = this.ImportFileExts.GetItemByDeviceTyp(deviceType[i]);
                if (fi == null)
                {
                    fi = new ImportFileExtension(deviceType[i]);
                    this.ImportFileExts.Add(fi);

                }

                fi.ImportP1FileExtensions = fileExts[i];
            }

            for (int i = 0; i < p3FileExts.Length; i++)
            {
                // Reuses P2 entries as well; only a type unknown to both earlier passes is
                // appended.
                ImportFileExtension fi = this.ImportFileExts.GetItemByDeviceTyp(p3DeviceType[i]);
                if (fi == null)
                {
                    fi = new ImportFileExtension(p3DeviceType[i]);
                    this.ImportFileExts.Add(fi);
                }

                fi.ImportP3FileExtensions = p3FileExts[i];
            }
        }

        #endregion
    }

    /// <summary>
    /// File extensions for import of new device types. DTM64, ...
    /// </summary>
    [Serializable]
    public class ImportFileExtensionCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// The "en" culture is used to upper-case both names in GetItemByDeviceTyp, so the
        /// comparison does not follow the current thread's culture.
        /// </summary>
        private System.Globalization.CultureInfo invariantCulture = new System.Globalization.CultureInfo("en");

        /// <summary>
        /// Typed wrappers over CollectionBase.List; the casts throw if the list holds an object of
        /// another type.
        /// </summary>
        public ImportFileExtension this[int index]
        {
            get
            {
                return (ImportFileExtension)this.List[index];
            }
            set
            {
                this.List[index] = value;
            }
        }

        public int Add(ImportFileExtension value)
        {
            return (this.List.Add(value));
        }

        public int IndexOf(ImportFileExtension value)
        {
            return (this.List.IndexOf(value));
        }

        public void Insert(int index, ImportFileExtension value)
        {
            this.List.Insert(index, value);
        }

        public void Remove(ImportFileExtension value)
        {
            this.List.Remove(value);
        }

        public bool Contains(ImportFileExtension value)
        {
            return (this.List.Contains(value));
        }

        /// <summary>
        /// Linear search that returns the first entry whose DeviceTyp equals the argument ignoring
        /// case, so "type.bar" finds "Type.Bar". It returns null when nothing matches. Both the
        /// argument and every stored DeviceTyp must be non-null, since ToUpper is called on them.
        /// </summary>
        public ImportFileExtension GetItemByDeviceTyp(string deviceTyp)
        {
            for (int i = 0; i < this.List.Count; i++)
            {
                if (((ImportFileExtension)this.List[i]).DeviceTyp.ToUpper(this.invariantCulture) == deviceTyp.ToUpper(this.invariantCulture))
                {
                    return (ImportFileExtension)this.List[i];
                }
            }

            return null;
        }
    }

    /// <summary>
    /// File extension, depending on the import peparation tool and the device type.
    /// </summary>
    [Serializable]
    public class ImportFileExtension
    {
        /// <summary>
        /// DeviceTyp starts empty, so a lookup by type does not call ToUpper on null for an entry
        /// built with the parameterless constructor. The extensions start null, meaning none.
        /// </summary>
        private string deviceTyp = String.Empty;
        private string importP1FileExtensions = null;
        private string importP2FileExtensions = null;
        private string importP3FileExtensions = null;

        /// <summary>
        /// Public parameterless constructor, which XmlSerializer needs to create entries when
        /// reading DtmDatafiles.
        /// </summary>
        public ImportFileExtension()
        {
        }

        /// <summary>
        /// The parameters run P3, P2, P1 while the fields run P1, P2, P3. Each value is stored
        /// under its own kind, so argument order at call sites matters.
        /// </summary>
        public ImportFileExtension(string deviceTyp, string p3Ext, string p2Ext, string p1Ext)
        {
            this.DeviceTyp = deviceTyp;

            this.importP1FileExtensions = p1Ext;
            this.importP2FileExtensions = p2Ext;
            this.importP3FileExtensions = p3Ext;
        }

        public ImportFileExtension(string deviceTyp)
        {
            this.DeviceTyp = deviceTyp;
        }

        [XmlAttribute("DeviceTyp")]
        public string DeviceTyp
        {
            get { return deviceTyp; }
            set { deviceTyp = value; }
        }

        [XmlAttribute("P1File")]
        public string ImportP1FileExtensions
        {
            // Null or empty is returned unchanged, and the Import list properties treat that as no
            // P1 file; any other value gets a leading dot if it lacks one.
            get
            {
                if (string.IsNullOrEmpty(importP1FileExtensions))
                    return importP1FileExtensions;

                if (importP1FileExtensions.StartsWith("."))
                    return importP1FileExtensions;

                return "." + importP1FileExtensions;
            }
            set { importP1FileExtensions = value; }
        }

        [XmlAttribute("P2File")]
        public string ImportP2FileExtensions
        {
            get
            {
                if (string.IsNullOrEmpty(importP2FileExtensions))
                    return importP2FileExtensions;

                if (importP2FileExtensions.StartsWith("."))
                    return importP2FileExtensions;

                return "." + importP2FileExtensions;
            }
            set { importP2FileExtensions = value; }
        }

        [XmlAttribute("P3File")]
        public string ImportP3FileExtensions
        {
            get
            {
                if (string.IsNullOrEmpty(importP3FileExtensions))
                    return importP3FileExtensions;

                if (importP3FileExtensions.StartsWith("."))
                    return importP3FileExtensions;

                return "." + importP3FileExtensions;
            }
            set { importP3FileExtensions = value; }
        }
    }
}
