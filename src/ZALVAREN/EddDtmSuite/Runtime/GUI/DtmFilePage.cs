/*
 * Provides an assistant page that lets the user pick a saved instance-data file, checks it against
 * the current device and imports it when the page is validated. A click on the open button shows a
 * file dialog whose FileOk handler checks that the file exists. The click then reads the file as
 * XML instance variables or, failing that, through the V1 reader, and fills the list view from
 * CheckImportData. That click leaves isOk, importData and importOptions for ValidatePage, which
 * completes the options and calls ImportData. StartAsynchronousAction sends the current variables
 * as a download request whose result comes back through CallbackMessage.
 */
using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.Variables;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Page to import data from a datafile
	/// </summary>
	public class DtmFilePage : AssistentPageBase
	{
		/// <summary>
		/// Holds the result of the last CheckImportData call and is reset to false on page init or
		/// a failed file read; ValidatePage refuses to import unless it is true.
		/// </summary>
		private bool isOk;												//! is compatible to import?
		/// <summary>
		/// Created anew on each file load, which may set ImportProbeType there; ValidatePage sets
		/// the remaining flags just before importing.
		/// </summary>
		private Runtime.DtmLibrary.DtmMethodsBase.ImportDataOptions importOptions;	//! Options to import (current compare)
		/// <summary>
		/// Stays null until a file has been read; after a failed V1 read it may be non-null but
		/// only partly filled.
		/// </summary>
		private InstanceVariables importData;							//! Import data object (instance)
		private System.Windows.Forms.Button buttonOpen;
		private System.Windows.Forms.OpenFileDialog openFile;
		private System.Windows.Forms.ListView lv;
		private System.Windows.Forms.ColumnHeader columnPar;
		private System.Windows.Forms.ColumnHeader columnImport;
		private System.Windows.Forms.ColumnHeader columnCurrent;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Label labelFile;
		private System.Windows.Forms.Label labelInfo;
		private System.Windows.Forms.PictureBox pictureBoxError;
		private System.Windows.Forms.PictureBox pictureBoxOk;

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Constructor
		/// </summary>
		public DtmFilePage()
		{
			// Required designer support
			InitializeComponent();
			isOk = false;
			importData = null;
		}

		/// <summary>
		/// Disposes the Object
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only managed components are released, and only when called from Dispose();
			// imageList1 was created with this container and is released with it.
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}


		#region Designer

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DtmFilePage));
			this.buttonOpen = new System.Windows.Forms.Button();
			this.openFile = new System.Windows.Forms.OpenFileDialog();
			this.lv = new System.Windows.Forms.ListView();
			this.columnPar = new System.Windows.Forms.ColumnHeader();
			this.columnImport = new System.Windows.Forms.ColumnHeader();
			this.columnCurrent = new System.Windows.Forms.ColumnHeader();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.labelFile = new System.Windows.Forms.Label();
			this.labelInfo = new System.Windows.Forms.Label();
			this.pictureBoxError = new System.Windows.Forms.PictureBox();
			this.pictureBoxOk = new System.Windows.Forms.PictureBox();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(600, 152);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.pictureBoxError);
			this.panelEdit.Controls.Add(this.labelInfo);
			this.panelEdit.Controls.Add(this.labelFile);
			this.panelEdit.Controls.Add(this.lv);
			this.panelEdit.Controls.Add(this.buttonOpen);
			this.panelEdit.Controls.Add(this.pictureBoxOk);
			this.panelEdit.Location = new System.Drawing.Point(0, 184);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(600, 240);
			this.panelEdit.Paint += new System.Windows.Forms.PaintEventHandler(this.panelEdit_Paint);
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size(600, 32);
			// 
			// labelHeader
			// 
			this.labelHeader.Name = "labelHeader";
			// 
			// buttonOpen
			// 
			this.buttonOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOpen.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonOpen.Location = new System.Drawing.Point(468, 12);
			this.buttonOpen.Name = "buttonOpen";
			this.buttonOpen.Size = new System.Drawing.Size(102, 24);
			this.buttonOpen.TabIndex = 0;
			this.buttonOpen.Text = "Auswahl";
			this.buttonOpen.Click += new System.EventHandler(this.buttonOpen_Click);
			// 
			// lv
			// 
			this.lv.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lv.BackColor = System.Drawing.SystemColors.Control;
			this.lv.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lv.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																				 this.columnPar,
																				 this.columnImport,
																				 this.columnCurrent});
			this.lv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lv.Location = new System.Drawing.Point(24, 56);
			this.lv.Name = "lv";
			this.lv.Size = new System.Drawing.Size(576, 132);
			this.lv.TabIndex = 2;
			this.lv.View = System.Windows.Forms.View.Details;
			// 
			// columnPar
			// 
			this.columnPar.Text = "Parameter";
			this.columnPar.Width = 138;
			// 
			// columnImport
			// 
			this.columnImport.Text = "Import Datei";
			this.columnImport.Width = 222;
			// 
			// columnCurrent
			// 
			this.columnCurrent.Text = "Aktuelle Daten";
			this.columnCurrent.Width = 209;
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// labelFile
			// 
			this.labelFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelFile.Location = new System.Drawing.Point(24, 12);
			this.labelFile.Name = "labelFile";
			this.labelFile.Size = new System.Drawing.Size(432, 24);
			this.labelFile.TabIndex = 3;
			this.labelFile.Text = "---";
			this.labelFile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelInfo
			// 
			this.labelInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelInfo.Location = new System.Drawing.Point(56, 200);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Size = new System.Drawing.Size(528, 24);
			this.labelInfo.TabIndex = 4;
			// 
			// pictureBoxError
			// 
			this.pictureBoxError.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxError.Image")));
			this.pictureBoxError.Location = new System.Drawing.Point(24, 192);
			this.pictureBoxError.Name = "pictureBoxError";
			this.pictureBoxError.Size = new System.Drawing.Size(18, 18);
			this.pictureBoxError.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxError.TabIndex = 6;
			this.pictureBoxError.TabStop = false;
			this.pictureBoxError.Visible = false;
			// 
			// pictureBoxOk
			// 
			this.pictureBoxOk.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxOk.Image")));
			this.pictureBoxOk.Location = new System.Drawing.Point(24, 192);
			this.pictureBoxOk.Name = "pictureBoxOk";
			this.pictureBoxOk.Size = new System.Drawing.Size(18, 24);
			this.pictureBoxOk.TabIndex = 7;
			this.pictureBoxOk.TabStop = false;
			this.pictureBoxOk.Visible = false;
			// 
			// DtmFilePage
			// 
			this.Name = "DtmFilePage";
			this.Size = new System.Drawing.Size(600, 424);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region AssistentPageBase overrid

		/// <summary>
		/// Called every time when the page is validated
		/// </summary>
		/// <remarks>
		/// If the imported data is compatible, the import options are set and the data
		/// is imported into the current instance.
		/// </remarks>
		/// <returns>Returns true if the data was imported, false if the import is not possible</returns>
		public override bool ValidatePage()
		{
			// Both a passed compatibility check and loaded data are required, so a page that never
			// loaded a file cannot proceed.
			bool ok = isOk;
			if (importData == null) ok = false;
			if (!ok)
			{
				arg.Context.SpecificFunctionContext.FdtInfoBox( arg.Dictionary.Text("4418") );
				return ok;
			}
			else
			{
				Runtime.DtmLibrary.DtmMethodsBase funcs;

				// FMCW and capacitive devices import only tag, MST tag and hostname; every other
				// measuring type takes the branch below instead.
				if (new Runtime.DtmLibrary.ZalvarenSubDeviceId(arg.Context.DeviceTypeId).MeasType == Runtime.DtmLibrary.ZalvarenSubDeviceId.MeasuringTypes.fmcw || new Runtime.DtmLibrary.ZalvarenSubDeviceId(arg.Context.DeviceTypeId).MeasType == Runtime.DtmLibrary.ZalvarenSubDeviceId.MeasuringTypes.cap)
				{
					importOptions.ImportTag = true;
					importOptions.ImportMstTag = true;
					importOptions.ImportHostname = true;
				}
				else
				{
					importOptions.ImportFalseEcho = true;
					importOptions.ImportTag = true;
					importOptions.ImportSpecialParameters = true;
					importOptions.ImportLabParameters = false;
					if (new Runtime.DtmLibrary.ZalvarenSubDeviceId(arg.Context.DeviceTypeId).Plattform == "P3")
					{
						if (new Runtime.DtmLibrary.ZalvarenSubDeviceId(importData.GetVariable("SubDeviceType").ValueStr).Plattform != "P3")
						{
							// This is important because Addin3 doesn't provide Addin2 parameters
							importOptions.ImportSpecialParameters = false;
							importOptions.ImportFalseEcho = false;
						}
					}
				}
				
				// The import runs through the method set of the live context's namespace and in
				// restoreBackup mode. The compatibility check in buttonOpen_Click ran in
				// cloneDevice mode.
				funcs = Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
				importOptions.ImportModeSelection = Runtime.DtmLibrary.DtmMethodsBase.ImportMode.restoreBackup;
				funcs.ImportData(importData, arg, importOptions);
				return true;
			}
		}

		/// <summary>
		/// This function is called only once at the first creation of the page
		/// </summary>		
		/// <returns>Returns true if the content was changed, false if nothing changed</returns>
		protected override bool initPage()
		{
			minimumSize = new Size(600,410);
			panelHeader.Visible = true;
			labelHeader.Text = arg.Dictionary.Text("editorA_sId_431");
			isOk = false;
			labelFile.Text = arg.Dictionary.Text("29953") + ": ---";
			buttonOpen.Text = arg.Dictionary.Text("editorB_sId_107");
			// Forward navigation stays blocked until a file has loaded with no relevant error
			// items.
			navigator.BlockStepForward = true;
			return true;
		}

		/// <summary>
		/// Starts an asynchronous call 
		/// </summary>
		public override bool StartAsynchronousAction()
		{
			// Start Download parameter
			string returnVal = "";
			// The whole current variable set is serialized into the request, so the download sends
			// the data as it stands after ValidatePage imported the file.
			Runtime.DtmLibrary.DownloadRequestInfo info = new Runtime.DtmLibrary.DownloadRequestInfo();

			info.InstanceDataXml = arg.Variables.Serialize();
			// A return value of "1" means the action was started; its outcome arrives later
			// through CallbackMessage, which ends the action with onAsyncActionFinished.
			base.onAction("Download", info.Serialize(), ref returnVal);

			return returnVal == "1";
		}

		/// <summary>
		/// Calback messages from asynchron actions
		/// </summary>
		public override string CallbackMessage(string messageType, object messageData)
		{
			// Messages that are not CommServiceResult objects are ignored; the method returns "1"
			// in every case.
			if (messageData is Runtime.CommServiceResult)
			{
				Runtime.CommServiceResult result = messageData as Runtime.CommServiceResult;
				// Only download and set-parameter results are handled. A failed result shows a
				// warning and finishes the async action as failed.
				if (result.JobType == Runtime.CommJob.JobTypes.downloadGui.ToString() || result.JobType == Runtime.CommJob.JobTypes.downloadGui.ToString())
				{
					if (result.Success == 1)
					{
						base.onAsyncActionFinished(true);
					}
					else
					{
						arg.Context.SpecificFunctionContext.FdtExclamationBox( arg.Dictionary.Text("editorA_sId_248")); 
						base.onAsyncActionFinished(false);
					}
				}
			}

			return "1";
		}

		#endregion

		#region Event

		private void buttonOpen_Click(object sender, System.EventArgs e)
		{
			// Without private dialogs enabled, the page shows a message and opens no file dialog.
			if(!arg.Context.PrivateDialogEnabled)
			{
				arg.Context.SpecificFunctionContext.FdtExclamationBox( arg.Dictionary.Text("26"));
				return;
			}

			// The filter also offers older numbered extensions. For example, extension "ext3"
			// gives "*.ext3; *.ext2; *.ext" and "ext2" gives "*.ext2; *.ext". Replace changes
			// every occurrence of the digit, not only the last one.
			string filter = "*." + arg.Context.ExportFileExtension;
			if (filter.EndsWith("2"))
				filter = filter + "; " + filter.Replace("2", "");
			else if (filter.EndsWith("3"))
				filter = filter + "; " + filter.Replace("3", "2") + "; " + filter.Replace("3", "");

			// The existence check is turned off here because openFile_FileOk does it itself and
			// can swap in a file with another listed extension.
			openFile.CheckFileExists = false;
			openFile.DefaultExt = arg.Context.ExportFileExtension;
			openFile.FileName = filter;
			openFile.Filter = "DTM-Datafile|" + filter;
			// Removing the handler before adding it keeps one subscription, so repeated clicks do
			// not run the file check more than once per dialog.
			openFile.FileOk -= new CancelEventHandler(openFile_FileOk);
			openFile.FileOk += new CancelEventHandler(openFile_FileOk);
			DialogResult ret = openFile.ShowDialog();
			if (ret == DialogResult.Cancel)
				return;

			string fileName = "";
			try
			{
				fileName = openFile.FileName;
			}
			catch
			{
				// Abort
				return;
			}
			if (fileName == null) return;
			if (fileName == "") return;
			
			labelFile.Text = arg.Dictionary.Text("29953") + ": " + fileName;
			// A null result means the file is not in the current XML format, and the V1 reader
			// below is tried instead.
			importData = GenericSerialization.ReadObjectFromXml(openFile.FileName, typeof(InstanceVariables)) as InstanceVariables;

			if (importData == null)
			{
				// Error -> Old import
				try
				{
					// Read current file version
					System.Diagnostics.Trace.WriteLine("Import old DTM-Datafile");
					Runtime.ImportInstanceDataV1 oldReader = new ZALVAREN.EddDtmSuite.Runtime.ImportInstanceDataV1();
					oldReader.OpenImportFileV1(openFile.FileName);
					
					// Make fake variables
					importData = new InstanceVariables(true);

					// The context is copied through serialize and deserialize, so changing the
					// device type, namespace and platform for the old file leaves the live context
					// unchanged.
					Runtime.DtmContext newArg = Runtime.DtmContext.DeSerialize(arg.Context.Serialize());
					newArg.DeviceTypeId = oldReader.DeviceTypeId;
					newArg.FunctionNameSpace = "plics";
					newArg.Plattform = "P2";
					newArg.FunctionCall = Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(newArg.FunctionNameSpace);
					
					// Now load the context parameter for DeviceType
					Runtime.DeviceDescription.Parameters varList = Runtime.VariableHandling.LoadParameterData(newArg.DeviceTypeId, newArg);
					// The parameter set for the old file's device type is loaded first, so
					// ImportXmlV1 reads the file values into an already built variable set.
					Runtime.VariableHandling.LoadDevData(varList, true, newArg, ref importData, arg.Dictionary);

					// Read data
					oldReader.ImportXmlV1(ref importData, newArg);
				}
				catch
				{
					// Error loading old (or new) data format
					arg.Context.SpecificFunctionContext.FdtExclamationBox( arg.Dictionary.Text("3337")); 
					// On any failure importData may stay non-null but partly filled. isOk is
					// reset so ValidatePage refuses it, and the list is not refreshed.
					isOk = false;
					return;
				}
			}
			
			// Now new importdata exists, use normal system
			importOptions = new Runtime.DtmLibrary.DtmMethodsBase.ImportDataOptions();
			Runtime.DtmLibrary.DtmMethodsBase funcs_ = Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
			Runtime.DtmLibrary.DtmMethodsBase.ImportCheckItem[] info = new Runtime.DtmLibrary.DtmMethodsBase.ImportCheckItem[0];
			// The info array starts empty and is filled through the ref argument with one item per
			// checked parameter.
			isOk = funcs_.CheckImportData(arg, Runtime.DtmLibrary.DtmMethodsBase.ImportMode.cloneDevice, importData, ref info);
			string missingParameter = "";
			lv.Items.Clear();

			foreach (Runtime.DtmLibrary.DtmMethodsBase.ImportCheckItem item in info)
			{
				// Each row shows the label and the imported value. Only relevant items in error
				// state get a third column and a red colour.
				ListViewItem listItem = new ListViewItem(item.Label);
				listItem.SubItems.Add(item.ImportValue);
				lv.Items.Add(listItem);
				
				if (item.IsRelevant)
				{
					if (item.Compatibility == Runtime.DtmLibrary.DtmMethodsBase.ImportCheckItem.CompatibilityState.error)
					{
						// The labels build up as in "\n - A\n - B" for two error items; the string
						// is used only to test whether any error was found.
						missingParameter = missingParameter + "\n - " + item.Label;
						listItem.SubItems.Add(arg.Dictionary.Text("editorB_sId_121113_103058"));
						listItem.ForeColor = Color.Red;
					}

					if (item.Compatibility == Runtime.DtmLibrary.DtmMethodsBase.ImportCheckItem.CompatibilityState.warning)
					{
						// Each relevant warning item opens its own message box, so several
						// warnings mean several dialogs.
						arg.Context.SpecificFunctionContext.FdtExclamationBox( item.Message); 
					}
				}
			}

			if (missingParameter != "")
			{
				labelInfo.Text = arg.Dictionary.Text("editorA_sId_170");
				pictureBoxError.Visible = true;
				pictureBoxOk.Visible = false;
			}
			else
			{
				labelInfo.Text = arg.Dictionary.Text("editorA_sId_171");
				pictureBoxError.Visible = false;
				pictureBoxOk.Visible = true;
			}

			Runtime.DtmLibrary.ZalvarenSubDeviceId id = new Runtime.DtmLibrary.ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

			// Force message for missing probe data
			if (id.MeasType == Runtime.DtmLibrary.ZalvarenSubDeviceId.MeasuringTypes.puls)
			{
				// For pulse devices the message appears only if both service flags exist and at
				// least one is non-zero; FMCW devices below check ServiceFlag alone.
				if (importData.GetVariable("ServiceFlag") != null &&
					importData.GetVariable("ServiceFlagRd") != null)
				{
					if (importData.GetVariable("ServiceFlag").ValueInt != 0 ||
						importData.GetVariable("ServiceFlagRd").ValueInt != 0)
					{
						arg.Context.SpecificFunctionContext.FdtExclamationBox( arg.Dictionary.Text("4414"));
					}
				}
			}

			if (id.MeasType == Runtime.DtmLibrary.ZalvarenSubDeviceId.MeasuringTypes.fmcw)
			{
				if (importData.GetVariable("ServiceFlag") != null)
				{
					if (importData.GetVariable("ServiceFlag").ValueInt != 0)
					{
						arg.Context.SpecificFunctionContext.FdtExclamationBox( arg.Dictionary.Text("4414"));
					}
				}
			}

			// Ask for download of calibrations sensor type
			if (id.MeasType == Runtime.DtmLibrary.ZalvarenSubDeviceId.MeasuringTypes.proTrac)
			{				
				InstanceVariable var = importData.GetVariable("CalSensorTypeSel");
				if (var != null)
				{
					// The probe type is imported only when the file marks the calibration sensor
					// type with status defaultData.
					if (var.Status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.defaultData)
					{
						importOptions.ImportProbeType = true;
					}
				}
			}


			// Forward navigation is opened only after a clean check. A later file with errors does
			// not block it again here.
			if (missingParameter == "")
			{
				// Ok start detching 
				navigator.BlockStepForward = false;
				onDataChanged();
			}
		}

		/// <summary>
		/// Called when the Open button is pushed. 
		/// Performes a double-check of the file
		/// </summary>		
		private void openFile_FileOk(object sender, CancelEventArgs e)
		{
			if (sender is OpenFileDialog)
			{
				OpenFileDialog dlg = sender as OpenFileDialog;
				string fileName = dlg.FileName;
				if (fileName == "")
				{
					e.Cancel = true;
					return;
				}

				// Because CheckFileExists is off, a typed name can point to a missing file; the
				// other extensions of the selected filter are tried under the same name and
				// folder.
				if (!File.Exists(fileName))
				{
					// we cant provide the file, check to see if we can localize the extention
					string name = Path.GetFileNameWithoutExtension(fileName);
					string path = Path.GetDirectoryName(fileName);
					string[] filter = dlg.Filter.Split('|');
					// FilterIndex counts from 1 and the filter string alternates description and
					// pattern. For "DTM-Datafile|*.ext3; *.ext2; *.ext" and index 1, element 1
					// holds the patterns. Path.GetExtension of each entry, such as " *.ext2",
					// gives ".ext2".
					string[] exts = filter[(dlg.FilterIndex*2)-1].Split(';');

					foreach(string i in exts)
					{
						string extfile = Path.GetExtension(i);
						string newfile = Path.Combine(path, name + extfile);

						if (File.Exists(newfile))
						{
							// The first existing match replaces the chosen name and the dialog
							// closes normally. If nothing matches, the dialog is cancelled and
							// stays open.
							dlg.FileName = newfile;
							return;
						}
					}

					// "FILE (%1) NOT FOUND";
					// "Please Select the correct file"
					arg.Context.SpecificFunctionContext.FdtExclamationBox( arg.Dictionary.Text("111", fileName) + "\n" + arg.Dictionary.Text("2402") );	
					e.Cancel = true;
					return;
				}
			}
		}

		/// <summary>
		/// Paint event to paint the divider beside the file label
		/// </summary>		
		private void panelEdit_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Label labelButton = this.labelFile;
			Button button = this.buttonOpen;

			Graphics g = Graphics.FromHwnd(labelButton.Handle);
			// The line starts where the label's text ends. For example, with label left 24 and
			// text width 100, it runs from x 124 to the button's left edge at 468, at the label
			// bottom 36.
			int x1 = labelButton.Left + (int)g.MeasureString(labelButton.Text, labelButton.Font).Width;
			int x2 = button.Left;
			int y  = labelButton.Bottom;
			base.DrawHorizontalHelpLine( sender, e, x1, x2, y);
		}

		#endregion
	}
}
