/*
 * A hardware-exchange wizard page gets a service XML backup, checks it against the connected
 * device, shows a comparison table with a status icon, and then passes the XML to the asynchronous
 * "HwExchange" action. In file mode the backup comes from an open-file dialog. In internet mode
 * initPage takes the XML already held by the navigator. Both routes end in checkXmlData, which may
 * rewrite downloadXml and unblocks the forward step only on success. ValidatePage then asks for
 * confirmation, StartAsynchronousAction sends downloadXml, and CallbackMessage finishes the step
 * when the matching job result reports success.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.Runtime.CsrHwExchange;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	public class FilePage : AssistentPageBase
	{
		internal static int marginLeft = 30;
		/// <summary>
		/// XML that StartAsynchronousAction sends. ValidatePage treats the empty string as "nothing
		/// loaded".
		/// </summary>
		private string downloadXml;

		private OpenFileDialog openFile;
		private Label labelFile;
		private ListView lv;
		private ColumnHeader columnPar;
		private ColumnHeader columnImport;
		private ColumnHeader columnCurrent;
		private ImageList imageList1;
		private Label labelInfo;
		private PictureBox pictureBoxState;
		private Button buttonOpen;
		private RichTextBox rtBox;
		private System.ComponentModel.IContainer components;



		public FilePage()
		{
			InitializeComponent();
			downloadXml = "";
			minimumSize = new Size(500, 400);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilePage));
			this.openFile = new System.Windows.Forms.OpenFileDialog();
			this.labelFile = new System.Windows.Forms.Label();
			this.buttonOpen = new System.Windows.Forms.Button();
			this.lv = new System.Windows.Forms.ListView();
			this.columnPar = new System.Windows.Forms.ColumnHeader();
			this.columnImport = new System.Windows.Forms.ColumnHeader();
			this.columnCurrent = new System.Windows.Forms.ColumnHeader();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.labelInfo = new System.Windows.Forms.Label();
			this.pictureBoxState = new System.Windows.Forms.PictureBox();
			this.rtBox = new System.Windows.Forms.RichTextBox();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxState)).BeginInit();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.rtBox);
			this.panelPicture.Controls.SetChildIndex(this.rtBox, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.pictureBoxState);
			this.panelEdit.Controls.Add(this.lv);
			this.panelEdit.Controls.Add(this.buttonOpen);
			this.panelEdit.Controls.Add(this.labelFile);
			this.panelEdit.Controls.Add(this.labelInfo);
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Size = new System.Drawing.Size(592, 224);
			this.panelEdit.Paint += new System.Windows.Forms.PaintEventHandler(this.panelEdit_Paint);
			// 
			// labelFile
			// 
			this.labelFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.labelFile.Location = new System.Drawing.Point(16, 16);
			this.labelFile.Name = "labelFile";
			this.labelFile.Size = new System.Drawing.Size(448, 16);
			this.labelFile.TabIndex = 1;
			// 
			// buttonOpen
			// 
			this.buttonOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOpen.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonOpen.Location = new System.Drawing.Point(472, 8);
			this.buttonOpen.Name = "buttonOpen";
			this.buttonOpen.Size = new System.Drawing.Size(104, 24);
			this.buttonOpen.TabIndex = 2;
			this.buttonOpen.Text = "buttonOpen";
			this.buttonOpen.Click += new System.EventHandler(this.button1_Click);
			// 
			// lv
			// 
			this.lv.BackColor = System.Drawing.SystemColors.Control;
			this.lv.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lv.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnPar,
            this.columnImport,
            this.columnCurrent});
			this.lv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lv.HideSelection = false;
			this.lv.Location = new System.Drawing.Point(16, 48);
			this.lv.Name = "lv";
			this.lv.Size = new System.Drawing.Size(421, 120);
			this.lv.SmallImageList = this.imageList1;
			this.lv.StateImageList = this.imageList1;
			this.lv.TabIndex = 3;
			this.lv.UseCompatibleStateImageBehavior = false;
			this.lv.View = System.Windows.Forms.View.Details;
			// 
			// columnPar
			// 
			this.columnPar.Text = "Parameter";
			this.columnPar.Width = 140;
			// 
			// columnImport
			// 
			this.columnImport.Text = "Import Datei";
			this.columnImport.Width = 140;
			// 
			// columnCurrent
			// 
			this.columnCurrent.Text = "Aktuelle Daten";
			this.columnCurrent.Width = 140;
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "");
			this.imageList1.Images.SetKeyName(1, "");
			this.imageList1.Images.SetKeyName(2, "");
			// 
			// labelInfo
			// 
			this.labelInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.labelInfo.Location = new System.Drawing.Point(40, 176);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Size = new System.Drawing.Size(528, 33);
			this.labelInfo.TabIndex = 9;
			// 
			// pictureBoxState
			// 
			this.pictureBoxState.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxState.Image")));
			this.pictureBoxState.Location = new System.Drawing.Point(16, 176);
			this.pictureBoxState.Name = "pictureBoxState";
			this.pictureBoxState.Size = new System.Drawing.Size(16, 16);
			this.pictureBoxState.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxState.TabIndex = 10;
			this.pictureBoxState.TabStop = false;
			this.pictureBoxState.Visible = false;
			// 
			// rtBox
			// 
			this.rtBox.BackColor = System.Drawing.Color.White;
			this.rtBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.rtBox.Location = new System.Drawing.Point(24, 24);
			this.rtBox.Name = "rtBox";
			this.rtBox.ReadOnly = true;
			this.rtBox.Size = new System.Drawing.Size(520, 168);
			this.rtBox.TabIndex = 3;
			this.rtBox.Text = "richTextBox1";
			this.rtBox.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.rtBox_LinkClicked);
			// 
			// FilePage
			// 
			this.Name = "FilePage";
			this.Size = new System.Drawing.Size(592, 456);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.panelHeader.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxState)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// The confirmation text depends on whether the device label is visible. Answering No keeps
		/// the user on the page. Yes passes only if some XML has been loaded.
		/// </summary>
		public override bool ValidatePage()
		{
			string msg = arg.Dictionary.Text("dev1_sId_346");
			if ((this.navigator as HwExNavigator).IsDeviceLabelVisible()) msg = arg.Dictionary.Text("dev2_sId_140428_100747");
			DialogResult drc = arg.Context.SpecificFunctionContext.FdtQuestionBox(msg,MessageBoxButtons.YesNo);
			if (drc == DialogResult.No)
				return false;
			else
				return downloadXml!="";
		}

		/// <summary>
		/// Resets the table and info text, then fills the texts for the current mode. Both modes
		/// block the forward step until checkXmlData clears the block.
		/// </summary>
		protected override bool initPage()
		{
			panelHeader.Visible = true;
			
			lv.Items.Clear();
			lv.Columns[0].Text = "";
			lv.Columns[1].Text = arg.Dictionary.Text("dev2_sId_309");
			lv.Columns[2].Text = arg.Dictionary.Text("4555");
			lv.Visible = false;
			labelInfo.Text = "";

			if ((this.navigator as HwExNavigator).Mode == HwExNavigator.Modes.file)
			{
				if ((this.navigator as HwExNavigator).IsDeviceLabelVisible())
				{
					labelHeader.Text = arg.Dictionary.Text("dev2_sId_140428_093850");
					rtBox.Text = arg.Dictionary.Text("dev2_sId_140428_100253");
				}
				else
				{
					labelHeader.Text = arg.Dictionary.Text("dev1_sId_303");
					rtBox.Text = arg.Dictionary.Text("dev1_sId_310");
				}
				labelFile.Text = arg.Dictionary.Text("29953") + ": ---";
				buttonOpen.Text = arg.Dictionary.Text("dev2_sId_107");
				navigator.BlockStepForward = true;
			}
			if ((this.navigator as HwExNavigator).Mode == HwExNavigator.Modes.internet)
			{
				if ((this.navigator as HwExNavigator).IsDeviceLabelVisible())
				{
					labelHeader.Text = arg.Dictionary.Text("dev2_sId_140428_093759");
					rtBox.Text = arg.Dictionary.Text("dev2_sId_140428_100042");
				}
				else
				{
					labelHeader.Text = arg.Dictionary.Text("dev1_sId_301");
					rtBox.Text = arg.Dictionary.Text("dev1_sId_304");
				}
				labelFile.Text = "";
				buttonOpen.Visible = false;
				navigator.BlockStepForward = true;
				// In internet mode no file is picked, so the navigator's XML is checked straight
				// away.
				downloadXml = (this.navigator as HwExNavigator).FileXmlData;
				checkXmlData();
			}
			return true;
		}
		 
		/// <summary>
		/// The action reports its state through the ref string, and the page counts the action as
		/// started only when that string comes back as "1".
		/// </summary>
		public override bool StartAsynchronousAction()
		{
			string tDeviceState = "";
			onAction("HwExchange", downloadXml, ref tDeviceState);
			return tDeviceState=="1";
		}

		/// <summary>
		/// Only CommServiceResult messages for the hardwareExchangeP2 job are handled. On success
		/// the back step is unblocked and the async action finishes. On failure a message box is
		/// shown and the action stays unfinished. The method returns "1" for every message.
		/// </summary>
		public override string CallbackMessage(string messageType, object messageData)
		{
			if (messageData is CommServiceResult)
			{
				CommServiceResult m = messageData as CommServiceResult;
				if (m.JobType == CommJob.JobTypes.hardwareExchangeP2.ToString() || 
					m.JobType == CommJob.JobTypes.hardwareExchangeP2.ToString() || 
					m.JobType == CommJob.JobTypes.hardwareExchangeP2.ToString())
				{
					if (m.Success == 1)
					{
						navigator.BlockStepBack = false;
						onAsyncActionFinished(true);
					}
					else
					{
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("dev1_sId_248"));
					}
				}
			}
			return "1";
		}

		/// <summary>
		/// CheckFileExists is false, so the dialog accepts names that do not exist. In that case
		/// the handler tries the same base name with each extension of the active filter, and
		/// accepts the first one that exists. For example, typing "backup" in C:\d with filter "DTM
		/// XML|*.xml" tries C:\d\backup.xml.
		/// </summary>
		private void openFile_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (sender is OpenFileDialog)
			{
				OpenFileDialog ofd = sender as OpenFileDialog;
				string fileName = ofd.FileName;
				if (fileName == "")
				{
					e.Cancel = true;
					return;
				}
				if (!System.IO.File.Exists(fileName))
				{
					string search = System.IO.Path.GetFileNameWithoutExtension(fileName);
					string dirName = System.IO.Path.GetDirectoryName(fileName);
					string[] parts = ofd.Filter.Split('|');
					// Filter alternates description and pattern, and FilterIndex is 1-based, so
					// the pattern of entry n sits at index 2n-1; entry 1 gives parts[1], "*.xml".
					string filetypes = parts[(ofd.FilterIndex * 2) - 1];
					string[] exts = filetypes.Split(';');
					foreach (string ext in exts)
					{
						string extension = System.IO.Path.GetExtension(ext);
						string tmp =  System.IO.Path.Combine(dirName, search + extension);
						if (System.IO.File.Exists(tmp))
						{
							// Umschreiben des gewählten Dateinamens
							ofd.FileName = tmp;
							// The handler returns without cancelling, so the dialog closes with
							// the rewritten name.
							return;
						}

					}

					arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("111", fileName) + "\n" + arg.Dictionary.Text("2402"));
					// Cancelling keeps the dialog open so the user can pick another file.
					e.Cancel = true;
					return;
				}
			}
		}

		private void button1_Click(object sender, EventArgs e)
		{
			// Without private dialogs enabled only a message is shown and no file is opened.
			if (!arg.Context.PrivateDialogEnabled)
			{
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("26"));
				return;
			}

			openFile.CheckFileExists = false;
			openFile.DefaultExt = ".xml";
			openFile.FileName = "*.xml";
			openFile.Filter = "DTM XML|*.xml";
			// Removing the handler before adding it leaves exactly one subscription, however often
			// the button is clicked.
			openFile.FileOk -= new System.ComponentModel.CancelEventHandler(openFile_FileOk);
			openFile.FileOk += new System.ComponentModel.CancelEventHandler(openFile_FileOk);
			DialogResult dr = openFile.ShowDialog();
			if (dr == DialogResult.Cancel)
				return;

			string fileName = "";
			try
			{
				fileName = openFile.FileName;
			}
			catch (Exception) { }
			if (fileName == null) return;
			if (fileName == "") return;
			// Clearing downloadXml first means any failed load below makes ValidatePage refuse to
			// continue.
			downloadXml = "";
			XmlDocument doc = new XmlDocument();
			// With no resolver, external DTDs and entities are not fetched while loading.
			doc.XmlResolver = null;
			try
			{
				doc.Load(fileName);
			}
			catch (System.Exception ex)
			{
				arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("dev2_sId_130626_080736") + " " + ex.Message);
				return;
			}
			if (doc.DocumentElement == null)
			{
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("dev2_sId_130626_080736"));
				return;
			}
			// Only backups whose root is ServiceDTM or ServiceDTM3 are accepted. Their contents
			// are checked later in checkXmlData.
			if (doc.DocumentElement.Name!="ServiceDTM" && doc.DocumentElement.Name!="ServiceDTM3")
			{
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("dev2_sId_130626_080736"));
				return;
			}
			downloadXml = doc.OuterXml;
			(this.navigator as HwExNavigator).FileXmlData = downloadXml;
			checkXmlData();

			labelFile.Text = arg.Dictionary.Text("29953") + ": " + fileName;
		}

		/// <summary>
		/// Parses downloadXml and normalises its device details by root type. It then compares the
		/// file with the device through hwExFileInfo. For a P2 file on a P3 device it converts the
		/// data. For ServiceDTM3 it selects the matching device node. Finally it fills the
		/// comparison rows and sets the status icon, the info text and the forward block. A parse
		/// error shows the error image but leaves the forward block unchanged.
		/// </summary>
		private void checkXmlData()
		{
			// vergleiche die beiden xml Strings
			bool success = true;
			bool similar = false;
			int image = 0;
			string text = arg.Dictionary.Text("dev1_sId_171");

			// teste auf gültigkeit der xml daten
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			try
			{
				doc.LoadXml(downloadXml);
			}
			catch (System.Exception ex)
			{
				arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("dev1_sId_308")+" "+ex.Message);
				pictureBoxState.Image = imageList1.Images[2];
				labelInfo.Text = arg.Dictionary.Text("dev1_sId_171");
				return;
			}

			// CheckServiceDtmDeviceDetails may rewrite downloadXml by ref. doc still holds the
			// text as it was parsed above.
			if (doc.DocumentElement.Name == "ServiceDTM")
			{
				DtmMethodsBase dm = new DtmMethodsBase();
				dm.CheckServiceDtmDeviceDetails(ref downloadXml);
			}
			if (doc.DocumentElement.Name == "ServiceDTM3")
			{
				P3Functions dm = new P3Functions();
				dm.CheckServiceDtmDeviceDetails(ref downloadXml);
			}

			hwExFileInfo hwexFile = new hwExFileInfo(arg.Dictionary, (this.navigator as HwExNavigator).DeviceName);
			if (doc.DocumentElement.Name == "ServiceDTM")
			{
				success = hwexFile.CheckP2(downloadXml, (this.navigator as HwExNavigator).DeviceSubDevTypeId);
			}
			else
			{
				// A ServiceDTM3 file needs a P3 device. Otherwise a version message is shown,
				// CheckP3 still runs so that the comparison rows get filled, and the check fails.
				if ((this.navigator as HwExNavigator).IsP3Device())
				{
					success = hwexFile.CheckP3(downloadXml, (this.navigator as HwExNavigator).IdentData);
				}
				else
				{
					// version mismatch der firmware: kann nicht updaten
					int ver = (this.navigator as HwExNavigator).DeviceVersion;
					string tmp = arg.Dictionary.Text("dev1_sId_314", (new DeviceVersionInfo(ver)).ToString(), "4.x");
					if ((this.navigator as HwExNavigator).IsDeviceLabelVisible()) tmp = arg.Dictionary.Text("dev2_sId_140428_101145", (new DeviceVersionInfo(ver)).ToString(), "4.x");
					arg.Context.SpecificFunctionContext.FdtExclamationBox(tmp);
					hwexFile.CheckP3(downloadXml, (this.navigator as HwExNavigator).DeviceSubDevTypeId);
					success = false;
				}
			}

			// A ServiceDTM file on a P3 device is converted into the online data format. The
			// converted text replaces both downloadXml and doc, so the ServiceDTM3 step below can
			// apply to it.
			if (success && doc.DocumentElement.Name == "ServiceDTM" && (this.navigator as HwExNavigator).IsP3Device())
			{
				// versuche die Daten aus dem SD Backup umzuwandeln
				string inputData = downloadXml;
				string onlineData = (this.navigator as HwExNavigator).OnlineXmlData;
				if ((this.navigator as HwExNavigator).ConvertServiceXml(inputData, ref onlineData) == false)
				{
					arg.Context.SpecificFunctionContext.FdtExclamationBox("Wrong data in import file!");
					// On a failed conversion the status icon and label are left as they were,
					// and forward is blocked.
					navigator.BlockStepForward = true;
					return;
				}
				downloadXml = onlineData;
				doc.LoadXml(onlineData);
			}

			if (doc.DocumentElement.Name == "ServiceDTM3" && success == true)
			{
				// wähle device aus servicedtm backup aus
				DeviceIdentData ident = (this.navigator as HwExNavigator).IdentData;
				P3Functions p3 = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
				// The last argument before the version says whether the measurement type is
				// "FLEX". If no matching node is selected, the check fails.
				if (p3.SelectServiceDtm3DeviceNode(ident.measTypeId, ident.busType, ident.electronicsVariant, (ident.measTypeId == "FLEX"), doc, (this.navigator as HwExNavigator).DeviceVersion, arg.Context, arg.Dictionary) == false)
				{
					success = false;
				}
			}


			lv.Visible = true;
			lv.Items.Clear();

			// Vendor "ZALVAREN" shows five comparison rows, any other vendor only the first two;
			// GetCheckItem may return null for a row, which is then skipped.
			int anzField = arg.Context.DtmVendor.ShortName == "ZALVAREN" ? 5 : 2;
			for (int i = 0; i < anzField; i++)
			{
				hwExFileInfo.checkItem item = hwexFile.GetCheckItem(i);
				if (item == null) continue;
				ListViewItem lvi = new ListViewItem(item.Label);
				lvi.SubItems.Add(item.FileData);
				lv.Items.Add(lvi);
				lvi.SubItems.Add(item.DeviceData);
				// A row with State -1 is drawn red with the error image. A row with State 0 gets
				// the warning image and switches the info text to the "similar" message. Any other
				// state keeps the defaults.
				if (item.State == -1) // fehler-zeile
				{
					lvi.ForeColor = Color.Red;
					lvi.ImageIndex = 2;
				}
				if (item.State == 0) // similar-zeile
				{
					lvi.ImageIndex = 1;
					if ((this.navigator as HwExNavigator).IsDeviceLabelVisible()) text = arg.Dictionary.Text("dev2_sId_140428_102053");
					else text = arg.Dictionary.Text("dev1_sId_511");
					similar = true;
				}
			}

			// Failure outranks similarity. Failure gives image 2, similarity gives image 1, and
			// otherwise image 0 is kept. Forward is allowed only on success.
			if (success==false) // nicht ok
			{
				image = 2;
				text = arg.Dictionary.Text("dev1_sId_170");
			}
			else if (similar) // similar gelb
			{
				image = 1;
			}
			
			labelInfo.Text = text;
			pictureBoxState.Visible = true;
			pictureBoxState.Image = imageList1.Images[image];
			navigator.BlockStepForward = !success;
			onDataChanged();
		}

		/// <summary>
		/// In file mode a help line is drawn from the end of the file label's text to the open
		/// button, along the label's bottom edge.
		/// </summary>
		private void panelEdit_Paint(object sender, PaintEventArgs e)
		{
			if ((this.navigator as HwExNavigator).Mode == HwExNavigator.Modes.file)
			{
				Label label = labelFile;
				Button button = buttonOpen;
				Graphics g = Graphics.FromHwnd(label.Handle);
				// The label's text is measured so that the line starts right after it. For
				// example, with Left 16 and text width 120 the line starts at x 136.
				int l = label.Left + (int)g.MeasureString(label.Text, label.Font).Width;
				int r = button.Left;
				int h = label.Bottom;
				DrawHorizontalHelpLine(sender, e, l, r, h);
			}
		}

		private void rtBox_LinkClicked(object sender, LinkClickedEventArgs e)
		{
			// Clicking a link in the rich text box hands the link text to Process.Start.
			System.Diagnostics.Process.Start(e.LinkText);
		}
	}
}
