/*
 * Reads a device's info through a firmware-update comm job, shows it, and opens the device's
 * update web page in the default browser. addFdtAxInit sets up the status bar, reads a network
 * flag from the contact store, creates a parameters object in the preCheck state, draws the screen
 * and starts the first job. Each finished job comes back through serviceCallback, which reads the
 * state stored in the shared parameters field to decide what the result means: in preCheck it
 * swaps in the device's answer and redraws, in initWebServer it opens the page. The update button
 * either opens the page at once or first sends a job that sets HTTP to 1, depending on
 * webserverAvailable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
    /// <summary>
    /// This screen reads the device info through a comm job, shows it, and opens the device's
    /// firmware-update web page. When the web server is off, it first switches it on with a second
    /// job.
    /// </summary>
    public class FdtControlFirmwareUpdateApl : FdtControlSimpleSg
    {

        /// <summary>
        /// Upper-case GUID made once in addFdtAxInit and sent as OwnerId with every job this screen
        /// starts, so the device-info job and the web-server job carry the same owner.
        /// </summary>
        private string userControlInvokeId;

        /// <summary>
        /// Shared state for both jobs: its FirmwareUpdateState tells serviceCallback how to read
        /// the next result. It is null until addFdtAxInit creates it, and setTexts and
        /// displayValues expect it to be set. It is replaced by the preCheck answer and again by
        /// the button before a web-server job.
        /// </summary>
        private FirmwareUpdateAplParameters parameters = null;
        /// <summary>
        /// Read from the contact store in addFdtAxInit; when false, displayValues hides the update
        /// button and its info label.
        /// </summary>
        private bool networkAvailable = false;

        /// <summary>
        /// Stays false until a preCheck result reports HTTP as exactly 1; the click handler reads
        /// it to choose between sending the web-server job and opening the page.
        /// </summary>
        private bool webserverAvailable = false;

        public FdtControlFirmwareUpdateApl()
            : base()
        {
            InitializeComponent();
            this.MinimalSize = new System.Drawing.Size(312, 560);
        }

        /// <summary>
        /// Runs the base setup steps, then this screen's own setup and the first job. It returns
        /// true in every case, also when a step throws, since the exception is only written to the
        /// debug output.
        /// </summary>
        protected override bool addFdtAxInit()
        {
            try
            {
                base.addFdtAxInit();
                base.initDevData();
                base.setInfo();
                base.initStatusBar();

                statusBar1.SetDtmState(this.context, this.dictionary, FdtControlBase.ConnectionStates.Edit);
                statusBar1.SetNamurIcon(DtmMethodsBase.StatusIconId.ok, dictionary);
                statusBar1.SetUserIcon(this.context, this.dictionary);
                statusBar1.SetDatasetStateIcon(this.devData, this.dictionary);
                statusBar1.SetDataSource(this.context, this.dictionary, StatusBarDb.DataSource.database, false, false);

                // Close and update stay disabled until a FirmwareUpdateApl ServiceCallback enables
                // them again.
                this.sgNoteWebServer.Visible = false;
                this.buttonClose.Enabled = false;
                this.sgButtonSwUpdate.Enabled = false;
                // The contact data comes from a key store at the client tools path given by the
                // context.
                var s = new KeyStorage(this.context.ToolsMyZalvarenClientPath);
                List<string> l = s.ReadContactData();
                // The third contact entry must parse as a bool. A missing entry or a non-boolean
                // text throws, and the outer catch then skips the rest of the setup, so no job is
                // started.
                networkAvailable = Convert.ToBoolean(l[2]);
                // The network note shows only when no network is available; displayValues later
                // places the info label under it.
                this.sgLabelNetworkInfo.Visible = !networkAvailable;


                this.userControlInvokeId = Guid.NewGuid().ToString().ToUpper();

                //--------- Bild erneuern -------------------------
                string file = Path.Combine(context.DtmPicturePath + "\\Pages\\", "PgXX_Softwareupdate.png");
                // If the page picture cannot be loaded, the designer image is kept.
                try
                {
                    this.pictureBoxIcon.Image = new Bitmap(file);
                }
                catch { }


                // The parameters must exist before setTexts, which reads AplProtocolsHttp.
                parameters = new FirmwareUpdateAplParameters();
                // This marks the first job as a device-info read, so serviceCallback treats its
                // result as device data.
                parameters.FirmwareUpdateState = FirmwareUpdateState_Apl.preCheck;

                // With parameters still fresh, this first draw shows the new object's default
                // values until the preCheck result arrives and both methods run again.
                setTexts();
                displayValues();


                // Request for the device-info job; the serialized parameters, still in preCheck,
                // travel in SpecificData.
                JobRequestData rd = new JobRequestData();
                rd.JobType = CommJob.JobTypes.firmwareUpdateApl;
                // The GUI stays blocked until serviceCallback calls hideCommunication for this job
                // type.
                rd.BlockingGui = true;
                rd.HideProgress = false;
                rd.SendFdtOnProgress = false;
                rd.OwnerId = userControlInvokeId;
                rd.SpecificData = parameters.Serialize();

                if (!startCommJob(rd))
                {
                    // Text 8031 is shown when the host refuses the job. Close and the update
                    // button then stay disabled, since only a ServiceCallback for this job type
                    // enables them.
                    context.SpecificFunctionContext.FdtInfoBox(dictionary.Text("8031"));
                    // The Error state makes any late result for this job fall into the branch that
                    // does nothing.
                    parameters.FirmwareUpdateState = FirmwareUpdateState_Apl.done;
                }
            }
            catch (Exception e)
            {
                // Any exception, including a bad contact entry, ends setup here; its message goes
                // to the debug output under the category About.
                System.Diagnostics.Debug.WriteLine("addFdtAxInit error: " + e.Message, "About");
            }
            return true;
        }

        protected override void executionContextChanged(DtmContext oldContext)
        {
            // Every context change sets the status bar to Online. The texts are rebuilt only when
            // the language changes.
            this.statusBar1.SetDtmState(this.context, this.dictionary, FdtControlBase.ConnectionStates.Online);

            // setTexts reads parameters, so this branch expects addFdtAxInit to have created it.
            if (context.LanguageId != oldContext.LanguageId)
            {
                setTexts();
            }
        }

        /// <summary>
        /// Copies the parameters into the device data and the text boxes, sets which notes and
        /// controls are visible, then moves the info label and button under whichever note is
        /// shown.
        /// </summary>
        private void displayValues()
        {
            bool online = false;

            // online becomes true only if at least one value is valid, and only then is setInfo
            // refreshed.
            if (this.parameters.DeviceTag.bValid)
            {
                this.devData.GetVariable("DeviceTag").SetOnlineValue(parameters.DeviceTag.Value);
                online = true;
            }

            if (this.parameters.DeviceName.bValid)
            {
                this.devData.GetVariable("DeviceName").SetOnlineValue(parameters.DeviceName.Value);
                online = true;
            }

            if (this.parameters.SerialNumberAscii.bValid)
            {
                this.devData.GetVariable("SerialNumberAscii_SerialNumberAscii").SetOnlineValue(this.parameters.SerialNumberAscii.Value);
                online = true;
            }

            if (this.parameters.HardwareVersionAscii.bValid)
            {
                this.devData.GetVariable("Serialnumber").SetOnlineValue(parameters.SerialNumberAscii.Value);
                online = true;
            }

            // The text boxes are filled whether or not the values are valid.
            this.sgTextBoxSerialNumberAscii.CurrentValue = this.parameters.SerialNumberAscii.Value;
            this.sgTextBoxHWRev.CurrentValue = this.parameters.HardwareVersionAscii.Value;
            this.sgTextBoxSWRev.CurrentValue = this.parameters.SoftwareVersionAscii.Value;
            // The address shown here is the same value StartWebView builds the page URL from.
            this.sgTextBoxIpAdress.CurrentValue = this.parameters.AplNetIpAddress.Value;

            if (networkAvailable)
            {
                // The note about the web server appears only when a network is available and the
                // device reports HTTP as 0.
                this.sgNoteWebServer.Visible = (parameters.AplProtocolsHttp.Value == 0) ? true : false;
                this.sgLabelSwInfo.Visible = true;
                this.sgButtonSwUpdate.Visible = true;
            }
            else
            {
                // Without a network the web-server note, info label and button are all hidden, but
                // their positions are still recomputed below.
                this.sgNoteWebServer.Visible = false;
                this.sgLabelSwInfo.Visible = false;
                this.sgButtonSwUpdate.Visible = false;
            }

            // Both notes sit at Y 362 in the designer, so the info label goes below whichever one
            // is shown. With the web-server note: 362 + 46 = 408. With the network note: 362 + 50
            // = 412. With neither, it sits at 362.
            if (this.sgNoteWebServer.Visible == false)
            {
                if (this.sgLabelNetworkInfo.Visible == true)
                    sgLabelSwInfo.Top = sgLabelNetworkInfo.Top + sgLabelNetworkInfo.Height;
                else
                    sgLabelSwInfo.Top = sgNoteWebServer.Top;
            }
            else
            {
                sgLabelSwInfo.Top = sgNoteWebServer.Top + sgNoteWebServer.Height;
            }

            // This keeps a 20 px gap under the 130 px info label. For example, 408 + 130 + 20 =
            // 558.
            sgButtonSwUpdate.Top = sgLabelSwInfo.Top + sgLabelSwInfo.Height + 20;

            if (online == true)
            {
                // setInfo is the base method also called during setup; here it runs again only
                // after new online values were written.
                setInfo();
            }
        }

        /// <summary>
        /// Fills every label from the dictionary for the current language and builds the info text.
        /// That text depends on the device's HTTP value, so this must run again whenever parameters
        /// change, as the preCheck branch does.
        /// </summary>
        private void setTexts()
        {
            this.lblName.Text = dictionary.Text("4224");
            this.lblDescription.Text = dictionary.Text("bertram_sId_256");

                this.sgLabelDeviceinfoHeader.Label = dictionary.Text("sId_1");
                this.sgTextBoxSerialNumberAscii.Label = dictionary.Text("1099");
                this.sgTextBoxHWRev.Label = dictionary.Text("sId_16");
                this.sgTextBoxSWRev.Label = dictionary.Text("2223");
                this.sgLabelNetworkInfo.Label = dictionary.Text("HolmA_sId_240325_143225");
                this.sgNoteWebServer.Label = dictionary.Text("HolmA_sId_240325_152659");
                this.sgButtonSwUpdate.ButtonText = this.dictionary.Text("LindB_sId_180410_111124");
            string msg = dictionary.Text("HolmA_sId_240326_065626");
            // An extra paragraph is added while the device's web server is off (value 0).
            if (parameters.AplProtocolsHttp.Value == 0)
            {
                msg += "\n\n" + dictionary.Text("HolmA_sId_240327_101443");
            }
            this.sgLabelSwInfo.Label = msg;
        }

        /// <summary>
        /// Stamps the request with this control's fdtInvokeId as GuiId and sends it to the host as
        /// a NewCommJob message. On acceptance the communication overlay is shown unless
        /// HideProgress is set.
        /// </summary>
        bool startCommJob(JobRequestData rd)
        {
            rd.GuiId = this.fdtInvokeId;
            string startCommJob = sendMessageToBoString("NewCommJob", rd.Serialize());
            // Only the reply "1" means the job was accepted. Any other reply counts as failure,
            // and no progress overlay is shown.
            if (startCommJob == "1")
            {
                if (!rd.HideProgress)
                {
                    // This overlay is closed by hideCommunication in serviceCallback when a
                    // firmwareUpdateApl result arrives.
                    showCommunication("");
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Handles two message types from the host: progress messages update the label and progress
        /// bar, and ServiceCallback messages carry a finished job's result. Any other message type
        /// is ignored.
        /// </summary>
        protected override void serviceCallback(String messageType, String messageData)
        {
            if (messageType == "ServiceCallbackProgress")
            {
                // The progress message is not matched against a job type or owner before it is
                // shown.
                ProgressInfo progress = ProgressInfo.DeSerialize(messageData);

                // nur für Zwischenmeldungen

                string txt = "";

                string stateText = "";
                if (parameters != null)
                {
                    // The percentage is added to the progress text only in the Ready state.
                    switch (parameters.FirmwareUpdateState)
                    {
                        // Only the update state adds the percentage: for example, message Writing
                        // at 42 percent gives the bar text Writing 42%. This screen itself sets
                        // only preCheck, initWebServer and done, so its jobs show the plain
                        // message.
                        case FirmwareUpdateState_Apl.update:
                            stateText = progress.Percent.ToString() + "%";
                            break;

                    }
                }

                // When a progress message has Show set to false, the progress bar is cleared.
                if (progress.Show)
                {
                    if (progress.Message != "")
                    {
                        // txt is still empty at this point, so the label gets the message alone.
                        if (txt != "")
                        {
                            this.setCommunicationLabel(progress.Message + "\n\n" + txt);
                        }
                        else
                            this.setCommunicationLabel(progress.Message);
                    }

                    if (stateText != "")
                    {
                        this.setProgressBar(progress.Message + " " + stateText, progress.Percent);
                    }
                    else
                    {
                        this.setProgressBar(progress.Message, progress.Percent);
                    }
                }
                else
                {
                    this.setProgressBar("", 0);
                }
            }

            if (messageType == "ServiceCallback")
            {
                CommServiceResult commServiceResult = CommServiceResult.DeSerialize(messageData);
                // A result that cannot be deserialized is ignored, and the GUI lock is not
                // released.
                if (commServiceResult == null)
                {
                    return;
                }

                //==============  CommJob = FirmwareUpdate ==============
                if (commServiceResult.JobType == CommJob.JobTypes.firmwareUpdateApl.ToString())
                {
                    //--- lock release
                    this.hideCommunication();
                    //--------------------------------

                    this.buttonClose.Enabled = true;
                    // Close and the update button are enabled for every firmwareUpdateApl result,
                    // whatever the state, before the state switch runs.
                    this.sgButtonSwUpdate.Enabled = true;


                    // The state stored before a job was started decides how its result is handled.
                    // DeviceInfoRead swaps in the device data, Start opens the web page, and Error
                    // does nothing. Any other state, Ready for example, shows the internal error
                    // box.
                    switch (parameters.FirmwareUpdateState)
                    {
                        case FirmwareUpdateState_Apl.preCheck:
                            // This replaces the whole parameters object with the device's answer.
                            // From here on, setTexts, displayValues and the update button all read
                            // these values.
                            parameters = FirmwareUpdateAplParameters.DeSerialize(commServiceResult.SpecificData.ToString());
                            // The web server counts as running only when AplProtocolsHttp is
                            // exactly 1. Any other value makes the button send a Start job first.
                            this.webserverAvailable = this.parameters.AplProtocolsHttp.Value == 1;

                                this.sgTextBoxSerialNumberAscii.CurrentValue = dictionary.Text("1099");
                                this.sgTextBoxHWRev.Label = dictionary.Text("sId_16");
                                this.sgTextBoxSWRev.Label = dictionary.Text("2223");

                            // setTexts runs first because the info text depends on the new HTTP
                            // value; displayValues then writes the device's values and redoes the
                            // layout.
                            setTexts();
                            displayValues();

                            break;

                        // Reached after the button's job. The page opens at the address copied
                        // into the fresh parameters before that job. The state stays initWebServer
                        // and webserverAvailable stays false, so a later click sends the job
                        // again.
                        case FirmwareUpdateState_Apl.initWebServer:
                            StartWebView();
                            break;

                        // done is set when a job was refused at start; a result in this state only
                        // enables the buttons again.
                        case FirmwareUpdateState_Apl.done:
                            break;

                        default:
                            // Any state not handled above, such as update, ends here after the
                            // buttons were enabled.
                            System.Windows.Forms.MessageBox.Show("internal error: unsupported FirmwareUpdateState", "Firmware update");
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The button sends the Start job only while the web server is off. Otherwise it opens the
        /// page straight away.
        /// </summary>
        private void sgButtonSwUpdate_Click(object sender, EventArgs e)
        {
            if (!webserverAvailable)
            {
                // A fresh object in Start state asks the device to set AplProtocolsHttp to 1,
                // which switches its web server on. When the job's ServiceCallback arrives, the
                // Start branch opens the page at the device's address read before.
                FirmwareUpdateASCIIParameter address = this.parameters.AplNetIpAddress;
                // The address is copied out before the object is replaced, so StartWebView can
                // still use it when the result comes back.
                this.parameters = new FirmwareUpdateAplParameters();
                this.parameters.AplNetIpAddress = address;
                this.parameters.FirmwareUpdateState = FirmwareUpdateState_Apl.initWebServer;
                this.parameters.AplProtocolsHttp.Value = 1;
                this.parameters.AplProtocolsHttp.bValid = true;

                JobRequestData rd = new JobRequestData();
                rd.JobType = CommJob.JobTypes.firmwareUpdateApl;
                // As in setup, the GUI stays blocked until this job's result calls
                // hideCommunication.
                rd.BlockingGui = true;
                rd.HideProgress = false;
                rd.SendFdtOnProgress = false;
                rd.OwnerId = userControlInvokeId;
                rd.SpecificData = parameters.Serialize();

                if (!startCommJob(rd))
                {
                    context.SpecificFunctionContext.FdtInfoBox(dictionary.Text("8031"));
                    // With the state done, a late result for this job only enables the buttons
                    // again.
                    parameters.FirmwareUpdateState = FirmwareUpdateState_Apl.done;
                }
            }
            else
            {
                StartWebView();
            }
        }
        private void StartWebView()
        {
            string link = "http://" + parameters.AplNetIpAddress.Value + "/AplWebUiSoftwareupdate";

            try
            {
                // Passing a URL to Process.Start opens it through the shell, in the default
                // browser.
                System.Diagnostics.Process.Start(link);
            }
#pragma warning disable 0168
            catch (System.ComponentModel.Win32Exception noBrowser)
            {
                // For Win32Exception, only this error code shows a message. Other codes are
                // dropped without notice.
                if (noBrowser.ErrorCode == -2147467259)
                    MessageBox.Show(noBrowser.Message);
            }
            catch (System.Exception other)
            {
                // Any other failure of Process.Start shows its message in a box.
                MessageBox.Show(other.Message);
            }
#pragma warning restore 0168
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on the managed path; base.Dispose runs in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.PictureBox pictureBoxIcon;


        private sgControls.sgLabel sgLabelDeviceinfoHeader;
        private sgControls.sgTextBox sgTextBoxSWRev;
        private sgControls.sgTextBox sgTextBoxHWRev;
        private sgControls.sgTextBox sgTextBoxSerialNumberAscii;
        private sgControls.sgTextBox sgTextBoxIpAdress;
        /// <summary>
        /// This note shows when no network is available and has the same designer position as
        /// sgNoteWebServer, so displayValues stacks the info label under whichever is visible.
        /// </summary>
        private sgControls.sgNote sgLabelNetworkInfo;
        private sgControls.sgLabel sgLabelSwInfo;
        private sgControls.sgNote sgNoteWebServer;
        /// <summary>
        /// Its Top is recomputed in displayValues from the info label, so the designer position is
        /// only its starting place.
        /// </summary>
        private sgControls.sgButton sgButtonSwUpdate;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FdtControlFirmwareUpdateApl));
            this.lblName = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.pictureBoxIcon = new System.Windows.Forms.PictureBox();
            this.sgLabelDeviceinfoHeader = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgTextBoxSWRev = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgTextBoxHWRev = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgTextBoxSerialNumberAscii = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgTextBoxIpAdress = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgLabelNetworkInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgLabelSwInfo = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgNoteWebServer = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgButtonSwUpdate = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
            this.panelAction.SuspendLayout();
            this.panelParameter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // panelAction
            // 
            this.panelAction.Location = new System.Drawing.Point(0, 666);
            this.panelAction.Size = new System.Drawing.Size(870, 40);
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point(706, 10);
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.sgButtonSwUpdate);
            this.panelParameter.Controls.Add(this.sgNoteWebServer);
            this.panelParameter.Controls.Add(this.sgLabelSwInfo);
            this.panelParameter.Controls.Add(this.sgLabelNetworkInfo);
            this.panelParameter.Controls.Add(this.sgTextBoxIpAdress);
            this.panelParameter.Controls.Add(this.sgLabelDeviceinfoHeader);
            this.panelParameter.Controls.Add(this.sgTextBoxSWRev);
            this.panelParameter.Controls.Add(this.sgTextBoxHWRev);
            this.panelParameter.Controls.Add(this.sgTextBoxSerialNumberAscii);
            this.panelParameter.Controls.Add(this.lblName);
            this.panelParameter.Controls.Add(this.lblDescription);
            this.panelParameter.Controls.Add(this.pictureBoxIcon);
            this.panelParameter.Size = new System.Drawing.Size(866, 566);
            // 
            // statusBar1
            // 
            this.statusBar1.Location = new System.Drawing.Point(0, 706);
            this.statusBar1.Size = new System.Drawing.Size(870, 24);
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.BackColor = System.Drawing.Color.White;
            this.lblName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblName.Location = new System.Drawing.Point(8, 6);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(141, 13);
            this.lblName.TabIndex = 46;
            this.lblName.Text = "Gerätesoftware aktualisieren";
            this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDescription
            // 
            this.lblDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDescription.BackColor = System.Drawing.Color.White;
            this.lblDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDescription.Location = new System.Drawing.Point(0, -2);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(898, 32);
            this.lblDescription.TabIndex = 47;
            this.lblDescription.Text = "(Adresse im Gerät ändern)";
            this.lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pictureBoxIcon
            // 
            this.pictureBoxIcon.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxIcon.BackColor = System.Drawing.Color.White;
            this.pictureBoxIcon.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxIcon.Image")));
            this.pictureBoxIcon.Location = new System.Drawing.Point(0, -2);
            this.pictureBoxIcon.Name = "pictureBoxIcon";
            this.pictureBoxIcon.Size = new System.Drawing.Size(898, 192);
            this.pictureBoxIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxIcon.TabIndex = 45;
            this.pictureBoxIcon.TabStop = false;
            // 
            // sgLabelDeviceinfoHeader
            // 
            this.sgLabelDeviceinfoHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgLabelDeviceinfoHeader.BlockNo = null;
            this.sgLabelDeviceinfoHeader.HelpLink = null;
            this.sgLabelDeviceinfoHeader.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.DoubleIndented;
            this.sgLabelDeviceinfoHeader.Label = "Device info:";
            this.sgLabelDeviceinfoHeader.LeadingIconName = null;
            this.sgLabelDeviceinfoHeader.Location = new System.Drawing.Point(9, 202);
            this.sgLabelDeviceinfoHeader.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelDeviceinfoHeader.MeasValueStatusSymbolInfo = "";
            this.sgLabelDeviceinfoHeader.Name = "sgLabelDeviceinfoHeader";
            this.sgLabelDeviceinfoHeader.Size = new System.Drawing.Size(882, 18);
            this.sgLabelDeviceinfoHeader.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgLabelDeviceinfoHeader.TabIndex = 51;
            this.sgLabelDeviceinfoHeader.TabStop = false;
            this.sgLabelDeviceinfoHeader.ToolTip = null;
            this.sgLabelDeviceinfoHeader.ToolTipStatus = null;
            this.sgLabelDeviceinfoHeader.UseAutoLabelHeight = false;
            // 
            // sgTextBoxSWRev
            // 
            this.sgTextBoxSWRev.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTextBoxSWRev.BlockNo = null;
            this.sgTextBoxSWRev.CurrentUnit = "";
            this.sgTextBoxSWRev.CurrentValue = "?";
            this.sgTextBoxSWRev.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Wide;
            this.sgTextBoxSWRev.Format = ZALVAREN.EddDtmSuite.sgControls.Format.AlwaysDisplayAndEardit;
            this.sgTextBoxSWRev.FormatInfo = 0;
            this.sgTextBoxSWRev.HelpLink = null;
            this.sgTextBoxSWRev.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Tripple;
            this.sgTextBoxSWRev.Label = "Software revision";
            this.sgTextBoxSWRev.Location = new System.Drawing.Point(9, 274);
            this.sgTextBoxSWRev.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxSWRev.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxSWRev.Name = "sgTextBoxSWRev";
            this.sgTextBoxSWRev.Readonly = true;
            this.sgTextBoxSWRev.Size = new System.Drawing.Size(882, 25);
            this.sgTextBoxSWRev.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxSWRev.TabIndex = 50;
            this.sgTextBoxSWRev.TabStop = false;
            this.sgTextBoxSWRev.ToolTip = null;
            this.sgTextBoxSWRev.ToolTipStatus = null;
            this.sgTextBoxSWRev.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxSWRev.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgTextBoxHWRev
            // 
            this.sgTextBoxHWRev.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTextBoxHWRev.BlockNo = null;
            this.sgTextBoxHWRev.CurrentUnit = "";
            this.sgTextBoxHWRev.CurrentValue = "?";
            this.sgTextBoxHWRev.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Wide;
            this.sgTextBoxHWRev.Format = ZALVAREN.EddDtmSuite.sgControls.Format.AlwaysDisplayAndEardit;
            this.sgTextBoxHWRev.FormatInfo = 0;
            this.sgTextBoxHWRev.HelpLink = null;
            this.sgTextBoxHWRev.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Tripple;
            this.sgTextBoxHWRev.Label = "Hardware revision";
            this.sgTextBoxHWRev.Location = new System.Drawing.Point(9, 250);
            this.sgTextBoxHWRev.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxHWRev.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxHWRev.Name = "sgTextBoxHWRev";
            this.sgTextBoxHWRev.Readonly = true;
            this.sgTextBoxHWRev.Size = new System.Drawing.Size(882, 27);
            this.sgTextBoxHWRev.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxHWRev.TabIndex = 49;
            this.sgTextBoxHWRev.TabStop = false;
            this.sgTextBoxHWRev.ToolTip = null;
            this.sgTextBoxHWRev.ToolTipStatus = null;
            this.sgTextBoxHWRev.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxHWRev.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgTextBoxSerialNumberAscii
            // 
            this.sgTextBoxSerialNumberAscii.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTextBoxSerialNumberAscii.BlockNo = null;
            this.sgTextBoxSerialNumberAscii.CurrentUnit = "";
            this.sgTextBoxSerialNumberAscii.CurrentValue = "?";
            this.sgTextBoxSerialNumberAscii.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Wide;
            this.sgTextBoxSerialNumberAscii.Format = ZALVAREN.EddDtmSuite.sgControls.Format.AlwaysDisplayAndEardit;
            this.sgTextBoxSerialNumberAscii.FormatInfo = 0;
            this.sgTextBoxSerialNumberAscii.HelpLink = null;
            this.sgTextBoxSerialNumberAscii.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Tripple;
            this.sgTextBoxSerialNumberAscii.Label = "Serial number";
            this.sgTextBoxSerialNumberAscii.Location = new System.Drawing.Point(9, 226);
            this.sgTextBoxSerialNumberAscii.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxSerialNumberAscii.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxSerialNumberAscii.Name = "sgTextBoxSerialNumberAscii";
            this.sgTextBoxSerialNumberAscii.Readonly = true;
            this.sgTextBoxSerialNumberAscii.Size = new System.Drawing.Size(882, 24);
            this.sgTextBoxSerialNumberAscii.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxSerialNumberAscii.TabIndex = 48;
            this.sgTextBoxSerialNumberAscii.TabStop = false;
            this.sgTextBoxSerialNumberAscii.ToolTip = null;
            this.sgTextBoxSerialNumberAscii.ToolTipStatus = null;
            this.sgTextBoxSerialNumberAscii.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxSerialNumberAscii.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgTextBoxIpAdress
            // 
            this.sgTextBoxIpAdress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTextBoxIpAdress.BlockNo = null;
            this.sgTextBoxIpAdress.CurrentUnit = "";
            this.sgTextBoxIpAdress.CurrentValue = "?";
            this.sgTextBoxIpAdress.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Wide;
            this.sgTextBoxIpAdress.Format = ZALVAREN.EddDtmSuite.sgControls.Format.AlwaysDisplayAndEardit;
            this.sgTextBoxIpAdress.FormatInfo = 0;
            this.sgTextBoxIpAdress.HelpLink = null;
            this.sgTextBoxIpAdress.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Tripple;
            this.sgTextBoxIpAdress.Label = "IP-Adresse";
            this.sgTextBoxIpAdress.Location = new System.Drawing.Point(9, 296);
            this.sgTextBoxIpAdress.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxIpAdress.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxIpAdress.Name = "sgTextBoxIpAdress";
            this.sgTextBoxIpAdress.Readonly = true;
            this.sgTextBoxIpAdress.Size = new System.Drawing.Size(882, 25);
            this.sgTextBoxIpAdress.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxIpAdress.TabIndex = 52;
            this.sgTextBoxIpAdress.TabStop = false;
            this.sgTextBoxIpAdress.ToolTip = null;
            this.sgTextBoxIpAdress.ToolTipStatus = null;
            this.sgTextBoxIpAdress.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxIpAdress.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgLabelNetworkInfo
            // 
            this.sgLabelNetworkInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgLabelNetworkInfo.BlockNo = null;
            this.sgLabelNetworkInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgLabelNetworkInfo.HelpLink = null;
            this.sgLabelNetworkInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.DoubleIndented;
            this.sgLabelNetworkInfo.Label = "Network available";
            this.sgLabelNetworkInfo.Location = new System.Drawing.Point(11, 362);
            this.sgLabelNetworkInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelNetworkInfo.MeasValueStatusSymbolInfo = "";
            this.sgLabelNetworkInfo.Name = "sgLabelNetworkInfo";
            this.sgLabelNetworkInfo.Size = new System.Drawing.Size(882, 50);
            this.sgLabelNetworkInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgLabelNetworkInfo.TabIndex = 53;
            this.sgLabelNetworkInfo.TabStop = false;
            this.sgLabelNetworkInfo.ToolTip = null;
            this.sgLabelNetworkInfo.ToolTipStatus = null;
            this.sgLabelNetworkInfo.UseAutoLabelHeight = false;
            // 
            // sgLabelSwInfo
            // 
            this.sgLabelSwInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgLabelSwInfo.BlockNo = null;
            this.sgLabelSwInfo.HelpLink = null;
            this.sgLabelSwInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.DoubleIndented;
            this.sgLabelSwInfo.Label = "Info Firmwareupdate";
            this.sgLabelSwInfo.LeadingIconName = null;
            this.sgLabelSwInfo.Location = new System.Drawing.Point(11, 404);
            this.sgLabelSwInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelSwInfo.MeasValueStatusSymbolInfo = "";
            this.sgLabelSwInfo.Name = "sgLabelSwInfo";
            this.sgLabelSwInfo.Size = new System.Drawing.Size(882, 130);
            this.sgLabelSwInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgLabelSwInfo.TabIndex = 54;
            this.sgLabelSwInfo.TabStop = false;
            this.sgLabelSwInfo.ToolTip = null;
            this.sgLabelSwInfo.ToolTipStatus = null;
            this.sgLabelSwInfo.UseAutoLabelHeight = false;
            // 
            // sgNoteWebServer
            // 
            this.sgNoteWebServer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgNoteWebServer.BlockNo = null;
            this.sgNoteWebServer.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNoteWebServer.HelpLink = null;
            this.sgNoteWebServer.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.DoubleIndented;
            this.sgNoteWebServer.Label = "Webserver aktiv";
            this.sgNoteWebServer.Location = new System.Drawing.Point(11, 362);
            this.sgNoteWebServer.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNoteWebServer.MeasValueStatusSymbolInfo = "";
            this.sgNoteWebServer.Name = "sgNoteWebServer";
            this.sgNoteWebServer.Size = new System.Drawing.Size(882, 46);
            this.sgNoteWebServer.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgNoteWebServer.TabIndex = 55;
            this.sgNoteWebServer.TabStop = false;
            this.sgNoteWebServer.ToolTip = null;
            this.sgNoteWebServer.ToolTipStatus = null;
            this.sgNoteWebServer.UseAutoLabelHeight = false;
            // 
            // sgButtonSwUpdate
            // 
            this.sgButtonSwUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgButtonSwUpdate.BlockNo = null;
            this.sgButtonSwUpdate.ButtonText = "Webseite öffnen";
            this.sgButtonSwUpdate.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Wide;
            this.sgButtonSwUpdate.HelpLink = null;
            this.sgButtonSwUpdate.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.DoubleIndented;
            this.sgButtonSwUpdate.Label = "";
            this.sgButtonSwUpdate.Location = new System.Drawing.Point(9, 523);
            this.sgButtonSwUpdate.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgButtonSwUpdate.MeasValueStatusSymbolInfo = "";
            this.sgButtonSwUpdate.Name = "sgButtonSwUpdate";
            this.sgButtonSwUpdate.Size = new System.Drawing.Size(882, 25);
            this.sgButtonSwUpdate.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgButtonSwUpdate.TabIndex = 56;
            this.sgButtonSwUpdate.TabStop = false;
            this.sgButtonSwUpdate.ToolTip = null;
            this.sgButtonSwUpdate.ToolTipStatus = null;
            this.sgButtonSwUpdate.UseAutoLabelHeight = false;
            this.sgButtonSwUpdate.Click += new System.EventHandler(this.sgButtonSwUpdate_Click);
            // 
            // FdtControlFirmwareUpdateApl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "FdtControlFirmwareUpdateApl";
            this.Size = new System.Drawing.Size(870, 730);
            this.panelAction.ResumeLayout(false);
            this.panelParameter.ResumeLayout(false);
            this.panelParameter.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
