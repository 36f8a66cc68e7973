using System.IO;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Manager of a trend recorded in the device: the trend read from the device arrives as a
	/// file written by the device trend job, which is loaded and handed to the view; the user may
	/// open and save such files.
	/// </summary>
	public class DeviceTrendManager : TrendManagerBase
	{
		/// <summary>true once the device delivered measured values, so its trend can be read</summary>
		private bool bDynamicData = false;

		public event NewTrendDataEvent NewTrendData;
		public event SetCursorEvent SetCursor;

		/// <summary>
		/// isP3 selects the P3 trend file (P3 and ProTrac devices), else the older device trend.
		/// </summary>
		public DeviceTrendManager(bool isP3)
		{
			if (isP3)
				this.trendFile = new DeviceTrendP3();
			else
				this.trendFile = new DeviceTrendV1();
			this.bNewTrend = false;
		}

		public bool HasDynamicData()
		{
			return bDynamicData;
		}

		/// <summary>
		/// Empties the view; unsaved data is saved first when the user asks for it. Returns the
		/// file name, or an empty string when stopped.
		/// </summary>
		public override string NewFile()
		{
			if (!bFileSaved && context != null)
			{
				DialogResult result = context.SpecificFunctionContext.FdtMessageBox(
					dictionary.Text("dev_a_sId_117"), dictionary.Text("35"), MessageBoxButtons.YesNoCancel,
					MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
				if (result == DialogResult.Yes)
				{
					if (SaveFileAs() == "")
						return NewFile();
				}
				else if (result == DialogResult.Cancel)
					return "";
			}
			bFileSaved = true;
			trendFile.NewFile();
			TrendData data;
			if (NewTrendData != null && trendFile.GetValue(out data))
				NewTrendData(this, data);
			return GetFilename();
		}

		/// <summary>Saves the trend under the given path (without extension).</summary>
		public override string NewFile(string sFilepathWithoutExt)
		{
			bFileSaved = trendFile.SaveFileAs(Path.GetDirectoryName(sFilepathWithoutExt), Path.GetFileName(sFilepathWithoutExt));
			return GetFilename();
		}

		public override string OpenFile()
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = string.Format("TrendFiles (*{0}) | *{0}", trendFile.Fileext);
			openFileDialog.CheckFileExists = false;
			openFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(openFileDialog_FileOk);
			if (openFileDialog.ShowDialog() != DialogResult.OK)
				return "";
			string name = openFileDialog.FileName;
			if (SetCursor != null)
				SetCursor(this, Cursors.WaitCursor);
			bool bRead = NewDataSet(Path.GetDirectoryName(name) + "\\", Path.GetFileNameWithoutExtension(name));
			if (SetCursor != null)
				SetCursor(this, Cursors.Default);
			return bRead ? name : "";
		}

		/// <summary>
		/// Asks for a path and saves the trend there; returns the path, or an empty string when
		/// cancelled.
		/// </summary>
		public override string SaveFileAs()
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = string.Format("TrendFiles (*{0}) | *{0}", trendFile.Fileext);
			saveFileDialog.AddExtension = true;
			saveFileDialog.DefaultExt = trendFile.Fileext;
			saveFileDialog.FileName = trendFile.Filename + trendFile.Fileext;
			if (saveFileDialog.ShowDialog() != DialogResult.OK)
				return "";
			string sFilePath = saveFileDialog.FileName;
			bFileSaved = trendFile.SaveFileAs(Path.GetDirectoryName(sFilePath), Path.GetFileNameWithoutExtension(sFilePath));
			return sFilePath;
		}

		/// <summary>
		/// Reads the trend file and hands its data to the view. Data read from the device counts
		/// as unsaved.
		/// </summary>
		public override bool NewDataSet(string sFilePath, string sFileName)
		{
			if (!trendFile.OpenFile(sFilePath, sFileName))
				return false;
			bool bRead = trendFile.ReadFile();
			trendFile.CloseFile();
			if (bRead)
			{
				TrendData data;
				if (NewTrendData != null && trendFile.GetValue(out data))
					NewTrendData(this, data);
				bNewTrend = true;
			}
			return bRead;
		}

		/// <summary>
		/// Measured values tell that the device is there to read from; a finished read of the
		/// device trend names the file the job wrote (start and stop answer with an xml or
		/// nothing).
		/// </summary>
		public override void ServiceCallback(string messageType, object messageData)
		{
			CommServiceResult csr = CommServiceResult.DeSerialize((string)messageData);
			if (csr.JobType == CommJob.JobTypes.dynamicValues.ToString())
			{
				bDynamicData = csr.Success != 0;
				return;
			}
			if (csr.JobType != CommJob.JobTypes.deviceTrend.ToString() || csr.Success == 0)
				return;
			string sFile = csr.SpecificData as string;
			if (string.IsNullOrEmpty(sFile) || sFile.StartsWith("<"))
				return;
			if (SetCursor != null)
				SetCursor(this, Cursors.WaitCursor);
			string sName = Path.GetFileName(sFile);
			if (NewDataSet(sFile.Substring(0, sFile.Length - sName.Length), sName))
				bFileSaved = false;
			if (SetCursor != null)
				SetCursor(this, Cursors.Default);
		}
	}
}
