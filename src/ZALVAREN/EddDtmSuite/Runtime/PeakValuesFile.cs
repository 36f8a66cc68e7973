/*
 * Keeps a device's recorded peak values, diagnosis values and comparison echo curves in one object
 * graph, and writes that graph to an XML file or reads it back with XmlSerializer. Callers fetch
 * entries by name or timestamp through get-or-create lookups, which append a new blank entry when
 * nothing matches, so a lookup alone can grow the lists. Before writing, user and service peak
 * entries with neither a minimum nor a maximum are pruned. A failed load returns null, and a
 * failed save returns false and writes a debug message.
 */
#region usings
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
#endregion usings

namespace ZALVAREN.EddDtmSuite.Runtime
{
    #region class PeakIndicators ---------------------------------------------
    /// <summary>
    /// Root element of the file. ArrayList is untyped, so each list's XmlArrayItem attribute names
    /// the element type the serializer writes and reads in that list.
    /// </summary>
    [Serializable]
    public class PeakIndicators
    {
        #region properties
        [XmlAttribute("Serialnumber")]
        public string Serialnumber { get; set; }

        [XmlAttribute("SerialnumberAscii")]
        public string SerialnumberAscii { get; set; }

        [XmlAttribute("DeviceId")]
        public string DeviceId { get; set; }

        [XmlAttribute("DeviceTag")]
        public string DeviceTag { get; set; }

        [XmlAttribute("DeviceName")]
        public string DeviceName { get; set; }

        [XmlAttribute("DtmVersion")]
        public string DtmVersion { get; set; }

        [XmlAttribute("Version")]
        public int Version { get; set; } = 1;

        /// <summary>
        /// Holds an OLE Automation date number as text, formatted with the invariant culture so the
        /// decimal separator is a period under any locale.
        /// </summary>
        [XmlAttribute("BackupDate")]
        public string BackupDate { get; set; }

        /// <summary>
        /// A zero TimeSpan formats as "00:00:00".
        /// </summary>
        [XmlAttribute("UtcOffset")]
        public string UtcOffset { get; set; } = new TimeSpan(0, 0, 0).ToString();

        [XmlArrayItem(typeof(PeakIndicator))]
        public ArrayList UserPeakIndicators = new ArrayList();

        [XmlArrayItem(typeof(PeakIndicator))]
        public ArrayList ServicePeakIndicators = new ArrayList();

        [XmlArrayItem(typeof(DiagnosisIndicator))]
        public ArrayList DiagnosisIndicators = new ArrayList();

        [XmlArrayItem(typeof(ComparisonEchocurve))]
        public ArrayList ComparisonEchocurves = new ArrayList();

        /// <summary>
        /// Left null by default, and XmlSerializer then writes no element for it.
        /// </summary>
        [XmlElement(typeof(string))]
        public string SilFunctionTestCurve { get; set; } = null;
        
        #endregion properties

        #region constructor
        /// <summary>
        /// XmlSerializer also calls this constructor when loading. BackupDate first gets the
        /// current time, and a BackupDate attribute in the file then overwrites it.
        /// </summary>
        public PeakIndicators()
        {
            BackupDate = DateTime.UtcNow.ToOADate().ToString(CultureInfo.InvariantCulture);
            UtcOffset = new TimeSpan(0, 0, 0).ToString();
        }
        #endregion constructor

        #region methods
        /// <summary>
        /// The match is an exact, case-sensitive string comparison, and the first match wins.
        /// Reading a name that is not there adds an empty entry, which Serialize later prunes
        /// unless a value has been set on it.
        /// </summary>
        public PeakIndicator GetUserPeakIndicator(string name)
        {
            foreach (PeakIndicator indicator in UserPeakIndicators)
            {
                if (indicator.Name == name)
                    return indicator;
            }
            PeakIndicator newIndicator = new PeakIndicator();
            newIndicator.Name = name;
            UserPeakIndicators.Add(newIndicator);
            return newIndicator;
        }

        /// <summary>
        /// Works like the user lookup, but on a separate list, so the same name can exist in both
        /// lists.
        /// </summary>
        public PeakIndicator GetServicePeakIndicator(string name)
        {
            foreach (PeakIndicator indicator in ServicePeakIndicators)
            {
                if (indicator.Name == name)
                    return indicator;
            }
            PeakIndicator newIndicator = new PeakIndicator();
            newIndicator.Name = name;
            ServicePeakIndicators.Add(newIndicator);
            return newIndicator;
        }

        /// <summary>
        /// Uses the same get-or-create pattern, but diagnosis entries are not pruned before saving,
        /// so an entry that was fetched and never filled is still written.
        /// </summary>
        public DiagnosisIndicator GetDiagnosisIndicators(string name)
        {
            foreach (DiagnosisIndicator indicator in DiagnosisIndicators)
            {
                if (indicator.Name == name)
                    return indicator;
            }
            DiagnosisIndicator newIndicator = new DiagnosisIndicator();
            newIndicator.Name = name;
            DiagnosisIndicators.Add(newIndicator);
            return newIndicator;
        }

