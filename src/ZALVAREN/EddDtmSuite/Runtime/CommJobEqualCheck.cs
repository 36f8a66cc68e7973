/*
 * Two communication jobs run as state machines. The base class calls doJob repeatedly, and each
 * call advances the private state until jobDone is set, with Success, lastError and progress
 * reporting the outcome. CommJobEqualCheck uploads change counters through a
 * SpecialCommFunctionChangeCounter loader, then GetSpecificData reduces them, the data set state
 * and the serial number to a "1" or "0" flag. CommJobErrorListProTrac fills an EventList XML
 * document from device uploads: error entries one index at a time, or a single warning entry,
 * chosen by the request's specific data. Release stops the in-flight loader or packet, and a set
 * releaseRequest ends the next doJob call as "Canceled".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Class CommJobEqualCheck
    /// </summary>
    public class CommJobEqualCheck : CommJob
    {
        /// <summary>
        /// enum States
        /// </summary>
        private enum States
        {
            /// <summary>
            /// The not started
            /// </summary>
            notStarted,
            /// <summary>
            /// The waiting base data
            /// </summary>
            waitingBaseData,
            /// <summary>
            /// The done ok
            /// </summary>
            doneOK,
            /// <summary>
            /// The done error
            /// </summary>
            doneError
        }
        /// <summary>
        /// The state
        /// </summary>
        private States state;
        /// <summary>
        /// The change counters
        /// </summary>
        private ArrayList changeCounters;
        /// <summary>
        /// The change counter loader
        /// </summary>
        private SpecialCommFunctionChangeCounter changeCounterLoader;
        /// <summary>
        /// The dev data
        /// </summary>
        private InstanceVariables devData;
        /// <summary>
        /// The par list
        /// </summary>
        private Parameters parList;
        /// <summary>
        /// The transactions list
        /// </summary>
        private Transactions transactionsList;
        /// <summary>
        /// The context
        /// </summary>
        private DtmContext context;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommJobEqualCheck"/> class.
        /// </summary>
        /// <param name="initData">The initialise data.</param>
        /// <param name="commServer">The comm server.</param>
        /// <param name="devData">The dev data.</param>
        /// <param name="parList">The par list.</param>
        /// <param name="transactionsList">The transactions list.</param>
        /// <param name="context">The context.</param>
        /// <param name="dictionary">The dictionary.</param>
        public CommJobEqualCheck(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.equalCheck;
            this.state = States.notStarted;
            // Starting with an empty list lets GetSpecificData run before any upload: the loop
            // does nothing and the flag stays "1" unless the other checks change it.
            changeCounters = new ArrayList();
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
        }

        /// <summary>
        /// Jobs that shall be done in base class to avoid overlapping
        /// </summary>
        protected override void doJob()
        {
            // This flag is set only by the notStarted branch, so creating the loader and its first
            // poll happen in the same doJob call. Every other state makes one pass and returns,
            // and the caller's next doJob call continues from there.
            bool noTimeout = false;

            // Cancellation is checked before any state work, so a pending release ends the job
            // with "Canceled" in whatever state it was in.
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                this.Success = false;
                jobDone = true;
                return;
            }

            do
            {
                noTimeout = false;
                switch (this.state)
                {
                    case States.notStarted:
                        // base data
                        this.Success = true;
                        // The loader holds the device data, parameter and transaction lists for an
                        // upload, and it is kept in a field so that Release can cancel it.
                        changeCounterLoader = SpecialCommFunctionChangeCounter.NewCounterLoader(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);
                        state = States.waitingBaseData;
                        noTimeout = true;
                        break;
                    case States.waitingBaseData:
                        // Progress is computed before the loader steps, from the state index and
                        // the loader's own progress.
                        progress = progressData.GetProgressInfo((int) this.state, changeCounterLoader.Progress, jobType);
                        // Each call advances the loader by one step. Its result is read only once
                        // CommFunctionState reaches done; until then the state stays
                        // waitingBaseData and the next doJob call polls again.
                        changeCounterLoader.DoJob();
                        if (changeCounterLoader.CommFunctionState == JobStates.done)
                        {
                            if (changeCounterLoader.Success)
                            {
                                // The loaded list replaces the empty one; only this path supplies
                                // counters for GetSpecificData.
                                changeCounters = changeCounterLoader.ChangeCounterList;
                                state = States.doneOK;
                            }
                            else
                            {
                                // The error text is "E", the comm status, a newline and the
                                // loader's message; for example, status 5 with message "timeout"
                                // gives "E5\ntimeout".
                                lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" + changeCounterLoader.ErrorMessage;
                                state = States.doneError;
                            }
                        }
                        break;
                    // The done states are reached on the doJob call after the one that chose them,
                    // because the loop ends after the waitingBaseData pass.
                    case States.doneOK:
                        this.Success = true;
                        progress = new ProgressInfo(jobType, "", 100, false);
                        jobDone = true;
                        break;
                    case States.doneError:
                        this.Success = false;
                        progress = new ProgressInfo(jobType, "", 100, false);
                        jobDone = true;
                        break;
                }
            } while (noTimeout);
        }

        /// <summary>
        /// Gets the specific data.
        /// </summary>
        /// <param name="res">The res.</param>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // The flag starts as "1", and each of the three checks below can only lower it to "0",
            // never raise it back.
            string equal = "1";

            // Items of the ArrayList are cast to ChangeCounter. Any counter whose IsEqual is false
            // clears the flag, except on the "P3" platform, where a mismatch in the counter whose
            // name equals the echo curve time parameter name is ignored.
            foreach (ChangeCounter compare in changeCounters)
            {
                if (!compare.IsEqual())
                {
                    if (context.Plattform == "P3")
                    {
                        // This cast expects the function namespace of a "P3" context to resolve to
                        // P3Functions; another type would throw InvalidCastException.
                        P3Functions functions = (P3Functions)(DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace));
                        if (compare.Name != functions.GetParNameEchoStorageComparisonEchoCurveTime_s())
                        {
                            equal = "0";
                        }
                    }
                    else
                    {
                        equal = "0";
                    }
                }
            }
            // A DataSetState of 2 or 4 forces "0" even when every counter matched.
            if (devData.DataSetState == 2 || devData.DataSetState == 4)
            {
                equal = "0";
            }
            // special for P3
            if (equal == "1")
            {
                // This runs only while the flag is still "1". If no "Serialnumber" variable
                // exists, the check is skipped; otherwise its string must equal the serial number
                // from the online info.
                InstanceVariable linearisationVariable = devData.GetVariable("Serialnumber");
                if (linearisationVariable != null)
                {
                    if (linearisationVariable.ValueStr != context.OnlineInfo.SerialNumber)
                    {
                        equal = "0";
                    }
                }
            }
            // The result travels as a CsrEqualCheck whose EqualData is the "1" or "0" string.
            CsrEqualCheck specificData = new CsrEqualCheck();
            specificData.EqualData = equal;
            res.SpecificData = specificData;
        }

        /// <summary>
        /// Used when fast close of window is required.
        /// </summary>
        public override void Release()
        {
            // The loader exists only after the notStarted step. Cancelling it does not set jobDone
            // here; the job ends through the releaseRequest check in doJob.
            if (changeCounterLoader != null)
            {
                changeCounterLoader.Cancel();
            }
        }
    }

	/// <summary>
	/// Class CommJobErrorListProTrac
	/// </summary>
    public class CommJobErrorListProTrac : CommJob
    {
        /// <summary>
        /// enum States
        /// </summary>
        private enum States
        {
            /// <summary>
            /// The not started
            /// </summary>
            notStarted,
            /// <summary>
            /// The initialize upload errors
            /// </summary>
            initUploadErrors,
            /// <summary>
            /// The wait upload errors
            /// </summary>
            waitUploadErrors,
            /// <summary>
            /// The initialize upload history errors
            /// </summary>
            initUploadHistoryErrors,
            /// <summary>
            /// The wait upload history errors
            /// </summary>
            waitUploadHistoryErrors,
            /// <summary>
            /// The initialize upload warnings
            /// </summary>
            initUploadWarnings,
            /// <summary>
            /// The wait upload warnings
            /// </summary>
            waitUploadWarnings,
            /// <summary>
            /// The done ok
            /// </summary>
            doneOK,
            /// <summary>
            /// The done error
            /// </summary>
            doneError
        }
        /// <summary>
        /// The state
        /// </summary>
        private States state;
        /// <summary>
        /// The event identifier
        /// </summary>
        private string eventId;
        /// <summary>
        /// The comm status
        /// </summary>
        private int commStatus;
        /// <summary>
        /// The dev data
        /// </summary>
        private InstanceVariables devData;
        /// <summary>
        /// The par list
        /// </summary>
        private Parameters parList;
        /// <summary>
        /// The transactions list
        /// </summary>
        private Transactions transactionsList;
        /// <summary>
        /// The context
        /// </summary>
        private DtmContext context;

        /// <summary>
        /// The comm
        /// </summary>
        private CommPacket comm;
        /// <summary>
        /// The XML document
        /// </summary>
        private XmlDocument xmlDoc;

        /// <summary>
        /// The error log nr
        /// </summary>
        private int ErrorLogNr = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommJobErrorListProTrac"/> class.
        /// </summary>
        /// <param name="initData">The initialise data.</param>
        /// <param name="commServer">The comm server.</param>
        /// <param name="devData">The dev data.</param>
        /// <param name="parList">The par list.</param>
        /// <param name="transactionsList">The transactions list.</param>
        /// <param name="context">The context.</param>
        /// <param name="dictionary">The dictionary.</param>
        public CommJobErrorListProTrac(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.errorList;
            this.state = States.notStarted;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
            // The request's specific data selects the branch in the notStarted state: "0" for
            // errors, "1" for history errors, "2" for warnings.
            eventId = initData.SpecificData;

            // Every entry is appended under this EventList root, and GetSpecificData returns the
            // whole document as a string.
            xmlDoc = new XmlDocument();
            xmlDoc.LoadXml("<EventList/>");
        }

        /// <summary>
        /// Jobs that shall be done in base class to avoid overlapping
        /// </summary>
        protected override void doJob()
        {
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                this.Success = false;
                jobDone = true;
                return;
            }

            switch (this.state)
            {
                case States.notStarted:
                    this.Success = true;
                    // Progress is set up as a single step keyed to waitUploadErrors that spans 0
                    // to 100 percent.
                    progressData.StartPerc = 0;
                    progressData.EndPerc = 100;
                    progressData.AddStep((int) States.waitUploadErrors, 100.0, dictionary.Text("5400"));
                    // Any value other than "0", "1" or "2" leaves the state at notStarted.
                    switch (eventId)
                    {
                        case "0":
                            state = States.initUploadErrors;
                            break;
                        case "1":
                            state = States.initUploadHistoryErrors;
                            break;
                        case "2":
                            state = States.initUploadWarnings;
                            break;
                    }
                    break;
                case States.initUploadErrors:
                    // A new packet is built for each entry, and its four result slots are
                    // addressed by index strings built from ErrorLogNr. For entry 3, these are
                    // "1,3,0", "1,3,9", "1,3,2" and "1,3".
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameter(1, 0xC4, true, IndexBytes("1," + ErrorLogNr.ToString() + ",0"));
                    comm.AddParameter(2, 0xC4, true, IndexBytes("1," + ErrorLogNr.ToString() + ",9"));
                    comm.AddParameter(3, 0xC4, true, IndexBytes("1," + ErrorLogNr.ToString() + ",2"));

                    comm.AddParameter(4, 0xC6, true, IndexBytes("1," + ErrorLogNr.ToString()));

                    state = States.waitUploadErrors;
                    break;
                case States.waitUploadErrors:
                    progress = progressData.GetProgressInfo((int) this.state, comm.GetProgress() * ErrorLogNr / 10, jobType);
                    // Until PollAsync returns true, the state is kept and the next doJob call
                    // polls the same packet again.
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            // A nonzero code in slot 1 adds an entry and loops back to
                            // initUploadErrors with the next index, so entries 0, 1, 2 and onward
                            // are read until a zero code ends the list with doneOK.
                            if (comm.GetDataInt(1) != 0)
                            {
                                DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, 0);
                                XmlElement root = xmlDoc.DocumentElement;
                                XmlElement el = xmlDoc.CreateElement("ListEntry");
                                // The "000" format pads the code to three digits; for example, 7
                                // becomes "007".
                                el.SetAttribute("Value", comm.GetDataInt(1).ToString("000"));
                                el.SetAttribute("Type", comm.GetDataInt(2).ToString("000") + " (" + arg.Dictionary.Text("userA_sId_413") + ")");
                                el.SetAttribute("State", comm.GetDataString(3));

                                byte[] msg = comm.GetDataArray(4);
                                DateTime dt = new DateTime();
                                try
                                {
                                    // The bytes give the year offset from 2000, then month, day,
                                    // hour, minute and second; for example, 24,5,17,8,30,0 gives
                                    // 2024-05-17 08:30:00. An out-of-range value such as month 0,
                                    // or an array that is too short, throws and falls back to the
                                    // current time.
                                    dt = new DateTime(2000 + msg[0], msg[1], msg[2], msg[3], msg[4], msg[5]);
                                }
                                catch
                                {
                                    dt = DateTime.Now;
                                }
                                // DateTime.ToString without a format uses the current culture, so
                                // the attribute text depends on the machine's settings.
                                el.SetAttribute("DateTime", dt.ToString());

                                ProTracFunctions p3F = new ProTracFunctions();
                                arg = new DtmMethodArgument(devData, context, dictionary, 0);
                                el.SetAttribute("Description", p3F.GetStatusText(arg, comm.GetDataInt(1)));

                                root.AppendChild(el);

                                state = States.initUploadErrors;

                                ErrorLogNr++;
                            }
                            else
                            {
                                state = States.doneOK;
                            }
                        }
                        else
                        {
                            // A failed packet ends the job in this call with the packet's error
                            // text. The stored commStatus later makes GetSpecificData return error
                            // info instead of XML.
                            lastError = comm.GetErrorText();
                            this.Success = false;
                            jobDone = true;
                            state = States.doneError;
                        }
                    }
                    break;

                case States.initUploadHistoryErrors:
                    state = States.waitUploadHistoryErrors;
                    break;
                case States.waitUploadHistoryErrors:
                    state = States.doneOK;
                    break;

				case States.initUploadWarnings:                
					// The application type read from "ApplicationTypeSel" picks the index pair:
					// density or weigh scale apps use "74,32" and "9,32"; all others use "75,32"
					// and "8,32".
					ProTracFunctions Pf = new ProTracFunctions();
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
					if (Pf.CheckForDensityApp((ProTracFunctions.Applications)devData.GetVariable("ApplicationTypeSel").ValueInt) || Pf.CheckForWeighScaleApp((ProTracFunctions.Applications)devData.GetVariable("ApplicationTypeSel").ValueInt))
					{
						comm.AddParameter(1, 0xB4, true, IndexBytes("74,32"));		//(Density) or (WeighScale)
						comm.AddParameter(2, 0xB4, true, IndexBytes("9,32"));		// Always
					}
					else
					{
						comm.AddParameter(1, 0xB4, true, IndexBytes("75,32"));		//Level
						comm.AddParameter(2, 0xB4, true, IndexBytes("8,32"));		// Always
					}
					state = States.waitUploadWarnings;
                    break;
				case States.waitUploadWarnings:
					progress = progressData.GetProgressInfo((int) this.state, comm.GetProgress() * ErrorLogNr / 10, jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            // Only one warning is read. A nonzero code adds one entry with a "W"
                            // prefix (for example, code 12 gives "W012") and "---" as its time.
                            if (comm.GetDataInt(1) != 0)
                            {
                                XmlElement root = xmlDoc.DocumentElement;
                                XmlElement el = xmlDoc.CreateElement("ListEntry");
                                el.SetAttribute("Value", "W" + comm.GetDataInt(1).ToString("000"));
                                el.SetAttribute("Type", "W" + comm.GetDataInt(1).ToString("000") + " (" + dictionary.Text("userB_sId_200") + ")");
                                el.SetAttribute("State", comm.GetDataString(2));
                                el.SetAttribute("DateTime", "---");
                                ProTracFunctions p3F = new ProTracFunctions();
					            el.SetAttribute("Description", dictionary.Text("3911") + ": " + p3F.GetWarningShortDescription(comm.GetDataInt(1), comm.GetDataInt(2), dictionary));
						
                                root.AppendChild(el);
                            }
                            // The job finishes after this single read, even when the code was zero
                            // and no entry was added.
                            state = States.doneOK;
                        }
                        else
                        {
                            lastError = comm.GetErrorText();
                            this.Success = false;
                            jobDone = true;
                            state = States.doneError;
                        }
                    }
                    break;

                case States.doneOK:
                    progress = new ProgressInfo(jobType, "", 100, false);
                    this.Success = true;
                    jobDone = true;
                    break;
                case States.doneError:
                    progress = new ProgressInfo(jobType, "", 100, false);
                    this.Success = false;
                    jobDone = true;
                    break;
            }
        }

        /// <summary>
        /// Used when fast close of window is required.
        /// </summary>
        public override void Release()
        {
            // comm holds the most recent packet, which is the only one released here.
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// Gets the specific data.
        /// </summary>
        /// <param name="res">The res.</param>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // commStatus starts at 0 and changes only after a packet completes. A job that never
            // got a failed packet therefore returns the XML, which may hold only the empty root.
            if (commStatus == 0)
            {
                res.SpecificData = xmlDoc.InnerXml;
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        /// <summary>
        /// Gets the variables.
        /// </summary>
        /// <returns>InstanceVariables.</returns>
        public override InstanceVariables GetVariables()
        {
            // This returns the same device data object that was passed to the constructor.
            return devData;
        }

        /// <summary>
        /// Gets a value indicating whether [variables changed].
        /// </summary>
        /// <value><c>true</c> if [variables changed]; otherwise, <c>false</c>.</value>
        public override bool VariablesChanged
        {
            // The getter returns true unconditionally, whatever the job did.
            get { return true; }
        }
    }
}
