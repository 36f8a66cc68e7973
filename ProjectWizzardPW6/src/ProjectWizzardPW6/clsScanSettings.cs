
/*
 * Holds the wizard's scan options as plain get/set properties over private fields, with the
 * constructor filling in the defaults. Setters store values as given, with no checks or change
 * notification.
 */
namespace ZALVAREN.ProjectWizzardPW6
{
    /// <summary>
    /// Scan options with defaults: set online, no auto upload, new DTM technology, select step, USB
    /// on COM 1.
    /// </summary>
    public class clsScanSettings
    {
        #region Fields
        private bool m_bSetOnline;
        private bool m_bAutoUpload;
        private scanType m_ConnectionType;
        /// <summary>
        /// Free text; nothing here checks that it fits ConnectionType, so the defaults pair USB
        /// with a COM port name.
        /// </summary>
        private string m_Connection;
        private bool m_bScanSelectStep;
        #endregion
        public bool SetOnline
        {
            get { return this.m_bSetOnline; }
            set { this.m_bSetOnline = value; }
        }

        public bool AutoUpload
        {
            get { return this.m_bAutoUpload; }
            set { this.m_bAutoUpload = value; }
        }

        public bool NewDtmTechnology { get; set; }

        public scanType ConnectionType
        {
            get { return this.m_ConnectionType; }
            set { this.m_ConnectionType = value; }
        }

        public string Connection
        {
            get { return this.m_Connection; }
            set { this.m_Connection = value; }
        }

        public bool ScanSelectStep
        {
            get { return this.m_bScanSelectStep; }
            set { this.m_bScanSelectStep = value; }
        }

        public clsScanSettings()
        {
            this.m_bSetOnline = true;
            this.m_bAutoUpload = false;
            // NewDtmTechnology is an auto-property, so its default goes through the property while
            // the others are written to the backing fields.
            this.NewDtmTechnology = true;
            this.m_bScanSelectStep = true;
            this.m_ConnectionType = scanType.USB;
            this.m_Connection = "COM 1";
        }
    }

    /// <summary>
    /// Values count from 0 in declaration order, so an unassigned scanType field reads RS232, not
    /// USB.
    /// </summary>
    public enum scanType
    {
        RS232,
        TCPIP,
        USB,
        Bluetooth
    }
}
