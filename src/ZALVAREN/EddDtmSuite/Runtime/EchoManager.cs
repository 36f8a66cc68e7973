using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Holds the echo curves a view shows: an echo file (old P1 format or the P2/P3 format) and the
    /// current shot in it. The view moves through the shots with First/Previous/Next/LastShot or
    /// CurrentIndex; every new current shot is announced by NewEchoData.
    /// Online (InitNew) the shots come from the device: each curve request is a job started
    /// through the Host (deviceCurves; echoCurveStorage for the stored and comparison curves),
    /// each result is added to a temporary echo file.
    /// </summary>
    public class EchoManager
    {
        public enum States { Disabled, Idle, Recording }
        public enum ServiceRecordStates { None, Recording }
        public enum Modes { Default, Storage, Comparison }

        public delegate void NewEchoDataEvent(object sender, EchoShot newShot);
        public delegate void StateChangedEvent(object sender, States state);

        public event NewEchoDataEvent NewEchoData;
        public event StateChangedEvent StateChanged;

        private EchoFileBase echoFile;
        private InstanceVariables devData;
        private DtmContext context;
        private TextProvider dictionary;
        private States state = States.Disabled;
        private string lastError = "";
        private ViewerSettings settingsOfViewer;
        private IHostInterface host;
        private bool bWaitingForTrigger;
        private bool bOnlineFile;
        private Modes mode = Modes.Default;
        /// <summary>This manager's own folder for its online file: another DTM of the device creating its file keeps off this one.</summary>
        private readonly string tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public void SetEnv(InstanceVariables devData, DtmContext context, TextProvider dictionary)
        {
            this.devData = devData;
            this.context = context;
            this.dictionary = dictionary;
        }

        public States State
        {
            get { return state; }
        }

        public string LastError
        {
            get { return lastError; }
        }

        public ViewerSettings SettingsOfViewer
        {
            get { return settingsOfViewer; }
            set { settingsOfViewer = value; }
        }

        /// <summary>The view that starts the curve jobs.</summary>
        public IHostInterface Host
        {
            set { host = value; }
        }

        /// <summary>
        /// Default: live curves of the device; Storage: the curves stored in the device;
        /// Comparison: its comparison curve.
        /// </summary>
        public Modes Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        /// <summary>The shown shot comes from an opened file, not from the device.</summary>
        public bool ShotLoadedFromFile
        {
            get { return echoFile != null && !bOnlineFile; }
        }

        /// <summary>A curve request could not start (another job runs); TriggerCurveStart retries it.</summary>
        public bool WaitingForTriger
        {
            get { return bWaitingForTrigger; }
        }

        /// <summary>
        /// Starts an online echo file for the connected device: a new temporary file in this
        /// manager's own temp folder, named by its serial number (and the mode), with the
        /// device's sensor info.
        /// </summary>
        public void InitNew(DtmContext context)
        {
            this.context = context;
            Close();
            bWaitingForTrigger = false;
            EchoFileV2 file = new EchoFileV2();
            file.Dictionary = dictionary;
            file.Filepath = Directory.CreateDirectory(tempPath).FullName;
            file.Filename = variableText("Serialnumber") + "_Echo" + (mode == Modes.Default ? "" : "_" + mode);
            file.Fileext = context.Plattform == "P3" ? EchoFileBase.EchoCurveP3Ext : EchoFileBase.EchoCurveP2Ext;
            file.Version = context.Plattform == "P3" ? EchoFileBase.CurrentFileVersionP3 : EchoFileBase.CurrentFileVersionP2;
            setSensorInfo(file.SensorInfo);
            if (!file.Create())
            {
                lastError = file.LastError;
                return;
            }
            echoFile = file;
            bOnlineFile = true;
            setState(States.Idle);
        }

        /// <summary>
        /// A finished job: a curve result (success) becomes the newest shot, and while recording
        /// the next curve is requested; any other result asks for a new curve, so the curve
        /// shows the device after an upload or a (false signal) download. True when a curve
        /// job was started.
        /// </summary>
        public bool ServiceCallback(string messageType, CommServiceResult data)
        {
            bool bStorageResult = data.JobType == CommJob.JobTypes.echoCurveStorage.ToString();
            if (bStorageResult || data.JobType == CommJob.JobTypes.deviceCurves.ToString() || data.JobType == CommJob.JobTypes.falseSignal.ToString())
            {
                string xml = data.SpecificData as string;
                if (data.Success == 1 && data.Canceled == 0 && !string.IsNullOrEmpty(xml) && echoFile != null)
                {
                    if (bStorageResult)
                    {
                        // The stored curves come as attributes es0, es1, ... and replace the
                        // curves loaded before; a store or start/stop answer holds none.
                        XmlDocument dom = new XmlDocument();
                        dom.LoadXml(xml);
                        if (dom.DocumentElement.HasAttribute("es0"))
                            InitNew(context);
                        for (int i = 0; echoFile != null && dom.DocumentElement.HasAttribute("es" + i); i++)
                            addShot(EchoShot.DeSerializeXml(dom.DocumentElement.GetAttribute("es" + i)));
                    }
                    else
                        addShot(EchoShot.DeSerializeXml(xml));
                }
                else
                {
                    if (data.ErrInfo != null)
                        lastError = data.ErrInfo.Message;
                    if (state == States.Recording)
                        setState(States.Idle);
                }
                return state == States.Recording && requestCurve();
            }
            return requestCurve();
        }

        private void addShot(EchoShot shot)
        {
            if (echoFile.AddShot(shot))
            {
                lastError = "";
                if (NewEchoData != null)
                    NewEchoData(this, shot);
            }
            else
                lastError = echoFile.LastError;
        }

        /// <summary>Starts the curve request that waited for the running job to end.</summary>
        public void TriggerCurveStart()
        {
            requestCurve();
        }

        /// <summary>Device parameters changed: the sensor info of the online file follows.</summary>
        public void OnParameterChanged()
        {
            if (bOnlineFile && devData != null)
                setSensorInfo(echoFile.SensorInfo);
        }

        /// <summary>Takes comment and date of the file; they are written with the next save.</summary>
        public void SetFileInfo(EchoFileInfo efi)
        {
            if (echoFile == null || efi == null)
                return;
            echoFile.FileInfo.Comment = efi.Comment;
            echoFile.FileInfo.Date = efi.Date;
        }

        /// <summary>Records curve after curve until StopRecord.</summary>
        public void StartRecord()
        {
            if (echoFile == null)
                return;
            setState(States.Recording);
            requestCurve();
        }

        public void StopRecord()
        {
            bWaitingForTrigger = false;
            if (state == States.Recording)
                setState(States.Idle);
        }

        /// <summary>
        /// Asks the host for a curve upload of the platform's curves; when the host is busy the
        /// request waits for TriggerCurveStart.
        /// </summary>
        private bool requestCurve()
        {
            if (host == null || context == null || echoFile == null)
                return false;
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
            JobRequestData rd = new JobRequestData();
            rd.BlockingGui = false;
            if (mode == Modes.Default)
            {
                rd.JobType = CommJob.JobTypes.deviceCurves;
                rd.SpecificData = context.Plattform == "P3"
                    ? BackupGenerator.InitRequestEchoCurvesP3(arg).SerializeXml()
                    : BackupGenerator.InitRequestEchoCurvesP2(arg).SerializeXml();
            }
            else
            {
                rd.JobType = CommJob.JobTypes.echoCurveStorage;
                rd.SpecificData = mode == Modes.Storage
                    ? "<EchoCurveStorage selection=\"LoadStoredCurve\"/>"
                    : "<EchoCurveStorage selection=\"LoadComparisonCurve\"/>";
            }
            bool started = host.StartCommJob(rd);
            bWaitingForTrigger = !started;
            return started;
        }

        private void setSensorInfo(EchoSensorInfo esi)
        {
            esi.Tag = variableText("DeviceTag");
            esi.SerialNumber = variableText("Serialnumber");
            esi.DeviceName = variableText("DeviceName");
            esi.DeviceTypeNo = variableText("SubDeviceType");
            if (context == null || devData == null)
                return;
            esi.DtmVersion = GetFormatedDtmVersion(context.DtmVersion);
            esi.DeviceVersion = new DeviceVersionInfo(devData.GetVariableOrDefault("FirmwareVersion", 0).ValueInt, context.Plattform == "P3").ToString();
            setAdjustment(esi);
        }

        /// <summary>
        /// The adjustment as the echo file holds it: the distances (m) at 0 % and 100 % on the
        /// line through both adjustment points, as a backup writes them; "0" when the device has none.
        /// </summary>
        private void setAdjustment(EchoSensorInfo esi)
        {
            esi.Min_abgleich = esi.Max_abgleich = "0";
            string[] names = devData.GetVariable("AdjustMinPhysical") != null
                ? new[] { "AdjustMinPhysical", "AdjustMaxPhysical", "AdjustMinPercent", "AdjustMaxPercent" }
                : new[] { "Level_AdjustmentData_MinPhysicalValue", "Level_AdjustmentData_MaxPhysicalValue", "Level_AdjustmentData_MinPercentValue", "Level_AdjustmentData_MaxPercentValue" };
            if (devData.GetVariable(names[0]) == null)
                return;
            int unit = devData.GetVariableOrDefault(DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace).GetParNameDeviceUnit(), 45).ValueInt;
            ZalvarenSubDeviceId.BusTypes bus = new ZalvarenSubDeviceId(variableText("SubDeviceType")).BusType;
            if (context.Plattform == "P3" && (bus == ZalvarenSubDeviceId.BusTypes.hart2L1 || bus == ZalvarenSubDeviceId.BusTypes.hart4L || bus == ZalvarenSubDeviceId.BusTypes.hart2L2))
                unit = new UnitList(UnitList.Table.P3).GetHartUnit(unit);
            double min = UnitConversionTable.ConvertUnit(devData.GetVariable(names[0]).ValueDbl, unit, 45, null);
            double max = UnitConversionTable.ConvertUnit(devData.GetVariable(names[1]).ValueDbl, unit, 45, null);
            double minPercent = devData.GetVariable(names[2]).ValueDbl;
            double slope = (min - max) / (minPercent - devData.GetVariable(names[3]).ValueDbl);
            esi.Min_abgleich = (min - slope * minPercent).ToString("0.######");
            esi.Max_abgleich = (min - slope * minPercent + slope * 100).ToString("0.######");
            esi.Messgroesse = unit.ToString();
        }

        private string variableText(string name)
        {
            return devData == null ? "" : devData.GetVariableOrDefault(name, "").ValueStr;
        }

        public static string GetFormatedDtmVersion(string dtmVersion)
        {
            return TrendManagerBase.GetFormatedDtmVersion(dtmVersion);
        }

        /// <summary>
        /// Opens an echo file (path with extension) and shows its first shot. False, with
        /// LastError set, when it cannot be read.
        /// </summary>
        public bool Open(string sFilename)
        {
            Close();
            EchoFileBase file = Path.GetExtension(sFilename) == EchoFileBase.EchoCurveExt
                ? new EchoFileV1() : new EchoFileV2();
            file.Dictionary = dictionary;
            file.Filepath = Path.GetDirectoryName(sFilename);
            file.Filename = Path.GetFileNameWithoutExtension(sFilename);
            file.Fileext = Path.GetExtension(sFilename);
            if (!file.Open())
            {
                lastError = file.LastError;
                return false;
            }
            lastError = "";
            echoFile = file;
            setState(file.Length > 0 ? States.Idle : States.Disabled);
            if (file.Length > 0)
                CurrentIndex = 0;
            return true;
        }

        /// <summary>
        /// Opens (true) or closes (false) the current file again, e.g. around reading all shots.
        /// </summary>
        public void Open(bool bOpen)
        {
            if (echoFile == null)
                return;
            if (bOpen && !echoFile.IsOpened())
                echoFile.Open();
            else if (!bOpen && echoFile.IsOpened())
                echoFile.Close();
        }

        /// <summary>Asks for an echo file and opens it; the chosen path, or "" when none was opened.</summary>
        public string OpenFile()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = string.Format("Echo (*{0};*{1};*{2})|*{0};*{1};*{2}",
                EchoFileBase.EchoCurveExt, EchoFileBase.EchoCurveP2Ext, EchoFileBase.EchoCurveP3Ext);
            if (dlg.ShowDialog() != DialogResult.OK)
                return "";
            return Open(dlg.FileName) ? dlg.FileName : "";
        }

        /// <summary>Saves the open file under a new name; the new path, or "" when not saved.</summary>
        public string SaveFile()
        {
            if (echoFile == null)
                return "";
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.DefaultExt = echoFile.Fileext;
            dlg.Filter = string.Format("Echo (*{0})|*{0}", echoFile.Fileext);
            dlg.FileName = echoFile.Filename + echoFile.Fileext;
            if (dlg.ShowDialog() != DialogResult.OK)
                return "";
            if (!echoFile.SaveAs(dlg.FileName))
            {
                lastError = echoFile.LastError;
                return "";
            }
            return dlg.FileName;
        }

        public void Close()
        {
            if (echoFile != null && echoFile.IsOpened())
                echoFile.Close();
            echoFile = null;
            bOnlineFile = false;
            setState(States.Disabled);
        }

        public string GetFileName()
        {
            return echoFile == null ? "" : Path.Combine(echoFile.Filepath, echoFile.Filename + echoFile.Fileext);
        }

        public EchoFileInfo GetFileInfo()
        {
            return echoFile == null ? null : echoFile.FileInfo;
        }

        public EchoSensorInfo GetSensorInfo()
        {
            return echoFile == null ? null : echoFile.SensorInfo;
        }

        public int GetNumberOfShots()
        {
            return echoFile == null ? 0 : echoFile.Length;
        }

        public EchoShot GetShot()
        {
            return echoFile == null ? null : echoFile.CurrentData;
        }

        /// <summary>A shot by index, with only the given items loaded (all for none).</summary>
        public EchoShot GetShotFromIndex(int index, params EchoShot.EchoShotItems[] itemsToLoad)
        {
            return echoFile == null ? null : echoFile.GetEchoShotFromIndex(index, itemsToLoad);
        }

        /// <summary>Index of the shown shot; setting it shows that shot (clamped to the file).</summary>
        public int CurrentIndex
        {
            get { return echoFile == null ? -1 : echoFile.CurrentIndex; }
            set
            {
                if (echoFile == null)
                    return;
                echoFile.CurrentIndex = value;
                if (NewEchoData != null)
                    NewEchoData(this, echoFile.CurrentData);
            }
        }

        public bool FirstShot()
        {
            return moveTo(0);
        }

        public bool PreviousShot()
        {
            return moveTo(CurrentIndex - 1);
        }

        public bool NextShot()
        {
            return moveTo(CurrentIndex + 1);
        }

        public bool LastShot()
        {
            return moveTo(GetNumberOfShots() - 1);
        }

        /// <summary>False when there is no such shot; the shown shot then stays.</summary>
        private bool moveTo(int index)
        {
            if (echoFile == null || index < 0 || index >= echoFile.Length)
                return false;
            CurrentIndex = index;
            return echoFile.CurrentIndex == index;
        }

        private void setState(States newState)
        {
            if (state == newState)
                return;
            state = newState;
            if (StateChanged != null)
                StateChanged(this, state);
        }
    }
}
