/*
 * Shows a wizard page that gets device-data XML, either from a file the user picks or from data
 * the navigator already holds, and checks it against the connected device. It then writes the XML
 * to the device and verifies the write. initPage sets up the controls for the navigator mode; file
 * mode waits for button1_Click to load the file, while internet mode takes the navigator's
 * FileXmlData and checks it at once. checkXmlData fills the comparison list, sets the status icon
 * and unblocks the forward step only when the file check passes. StartAsynchronousAction sends
 * downloadXml as "HwExchangeP3Sil", and CallbackMessage chains a successful write into
 * "HwVerifyP3Sil" before finishing the action.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Summary description for FilePage.
	/// </summary>
	public class FilePageSil : AssistentPageBase
	{
		#region Field declarations
		/// <summary>
		/// Holds the XML text sent to the device. It is empty until a file loads or the internet
		/// data is taken, and checkXmlData may rewrite it in place for ServiceDTM3 roots.
		/// </summary>
		private string downloadXml;

		private System.Windows.Forms.OpenFileDialog openFile;
		private System.Windows.Forms.Label labelFile;
		private System.Windows.Forms.ListView lv;
		private System.Windows.Forms.ColumnHeader columnPar;
		private System.Windows.Forms.ColumnHeader columnImport;
		private System.Windows.Forms.ColumnHeader columnCurrent;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Label labelInfo;
		private System.Windows.Forms.PictureBox pictureBoxState;
        private Button buttonOpen;
        private RichTextBox rtBox;
		private System.ComponentModel.IContainer components;

		internal static int marginLeft = 30;
		#endregion

		#region Constructor
		public FilePageSil()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			downloadXml = "";
			this.minimumSize = new Size(550, 400);
		}
		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilePageSil));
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
			this.panelEdit.Paint += new System.Windows.Forms.PaintEventHandler(this.panelEdit_Paint);
			this.panelEdit.Size = new System.Drawing.Size(592, 224);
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
			this.rtBox.Location = new System.Drawing.Point(32, 24);
			this.rtBox.Name = "rtBox";
			this.rtBox.ReadOnly = true;
			this.rtBox.Size = new System.Drawing.Size(520, 168);
			this.rtBox.TabIndex = 4;
			this.rtBox.Text = "richTextBox1";
			this.rtBox.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.rtBox_LinkClicked);
			// 
			// FilePageSil
			// 
			this.Name = "FilePageSil";
			this.Size = new System.Drawing.Size(592, 456);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.panelHeader.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxState)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Public methods
		/// <summary>
		/// Always accepts the page; whether the user may go on is controlled through
		/// navigator.BlockStepForward instead.
		/// </summary>
		public override bool ValidatePage()
		{
			return true;
		}
		#endregion

		#region Protected methods
		/// <summary>
		/// Resets the list and status text on each entry, then sets the header, help text and
		/// button for the navigator's file or internet mode.
		/// </summary>
		protected override bool initPage()
		{
			this.panelHeader.Visible = true;

            this.lv.Items.Clear();
            this.lv.Columns[0].Text = "";
            // The first column header is left blank, and the other two headers are the import-file
            // and current-data titles from the dictionary.
            this.lv.Columns[1].Text = arg.Dictionary.Text("devb_sId_309");        // "Import Datei"
            this.lv.Columns[2].Text = arg.Dictionary.Text("4555");

            // The list stays hidden until checkXmlData has results to show.
            this.lv.Visible = false;
            this.labelInfo.Text = "";

                // DATEI-AUSWAHL
                if ((this.navigator as HwExNavigator).Mode == HwExNavigator.Modes.file)
                {
                    this.labelHeader.Text = arg.Dictionary.Text("deva_sId_303");

                    this.rtBox.Text = arg.Dictionary.Text("deva_sId_310");
                    this.labelFile.Text = arg.Dictionary.Text("29953") + ": ---";
                    this.buttonOpen.Text = arg.Dictionary.Text("devb_sId_107");
                    this.buttonOpen.Visible = true;

                    // Forward stays blocked until a file has been loaded and checkXmlData has
                    // passed it.
                    this.navigator.BlockStepForward = true;

                }
            

                // INTERNET-AUSWAHL
                if ((this.navigator as HwExNavigator).Mode == HwExNavigator.Modes.internet)
                {
                    this.labelHeader.Text = arg.Dictionary.Text("deva_sId_301");

                    this.rtBox.Text = arg.Dictionary.Text("deva_sId_304");
                    this.labelFile.Text = "";
                    this.buttonOpen.Visible = false;

                    this.navigator.BlockStepForward = true;

                    // In internet mode the data already sits on the navigator, so it is checked
                    // right away, and checkXmlData decides whether forward is allowed.
                    this.downloadXml = ((HwExNavigator)this.navigator).FileXmlData;
                    checkXmlData();
                }




			return true;
		}

		/// <summary>
		/// Only starts the write; it returns true when onAction reports "1", and the outcome
		/// arrives later in CallbackMessage.
		/// </summary>
		public override bool StartAsynchronousAction()
		{
			string sResult = "";
            base.onAction("HwExchangeP3Sil", this.downloadXml, ref sResult);
			return (sResult == "1");
		}

		/// <summary>
		/// Handles the two-stage result: a successful write job starts verification, and a
		/// successful verification stores its data and ends the asynchronous action. Every path
		/// returns "1".
		/// </summary>
		public override string CallbackMessage(string messageType, object messageData)
		{
			// First approach: Distinction between AsynchronousAction ...
			if (messageData is CommServiceResult)
			{
				CommServiceResult serviceResult = messageData as CommServiceResult;
				// depending on jobType and success (int 1 = success, else false)
                if (serviceResult.JobType == CommJob.JobTypes.hardwareExchangeP3Sil.ToString() ||
                    serviceResult.JobType == CommJob.JobTypes.hardwareExchangeP3Sil.ToString())
				{
					if (serviceResult.Success == 1)
					{
						// schreiben der daten war erfolgreich -- nachverifizieren
                        string sResult = "";
                        // The verify result comes back into this same method as a
                        // hardwareVerifyP3Sil job.
                        base.onAction("HwVerifyP3Sil", "", ref sResult);
					}
					else
					{
						// fehler beim schreiben der daten
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("deva_sId_248"));
						return "1";
					}
				}

                if (serviceResult.JobType == CommJob.JobTypes.hardwareVerifyP3Sil.ToString())
                {
                    if (serviceResult.Success == 1)
                    {
                        CsrHwExchangeSil hwExchangeResult = serviceResult.SpecificData as CsrHwExchangeSil;
                        if (hwExchangeResult.Success)
                        {
                            ((HwExNavigator)this.navigator).verifyData = hwExchangeResult;
                        }

                        // Once the device has been written and verified, stepping back is blocked.
                        this.navigator.BlockStepBack = true;
                        base.onAsyncActionFinished(true);
                    }
                    else
                    {
                        // fehler beim schreiben der daten
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("deva_sId_248"));
                        return "1";
                    }
                }
			}
			return "1";
		}

		#endregion

		#region Private implementation

		/// <summary>
		/// Runs when the dialog is confirmed, because CheckFileExists is off. If the typed path
		/// does not exist, it tries the same base name with each extension of the selected filter.
		/// Example: the filter is "DTM XML|*.xml" and FilterIndex is 1, so it reads filters[1] =
		/// "*.xml", and a typed "dev" is retried as "dev.xml".
		/// </summary>
		private void openFile_FileOk(object sender, CancelEventArgs e)
		{
			if(sender is OpenFileDialog)
			{
				OpenFileDialog fileDialog = sender as OpenFileDialog;
				// Pfad der ausgewaehlten Datei
				string fullName = fileDialog.FileName;
				if (fullName == "")
				{
					// Setting Cancel keeps the dialog open for another choice.
					e.Cancel = true;
				}
				else
				{
					if(!File.Exists(fullName))
					{
						// Skip to next extension with existing file
						string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fullName);
						string directory = Path.GetDirectoryName(fullName);
						string[] filters = fileDialog.Filter.Split(new char[]{'|'});
						string extensions = filters[fileDialog.FilterIndex*2-1];
						foreach(string extension in extensions.Split(new char[]{';'}))
						{
							string extension2 = Path.GetExtension(extension);
							string fullName2 = Path.Combine(directory, fileNameWithoutExtension+extension2);
							if(File.Exists(fullName2))
							{
                                // Putting the existing path into FileName and returning without
                                // cancelling accepts the dialog with that corrected file.
                                fileDialog.FileName = fullName2;
								return;
							}
						}

						this.arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("111", fullName)+"\n"+this.arg.Dictionary.Text("2402"));
						e.Cancel = true;
					}
				}
			}
		}

		/// <summary>
		/// Loads the chosen XML, checks that its root is ServiceDTM or ServiceDTM3, stores it and
		/// runs checkXmlData. For devices that P3Functions.IsBar rejects, it also opens a PDF with
		/// the same base name.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
            // The open dialog must not appear while arg.Context.PrivateDialogEnabled is false.
            if (!arg.Context.PrivateDialogEnabled)
            {
                // Not all dialogs have been called, so we must not show the open dialog
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("26"));
                return;
            }


			// Windows-Dialog zur Dateiauswahl anzeigen
			this.openFile.CheckFileExists = false;
			this.openFile.DefaultExt = ".xml";
			this.openFile.FileName = "*.xml";
			this.openFile.Filter = "DTM XML|*.xml";
			// Removing the handler before adding it keeps repeated clicks from attaching
			// openFile_FileOk more than once.
			this.openFile.FileOk -= new CancelEventHandler(openFile_FileOk);
			this.openFile.FileOk += new CancelEventHandler(openFile_FileOk);
			DialogResult openResult = this.openFile.ShowDialog();

			// Wenn auf 'Abbrechen' gedrueckt wurde, abbrechen
			if(openResult == DialogResult.Cancel)
				return;

			string fileName="";

			try
			{
				fileName = this.openFile.FileName;
			}
			catch
			{}

			if(fileName == null)
				return;

			if(fileName=="")
				return;

			// Cleared before loading so that a failed load leaves downloadXml empty.
			this.downloadXml = "";
			// try to load file
			XmlDocument xmlDoc = new XmlDocument();
			try
			{
				xmlDoc.Load(fileName);
			}
			catch(Exception loadException)
			{
				arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("devb_sId_130626_080736")+" "+loadException.Message);
				return;
			}

			// check if file is an data file
			if(xmlDoc.DocumentElement == null)
			{
				arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("devb_sId_130626_080736"));
				return;
			}
			else
			{
				// also accept the old ServiceDTM3 format
				if((xmlDoc.DocumentElement.Name != "ServiceDTM") && (xmlDoc.DocumentElement.Name != "ServiceDTM3"))
				{
					arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("devb_sId_130626_080736"));
					return;
				}

			}
			// The whole document is kept as text and shared with the navigator through
			// FileXmlData.
			this.downloadXml = xmlDoc.OuterXml;
			((HwExNavigator)this.navigator).FileXmlData = this.downloadXml;
			checkXmlData();
			this.labelFile.Text = this.arg.Dictionary.Text("29953")+": "+fileName;


			// If the PDF is missing, forward is blocked even when checkXmlData has just allowed
			// it.
			if (!(P3Functions.IsBar(arg.Context.DeviceTypeId)))
			{
				// weitere Datei: pdf (wenn vorhanden)
				string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(this.openFile.FileName);
				string directory = Path.GetDirectoryName(this.openFile.FileName);
				string pdfFileName = Path.Combine(directory, fileNameWithoutExtension+".pdf");
				bool pdfExists = File.Exists(pdfFileName);
				if(pdfExists)
				{
					Process proc = new Process();
					proc.StartInfo.FileName = pdfFileName;
					proc.Start();
				}
				else
				{
					arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("devc_sId_50", fileNameWithoutExtension+".pdf"));
					this.navigator.BlockStepForward = true;
					base.onDataChanged();
				}
			}
		}
		

		/// <summary>
		/// Parses downloadXml and compares it with the device's ident data through hwExFileInfo. It
		/// fills up to five list rows and sets the status icon and text. Forward is allowed only if
		/// the file check passes.
		/// </summary>
		private void checkXmlData()
		{
			bool bFile = true;
			bool hasChanges = false;
			int stateLabel = 0;
			string labelStateInfo = arg.Dictionary.Text("deva_sId_171");		// bearbeitung abgeschlossen
			XmlDocument xmlDoc = new XmlDocument();
			try
			{
				// A parse failure shows the error image (index 2) and returns, leaving the forward
				// block as it was.
				xmlDoc.LoadXml(this.downloadXml);
			}
			catch (Exception exc)
			{
				arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("deva_sId_308")+" "+exc.Message);
				pictureBoxState.Image = imageList1.Images[2];
				labelInfo.Text = arg.Dictionary.Text("deva_sId_171");
				return;
			}

			// manually set specific parts of the data
			if (xmlDoc.DocumentElement.Name == "ServiceDTM3")
			{
				P3Functions p3f = new P3Functions();
				// downloadXml is changed by ref after xmlDoc was parsed, so CheckP3 sees the
				// adjusted text while xmlDoc keeps the parsed text.
				p3f.CheckServiceDtmDeviceDetails(ref downloadXml);
			}


            hwExFileInfo fInfo = new hwExFileInfo(arg.Dictionary, ((HwExNavigator)this.navigator).DeviceName);
            // CheckP3 both decides whether the file fits the device and prepares the check items
            // read below.
            bFile = fInfo.CheckP3(downloadXml, ((HwExNavigator)this.navigator).IdentData);

			if ((xmlDoc.DocumentElement.Name == "ServiceDTM3") && bFile)
			{
				CsrHwExchange.DeviceIdentData identData = ((HwExNavigator)navigator).IdentData;
				P3Functions p3functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
				// For ServiceDTM3 files a matching device node must also be found, and the FLEX
				// flag is passed when measTypeId is "FLEX".
				if (!p3functions.SelectServiceDtm3DeviceNode(identData.measTypeId, identData.busType, identData.electronicsVariant, identData.measTypeId == "FLEX", xmlDoc, ((HwExNavigator)navigator).DeviceVersion, arg.Context, arg.Dictionary))
				{
					bFile = false;
				}
			}


            lv.Visible = true;
			lv.Items.Clear();
            // Check items 0 to 4 are asked for, and a null item is skipped.
            for (int i = 0; i < 5; i++)
            {
                hwExFileInfo.checkItem item = fInfo.GetCheckItem(i);

                if (item == null)
                    continue;

                ListViewItem lvitem = new ListViewItem(item.Label);

                lvitem.SubItems.Add(item.FileData); // IMPORT-DATEI
                lv.Items.Add(lvitem);
                // The device value is added after the row is inserted, but it still lands in the
                // third column after the file value.
                lvitem.SubItems.Add(item.DeviceData); // AKTUELLE DATEN

	            // State -1 marks an error (red text, image 2) and state 0 marks a change (image 1,
	            // changes text). Other states keep the default image.
	            if (item.State == -1) // error
					lvitem.ForeColor = Color.Red;

                if (item.State == -1)
                    lvitem.ImageIndex = 2; //red
                if (item.State == 0)
                {
                    lvitem.ImageIndex = 1; //blue
                    labelStateInfo = arg.Dictionary.Text("deva_sId_511"); // aenderungen vorhanden
                    hasChanges = true;
                }
            }


            // CHECK CHANGES
            if (!bFile)
            {
                stateLabel = 2;
                labelStateInfo = arg.Dictionary.Text("deva_sId_170"); // fehler / nicht weiter
            }
            else
            {
                if (hasChanges)
                    stateLabel = 1;
            }

            labelInfo.Text = labelStateInfo;
            pictureBoxState.Visible = true;
            pictureBoxState.Image = imageList1.Images[stateLabel];

			// Changes alone do not block moving on; only a failed check does.
			navigator.BlockStepForward = !bFile;

            base.onDataChanged();
		}

		#endregion

        /// <summary>
        /// In file mode, draws a help line from the end of the file label's text to the open
        /// button. Example: label Left 16 and text width 200 give a line from x 216 to the button's
        /// Left, 472.
        /// </summary>
        private void panelEdit_Paint(object sender, PaintEventArgs e)
        {
            if ((this.navigator as HwExNavigator).Mode == HwExNavigator.Modes.file)
            {
                Label label = labelFile;
                Button button = buttonOpen;
                Graphics graphics = Graphics.FromHwnd(label.Handle);
                int left1 = label.Left + (int)(graphics.MeasureString(label.Text, label.Font).Width);
                int left2 = button.Left;
                int bottom = label.Bottom;
                base.DrawHorizontalHelpLine(sender, e, left1, left2, bottom);
            }
        }

        private void rtBox_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            // Opens the clicked link text from the help box with Process.Start.
            System.Diagnostics.Process.Start(e.LinkText);

        }


	}
}