        /// <summary>
        /// Matches on the exact timestamp text. Two strings for the same instant in different
        /// formats become separate entries.
        /// </summary>
        public ComparisonEchocurve GetComparisonEchocurve(string timestamp)
        {
            foreach (ComparisonEchocurve comparisonEchocurve in ComparisonEchocurves)
            {
                if (comparisonEchocurve.TimeStamp == timestamp)
                    return comparisonEchocurve;
            }
            ComparisonEchocurve newComparisonEchocurves = new ComparisonEchocurve();
            newComparisonEchocurves.TimeStamp = timestamp;
            ComparisonEchocurves.Add(newComparisonEchocurves);
            return newComparisonEchocurves;
        }

        /// <summary>
        /// Stores a copy, so later changes to the caller's object do not reach the list. If an
        /// entry with the same timestamp already exists, the existing entry stays unchanged and the
        /// argument is ignored.
        /// </summary>
        public void AddComparisonEchocurve(ComparisonEchocurve comparisonEchocurve)
        {
            foreach (ComparisonEchocurve comparisonEcho in ComparisonEchocurves)
            {
                if (comparisonEcho.TimeStamp == comparisonEchocurve.TimeStamp)
                    return;
            }

            ComparisonEchocurves.Add(comparisonEchocurve.Clone());
        }

        /// <summary>
        /// Stepping i back after RemoveAt re-checks the element that slid into the freed slot. With
        /// [empty A, empty B, C], A is removed at 0, i returns to 0, and B is removed there too.
        /// Without the step back, B would be skipped.
        /// </summary>
        private void RemoveNotSetElements()
        {
            for (int i = 0; i < UserPeakIndicators.Count; i++)
            {
                if ((UserPeakIndicators[i] as PeakIndicator).ValuesNotSet) {
                    UserPeakIndicators.RemoveAt(i);
                    i--;
                }
            }

            for (int i = 0; i < ServicePeakIndicators.Count; i++)
            {
                if ((ServicePeakIndicators[i] as PeakIndicator).ValuesNotSet) {
                    ServicePeakIndicators.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Pruning runs before the try, so this object loses its empty entries even when writing
        /// fails. File.CreateText overwrites an existing file. The return sits inside the using
        /// block, so an error while flushing on dispose is still caught and turns into false.
        /// </summary>
        public bool Serialize(string filePath)
        {
            RemoveNotSetElements();
            try
            {
                using (StreamWriter streamWriter = File.CreateText(filePath))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(PeakIndicators));
                    serializer.Serialize(streamWriter, this);

                    return true;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error: " + ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            
            return false;
        }

        /// <summary>
        /// Any exception, such as a missing file or malformed XML, is swallowed, and the result is
        /// null. Callers must check for null and cannot tell the causes apart.
        /// </summary>
        public static PeakIndicators DeSerialize(string filePath)
        {
            try
            {
                using (StreamReader streamReader = File.OpenText(filePath))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(PeakIndicators));
                    return (PeakIndicators)(serializer.Deserialize(streamReader));
                }
            }
            catch{ }
            return null;
        }
        #endregion methods
    }
    #endregion class PeakIndicators ------------------------------------------

    #region class PeakIndicator ----------------------------------------------
    [Serializable]
    public class PeakIndicator
    {

        /// <summary>
        /// This field is never written to the file, so after loading it is always false.
        /// </summary>
        [XmlIgnore]
        public bool LoadedFromDevice = false;

        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("MinValue")]
        public string MinValue { get; set; }

        [XmlAttribute("MaxValue")]
        public string MaxValue { get; set; }

        [XmlAttribute("MinTime")]
        public long MinTime { get; set; }

        [XmlAttribute("MaxTime")]
        public long MaxTime { get; set; }

        [XmlAttribute("Unit")]
        public int Unit { get; set; }

        [XmlAttribute("Format")]
        public int Format { get; set; }

        [XmlAttribute("MinLabelTextId")]
        public string MinLabelTextId { get; set; }

        [XmlAttribute("MaxLabelTextId")]
        public string MaxLabelTextId { get; set; }

        /// <summary>
        /// The result is true only when both values are empty. An entry that has just one of the
        /// two survives pruning.
        /// </summary>
        [XmlIgnore]
        /// <summary>
        /// Test if min and max is not set
        /// </summary>
        public bool ValuesNotSet
        {
            get
            {
                return string.IsNullOrEmpty(MinValue) && string.IsNullOrEmpty(MaxValue);
            }
        }
    }
    #endregion class PeakIndicator -------------------------------------------

    #region class DiagnosisIndicator -----------------------------------------
    [Serializable]
    public class DiagnosisIndicator
    {

        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("Value")]
        public string Value { get; set; }

        [XmlAttribute("Unit")]
        public int Unit { get; set; }

        [XmlAttribute("Format")]
        public int Format { get; set; }

        [XmlAttribute("LabelTextId")]
        public string LabelTextId { get; set; }

    }
    #endregion class DiagnosisIndicator --------------------------------------

    #region class ComparisonEchocurve ----------------------------------------
    [Serializable]
    public class ComparisonEchocurve
    {
        [XmlElement("TimeStamp")]
        public string TimeStamp { get; set; }

        [XmlElement("ComparisonEchoCurve")]
        public string ComparisonEchoCurve { get; set; }

        /// <summary>
        /// Makes a member-wise copy. Both members are immutable strings, so the copy shares no
        /// state that can change.
        /// </summary>
        public ComparisonEchocurve Clone()
        {
            return new ComparisonEchocurve()
            {
                TimeStamp = TimeStamp,
                ComparisonEchoCurve = ComparisonEchoCurve
            };
        }
    }
    #endregion class ComparisonEchocurve -------------------------------------
}
