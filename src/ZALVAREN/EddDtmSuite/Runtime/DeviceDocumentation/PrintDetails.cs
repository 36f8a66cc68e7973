using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    /// <summary>
    /// Contains all commands needed for printing and view functions 
    /// </summary>
    public class PrintDetails
    {
        private string sDeviceName, sDeviceTag, sSerialNr;
        private string sRecordDtmVersion, sRecordStartAt, sRecordEndAt;
        private string sHeadline, sHeadlineDescription;
        private bool bPrintDeviceData;
        private string sDocumentType;

        /// <summary>
        /// All strings start empty rather than null, so readers can concatenate or compare them
        /// without null checks.
        /// </summary>
        public PrintDetails()
        {
            sDeviceName = "";
            sDeviceTag = "";
            sSerialNr = "";
            sRecordDtmVersion = "";
            sRecordStartAt = "";
            sRecordEndAt = "";
            sHeadline = "";
            sHeadlineDescription = "";
            // Device data printing is on by default. Callers must set it to false on purpose to
            // suppress it.
            bPrintDeviceData = true;
            sDocumentType = "";
        }

        /// <summary>
        /// The name of the device, default empty.
        /// </summary>
        public string DeviceName
        {
            get
            {
                return sDeviceName;
            }
            set
            {
                sDeviceName = value;
            }
        }

        /// <summary>
        /// The tag of the device, default empty.
        /// </summary>
        public string DeviceTag
        {
            get
            {
                return sDeviceTag;
            }
            set
            {
                sDeviceTag = value;
            }
        }

        /// <summary>
        /// The serial number of the device, default empty. 
        /// </summary>
        public string SerialNr
        {
            get
            {
                return sSerialNr;
            }
            set
            {
                sSerialNr = value;
            }
        }

        /// <summary>
        /// The device dtm version, default empty string.
        /// </summary>
        public string RecordDtmVersion
        {
            get
            {
                return sRecordDtmVersion;
            }
            set
            {
                sRecordDtmVersion = value;
            }
        }

        /// <summary>
        /// Start of an record (e.g. device test), default empty.
        /// </summary>
        public string RecordStartAt
        {
            get
            {
                return sRecordStartAt;
            }
            set
            {
                sRecordStartAt = value;
            }
        }

        /// <summary>
        /// End of an record (e.g. device test), default empty.
        /// </summary>
        public string RecordEndAt
        {
            get
            {
                return sRecordEndAt;
            }
            set
            {
                sRecordEndAt = value;
            }
        }

        /// <summary>
        /// A headline, default empty.
        /// </summary>
        public string Headline
        {
            get
            {
                return sHeadline;
            }
            set
            {
                sHeadline = value;
            }
        }

        /// <summary>
        /// A description for the headline, default empty.
        /// </summary>
        public string HeadlineDescription
        {
            get
            {
                return sHeadlineDescription;
            }
            set
            {
                sHeadlineDescription = value;
            }
        }

        /// <summary>
        /// Print detailed device data, default true.
        /// </summary>
        public bool PrintDeviceData
        {
            get
            {
                return bPrintDeviceData;
            }
            set
            {
                bPrintDeviceData = value;
            }
        }

        /// <summary>
        /// Holds the name of a Documentation.DocumentType member, such as "SilDocumentation",
        /// stored as text rather than as the enum.
        /// </summary>
        public string DocumentType
        {
            get 
            { 
                return sDocumentType; 
            }
            set 
            { 
                sDocumentType = value; 
            }
        }
    }
}
