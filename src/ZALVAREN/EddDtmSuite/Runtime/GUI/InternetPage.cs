/*
 * A wizard page that asks for the serial number of the original device and downloads that device's
 * service file from a web address built from the number and the UI language. It then checks that
 * the file is a ServiceDTM or ServiceDTM3 document. initPage sets the texts and the preset serial
 * number, and ValidatePage does the download and checks. On success the raw XML is passed to the
 * HwExNavigator as FileXmlData for the following page. For ServiceDTM3 files that contain an
 * ActivateSIL sequence, a PDF for the same serial number is also downloaded to the temp folder and
 * opened.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Net;
using static ZALVAREN.EddDtmSuite.Runtime.CsrHwExchange;
using System.Text;
using System.Diagnostics;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI
    {
    public class InternetPage : AssistentPageBase
    {
        private System.Windows.Forms.Label label1;
        private sgControls.sgTextBox sgSnr;
        /// <summary>
        /// The decoded text of the last download. It is reset at the start of each validation.
        /// </summary>
        private string downloadXml;
        private PictureBox pictureBoxInet;
        /// <summary>
        /// Set again on each validation. It is true only when the downloaded ServiceDTM3 file asks
        /// for a SIL activation sequence.
        /// </summary>
        private bool isSilP4 = false;

        private System.ComponentModel.Container components = null;

        internal static int marginLeft = 30;

        //******************************************************************************

        public InternetPage()
        {
            InitializeComponent();

            downloadXml = "";
            // The smallest size the page accepts.
            minimumSize = new Size(500, 300);

        }

        //******************************************************************************

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer component container only on an explicit dispose, then lets the
            // base class release the rest.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        //******************************************************************************

        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(InternetPage));
            this.label1 = new System.Windows.Forms.Label();
            this.sgSnr = new sgControls.sgTextBox();
            this.pictureBoxInet = new System.Windows.Forms.PictureBox();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureBoxInet);
            this.panelPicture.Controls.Add(this.label1); //from Intro
            this.panelPicture.Name = "panelPicture";
            //
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.sgSnr);
            this.panelEdit.Name = "panelEdit";
            //
            // panelHeader
            //
            this.panelHeader.Name = "panelHeader";
            //
            // labelHeader
            //
            this.labelHeader.Name = "labelHeader";
            // 
            // label1   // label with the device text in old assistant
            // 
            this.label1.Location = new System.Drawing.Point(32, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(528, 168);
            this.label1.TabIndex = 2;
            this.label1.Text = "Geben Sie bitte die Seriennummer des Originalgerätes ein";
            // 
            // sgSnr
            // 
            this.sgSnr.CurrentUnit = "";
            this.sgSnr.CurrentValue = null;
            this.sgSnr.EditSize = sgControls.EditSize.MediumSize;
            this.sgSnr.Format = sgControls.Format.String;
            this.sgSnr.FormatInfo = 0;
            this.sgSnr.HelpLink = null;
            this.sgSnr.Indent = sgControls.Indent.First;
            this.sgSnr.Label = "Seriennummer";
            this.sgSnr.Location = new System.Drawing.Point(32, 24);
            this.sgSnr.Name = "sgSnr";
            this.sgSnr.Readonly = false;
            this.sgSnr.Size = new System.Drawing.Size(472, 24);
            this.sgSnr.State = sgControls.State.Ok;
            this.sgSnr.TabIndex = 0;
            this.sgSnr.ToolTip = null;
            this.sgSnr.ToolTipStatus = null;
            this.sgSnr.ValueForeColor = System.Drawing.SystemColors.ControlText;
            //
            // pictureBoxInet     
            //
            this.pictureBoxInet.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxInet.Image")));
            this.pictureBoxInet.Location = new System.Drawing.Point(264, 104);
            this.pictureBoxInet.Name = "pictureBoxInet";
            this.pictureBoxInet.Size = new System.Drawing.Size(72, 72);
            this.pictureBoxInet.TabIndex = 3;
            this.pictureBoxInet.TabStop = false;
            this.pictureBoxInet.Visible = false;
            // 
            // InternetPage
            // 
            this.Name = "InternetPage";
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        //**********************************************************************************

        public override bool ValidatePage()
        {
            // Cleared first so that a failed attempt never leaves an earlier file's text behind.
            downloadXml = "";
            // The response bytes are decoded as ISO-8859-1, one character per byte, whatever
            // encoding the XML itself declares.
            Encoding encoding = Encoding.GetEncoding("iso-8859-1");

            ((HwExNavigator)navigator).SerialNumber = sgSnr.CurrentValue;

            // The icon is repainted at once because the download below blocks the UI thread until
            // it finishes.
            pictureBoxInet.Visible = true;
            pictureBoxInet.Refresh();
            showCommunication(arg.Dictionary.Text("Kopf_sId_171018_73"));
            string language = "en";
            // Context language "1031" selects German. Every other language gets English.
            if (arg.Context.LanguageId == "1031") language = "de";
            // The serial number goes into the query as the parsed integer, not as the text the
            // user typed.
            int serialNumber = DtmMethodsBase.IntParse(sgSnr.CurrentValue);
            string uri = string.Format("https://forward.vendor.example?Location={0}&SerialNumber={1}&fwlink=plicsdtm", language, serialNumber );
            
            // The system default proxy is given the logged-on user's network credentials.
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            proxy.Credentials = CredentialCache.DefaultNetworkCredentials;
            try 
                {
                // Sets the process-wide protocol for ServicePointManager connections. If this
                // fails it is only logged and the download is still tried.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    }
                catch(Exception ex)
                    {
					Debug.WriteLine("ServicePointManager.SecurityProtocol:" + ex.Message,"InternetPage");
					}

            WebClient client = new WebClient();
			
            // The finally block hides the icon and the communication notice even when the catch
            // returns false.
            try
                {
                try
                    {
                    byte[] bytes = client.DownloadData(uri);
                    downloadXml = encoding.GetString(bytes);
                    }
                catch (System.Exception excep)
                    {
                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("devA_sId_308") + "\r\n" + excep.Message); //dictionary
                    return false;
                    }
                }
            finally
                {
                pictureBoxInet.Visible = false;
                hideCommunication();
                }

             // A quick text test before parsing. Any text without "ServiceDTM" in it is rejected
             // with message devA_sId_307.
             if(downloadXml.IndexOf("ServiceDTM") == -1 && downloadXml.IndexOf("ServiceDTM3") == -1)
                    {
                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("devA_sId_307")); //dictionary
                    return false;
                    }
                else
                    {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    try
                        {
                        doc.LoadXml(downloadXml);
                        }
                    catch (System.Exception excep)
                        {
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("devA_sId_308") + " " + excep.Message);
                        return false;
                        }

                    if (doc.DocumentElement == null)
                        {
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("devA_sId_308"));
                        return false;
                        }

                    // The root must be named exactly ServiceDTM or ServiceDTM3. For example, a
                    // root named ServiceDTM2 passes the text test above but is rejected here.
                    if (doc.DocumentElement.Name != "ServiceDTM" && doc.DocumentElement.Name != "ServiceDTM3")
                        {
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("devA_sId_308"));
                        return false;
                        }

                    isSilP4 = false;
                    if (doc.DocumentElement != null && doc.DocumentElement.Name == "ServiceDTM3")
                        {
                        // Only direct children of a Device are looked at. The first ActivateSIL
                        // Sequence found ends the search.
                        foreach (XmlElement el in doc.SelectNodes("ServiceDTM3/Devices/Device/*"))   
                            {
                            if (el.Name == "Sequence")
                                {
                                if (el.GetAttribute("sequenceType") == "ActivateSIL")
                                    {
                                    isSilP4 = true;
                                    break;
                                    }
                                }
                            }
                        }
                
                    #region pdf download
                    // Any exception while downloading or writing the PDF shows a message and
                    // returns false, so FileXmlData is not passed on.
                    try
                        {
                        if (isSilP4) 
                            {
                            string uriPDF = ("https://www.vendor.example/RedirectHandler.ashx?fwlink=dtm&lang="
                                                      + language + "&snr=" + serialNumber.ToString() + "&type=pdf");
                            pictureBoxInet.Visible = true;
                            pictureBoxInet.Refresh();
                            showCommunication(arg.Dictionary.Text("Kopf_sId_171018_73"));
                            byte[] bytesPDF = client.DownloadData(uriPDF);
                            // The file is named after the serial number; for example, 12345 gives
                            // 12345.pdf in the temp folder. FileMode.Create overwrites an existing
                            // file of that name.
                            string sNumber = serialNumber.ToString()+".pdf";
                            string tempPath = Path.GetTempPath();
                            string pdfPath = Path.Combine(tempPath, sNumber);
                            FileInfo f = new FileInfo(pdfPath);

                            FileStream fs = f.Open(FileMode.Create, FileAccess.ReadWrite);
                            fs.Write(bytesPDF, 0, bytesPDF.Length);
                            fs.Close();
                            bool exist = File.Exists(pdfPath); //Prüfen, ob Datei existiert
                            if (exist)
                                {
                                // The PDF path is started as a process so that it is handed to
                                // whatever the system uses to open it.
                                Process process1 = new Process();
                                process1.StartInfo.FileName = pdfPath;
                                process1.Start();
                                }
                            else
                                {
                                arg.Context.SpecificFunctionContext.FdtExclamationBox(
                                       arg.Dictionary.Text("devC_sId_50", pdfPath));
                                // A missing PDF blocks the next step, but the method still returns
                                // true and passes on the file data.
                                navigator.BlockStepForward = true;
                                }
                            }
                        }
                    catch (System.Exception excep)
                        {
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("devA_sId_308") + "\r\n" + excep.Message);
                        return false;
                        }
                    finally
                        {
                        pictureBoxInet.Visible = false;
                        hideCommunication();
                        }
                    #endregion

                    //********** local fileinfo page to next page
                    ((HwExNavigator)navigator).FileXmlData = downloadXml;

                    return true;
                    }

        }


        //*************************************

        protected override bool initPage()
        {
            panelHeader.Visible = true;

            // Two sets of header and intro texts, chosen by whether the navigator shows the device
            // label.
            if(((HwExNavigator)navigator).IsDeviceLabelVisible())
                {
                labelHeader.Text = arg.Dictionary.Text("devB_sId_140428_093759"); //Dateiinformationen aus dem Internet herunterladen.
                label1.Text = arg.Dictionary.Text("devB_sId_140428_100042");      //"Downloadable file...
                }
                else
                {
                labelHeader.Text = arg.Dictionary.Text("devA_sId_301"); //Inbetriebnahme-Datei aus dem Internet herunterladen.
                label1.Text = arg.Dictionary.Text("devA_sId_304");      //"Die Inbetriebnahme-Datei ...
                }

            sgSnr.Label = arg.Dictionary.Text("1099");//Seriennummer des Originalgerätes
            // Preset from the "Serialnumber" variable so that the known serial number does not
            // have to be typed again.
            sgSnr.CurrentValue = arg.Variables.GetVariable("Serialnumber").ValueStr;
      

            return (true);
        }


        }
    }
