/*
 * Asks for a device serial number, fetches an XML service description for it from a web service,
 * and, for device types that are not "bar" types, also fetches a matching PDF and opens it.
 * initPage fills the page texts and pre-fills the serial number. ValidatePage runs the whole flow
 * when the user moves on. It stores the serial number on the navigator, blocks on both downloads,
 * and checks the XML. It hands the XML text to the navigator only when every check passes. Any
 * failure shows a message box and returns false, which keeps the wizard on this page.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Net;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class InternetPageSil : AssistentPageBase
    {
        // Überhang links
        internal static int marginLeft = 30;

        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private Label label1;
        private sgTextBox sgSnr;
        private string downloadXml;
        private PictureBox pictureBoxInet;

        public InternetPageSil()
        {
        	//
            // Required for Windows Form Designer support
            //
            InitializeComponent();
			// Starting empty keeps the substring checks in ValidatePage from ever meeting a null
			// string.
			downloadXml = "";
			this.minimumSize = new Size(500,300);
        }

        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(InternetPage));
            this.label1 = new System.Windows.Forms.Label();
            this.sgSnr = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.pictureBoxInet = new System.Windows.Forms.PictureBox();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureBoxInet);
            this.panelPicture.Controls.Add(this.label1);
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
            // label1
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
            this.sgSnr.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
            this.sgSnr.Format = ZALVAREN.EddDtmSuite.sgControls.Format.None;
            this.sgSnr.FormatInfo = 0;
            this.sgSnr.HelpLink = null;
            this.sgSnr.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgSnr.Label = "Seriennummer";
            this.sgSnr.Location = new System.Drawing.Point(32, 24);
            this.sgSnr.Name = "sgSnr";
            this.sgSnr.Readonly = false;
            this.sgSnr.Size = new System.Drawing.Size(472, 24);
            this.sgSnr.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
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

        public override bool ValidatePage()
		{
			// Clearing first means a failed attempt never leaves text from an earlier download
			// behind.
			downloadXml = "";
			System.Text.Encoding enc = System.Text.Encoding.GetEncoding("iso-8859-1");

			((HwExNavigator)navigator).SerialNumber = sgSnr.CurrentValue;

			// Refresh paints the image at once, because the downloads below block the UI thread
			// until they return.
			pictureBoxInet.Visible = true;
			pictureBoxInet.Refresh();

			// The language defaults to "en"; only the language id "1031" selects "de".
			string languageId = "en";
			if (arg.Context.LanguageId == "1031")
				languageId = "de";

			// The parsed number, not the raw text, goes into both URLs and later into the PDF file
			// name.
			int snr = DtmMethodsBase.IntParse(sgSnr.CurrentValue);
			string url = "https://service.example/RedirectHandler.ashx?fwlink=dtm&lang=" + languageId + "&snr=" + snr + "&type=xml";
			string url2 = "https://service.example/RedirectHandler.ashx?fwlink=dtm&lang=" + languageId + "&snr=" + snr + "&type=pdf";
			// Apply proxy settings
			IWebProxy proxy = WebRequest.DefaultWebProxy;
			// The default proxy gets the current user's network credentials, so proxies that
			// require sign-in can be passed.
			proxy.Credentials = CredentialCache.DefaultNetworkCredentials;
			try
			{
				// Setting TLS 1.2 can throw where the runtime lacks it; that is only logged, and
				// the download goes ahead with the current setting.
				System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
			}
			catch (Exception ecx)
			{
				Debug.WriteLine("ServicePointManager.SecurityProtocol:" + ecx.Message, "InternetPage");
			}
			// begin download
			WebClient client = new WebClient();
			try
			{

				// DownloadData blocks until the whole response arrives; any network or HTTP error
				// lands in the catch and ends validation.
				byte[] data = client.DownloadData(url);
				// ISO-8859-1 maps every byte to one character, so decoding itself cannot fail.
				downloadXml = enc.GetString(data);
			}
			catch (Exception ee)
			{
				arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("author1_sId_308") + "\r\n" + ee.Message);
				return false;

			}
			finally
			{
			}
			// A response without the expected root name anywhere in its text is rejected before
			// the PDF download starts.
			if (downloadXml.IndexOf("ServiceDTM") == -1 && downloadXml.IndexOf("ServiceDTM3") == -1)
			{
				arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("author1_sId_307"));
				return false;
			}
			try
			{
				if (!P3Functions.IsBar(arg.Context.DeviceTypeId))
				{
					byte[] data = client.DownloadData(url2);

					// The file is named after the parsed serial number, e.g. 123 gives 123.pdf in
					// the temp folder; FileMode.Create overwrites an older file of that name.
					string filename = snr.ToString() + ".pdf";
					string tempFolder = System.IO.Path.GetTempPath();
					string fullfile = System.IO.Path.Combine(tempFolder, filename);
					FileInfo fi = new FileInfo(fullfile);
					System.IO.FileStream fs = fi.Open(System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
					fs.Write(data, 0, data.Length);
					fs.Close();

					var fileExists = File.Exists(fullfile);
					if (fileExists)
					{
						// Process.Start returns without waiting, so the PDF opens beside the
						// wizard.
						Process pdfProcess = new Process();
						pdfProcess.StartInfo.FileName = fullfile;
						pdfProcess.Start();
					}
					else
					{
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("author4_sId_50", fullfile));
						// A missing file blocks the forward step, but validation still continues
						// to the XML checks.
						this.navigator.BlockStepForward = true;
					}
				}
			}
			catch (Exception ee)
			{
				arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("author1_sId_308") + "\r\n" + ee.Message);
				return false;

			}
			finally
			{
				// The finally hides the busy image on every exit from this block, including the
				// early return.
				pictureBoxInet.Visible = false;
			}

			// result check
			if (downloadXml.IndexOf("ServiceDTM") == -1 && downloadXml.IndexOf("ServiceDTM3") == -1)
			{
				arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("author1_sId_307"));
				return false;
			}

			// validate xml
			XmlDocument doc = new XmlDocument();
			try
			{
				// Malformed XML shows the parser's message after the dictionary text.
				doc.LoadXml(downloadXml);
			}
			catch (Exception ee)
			{
				arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("author1_sId_308") + " " + ee.Message);
				return false;
			}
			if (doc.DocumentElement == null)
			{
				arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("author1_sId_308"));
				return false;
			}
			// The earlier substring test matches the name anywhere, so the root element is checked
			// here by exact name.
			if (doc.DocumentElement.Name != "ServiceDTM" && doc.DocumentElement.Name != "ServiceDTM3")
			{
				arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("author1_sId_308"));
				return false;
			}

			((HwExNavigator)navigator).FileXmlData = downloadXml;
			return true;
		}

        protected override bool initPage()
		{
			this.panelHeader.Visible = true;
			this.labelHeader.Text = arg.Dictionary.Text("author1_sId_301");
			this.label1.Text = arg.Dictionary.Text("author1_sId_304");
			this.sgSnr.Label = arg.Dictionary.Text("1099");
			// Each page initialisation replaces whatever was typed before with the value of the
			// "Serialnumber" variable.
			sgSnr.CurrentValue = arg.Variables.GetVariable("Serialnumber").ValueStr;
			return true;
		}
    }
}
