/*
 * Runs an assistant download as a state machine that moves one step each time doJob is called. It
 * reads the job's XML settings and accepts only assiMode "ERCalculate". For that mode it builds an
 * ERCalculate request that carries the distance attribute and runs a CommJobERCalculateP3 sub-job
 * until it is done. The variables that sub-job returns are then passed to a CommJobDownloadP3
 * sub-job. Each sub-job is created in one state and stepped through its DoJob in the next, and its
 * Success and last error are copied to this job. devData is replaced by each finished sub-job's
 * variables, so GetVariables and GetSpecificData report the latest result.
 */
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class CommJobAssiDnP3 : CommJob
    {
        /// <summary>
        /// Success runs notStarted, erCalculate, waitingERCalculate, download, waitingDownload,
        /// doneOK; any failure goes to doneError. waitingStep1 and waitingStep2 are used only as
        /// keys for progress steps.
        /// </summary>
        enum States
        {
            notStarted = 0,
            erCalculate = 1,
            waitingERCalculate = 2,
            waitingStep1 = 3,
            waitingStep2 = 4,
            download = 5,
            waitingDownload = 6,
            doneOK = 7,
            doneError = 8,
        }
        /// <summary>
        /// The field's default is notStarted, so the first doJob call sets up progress and reads
        /// the mode.
        /// </summary>
        private States state;
        /// <summary>
        /// Starts as the caller's data and is replaced by each finished sub-job's variables.
        /// </summary>
        private InstanceVariables devData;
        private InstanceVariables onlineData;
        private Parameters parList;
        private Transactions transactionsList;
        private DtmContext context;
        private string assiMode;
        /// <summary>
        /// Parsed once in the constructor and read in notStarted and erCalculate for assiMode and
        /// distance.
        /// </summary>
        private XmlDocument iniDoc;
        private CommJobERCalculateP3 erCalculateJob;
        private CommJobDownloadP3 downloadJob;
        private JobRequestData initData;


        public CommJobAssiDnP3(JobRequestData initData, NetCommWrapper commServer, InstanceVariables onlineData, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = CommJob.JobTypes.assistantDownload;
            state = States.notStarted;
            this.onlineData = onlineData;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
            this.initData = initData;

            // SpecificData must be well-formed XML; LoadXml throws otherwise, and the job is not
            // created.
            iniDoc = new XmlDocument();
            iniDoc.LoadXml(initData.SpecificData);


        }
        protected override void doJob()
        {
            // The cancel check runs before every step, so a cancel during a sub-job stops this job
            // from stepping that sub-job any further.
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                this.Success = false;
                this.jobDone = true;
                return;
            }

            switch (state)
            {
                case States.notStarted:
                    this.Success = true;
                    this.progressData.StartPerc = 0;
                    this.progressData.EndPerc = 100;
                    // Both steps use the same text; they mark 40 and 80 percent of the 0 to 100
                    // range.
                    this.progressData.AddStep((int)States.waitingStep1, 40.0, this.dictionary.Text("jdoe_sId_120215_140947"));
                    this.progressData.AddStep((int)States.waitingStep2, 80.0, this.dictionary.Text("jdoe_sId_120215_140947"));
                    // Only assiMode "ERCalculate" starts the work; any other value or a missing
                    // attribute ends the job with an error.
                    assiMode = iniDoc.DocumentElement.GetAttribute("assiMode");
                    if (assiMode == "ERCalculate")
                        state = States.erCalculate;
                    else
                    {
                        lastError = "Unsupported assiMode";
                        state = States.doneError;
                    }

                    break;

                case States.erCalculate:
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // With distance="12.5" in the settings this yields <ERCalculate
                    // distance="12.5"/>; a missing attribute gives distance="".
                    xmlDoc.LoadXml( "<ERCalculate/>" );
                    XmlElement root = (XmlElement)xmlDoc.SelectSingleNode("ERCalculate");
                    root.SetAttribute("distance", iniDoc.DocumentElement.GetAttribute("distance"));


                    string spesData = xmlDoc.InnerXml.ToString();
                    
                    JobRequestData rd = new JobRequestData();
                    rd.JobType = JobTypes.erCalculate;
                    rd.SpecificData = spesData;
                    erCalculateJob = new CommJobERCalculateP3(rd, commServer, devData, parList, transactionsList, context, dictionary);
                    state = States.waitingERCalculate;
                    break;
                } // case States.erCalculate:

                case States.waitingERCalculate:
                    // Each call steps the sub-job once, and this state repeats until the sub-job's
                    // JobState is done.
                    erCalculateJob.DoJob();
                    if( erCalculateJob.JobState == JobStates.done )
                    {
                        this.Success = erCalculateJob.Success;
                        if( !this.Success )
                        {
                            lastError = erCalculateJob.GetLastError();
                            state = States.doneError;
                        }
                        else
                        {
                            state = States.download;
                            // The calculated variables replace devData so that the download step
                            // sends them.
                            devData = erCalculateJob.GetVariables();
                        }

                    }
                    break;

                case States.download:
                {
                    
                    // The download request carries devData serialized through a DtmMethodArgument,
                    // with DownloadAll and SynchronizedMode both false.
                    DtmMethodArgument sArg = new DtmMethodArgument(devData, context, dictionary);

                    DownloadRequestInfo dri = new DownloadRequestInfo();
                    dri.InstanceDataXml = sArg.Variables.Serialize();
                    dri.DownloadAll = false;
                    dri.SynchronizedMode = false;

                    
                    JobRequestData jrd = new JobRequestData();
                    jrd.JobType = CommJob.JobTypes.downloadGui;
                    jrd.SpecificData = dri.Serialize();
                    jrd.HideProgress = false;
                    jrd.SendFdtOnProgress = false;
                    jrd.BlockingGui = true;

                    // Passed to the download job's constructor as its last argument.
                    const bool fromSimpleDN = true;

                    downloadJob = new CommJobDownloadP3(jrd, commServer, devData, parList, transactionsList, context, dictionary, onlineData, fromSimpleDN);
                    state = States.waitingDownload;
                    break;
                }

                case States.waitingDownload:
                    // Stepped exactly like the ERCalculate sub-job; on success devData takes the
                    // download job's variables.
                    downloadJob.DoJob();
                    if (downloadJob.JobState == JobStates.done)
                    {
                        this.Success = downloadJob.Success;
                        if (!this.Success)
                        {
                            lastError = downloadJob.GetLastError();
                            state = States.doneError;
                        }
                        else
                        {
                            state = States.doneOK;
                            devData = downloadJob.GetVariables();
                        }
                    }
                    break;

                case States.doneOK:
                    // The final progress is reported as 100 before jobDone is set; doneError does
                    // the same.
                    progress = new ProgressInfo(jobType, "", 100, false);
                    this.Success = true;
                    this.jobDone = true;
                    break;

                case States.doneError:
                    progress = new ProgressInfo(jobType, "", 100, false);
                    this.Success = false;
                    this.jobDone = true;
                    break;



            }
        }

        /// <summary>
        /// This job holds no packet of its own, so there is nothing to free here.
        /// </summary>
        public override void Release()
        {

        }
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // Serializes the current devData: the caller's data before ERCalculate finishes, and
            // the sub-jobs' results afterwards.
            res.SpecificData = devData.Serialize();
        }
    

        public override InstanceVariables GetVariables()
        {
            return devData;
        }
        /// <summary>
        /// Always reports a change, whatever happened in the job.
        /// </summary>
        public override bool VariablesChanged
        {
            get
            {
                return true;

            }
        }

    }
}
