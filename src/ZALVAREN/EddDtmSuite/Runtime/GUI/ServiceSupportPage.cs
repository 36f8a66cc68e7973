/*
 * Sends a service support request and waits for its result. StartAsynchronousAction calls
 * ServiceSupportSendMail. When internet is available and both the mail address and the note are
 * filled in, that method serialises the request as XML into a temp file, writes through
 * KeyStorage, shows a progress bar and starts a 4 second timer. Timer1_Tick then polls the send
 * state through KeyStorage until it reads 100 or -1, hides the progress, informs the user and
 * reports the asynchronous action as finished. AddInitialisation must have set arg before sending,
 * since the request is read from its variables.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI {

    using System;
    using System.Windows.Forms;
    using System.IO;
    using ZALVAREN.EddDtmSuite.Runtime.GUI.GenericControls;
    /// <summary>
    /// page to send a service support request
    /// </summary>
    public partial class ServiceSupportPage : ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All.genericPage {

        /// <summary>
        /// Polling timer, wired once in the constructor and enabled only after a request file has
        /// been written.
        /// </summary>
        private Timer Timer1;
        private DtmLibrary.DtmMethodArgument arg;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public ServiceSupportPage() {
            InitializeComponent();
            Timer1 = new Timer();
            Timer1.Tick += Timer1_Tick;
        }

        /// <summary>
        /// create the method argument for this page
        /// </summary>
        /// <returns></returns>
        protected override bool AddInitialisation() {
            base.AddInitialisation();
            arg = new DtmLibrary.DtmMethodArgument(devData, context, dictionary, 0, paramList);
            return true;
        }

        /// <summary>
        /// send a mail via backend
        /// </summary>
        /// <returns></returns>
        private Boolean ServiceSupportSendMail() {
            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase func = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            // If any condition fails, nothing is written, no progress is shown and the timer is
            // not started.
            if(func.ServiceSupportInternetAvailable(arg)
                && arg.Variables.GetVariable("ServiceSupportEmail").ValueStr != ""
                && arg.Variables.GetVariable("ServiceSupportNote").ValueStr != "") {

                // Keeps the user on this page while the request is pending; only the failure
                // branch of the tick enables the button again.
                if(this.setEnableForwardButton != null) {
                    setEnableForwardButton(false);
                }
                DtmLibrary.ServiceRequestData serviceRequestData = new DtmLibrary.ServiceRequestData();
                serviceRequestData.Message = arg.Variables.GetVariable("ServiceSupportNote").ValueStr;
                serviceRequestData.MobileDeviceInfos = func.ServiceSupportGetServiceSupportInfo(arg, 3);
                serviceRequestData.SerialNumber = arg.Variables.GetVariable("ServiceSupportSnr").ValueStr;
                serviceRequestData.CustomerPhoneNumber = arg.Variables.GetVariable("ServiceSupportPhoneNr").ValueStr;
                serviceRequestData.CustomerMailAddress = arg.Variables.GetVariable("ServiceSupportEmail").ValueStr;
                // Both lists are ';'-separated, e.g. "a.jpg;b.jpg" gives two entries, and an empty
                // value gives one empty entry.
                serviceRequestData.AttachmentPathes = arg.Variables.GetVariable("ServiceSupportPictureList").ValueStr.Split(';');
                serviceRequestData.ServiceRecordPathes = arg.Variables.GetVariable("ServiceSupportServiceRecordList").ValueStr.Split(';');
                // The culture name is split at '-', e.g. "en-US" gives language "en" and country
                // "us".
                string[] cultureInfo = System.Globalization.CultureInfo.CurrentCulture.Name.Split('-');
                serviceRequestData.CountryCode = cultureInfo[1].ToLower();
                serviceRequestData.LanguageCode = cultureInfo[0];
                // Fixed file name in the user's temp folder; an existing file is overwritten
                // because append is false.
                string requestString = Path.Combine(Path.GetTempPath(), "SENDSERVICEMAIL.xml");
                System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(typeof(DtmLibrary.ServiceRequestData));
                TextWriter writer = new StreamWriter(requestString, false, System.Text.Encoding.UTF8);
                x.Serialize(writer, serviceRequestData);
                writer.Close();
                KeyStorage ks = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
                ks.WriteServiceSupportInfo();

                string sProgress = string.Format("<ShowProgress Visible=\"{0}\" commLabel=\"{1}\"/>",
                    "true",
                    dictionary.Text("UserA_sId_220721_122818"));
                DoActions("ShowProgress", sProgress);

                // From here on, each tick reads the send state again until it reaches a final
                // value.
                Timer1.Interval = 4000; // 4 secs
                Timer1.Enabled = true;
            }
            // Always returns false, whether or not a request was started.
            return false;
        }

        /// <summary>
        /// Loop to check transmission has been done
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer1_Tick(object sender, EventArgs e) {
            KeyStorage ks = new KeyStorage(context.ToolsMyZalvarenClientPath);
            string success = ks.ReadServiceSupportSendState();
            // The stored state text is parsed as a number: 100 means sent and -1 means failed.
            int ok = Int32.Parse(success);
            string sProgress = string.Format("<ShowProgress Visible=\"{0}\" commLabel=\"{1}\"/>",
                    "false", "");
            // Any other value leaves the timer running, so the next poll comes 4 seconds later.
            if (ok == 100) {
                DoActions("ShowProgress", sProgress);
                Timer1.Enabled = false;
                context.SpecificFunctionContext.FdtInfoBox(dictionary.Text("userb_sId_711"));
                // Both the success and the failure branch report the asynchronous action as finished.
                onAsyncActionFinished(this, true);
            }
            // Failure also enables the forward button again, which the success branch leaves
            // unchanged.
            if(ok == -1) {
                DoActions("ShowProgress", sProgress);
                Timer1.Enabled = false;
                arg.Context.SpecificFunctionContext.FdtInfoBox(dictionary.Text("userb_sId_712"));
                if(this.setEnableForwardButton != null) {
                    setEnableForwardButton(true);
                }
                onAsyncActionFinished(this, false);
            }
        }

        /// <summary>
        /// Handles callback for this page
        /// </summary>
        /// <param name="messageType">type of message</param>
        /// <param name="messageData">content of message</param>
        public override String ServiceCallback(String messageType, CommServiceResult messageData) {
            // Adds nothing to the base handling.
            return base.ServiceCallback(messageType, messageData);
        }

        /// <summary>
        /// starts async
        /// </summary>
        /// <returns></returns>
        public override bool StartAsynchronousAction() {
            ServiceSupportSendMail();
            // Returns true even when ServiceSupportSendMail started nothing.
            return true;
        }
    }
}
