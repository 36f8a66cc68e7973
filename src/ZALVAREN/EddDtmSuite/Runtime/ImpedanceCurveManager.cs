/*
 * Keeps the impedance curves read from a point level device and tracks which one is shown. Each
 * curve is requested through the host as a non-blocking deviceCurves comm job. The host hands each
 * finished job to ServiceCallback, which stores the curve as a shot, appends it to a temporary
 * curve file and shows it through NewImpedanceData. SetEnv supplies the device values used for the
 * file name and sensor info, and InitNew creates the file without which StartRecord and every
 * request do nothing. While the state is Recording, each received curve triggers the next request,
 * so recording is a chain of jobs that StopRecord ends by changing the state.
 */
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Holds the impedance curves of a point level device: each curve request is a deviceCurves
    /// job started through the Host, each result is kept as a shot and written to a temporary
    /// impedance curve file. The view moves through the shots like through echo shots.
    /// </summary>
    public class ImpedanceCurveManager
    {
        public delegate void NewImpedanceDataEvent(object sender, ImpedanceCurveShot newShot);
        public delegate void StateChangedEvent(object sender, EchoManager.States state);

        public event NewImpedanceDataEvent NewImpedanceData;
        public event StateChangedEvent StateChanged;

        /// <summary>
        /// Null until InitNew creates a file, and again after Close; requestCurve, StartRecord and
        /// OnParameterChanged do nothing without it.
        /// </summary>
        private ImpedanceCurveFile curveFile;
        private readonly ImpedanceCurveShotCollection shots = new ImpedanceCurveShotCollection();
        /// <summary>
        /// -1 while no shot is shown; otherwise it lies between 0 and shots.Count - 1.
        /// </summary>
        private int currentIndex = -1;
        private InstanceVariables devData;
        private DtmContext context;
        private TextProvider dictionary;
        private IHostInterface host;
        /// <summary>
        /// Disabled without a file, Idle with an open file, and Recording while curve requests are
        /// chained one after another.
        /// </summary>
        private EchoManager.States state = EchoManager.States.Disabled;
        private string lastError = "";
        private ImpedanceViewerSettings settingsOfViewer;
        private EnumImpedanceCurveXResolution xResolution = EnumImpedanceCurveXResolution.coarse;

        public void SetEnv(InstanceVariables devData, DtmContext context, TextProvider dictionary)
        {
            this.devData = devData;
            this.context = context;
            this.dictionary = dictionary;
        }

        /// <summary>The view that starts the curve jobs.</summary>
        public IHostInterface Host
        {
            set { host = value; }
        }

        public EchoManager.States State
        {
            get { return state; }
        }

        public string LastError
        {
            get { return lastError; }
        }

        public ImpedanceViewerSettings SettingsOfViewer
        {
            get { return settingsOfViewer; }
            set { settingsOfViewer = value; }
        }

        /// <summary>Fine asks the device for 201 points, coarse for 101.</summary>
        public bool HiResolution
        {
            get { return xResolution == EnumImpedanceCurveXResolution.fine; }
            set { xResolution = value ? EnumImpedanceCurveXResolution.fine : EnumImpedanceCurveXResolution.coarse; }
        }

        /// <summary>Starts a new temporary curve file for the connected device.</summary>
        public void InitNew(DtmContext context)
        {
            this.context = context;
            // Close resets shots, index and state to Disabled before the new file exists, so a
            // failed Create leaves the manager Disabled, with no file and the reason in LastError.
            Close();
            ImpedanceCurveFile file = new ImpedanceCurveFile();
            file.Dictionary = dictionary;
            file.Filepath = Path.GetTempPath();
            // With the serial number "1234" the file is named "1234_Impedance" in the temp folder;
            // without device data the name is just "_Impedance".
            file.Filename = variableText("Serialnumber") + "_Impedance";
            setSensorInfo(file.SensorInfo);
            if (!file.Create())
            {
                lastError = file.LastError;
                return;
            }
            curveFile = file;
            setState(EchoManager.States.Idle);
        }

        public void Close()
        {
            if (curveFile != null)
                curveFile.Close();
            curveFile = null;
            shots.Clear();
            currentIndex = -1;
            setState(EchoManager.States.Disabled);
        }

        /// <summary>
        /// A finished job: a curve result (success) becomes the newest shot, and while recording
        /// the next curve is requested; any other result asks for a new curve. True when a curve
        /// job was started.
        /// </summary>
        public bool ServiceCallback(string messageType, CommServiceResult data)
        {
            if (data.JobType == CommJob.JobTypes.deviceCurves.ToString())
            {
                string xml = data.SpecificData as string;
                // Only a successful, not canceled job with XML data gives a shot; a failed or
                // canceled one ends recording.
                if (data.Success == 1 && data.Canceled == 0 && !string.IsNullOrEmpty(xml))
                {
                    ImpedanceCurveShot shot = ImpedanceCurveShot.DeSerializeXml(xml);
                    shots.Add(shot);
                    // The shot stays in memory even when writing it to the file fails; only
                    // LastError records that failure.
                    if (curveFile != null && !curveFile.AddShot(shot))
                        lastError = curveFile.LastError;
                    // Selecting the newest shot raises NewImpedanceData, so the view follows each
                    // new curve.
                    CurrentIndex = shots.Count - 1;
                }
                else
                {
                    if (data.ErrInfo != null)
                        lastError = data.ErrInfo.Message;
                    if (state == EchoManager.States.Recording)
                        setState(EchoManager.States.Idle);
                }
                // This ends the chain: after StopRecord or a failed job the state is no longer
                // Recording, so no further curve is requested.
                return state == EchoManager.States.Recording && requestCurve();
            }
            // A finished job of any other type starts a curve request whatever the state, provided
            // host, context and file are set.
            return requestCurve();
        }

        /// <summary>Device parameters changed: the sensor info of the curve file follows.</summary>
        public void OnParameterChanged()
        {
            if (curveFile != null)
                setSensorInfo(curveFile.SensorInfo);
        }

        /// <summary>Records curve after curve until StopRecord.</summary>
        public void StartRecord()
        {
            if (curveFile == null)
                return;
            // The state changes before the first request so that the callback of this job already
            // sees Recording and requests the next curve.
            setState(EchoManager.States.Recording);
            requestCurve();
        }

        public void StopRecord()
        {
            // A job that is already running still delivers its curve; the callback then stores it
            // but requests no further one.
            if (state == EchoManager.States.Recording)
                setState(EchoManager.States.Idle);
        }

        public int GetNumberOfShots()
        {
            return shots.Count;
        }

        public ImpedanceCurveShot GetShot()
        {
            return currentIndex >= 0 && currentIndex < shots.Count ? shots[currentIndex] : null;
        }

        public ImpedanceSensorInfo GetSensorInfo()
        {
            return curveFile == null ? null : curveFile.SensorInfo;
        }

        /// <summary>Index of the shown shot; setting it shows that shot (clamped to the shots).</summary>
        public int CurrentIndex
        {
            get { return currentIndex; }
            set
            {
                if (shots.Count == 0)
                    return;
                // The value is clamped into the shot range: with 3 shots, 7 gives 2 and -1 gives
                // 0. The event fires even when the index did not change.
                currentIndex = System.Math.Max(0, System.Math.Min(shots.Count - 1, value));
                if (NewImpedanceData != null)
                    NewImpedanceData(this, shots[currentIndex]);
            }
        }

        public bool FirstShot()
        {
            return moveTo(0);
        }

        public bool PreviousShot()
        {
            return moveTo(currentIndex - 1);
        }

        public bool NextShot()
        {
            return moveTo(currentIndex + 1);
        }

        public bool LastShot()
        {
            return moveTo(shots.Count - 1);
        }

        private bool moveTo(int index)
        {
            // Unlike CurrentIndex this does not clamp: PreviousShot on the first shot or NextShot
            // on the last returns false and leaves the view as it is.
            if (index < 0 || index >= shots.Count)
                return false;
            CurrentIndex = index;
            return true;
        }

        private bool requestCurve()
        {
            // Returns false when nothing can be requested; it is true only if the host accepted
            // the job.
            if (host == null || context == null || curveFile == null)
                return false;
            RequestImpedanceCurvesPoint request = new RequestImpedanceCurvesPoint();
            request.ImpedanceCurveUpload = true;
            request.XResolution = xResolution;
            JobRequestData rd = new JobRequestData();
            rd.JobType = CommJob.JobTypes.deviceCurves;
            // A non-blocking job keeps the GUI usable while the device uploads the curve.
            rd.BlockingGui = false;
            rd.SpecificData = request.SerializeXml();
            return host.StartCommJob(rd);
        }

        private void setSensorInfo(ImpedanceSensorInfo isi)
        {
            isi.Tag = variableText("DeviceTag");
            isi.SerialNumber = variableText("Serialnumber");
            isi.DeviceName = variableText("DeviceName");
            isi.DeviceTypeNo = variableText("SubDeviceType");
            // The DTM version is left unchanged when no context is set.
            if (context != null)
                isi.DtmVersion = EchoManager.GetFormatedDtmVersion(context.DtmVersion);
        }

        private string variableText(string name)
        {
            return devData == null ? "" : devData.GetVariableOrDefault(name, "").ValueStr;
        }

        private void setState(EchoManager.States newState)
        {
            // StateChanged fires only on a real change, so repeated calls with the same state
            // raise no event.
            if (state == newState)
                return;
            state = newState;
            if (StateChanged != null)
                StateChanged(this, state);
        }
    }
}
