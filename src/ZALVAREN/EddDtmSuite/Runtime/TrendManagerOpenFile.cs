/*
 * Chooses a trend manager from a file's extension and loads that file into it, from either a given
 * path or an open-file dialog. The device data, parameters, context and dictionary stored by
 * SetEnv are handed to the new manager, so SetEnv must run before either OpenFile. Callers read
 * the result from NewManager; this class's own data-set, new-file and save overrides return only
 * false or null.
 */
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Windows.Forms;
using System.IO;


namespace ZALVAREN.EddDtmSuite.Runtime
{
  public class TrendManagerOpenFile : TrendManagerBase
  {
    private TrendManagerBase newManager;

    public TrendManagerBase NewManager
    {
      get { return newManager; }
    }

    /// <summary>
    /// Returns the path unchanged in every case, so callers must check NewManager for null to learn
    /// whether a manager was made; the NewDataSet result is dropped.
    /// </summary>
    public string OpenFile(string sFileOpened)
    {
      string Extension = Path.GetExtension(sFileOpened);
      string FileName = Path.GetFileNameWithoutExtension(sFileOpened);
      // NewDataSet takes the folder and the bare name separately, e.g. C:\t\a.x gives "C:\t\" and
      // "a".
      string Path_ = Path.GetDirectoryName(sFileOpened) + "\\";

      newManager = null;

      // String == is ordinal, so an extension differing only in letter case matches no branch.
      if (Extension == TrendFileBase.DtmTrendExt)
      {
        newManager = new DtmTrendManager();
      }
      else if (Extension == TrendFileBase.DeviceTrendExt || Extension == TrendFileBase.DeviceTrendP3Ext)
      {
        // The flag tells the device manager whether the file has the P3 extension.
        newManager = new DeviceTrendManager(Extension == TrendFileBase.DeviceTrendP3Ext);
      }

      // An unknown extension leaves newManager null, so no manager from an earlier call is kept.
      if (newManager != null)
      {
        newManager.SetEnv(devData, parList, context, dictionary);
        bool success = newManager.NewDataSet(Path_, FileName);
      }

      return sFileOpened;

    }

    public override string OpenFile()
    {
      // Cleared first so a cancelled dialog leaves NewManager null.
      newManager = null;

      string fileName = "";

      OpenFileDialog openFileDialog = new OpenFileDialog();
      

      openFileDialog.Filter = string.Format("TrendFiles (*{0}; *{1}; *{2}) | *{0};*{1};*{2}",
        TrendFileBase.DeviceTrendExt,TrendFileBase.DeviceTrendP3Ext, TrendFileBase.DtmTrendExt);

      // The dialog also accepts a name that does not yet exist.
      openFileDialog.CheckFileExists = false;

      openFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(openFileDialog_FileOk);

      if (openFileDialog.ShowDialog() == DialogResult.OK)
      {


        fileName = openFileDialog.FileName;

        string Extension = Path.GetExtension(fileName);
        string FileName = Path.GetFileNameWithoutExtension(fileName);
        string Path_ = Path.GetDirectoryName(fileName) + "\\";

        if (Extension == TrendFileBase.DtmTrendExt)
        {
          newManager = new DtmTrendManager();
        }
        else if (Extension == TrendFileBase.DeviceTrendExt || Extension == TrendFileBase.DeviceTrendP3Ext)
        {
          newManager = new DeviceTrendManager(Extension == TrendFileBase.DeviceTrendP3Ext);
        }

        if (newManager != null)
        {
          newManager.SetEnv(devData, parList, context, dictionary);
          bool success = newManager.NewDataSet(Path_, FileName);
        }
      }

      // Empty when the dialog is cancelled.
      return fileName;

    }

    /// <summary>
    /// Stored only to be passed on to managers created by OpenFile.
    /// </summary>
    public override void SetEnv(InstanceVariables devData, Parameters parList, DtmContext context, TextProvider dictionary)
    {
      this.devData = devData;
      this.dictionary = dictionary;
      this.context = context;
      this.parList = parList;
    }

    public override bool NewDataSet(string sFilePath, string sFileName)
    {
      return false;
    }

    public override string NewFile(string s)
    {
      return null;
    }

    public override string NewFile()
    {
       return null;
    }

    public override string SaveFileAs()
    {
      return null;
    }

    public override void ServiceCallback(string messageType, object messageData)
    {
      
    }
  }
}
