using System;
using System.IO;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Holds the echo curves a view shows: an echo file (old P1 format or the P2/P3 format) and the
    /// current shot in it. The view moves through the shots with First/Previous/Next/LastShot or
    /// CurrentIndex; every new current shot is announced by NewEchoData.
    /// </summary>
    public class EchoManager
    {
        public enum States { Disabled, Idle, Recording }
        public enum ServiceRecordStates { None, Recording }
        public enum Modes { Default }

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
                ? (EchoFileBase)new EchoFileV1() : new EchoFileV2();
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
