/*
 * Lets the user supply a hardware-exchange XML file for a device, compares it with the device's
 * identification data and sends it on as the page's asynchronous action. In file mode the text
 * comes from a file picked in buttonOpen_Click; in internet mode initPage takes it from the
 * navigator's FileXmlData. Both paths store it in downloadXml and call checkXmlData, which fills
 * the list view, sets the status icon, decides isSil and blocks or frees the forward step.
 * StartAsynchronousAction later hands downloadXml to onAction, and CallbackMessage finishes the
 * step when the hardwareExchangeP4 job reports success.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Diagnostics;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using Boolean = System.Boolean;
using Point = System.Drawing.Point;
using StringBuilder = System.Text.StringBuilder;
using System.Drawing;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI.HwExchange
{
    /// <summary>
    /// File Page für den HardwareExchange
    /// </summary>
    public partial class FilePageP4 : AssistentPageBase
    {
        #region Members

        internal static int marginLeft = 30;

        /// <summary>
        /// XML text shared by both load paths, checkXmlData and StartAsynchronousAction; empty
        /// until a file is loaded or taken from the navigator.
        /// </summary>
        private string downloadXml;
        /// <summary>
        /// Set by checkXmlData when a ServiceDTM3 device holds an ActivateSIL sequence; read after
        /// a file is opened, to look for the PDF, and when the exchange result arrives.
        /// </summary>
        private bool isSil;

        #endregion

        #region Libary

        #region Methods

        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        public FilePageP4()
        {
            InitializeComponent();

            downloadXml = "";
            minimumSize = new Size(550, 400);
        }

        public override bool ValidatePage()
        {
            // Always valid; moving forward is governed instead by navigator.BlockStepForward,
            // which initPage and checkXmlData set.
            return true;
        }


        protected override bool initPage()
        {
            // Resets the page each time it is shown; every HwExNavigator cast here and below
            // throws if the navigator is of another type.
            panelHeader.Visible = true;

            lv.Items.Clear();
            // The designer captions are replaced: the first column stays blank and the other two
            // take localized headers.
            lv.Columns[0].Text = "";
            lv.Columns[1].Text = arg.Dictionary.Text("userA_sId_309");
            lv.Columns[2].Text = arg.Dictionary.Text("4555");
            // Hidden until checkXmlData fills it with comparison rows.
            lv.Visible = false;
            labelInfo.Text = "";

            if ((navigator as HwExNavigator).Mode == HwExNavigator.Modes.file)
            {
                labelHeader.Text = arg.Dictionary.Text("userB_sId_303");

                rtBox.Text = arg.Dictionary.Text("userB_sId_310");
                labelFile.Text = arg.Dictionary.Text("29953") + ": ---";
                buttonOpen.Text = arg.Dictionary.Text("userA_sId_107");

                // Forward stays blocked until a chosen file passes checkXmlData.
                navigator.BlockStepForward = true;
            }

            if ((navigator as HwExNavigator).Mode == HwExNavigator.Modes.internet)
            {
                labelHeader.Text = arg.Dictionary.Text("userB_sId_301");

                rtBox.Text = arg.Dictionary.Text("userB_sId_304");
                labelFile.Text = "";
                buttonOpen.Visible = false;

                navigator.BlockStepForward = true;

                // In internet mode the XML already sits in the navigator, so it is checked at
                // once; checkXmlData unblocks forward only if the check passes.
                downloadXml = (navigator as HwExNavigator).FileXmlData;

                checkXmlData();
            }

            return true;
        }


        public override bool StartAsynchronousAction()
        {
            string ret = "";

            // Passes downloadXml to the host action handler; the action counts as started only
            // when the handler writes back exactly "1".
            onAction("HwExchange", downloadXml, ref ret);

            return ((ret == "1") ? true : false);
        }


        public override string CallbackMessage(String messageType, Object messageData)
        {
            // Reacts only to CommServiceResult messages for the hardwareExchangeP4 job; any other
            // message is ignored.
            if (messageData is CommServiceResult)
            {
                CommServiceResult sr = messageData as CommServiceResult;

                if (sr.JobType == (CommJob.JobTypes.hardwareExchangeP4).ToString())
                {
                    if (sr.Success == 1)
                    {
                        // For SIL files the verification data from the job are passed to the
                        // navigator for later steps; a missing result or null data leaves
                        // verifyData unchanged.
                        if (isSil)
                        {
                            CsrHwExchange csr = sr.SpecificData as CsrHwExchange;
                            if (csr != null)
                            {
                                if (csr.SilVerifyData != null)
                                {
                                    (navigator as HwExNavigator).verifyData = csr.SilVerifyData;
                                }
                            }
                        }

                        // After a successful exchange the user cannot step back. On failure only a
                        // message appears and onAsyncActionFinished is not called.
                        navigator.BlockStepBack = true;

                        onAsyncActionFinished(true);
                    }
                    else
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("userB_sId_248"));
                }
            }

            return "1";	// always return 1
        }


        /// <summary>
        /// Prüft beim Bestätigen des Dialogs, ob die Datei existiert
        /// </summary>
        private void openFile_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // This handler decides whether the typed name is acceptable, because CheckFileExists
            // is switched off; setting e.Cancel keeps the dialog open.
            if (sender is OpenFileDialog)
            {
                OpenFileDialog ofd = sender as OpenFileDialog;

                string fielname = ofd.FileName;

                if (fielname == "")
                {
                    e.Cancel = true;
                    return;
                }

                // A missing file is retried with each extension of the selected filter.
                if (!File.Exists(fielname))
                {
                    string fileNameWithExtension = Path.GetFileNameWithoutExtension(fielname);
                    string directoryName = Path.GetDirectoryName(fielname);

                    // 1 aus Filter Liste
                    string[] filters = ofd.Filter.Split('|');
                    // Filter alternates description and pattern and FilterIndex is 1-based, so
                    // index n picks element 2n-1. With "DTM XML|*.xml" and index 1 this gives
                    // "*.xml", so a typed C:\data\dev becomes C:\data\dev.xml.
                    string filterExtension = filters[(ofd.FilterIndex * 2) - 1];

                    string[] filterExtensions = filterExtension.Split(';');
                    foreach (string item in filterExtensions)
                    {
                        string newExtension = Path.GetExtension(item);
                        string newFileName = Path.Combine(directoryName, fileNameWithExtension + newExtension);

                        if (File.Exists(newFileName))
                        {
                            // Replacing FileName with the found file lets the dialog close with
                            // it.
                            ofd.FileName = newFileName;
                            return;
                        }
                    }

                    // Nicht gefunden, zurück 
                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("111", fielname) + "\n" + arg.Dictionary.Text("2402"));

                    // No variant exists, so the dialog stays open.
                    e.Cancel = true;
                }
            }

        }



        /// <summary>
        /// Eine HWE-Datei auswählen und aufbereiten 
        /// </summary>
        private void buttonOpen_Click(object sender, EventArgs e)
        {
            // Opening a file needs the context to allow private dialogs; otherwise only a message
            // appears.
            if (!arg.Context.PrivateDialogEnabled)
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("26"));
                return;
            }

            openFile.CheckFileExists = false;
            openFile.DefaultExt = ".xml";
            openFile.FileName = "*.xml";
            openFile.Filter = "DTM XML|*.xml";

            // Removing before adding keeps exactly one FileOk subscription however often the
            // button is clicked.
            openFile.FileOk -= new System.ComponentModel.CancelEventHandler(openFile_FileOk);
            openFile.FileOk += new System.ComponentModel.CancelEventHandler(openFile_FileOk);


            DialogResult res = openFile.ShowDialog();
            if (res == DialogResult.Cancel)    // exit if cancel
                return;

            string fileName = "";
            try { fileName = openFile.FileName; }
            catch { }

            if (fileName == null)
                return;

            if (fileName == "")
                return;


            // Cleared first so that a file which fails to load or has the wrong root leaves
            // downloadXml empty.
            downloadXml = "";
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(fileName);
            }
            catch (Exception e1)
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("userA_sId_130626_080736") + " " + e1.Message);
                return;
            }

            if (doc.DocumentElement == null)
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("userA_sId_130626_080736"));
                return;
            }

            // Only ServiceDTM and ServiceDTM3 roots are accepted.
            if (doc.DocumentElement.Name != "ServiceDTM" && doc.DocumentElement.Name != "ServiceDTM3")
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("userA_sId_130626_080736"));
                return;
            }


            // Also stored in the navigator, so it can be taken from there in internet mode.
            downloadXml = doc.OuterXml;
            (navigator as HwExNavigator).FileXmlData = downloadXml;


            // Must run before the PDF check below, since it sets isSil.
            checkXmlData();


            labelFile.Text = arg.Dictionary.Text("29953") + ": " + fileName;


            // check if a pdf file is laying near
            string fileNameWithExtension = Path.GetFileNameWithoutExtension(openFile.FileName);
            string directoryName = Path.GetDirectoryName(openFile.FileName);

            // silVerification Result, pars open
            if (isSil)
            {
                // For SIL files a PDF with the same base name in the same folder is expected and
                // opened with the shell's default program; C:\data\dev.xml looks for
                // C:\data\dev.pdf.
                string pdfFileName = Path.Combine(directoryName, fileNameWithExtension + ".pdf");

                bool doesExist = File.Exists(pdfFileName);

                if (doesExist)
                {
                    Process process = new System.Diagnostics.Process();
                    process.StartInfo.FileName = pdfFileName;
                    process.Start();
                }
                else
                {
                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("userC_sId_50", fileNameWithExtension + ".pdf"));
                    // Without the PDF the forward step is blocked again, overriding the result of
                    // checkXmlData.
                    navigator.BlockStepForward = true;
                    onDataChanged();
                }
            }
        }




        // Daten vergleichen, prüfen ob sie zusammen passen
        private void checkXmlData()
        {
            // Page state follows a code: 0 when all items match, 1 when some differ, 2 when the
            // check fails; it selects the status image and, with info, the status text.
            bool isOk = true;
            bool isDifferent = false;
            int state = 0;
            string info = arg.Dictionary.Text("userB_sId_171");

            
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(downloadXml);
            }
            catch (Exception ex)
            {
                // Unparsable or empty text shows a message, the error image and text, and leaves
                // BlockStepForward as it was.
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("userB_sId_308") + " " + ex.Message);
                pictureBoxState.Image = imageList1.Images[2];
                labelInfo.Text = arg.Dictionary.Text("userB_sId_171");
                return;
            }

            if (doc.DocumentElement.Name == "ServiceDTM3")
            {
                PulsP4Functions detailFunctions = new PulsP4Functions();
                // For ServiceDTM3 the text may be rewritten through the ref argument before
                // comparison; doc still holds the text as parsed above and is used for node
                // selection and the SIL scan.
                detailFunctions.CheckServiceDtmDeviceDetails(ref downloadXml);
            }

            // Vergleich der Daten aus HWExchange
            hwExFileInfo xmlData = new hwExFileInfo(arg.Dictionary, (navigator as HwExNavigator).DeviceName);


            // Compares the file with the navigator's ident data; the check items read below come
            // from the same xmlData.
            isOk = xmlData.CheckP3(downloadXml, (navigator as HwExNavigator).IdentData);

            if (doc.DocumentElement.Name == "ServiceDTM3" && isOk)
            {

                PulsP4Functions f = new PulsP4Functions();

                // hier den richtigen device-node auf dem Sensor heraussuchen
                CsrHwExchange.DeviceIdentData id = (navigator as HwExNavigator).IdentData;

                // ServiceDTM3 files must also contain a device node matching the sensor's
                // measurement type, bus type, electronics variant and version; the boolean
                // argument is true only for FMCW.
                if (
                    !f.SelectServiceDtm3DeviceNode(id.measTypeId, id.busType, id.electronicsVariant, (id.measTypeId == "FMCW"), doc, (navigator as HwExNavigator).DeviceVersion, arg.Context, arg.Dictionary)
                )
                {
                    isOk = false;
                }
            }

            lv.Visible = true;
            lv.Items.Clear();
            // Up to five check items are shown and missing indexes are skipped. State -1 marks a
            // mismatch in red; state 0 marks a difference and switches the info text.
            for (int i = 0; i < 5; i++)
            {
                hwExFileInfo.checkItem item = xmlData.GetCheckItem(i);

                if (item == null)
                    continue;

                ListViewItem lvi = new ListViewItem(item.Label);
                lvi.SubItems.Add(item.FileData);
                lv.Items.Add(lvi);

                lvi.SubItems.Add(item.DeviceData);

                if (item.State == -1)
                {
                    lvi.ForeColor = Color.Red;
                    lvi.ImageIndex = 2;
                }

                if (item.State == 0)
                {
                    lvi.ImageIndex = 1;
                    info = arg.Dictionary.Text("userB_sId_511");
                    isDifferent = true;
                }
            }


            isSil = false;

            // SIL is detected only in ServiceDTM3 files: a Sequence child of a Device with
            // sequenceType ActivateSIL sets it.
            foreach (XmlElement el in doc.SelectNodes("ServiceDTM3/Devices/Device/*"))
            {
                if (el.Name == "Sequence")
                {
                    if (el.GetAttribute("sequenceType") == "ActivateSIL")
                    {
                        isSil = true;
                        break;
                    }
                }
            }


            // A failed check outranks differences; differences alone still allow the forward step.
            if (!isOk)
            {
                state = 2;
                info = arg.Dictionary.Text("userB_sId_170");
            }
            else
            {
                if (isDifferent)
                {
                    state = 1;
                }
            }


            labelInfo.Text = info;
            pictureBoxState.Visible = true;
            pictureBoxState.Image = imageList1.Images[state];

            navigator.BlockStepForward = (!isOk);

            onDataChanged();
        }

        #endregion


        private void panelEdit_Paint(object sender, PaintEventArgs e)
        {
            // In file mode draws a helper line under the file label, from the end of its text to
            // the open button.
            if ((navigator as HwExNavigator).Mode == HwExNavigator.Modes.file)
            {
                System.Windows.Forms.Label lbl = labelFile;
                System.Windows.Forms.Button but = buttonOpen;

                Graphics g = Graphics.FromHwnd(lbl.Handle);
                int left = lbl.Left + (int)g.MeasureString(lbl.Text, lbl.Font).Width;

                int right = but.Left;
                int y = lbl.Bottom;

                DrawHorizontalHelpLine(sender, e, left, right, y);
            }
        }


        private void rtBox_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            // Opens the clicked link with its default handler.
            System.Diagnostics.Process.Start(e.LinkText);
        }
        #endregion
    }
}
