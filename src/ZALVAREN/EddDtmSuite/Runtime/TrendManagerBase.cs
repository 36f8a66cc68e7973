using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
  /// <summary>
  /// Base of the trend managers: holds the device environment and the trend file, and leaves
  /// opening, creating and filling a trend to the subclass.
  /// </summary>
  public abstract class TrendManagerBase
  {
    public delegate void NewTrendDataEvent(object sender, TrendData trendData);
    public delegate void SetCursorEvent(object sender, Cursor cursor);
    public delegate void MaximumFileSizeReachedEvent(object sender);

    protected InstanceVariables devData;
    protected Parameters parList;
    protected DtmContext context;
    protected TextProvider dictionary;
    protected TrendFileBase trendFile;
    /// <summary>true while the header of the trend is new and units still have to be filled in</summary>
    protected bool bNewTrend;
    /// <summary>false while the trend holds data not yet saved by the user</summary>
    protected bool bFileSaved = true;
    private TrendViewerSettings settingsOfViewer = new TrendViewerSettings();

    public virtual void SetEnv(InstanceVariables devData, Parameters parList, DtmContext context, TextProvider dictionary)
    {
      this.devData = devData;
      this.parList = parList;
      this.context = context;
      this.dictionary = dictionary;
      if (trendFile != null)
      {
        trendFile.DevData = devData;
        trendFile.Context = context;
        trendFile.Dictionary = dictionary;
      }
    }

    public abstract string NewFile();
    public abstract string NewFile(string sFilepathWithoutExt);
    public abstract string OpenFile();
    public abstract string SaveFileAs();
    public abstract bool NewDataSet(string sFilePath, string sFileName);
    public abstract void ServiceCallback(string messageType, object messageData);

    /// <summary>
    /// Starts a new trend; with bNoQuestion the unsaved data is dropped without asking, as a
    /// recording restarted by the device may not wait for the user.
    /// </summary>
    protected string NewFile(bool bNoQuestion)
    {
      if (bNoQuestion)
        bFileSaved = true;
      return NewFile();
    }

    public virtual bool GetTrendCurve(out TrendData trendData)
    {
      trendData = null;
      if (trendFile == null)
        return false;
      return trendFile.GetValue(out trendData);
    }

    /// <summary>file name with extension, without folder</summary>
    public string GetFilename()
    {
      return trendFile.Filename + trendFile.Fileext;
    }

    public string GetFilepath()
    {
      return trendFile.Filepath;
    }

    public bool AllowSaving()
    {
      return trendFile != null && trendFile.AllowSaving();
    }

    public TrendViewerSettings SettingsOfViewer
    {
      get { return settingsOfViewer; }
      set { settingsOfViewer = value; }
    }

    /// <summary>
    /// Progress of a trend read in percent; a read starting from 0 notes its start time.
    /// </summary>
    public int Progress
    {
      get { return settingsOfViewer.iProgress; }
      set
      {
        if (settingsOfViewer.iProgress == 0 && value > 0)
          settingsOfViewer.dtProgressStart = DateTime.Now;
        settingsOfViewer.iProgress = value;
      }
    }

    /// <summary>
    /// DTM version as stored in trend and echo files: each dotted part as a plain number
    /// ("01.02.0003" gives "1.2.3"); parts that are no number are kept trimmed.
    /// </summary>
    public static string GetFormatedDtmVersion(string dtmVersion)
    {
      if (dtmVersion == null)
        return "";
      string[] parts = dtmVersion.Trim().Split('.');
      for (int i = 0; i < parts.Length; i++)
      {
        int n;
        parts[i] = int.TryParse(parts[i].Trim(), out n) ? n.ToString() : parts[i].Trim();
      }
      return string.Join(".", parts);
    }

    /// <summary>
    /// The open dialogs do not check that the file exists: an empty name keeps the dialog open,
    /// a missing file only gives a warning and loading it then fails.
    /// </summary>
    protected void openFileDialog_FileOk(object sender, CancelEventArgs e)
    {
      OpenFileDialog openFileDialog = sender as OpenFileDialog;
      if (openFileDialog == null)
        return;
      if (openFileDialog.FileName == "")
        e.Cancel = true;
      else if (!File.Exists(openFileDialog.FileName) && context != null && dictionary != null)
        context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("111", Path.GetFileName(openFileDialog.FileName)));
    }
  }
}
