/*
 * Runs a device standardization as a polled state machine, and defines the item type that links
 * one packet parameter to a transaction for uploads and downloads. CommJobStandardization reads
 * Value, PulseRate and Duration from the request XML. It downloads the value, plus a pulse rate
 * for density or weigh-scale applications on version B devices, then writes a start command. It
 * then alternates between reading an action value and reading cycles left, accuracy and pulse
 * rate, until the action value is "0", a packet fails, the manual-mode timeout passes or a release
 * is requested. upDownloadItem copies values between packets and instance variables in both
 * directions, builds error text, and sorts by Order.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Each doJob call runs exactly one case of the state switch, so the job only moves forward
    /// while doJob keeps being called. Success becomes true only through doneOK.
    /// </summary>
    public class CommJobStandardization : CommJob
    {
        /// <summary>
        /// initStandardization, waitingStandardizationDn and waitingTimeLoop double as progress
        /// step ids, so their integer values are passed to progressData.
        /// </summary>
        enum States
        {
            notStarted,
            initDataCollect,
            waitingDataCollect,
            initStandardization,
            initStandardizationDn,
            waitingStandardizationDn,
            /// <summary>
            /// Builds the read-back request for the action value; the time loop returns here after
            /// each successful read.
            /// </summary>
            waitingStandardizationAction,
            waitingStandardizationActionFinish,
            /// <summary>
            /// Builds one combined read of cycles left, accuracy and pulse rate.
            /// </summary>
            initTimeLoop,
            waitingTimeLoop,
            doneOK,
            doneError
        }

        private States state;
        /// <summary>
        /// Status of the last completed packet, starting at 0; GetSpecificData chooses between
        /// result XML and error info from it.
        /// </summary>
        private int commStatus;
        /// <summary>
        /// Holds the one packet in flight; each new request replaces it, and Release acts on
        /// whichever packet it holds at that moment.
        /// </summary>
        private CommPacket comm;
        /// <summary>
        /// True only for version A devices whose DataCollectMode is 1; in that mode CyclesLeft is
        /// not read and the timeout is not checked.
        /// </summary>
        private bool automaticMode = false;
        private InstanceVariables devData;
        /// <summary>
        /// Parses the request in the constructor and is then reset to the result document that
        /// GetSpecificData returns.
        /// </summary>
        private XmlDocument xmlDoc;
        private string StandardizationValue;
        private string StandardizationPulseRate;
        private string StandardizationDuration;
        /// <summary>
        /// Deadline for manual mode; it is set in notStarted, and the initial value is never
        /// checked because that state always runs first.
        /// </summary>
        private DateTime dtTimeOut = DateTime.Now;

        private DtmContext context;
        /// <summary>
        /// Used here only for the version "A" checks.
        /// </summary>
        ProTracFunctions funcPT = new ProTracFunctions();
        string subAdr = "";

        #region Standardization

        /// <summary>
        /// Parses initData.SpecificData as XML and reads three attributes of its root element;
        /// LoadXml throws XmlException on malformed data.
        /// </summary>
        public CommJobStandardization(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, TextProvider dictionary, string subAdr, DtmContext context)
            : base(initData, commServer, dictionary)
        {
            StandardizationValue = initData.SpecificData;

            xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(initData.SpecificData);
            StandardizationPulseRate = xmlDoc.DocumentElement.GetAttribute("PulseRate");
            // Overwrites the raw XML assigned above, so StandardizationValue ends up as the Value
            // attribute.
            StandardizationValue = xmlDoc.DocumentElement.GetAttribute("Value");
            StandardizationDuration = xmlDoc.DocumentElement.GetAttribute("Duration");

            this.devData = devData;

            this.context = context;
            this.subAdr = subAdr;
            
            // jobType is passed to every ProgressInfo the job reports.
            jobType = CommJob.JobTypes.standardization;

            state = States.notStarted;    									// Default state at beginning is Non Sync State

            // After parsing, the document is replaced by an empty DataCollect element, which is
            // what a successful job returns.
            xmlDoc = new XmlDocument();
            xmlDoc.LoadXml("<DataCollect/>");
        }

        protected override void doJob()
        {
            // Checked before the switch, so a release takes effect in any state, even while a
            // packet is still pending.
            if (releaseRequest == true)
            {
                state = States.doneError;
                lastError = "Canceled";
                this.Success = false;
                jobDone = true;
                return;
            }
            switch (state)
            {
                case States.notStarted:																		// Job started
                    progressData.StartPerc = 0;															// Set start and end percentage of the job
                    progressData.EndPerc = 100;

                    // Step weights 10, 10 and 80 add up to the 0 to 100 range set above; the time
                    // loop gets most of the bar.
                    progressData.AddStep((int)States.initStandardization, 10, dictionary.Text("kai_sId_120914_132632"));
                    progressData.AddStep((int)States.waitingStandardizationDn, 10, dictionary.Text("kai_sId_120914_132632"));
                    progressData.AddStep((int)States.waitingTimeLoop, 80, dictionary.Text("kai_sId_120914_132632"));

                    // Only version A devices can run in automatic mode, and only when
                    // DataCollectMode is 1.
                    if (funcPT.IsCompatibleVersion("A", devData))
                    {
                        if (devData.GetVariable("DataCollectMode").ValueInt == 1)
                            automaticMode = true;
                    }
                    else { state = States.initDataCollect; automaticMode = false; }

                    // The timeout is the duration plus 60 seconds; for example, Duration "300"
                    // gives a deadline 360 seconds from now. A non-integer Duration makes
                    // int.Parse throw FormatException.
                    int timeOut = int.Parse(StandardizationDuration) + 60;
                    TimeSpan tsTimeOut = new TimeSpan(0, 0, timeOut);
                    dtTimeOut = DateTime.Now + tsTimeOut;
                    // Set after the version branch, so the job always continues with
                    // initStandardization.
                    state = States.initStandardization;
                    break;

                case States.initStandardization:
                    progress = progressData.GetProgressInfo((int)state, 1, jobType);

                    ProTracFunctions adjFunctions = new ProTracFunctions();
                    DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
                    // The adjustment unit becomes the last index byte; a unit of 2 would give the
                    // index string "210,0,2".
                    string iAdjUnit = adjFunctions.GetAdjustmentUnit(arg).ToString(); //This variable is single dtm, so no subaddress used

                    // Built here; its result is polled in initStandardizationDn.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                    comm.AddParameter(1, 177, true, IndexBytes("210,0,"+iAdjUnit));
                    comm.SetData(1, StandardizationValue.ToString());

                    ProTracFunctions functions = (ProTracFunctions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    // A second parameter carrying the pulse rate is added only on version B
                    // devices running a density or weigh-scale application.
                    if (functions.IsCompatibleVersion("B", devData))
                    {
                        if ((functions.CheckForDensityApp((ProTracFunctions.Applications)(devData.GetVariable("ApplicationTypeSel").ValueInt)))
                            || (functions.CheckForWeighScaleApp((ProTracFunctions.Applications)(arg.Variables.GetVariable("ApplicationTypeSel").ValueInt))))
                        {
                            // PulserateDensity / PulserateWeighScale
                            comm.AddParameter(2, 176, true, IndexBytes("186,16,240"));  // hardcoded because no subadress
                            comm.SetData(2, this.StandardizationPulseRate.ToString());
                        }
                    }
                    state = States.initStandardizationDn;
                    break;

                case States.initStandardizationDn:
                    // While PollAsync returns false the state is unchanged, so the next doJob call
                    // polls the same packet again.
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            // Only after the value download succeeds is a new packet built that
                            // writes the start command to the same index that
                            // waitingStandardizationAction later reads back.
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                            comm.AddParameter(1, 180, true, IndexBytes("61,32"));
                            functions = (ProTracFunctions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                            if (functions.IsCompatibleVersion("B", devData))
                            {
                                if ((functions.CheckForDensityApp((ProTracFunctions.Applications)(devData.GetVariable("ApplicationTypeSel").ValueInt)))
                                || (functions.CheckForWeighScaleApp((ProTracFunctions.Applications)(devData.GetVariable("ApplicationTypeSel").ValueInt))))
                                    comm.SetData(1, "2"); //"2": StartCheck
                                else comm.SetData(1, "1"); //"1": Start
                            }
                            else
                            {
                                comm.SetData(1, "1"); //"1": Start
                            }
                            state = States.waitingStandardizationDn;
                        }
                        else
                        {
                            // A failed value download ends the job without sending the start
                            // command.
                            state = States.doneError;
                        }
                    }
                    break;

                case States.waitingStandardizationDn:
                    progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
                    // A non-zero status here ends the job as failed.
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            state = States.waitingStandardizationAction;
                        }
                        else
                        {
                            state = States.doneError;
                        }
                    }

                    break;

                case States.waitingStandardizationAction:
                    // Each pass reads back the index written with the start command.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameter(1, 180, true, IndexBytes("61,32"));
                    state = States.waitingStandardizationActionFinish;
                    break;

                case States.waitingStandardizationActionFinish:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            // "0" ends the job successfully; any other value keeps the loop
                            // running through initTimeLoop.
                            if (comm.GetDataString(1) == "0")
                            {
                                state = States.doneOK;
                            }
                            else
                            {
                                state = States.initTimeLoop;
                            }
                        }
                        else
                        {
                            state = States.doneError;
                        }
                    }
                    break;

                case States.initTimeLoop:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                    // In automatic mode slot 1 stays empty, and dcCyclesLeft later keeps its
                    // default of 0.
                    if (!automaticMode)
                        comm.AddParameter(1, 178, true, IndexBytes("34,16")); //CyclesLeft

                    //StandardizationAccuracy if available
                    if (funcPT.IsCompatibleVersion("A", devData))
                    {
                        comm.AddParameter(2, 176, true, IndexBytes("4,16,57")); //StandardizationAccuracy
                    }
                    // Pulse rate is read on every device version.
                    comm.AddParameter(3, 176, true, IndexBytes("11,16,240")); //PulseRate
                    state = States.waitingTimeLoop;
                    break;

                case States.waitingTimeLoop:
                    if (comm.PollAsync())
                    {
                        // Defaults apply when a value is not read: 120 is the recording length
                        // used for percentages, and an accuracy of 100 gives 0 progress in
                        // automatic mode.
                        double dcRecording = 120;
                        double dcCyclesLeft = 0;
                        int intPulseRate = 0;
                        double dblStandAcc = 100;


                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            if (!automaticMode)
                                dcCyclesLeft = comm.GetDataInt(1);
                                                                          
                            if (funcPT.IsCompatibleVersion("A", devData))
                                dblStandAcc = comm.GetDataFloat(2);

                            intPulseRate = (int)comm.GetDataFloat(3);

                            // The timeout is tested only after a successful read and only in
                            // manual mode, so automatic mode runs until the device reports "0" or
                            // a packet fails.
                            if ((DateTime.Now > dtTimeOut) && (!automaticMode))
                            {
                                state = States.doneError;
                            }
                            else state = States.waitingStandardizationAction;

                            if (funcPT.IsCompatibleVersion("A", devData))
                            {
                                if (automaticMode)
                                {
                                    // Progress grows as accuracy falls; an accuracy of 40 gives
                                    // (100 - 40) / 100 = 0.6.
                                    double percDone = (100-dblStandAcc)/100;
                                    progress = progressData.GetProgressInfo((int)state, percDone, jobType);
                                    progress.Message = dictionary.Text("kai_sId_297") + " (" + dictionary.Text("kai_sId_646") + ": " + dblStandAcc.ToString("0") + "% " + dictionary.Text("kai_sId_647") + ": " + intPulseRate.ToString("0") + "ct/s)";
                                }
                                else
                                {
                                    // With 30 cycles left, (120 - 30) / 120 = 0.75.
                                    double percDone = (dcRecording - dcCyclesLeft) / dcRecording;
                                    progress = progressData.GetProgressInfo((int)state, percDone, jobType);
                                    progress.Message = dictionary.Text("kai_sId_297") + " (" + dictionary.Text("7780") + ": " + dcCyclesLeft.ToString("0") + "s "; 
                                    progress.Message += dictionary.Text("kai_sId_646") + ": " + dblStandAcc.ToString("0") + "% " + dictionary.Text("kai_sId_647") + ": " + intPulseRate.ToString("0") + "ct/s)";
                                }
                            }
                            else
                            {
                                // automaticMode can only be true on version A devices, so on this
                                // path CyclesLeft was always read; the message has no accuracy
                                // because it is only read on version A.
                                double percDone = (dcRecording - dcCyclesLeft) / dcRecording;
                                progress = progressData.GetProgressInfo((int)state, percDone, jobType);
                                progress.Message = dictionary.Text("kai_sId_297") + " (" + dictionary.Text("7780") + ": " + dcCyclesLeft.ToString("0") + "s " + dictionary.Text("kai_sId_647") + ": " + intPulseRate.ToString("0") + "ct/s)";
                            }
                        }
                        else
                        {
                            state = States.doneError;
                        }
                    }

                    break;

                case States.doneOK:
                    // Both end states report 100 and set jobDone; only Success differs.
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
        /// Releases only the packet currently held in comm.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// A commStatus of 0, which also holds for a job cancelled before any packet completed,
        /// returns the DataCollect document.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            if (commStatus == 0)
            {
                res.SpecificData = xmlDoc.InnerXml;
            }
            else
            {
                // The error code is the numeric packet status, paired with lastError.
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }
        #endregion


        /// <summary>
        /// Returns the same instance passed to the constructor, so callers see every change made
        /// through it.
        /// </summary>
        public override InstanceVariables GetVariables()
        {
            return this.devData;
        }

        /// <summary>
        /// Always true, so callers always treat the variables as changed after this job.
        /// </summary>
        public override bool VariablesChanged
        {
            get
            {
                return true;
            }
        }

    }

    //*************************************************************

    internal class upDownloadItem :
         System.Collections.IComparer,
         System.IComparable // interfaces are needed to be able to sort the items for downloading)
    {
        /// <summary>
        /// Position of this item's parameter in the packet, used for every get and set on it;
        /// SetDownloadData also uses it as an index into the item list.
        /// </summary>
        protected int commIndex;

        /// <summary>
        /// Number of the block that contains this transaction result.
        /// </summary>
        protected int blockNo;

        /// <summary>
        /// Block type of class that contains this transaction result, "" = no block.
        /// </summary>
        protected string blockType;

        /// <summary>
        /// Transaction whose content decides between single-parameter and struct handling.
        /// </summary>
        protected ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transaction ta;

        /// <summary>
        /// Array with all vvo indices of this transaction.
        /// </summary>
        protected int[] vvoIndex;

        /// <summary>
        /// Sort key used by Compare and CompareTo.
        /// </summary>
        protected int order;

        /// <summary>
        /// Last value read or written through this item; GetErrorInfo appends it to the generic
        /// error text.
        /// </summary>
        protected string valueStr;

        /// <summary>
        /// A value of "2" makes GetErrorInfo return an empty string.
        /// </summary>
        protected string downloadException;

        /// <summary>
        /// Once set, SetDownloadData stops writing struct elements for the item at this commIndex.
        /// </summary>
        protected bool parIsListed;

        /// <summary>
        /// Leaves blockType at "", so getVariable looks up variables at device level.
        /// </summary>
        public upDownloadItem(int commIndex, ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transaction ta, int[] vvoIndex)
        {
            blockType = "";
            this.commIndex = commIndex;
            this.ta = ta;
            this.vvoIndex = vvoIndex;
            valueStr = "";
            downloadException = "";
        }

        /// <summary>
        /// A non-empty blockType makes getVariable resolve names inside that block and block
        /// number.
        /// </summary>
        public upDownloadItem(int commIndex, ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transaction ta, string blockType, int blockNo, int[] vvoIndex)
        {
            this.blockType = blockType;
            this.blockNo = blockNo;
            this.commIndex = commIndex;
            this.ta = ta;
            this.vvoIndex = vvoIndex;
            valueStr = "";
            downloadException = "";
        }

        public int Order
        {
            get
            {
                return order;
            }
            set
            {
                order = value;
            }
        }

        public int CommIndex
        {
            get
            {
                return commIndex;
            }
            set
            {
                commIndex = value;
            }
        }

        public ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transaction LinkedTransaction
        {
            get
            {
                return ta;
            }
            set
            {
                ta = value;
            }
        }

        public int[] VvoIndex
        {
            get
            {
                return vvoIndex;
            }
            set
            {
                vvoIndex = value;
            }
        }

        public int BlockNo
        {
            get
            {
                return blockNo;
            }
            set
            {
                blockNo = value;
            }
        }

        public string BlockType
        {
            get
            {
                return blockType;
            }
            set
            {
                blockType = value;
            }
        }

        /// <summary>
        /// Read-only; only the SetVariables and SetDownloadData methods assign it.
        /// </summary>
        public string ValueStr
        {
            get
            {
                return valueStr;
            }
        }

        public string DownloadException
        {
            get
            {
                return downloadException;
            }
            set
            {
                downloadException = value;
            }
        }

        public bool ParIsListed
        {
            get
            {
                return parIsListed;
            }
            set
            {
                parIsListed = value;
            }
        }

        /// <summary>
        /// Copies upload results from the packet into instance variables through ChangeVariable,
        /// marking each as loaded or invalidModified; unresolved variable names are skipped.
        /// </summary>
        public void SetVariables(CommPacket comm, InstanceVariables devData, DtmContext context, TextProvider dictionary, Parameters paramList)
        {
            DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, blockNo);
            arg.Cause = DtmMethodArgument.MethodCause.PartialDownload;
            if (ta.Content.Length == 1)
            {
                InstanceVariable var = getVariable(ta.Content[0].ParameterName, devData);
                if (var != null)
                {
                    int parStat;
                    parStat = comm.GetParameterStatus(commIndex);
                    // Status values from 128 upward are treated as communication errors; the
                    // variable is then marked invalidModified instead of allDataLoaded.
                    if (parStat < 128) // no communication error
                    {
                        // Byte arrays are converted to text first: IP address parameters use the
                        // dotted form, others the plain string form.
                        if (ta.Content[0].DataType == VvoTransaction.VVODataTypes.BYTEARRAY)
                        {
                            ByteArray tmpByte = new ByteArray(comm.GetDataArray(commIndex));
                            Parameter par = paramList.Items.GetItemByName(ta.Content[0].ParameterName);
                            if (par.DtmDataType == InstanceVariables.InstanceDataTypes.IpAddress)
                            {
                                functions.ChangeVariable(var.ID, blockType, blockNo, tmpByte.IpAddressString, arg, paramList);
                            }
                            else
                            {
                                functions.ChangeVariable(var.ID, blockType, blockNo, tmpByte.StringValue, arg, paramList);
                            }
                            valueStr = var.ValueStr;
                        }
                        else
                        {
                            functions.ChangeVariable(var.ID, blockType, blockNo, comm.GetDataString(commIndex), arg, paramList);
                            valueStr = var.ValueStr;
                        }
                        // Marked loaded only after ChangeVariable has stored the value.
                        var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    }
                    else
                    {
                        var.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                    }

                    // The raw status is kept even when the value was rejected.
                    var.ParameterStatus = parStat;
                }
            }
            else
            {
                // All struct elements share one status at commIndex, and here it must be exactly
                // 0, not below 128 as for a single parameter.
                for (int i = 0; i < ta.Content.Length; i++)
                {
                    InstanceVariable var = getVariable(ta.Content[i].ParameterName, devData);
                    if (var != null)
                    {
                        int parStat = comm.GetParameterStatus(commIndex);
                        if (parStat == 0)
                        {
                            var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            // Element i of the struct at commIndex feeds the i-th content entry.
                            functions.ChangeVariable(var.ID, blockType, blockNo, comm.GetStructDataString(commIndex, i), arg, paramList);
                            valueStr = var.ValueStr;
                        }
                        else
                        {
                            var.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                        }

                        var.ParameterStatus = parStat;
                    }
                }
            }
        }

        /// <summary>
        /// Same as SetVariables for a HART response, using the response code as the status of every
        /// element.
        /// </summary>
        public void SetVariablesHart(HartCommunication comm, InstanceVariables devData, DtmContext context, TextProvider dictionary, Parameters paramList)
        {
            DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, blockNo);
            arg.Cause = DtmMethodArgument.MethodCause.PartialDownload;
            CommPacket.VvoStructElement[] res = comm.GetDataStructForHartTransaction(ta as HartTransaction);
            // Without decoded data no variable is touched, and their status stays as it was.
            if (res == null)
                return;
            int parStat = comm.GetResponseCode();
            foreach (CommPacket.VvoStructElement el in res)
            {
                InstanceVariable var = getVariable(el.Name, devData);
                if (var != null)
                {
                    if (parStat == 0)
                    {
                        var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                        functions.ChangeVariable(var.ID, blockType, blockNo, el.Data.ToString(), arg, paramList);
                        valueStr = var.ValueStr;
                    }
                    else
                    {
                        var.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                    }

                    var.ParameterStatus = parStat;
                }
            }
        }

        /// <summary>
        /// Fills the packet slot at commIndex from instance variables, converting byte-array values
        /// from hex or IP text to bytes.
        /// </summary>
        public void SetDownloadData(CommPacket comm, InstanceVariables devData, Parameters paramList, System.Collections.ArrayList items)
        {
            if (ta.Content.Length == 1)
            {
                InstanceVariable var = getVariable(ta.Content[0].ParameterName, devData);
                if (var != null)
                {
                    if (ta.Content[0].DataType == VvoTransaction.VVODataTypes.BYTEARRAY)
                    {
                        Parameter par = paramList.Items.GetItemByName(ta.Content[0].ParameterName);
                        if (par.DtmDataType == InstanceVariables.InstanceDataTypes.IpAddress)
                        {
                            // An IP string is first converted to hex, then to bytes.
                            comm.SetDataArray(commIndex, ByteArray.HexToBytes(ByteArray.IpStringToHex(var.ValueStr)));
                            valueStr = var.ValueStr;
                        }
                        else
                        {
                            comm.SetDataArray(commIndex, ByteArray.HexToBytes(var.ValueStr));
                            valueStr = var.ValueStr;
                        }
                    }
                    else
                    {
                        comm.SetData(commIndex, var.ValueStr);
                        valueStr = var.ValueStr;
                    }
                }
            }
            else
            {
                for (int i = 0; i < ta.Content.Length; i++ )
                {
                    InstanceVariable var = getVariable(ta.Content[i].ParameterName, devData);
                    if (var != null)
                    {
                        // partial downloads are handled from within SetDownloadData()
                        // ParIsListed is only set to true if a partial download was initiated in UpDownload.cs
                        upDownloadItem it = (upDownloadItem)items[commIndex];
                        // Relies on items being indexed so that items[commIndex] is the entry for
                        // this packet slot.
                        if (!it.parIsListed)
                        {
                            comm.SetStructData(commIndex, i, var.ValueStr);
                            valueStr = var.ValueStr;
                        }
                    }
                }

                // mark all other parametrs that are in this transaction as already downloaded
                for (int i = 0; i < items.Count; i++)
                {
                    upDownloadItem it = (upDownloadItem)items[i];
                    if (it.LinkedTransaction.Name == ta.Name
                        && blockType == it.blockType
                        && blockNo == it.BlockNo)
                    {
                        it.parIsListed = true;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one element per transaction content, in content order, and hands the full array
        /// to the HART command.
        /// </summary>
        public void SetDownloadDataHart(HartCommunication comm, InstanceVariables devData)
        {
            CommPacket.VvoStructElement[] valueArr = new CommPacket.VvoStructElement[ta.Content.Length];
            int i = 0;
            foreach (TransactionContent content in ta.Content)
            {
                // i advances together with the loop, so ta.Content[i] is the same entry as
                // content.
                InstanceVariable var = getVariable(ta.Content[i].ParameterName, devData);
                if (var != null)
                    valueArr[i++] = new CommPacket.VvoStructElement(content.ParameterName, content.DataType.ToString(), var.ValueStr,content.ArrayLength);
                else
                    valueArr[i++] = new CommPacket.VvoStructElement(content.ParameterName, content.DataType.ToString(), null, content.ArrayLength);
            }
            comm.SetCommandData(ref valueArr);
        }

        /// <summary>
        /// An empty blockType means device-level lookup; otherwise the name is resolved within
        /// blockType and blockNo.
        /// </summary>
        protected InstanceVariable getVariable(string name, InstanceVariables devData)
        {
            InstanceVariable var = null;
            if (blockType == "")
            {
                var = devData.GetVariable(name);
            }
            else
            {
                var = devData.GetVariable(name, blockType, blockNo);
            }
            return var;
        }

        //
        // Get special error info if VVO Escape exists otherwise analyze parameter status
        //

        public virtual string GetErrorInfo(CommPacket comm, Parameters paramList, DtmContext context, InstanceVariables variables, TextProvider dictionary, Transactions transactionsList)
        {
            string strReturn = "";

            // An item marked with download exception "2" produces no error text.
            if (downloadException == "2") return strReturn;

            if (ta is VvoTransaction)                           // If we are dealing with a real VVO transaction.. 
            {
                VvoTransaction vvoBa = ta as VvoTransaction;
                //
                // Only Vvo transactions can have a escape, vvo specific error codes 
                //
                // Bug 39361 
                // Get generic variable text
                //       If parameter error status is 134 (read in descending order in script) or 135 (read or written out of range), or 136 (write only parameter)
                //       show dialog box with feedback text associated with these cases
                if (comm.GetParameterStatus(commIndex) == 134 || comm.GetParameterStatus(commIndex) == 135 || comm.GetParameterStatus(commIndex) == 136)
                {
                    // The label comes from the first content parameter only.
                    Parameter par = paramList.Items.GetItemByName(vvoBa.Content[0].ParameterName);
                    if (par != null)
                    {
                        string strMsgID = (string)par.GetPropertyValue("LabelId", context, variables, dictionary, "", 0, "", paramList);
                        if (strMsgID != "")
                        {
                            strReturn = dictionary.Text("mia_sId_504", dictionary.Text(strMsgID));
                        }
                    }
                }

                // Only show generic E134 message if not done with a specific message already
                if (strReturn == "")
                {
                    // Example: status 130, escape 5, number 12, vvoIndex {3, 4} and value "7" give
                    // "E130 with Pvvo:5: 12,3,4 =7".
                    strReturn = "E" + comm.GetParameterStatus(commIndex).ToString()
                                 + " with Pvvo:" + vvoBa.Escape.ToString() + ": " + vvoBa.Number.ToString();
                    for (int j = 0; j < vvoIndex.Length; j++)
                    {
                        strReturn = strReturn + "," + vvoIndex[j].ToString();
                    }
                    strReturn = strReturn + " =" + valueStr;
                }
            }
            else
            {
                // Transactions that are not VVO transactions get only the status code, such as
                // "E130".
                strReturn = "E" + comm.GetParameterStatus(commIndex).ToString();
            }
            return strReturn;
        }


        #region IComparer Member

        /// <summary>
        /// Returns the difference of the two Order values; Order 3 against 5 gives -2, so lower
        /// Order sorts first.
        /// </summary>
        public int Compare(object a, object b)
        {
            int aOrder = ((upDownloadItem)a).Order;
            int bOrder = ((upDownloadItem)b).Order;

            return aOrder - bOrder;

        }

        #endregion

        #region IComparable Member

        /// <summary>
        /// Same ordering as Compare, with this item as the left operand.
        /// </summary>
        public int CompareTo(object obj)
        {
            return (order - ((upDownloadItem)obj).Order);
        }

        #endregion
    }
}
