/*
 * Holds the options for one scan as a plain mutable object. Each public property reads and writes
 * one private field without checks, and the constructor sets the starting values.
 */
namespace ZALVAREN.ProjectWizzardPW5
{
    public class clsScanSettings
    {
        bool m_bNewProject;
        bool m_bSetOnline;
        bool m_bAutoUpload;
        bool m_bAutoClose;
        scanType m_ConnectionType;
        /// <summary>
        /// Free text for the connection target; nothing here checks it against ConnectionType.
        /// </summary>
        string m_Connection;
        bool m_bScanSelectStep;

        public bool NewProject
        {
            get { return m_bNewProject; }
            set { m_bNewProject = value; }
        }
        public bool SetOnline
        {
            get { return m_bSetOnline; }
            set { m_bSetOnline = value; }
        }
        public bool AutoUpload
        {
            get { return m_bAutoUpload; }
            set { m_bAutoUpload = value; }
        }
        public bool AutoClose
        {
            get { return m_bAutoClose; }
            set { m_bAutoClose = value; }
        }
        public scanType ConnectionType
        {
            get { return m_ConnectionType; }
            set { m_ConnectionType = value; }
        }
        public string Connection
        {
            get { return m_Connection; }
            set { m_Connection = value; }
        }
        public bool ScanSelectStep
        {
            get { return m_bScanSelectStep; }
            set { m_bScanSelectStep = value; }
        }

        /// <summary>
        /// Defaults: new project, online and scan-select step on; auto upload and auto close off;
        /// USB with "COM 1" as connection text.
        /// </summary>
        public clsScanSettings()        {
            m_bNewProject = true;
            m_bSetOnline = true;
            m_bAutoUpload = false;
            m_bAutoClose = false;
            m_bScanSelectStep = true;
            m_ConnectionType = scanType.USB;
            m_Connection = "COM 1";
        }
    }
}

namespace ZALVAREN.ProjectWizzardPW5
{
    /// <summary>
    /// The connection a scan starts from; stored by name in the settings file.
    /// </summary>
    public enum scanType
    {
        /// <summary>
        /// Default numbering gives RS232 the value 0, so a zero-initialised scanType is RS232.
        /// </summary>
        RS232,
        TCPIP,
        USB,
        Bluetooth
    }
}
