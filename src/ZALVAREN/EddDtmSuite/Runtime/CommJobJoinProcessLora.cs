/*
 * Joins a device to a LoRa network through a state machine whose doJob runs once per tick. Each
 * tick either builds a packet or polls the one built before it. The flow writes the application
 * EUI and key from the request's XML, then writes LoRa_Action. It repeats that exchange until the
 * device answers 0 or 140 seconds pass, then uploads LoRa_ActionStatus. The comm field holds the
 * packet that the current waiting state polls. GetSpecificData and GetVariables are read after the
 * job ends and report the stored status and devData.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Joins the device to a LoRa network: writes the EUI and key, starts the join action, repeats
    /// it until it reports 0 or times out, then reads the action status.
    /// </summary>
    public class CommJobJoinProcessLora : CommJob
    {
        /// <summary>
        /// The integer values of these states are passed to GetProgressInfo as progress step keys,
        /// and waitingStep1 is the one key registered in notStarted, so reordering the members
        /// changes those keys.
        /// </summary>
        private enum States
        {
            notStarted,
            waitingStep1,
            waitingStep2,
            waitingStep3,
            initActionState,
            waitingActionState,
            doneOK,
            doneError
        }


        private States state;
        /// <summary>
        /// Holds the status of the last completed packet; GetSpecificData uses it to choose between
        /// returning the join result and returning error info.
        /// </summary>
        private int commStatus;
        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        private DtmContext context;

        /// <summary>
        /// Each state that builds a packet stores it here and hands over to the state that polls
        /// it, so only one packet is live at a time.
        /// </summary>
        private CommPacket comm;
        private JobRequestData initData;
        /// <summary>
        /// Stays at its default unless the LoRa_ActionStatus upload completes with status OK.
        /// </summary>
        int joinProcessState;
        /// <summary>
        /// Created only when step 1 succeeds; step 3, which reads it, is reachable only after that.
        /// </summary>
        TimeoutCheck timeout;

        /// <summary>
        /// Only stores its arguments and sets the job type; all device traffic happens later in
        /// doJob.
        /// </summary>
        public CommJobJoinProcessLora(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            this.jobType = JobTypes.joinProcessLora;
            state = States.notStarted;

            this.initData = initData;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;
        }

        protected override void doJob()
        {
            // A release request overrides whatever state is active and ends the job at once with
            // the cancel text; the packet in comm is left for Release.
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
            }
            else
            {
                switch (state)
                {
                    case States.notStarted:
                        // Only an online device is written to; otherwise the job ends as doneOK without talking to the
                        // device.
                        if (context.ConnectionState == DtmContext.ConnectionStates.onlineChecked)
                        {
                            Success = true;
                            progressData.StartPerc = 0;
                            progressData.EndPerc = 100;

                            XmlDocument xmlDoc = new XmlDocument();
                            // LoadXml throws if SpecificData is not well-formed XML; a missing EUI
                            // or key attribute comes back from GetAttribute as an empty string and
                            // is still sent.
                            xmlDoc.LoadXml(initData.SpecificData);

                            // Only one progress step is registered, and its weight of 100 spans
                            // the whole 0 to 100 range set just above.
                            progressData.AddStep((int)States.waitingStep1, 100, dictionary.Text("devB_sId_200416_065013"));



                            // Both credentials go into one download packet as entries 1 and 2, and
                            // the next tick polls it.
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                            comm.AddParameterG3(1, "LoRa_ApplicationEUI", transactionsList, 1, new Object[] { xmlDoc.DocumentElement.GetAttribute("LoRa_ApplicationEUI") });
                            comm.AddParameterG3(2, "LoRa_ApplicationKey", transactionsList, 1, new Object[] { xmlDoc.DocumentElement.GetAttribute("LoRa_ApplicationKey") });

                            // The given credentials also go into the online values, so
                            // GetVariables returns them after the job.
                            devData.GetVariable("LoRa_ApplicationEUI_ApplicationEUI").SetOnlineValue(xmlDoc.DocumentElement.GetAttribute("LoRa_ApplicationEUI"));
                            devData.GetVariable("LoRa_ApplicationKey_ApplicationKey").SetOnlineValue(xmlDoc.DocumentElement.GetAttribute("LoRa_ApplicationKey"));

                            state = States.waitingStep1;
                        }
                        else
                        {
                            state = States.doneOK;
                        }
                        break;
                    case States.waitingStep1:
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        // PollAsync returns false while the transfer is still running, so the
                        // state is kept and the next tick polls again.
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            // OK moves on. The VVO error code means the device rejected a
                            // parameter, so entry 1's parameter status is appended as "E" plus its
                            // number. Any other status gets the generic text.
                            if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                            {
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                // Writing 1 to LoRa_Action starts the join on the device.
                                comm.AddParameterG3(1, "LoRa_Action", transactionsList, 1, new Object[] { 1 });


                                // The timeout starts before the first poll loop, so the 140
                                // seconds cover all repeated invocations of step 2 and 3.
                                timeout = new TimeoutCheck(140);  //Timeout nach 140 sekunden


                                state = States.waitingStep2;


                            }
                            else if (commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                            {
                                // Only entry 1's parameter status is reported, even though this
                                // packet carried two entries.
                                lastError = dictionary.Text("devB_sId_200415_135333") + ": E" + comm.GetParameterStatus(1).ToString();
                                state = States.doneError;
                            }
                            else
                            {
                                lastError = dictionary.Text("27023");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.waitingStep2:
                        // Step 2 is not a registered progress step; its progress is still taken
                        // from the packet being polled.
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                            {
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                // Reads LoRa_Action back; a value other than 0 means the action is
                                // still running.
                                comm.AddParameterG3(1, "LoRa_Action", transactionsList, 1, new Object[] { 1 });
                                state = States.waitingStep3;
                            }
                            else if (commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                            {
                                lastError = dictionary.Text("devC_sId_180706_152116") + ": E" + comm.GetParameterStatus(1).ToString();
                                state = States.doneError;
                            }
                            else
                            {
                                lastError = dictionary.Text("27023");
                                state = States.doneError;
                            }
                        }
                        break;
                    case States.waitingStep3:
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                            {
                                // Only the first element of entry 1 is used, read as a 16-bit
                                // unsigned value.
                                CommPacket.VvoStructElement[] elems = comm.ReadDataStructG3(1);


                                // On timeout the loop also stops, and the job still reads the
                                // action status instead of failing, so callers must check the
                                // returned state.
                                if (elems[0].GetDataUInt16 == 0 || timeout.TimeOver)
                                {
                                    state = States.initActionState;
                                }
                                else
                                {
                                    // Returns to step 2 without a new packet, so step 2 polls the
                                    // completed read packet again and takes its success path,
                                    // issuing a fresh read.
                                    state = States.waitingStep2;
                                }
                            }
                            else
                            {
                                // Any failure here, including a device parameter error, uses the
                                // generic message.
                                lastError = dictionary.Text("27023");
                                state = States.doneError;
                            }
                        }
                        break;


                    case States.initActionState:
                        // Only builds the packet; the next tick polls it.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // No value array is given, so the packet reads the parameter instead of
                        // writing it.
                        comm.AddParameterG3(1, "LoRa_ActionStatus", transactionsList, 1);
                        state = States.waitingActionState;
                        break;
                    case States.waitingActionState:
                        progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                            {
                                CommPacket.VvoStructElement[] elems = comm.ReadDataStructG3(1);
                                // The join result is returned as text by GetSpecificData when the
                                // last status was success.
                                joinProcessState = elems[0].GetDataUInt16;
                                // Example: a status upload answering 3 stores 3 here, and
                                // GetSpecificData later returns the text "3".
                                state = States.doneOK;
                            }
                            else if (commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                            {
                                lastError = dictionary.Text("devC_sId_180706_152116") + ": E" + comm.GetParameterStatus(1).ToString();
                                state = States.doneError;
                            }
                            else
                            {
                                lastError = dictionary.Text("27023");
                                state = States.doneError;
                            }
                        }
                        break;



                    case States.doneOK:
                        // Terminal states can run on later ticks; each one sets jobDone and leaves
                        // the state unchanged.
                        progress = new ProgressInfo(jobType, "", 100, false);
                        Success = true;
                        jobDone = true;
                        break;
                    case States.doneError:
                        progress = new ProgressInfo(jobType, "", 100, false);
                        Success = false;
                        jobDone = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Releases only the packet held in comm at that moment.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }
        }

        public override void GetSpecificData(ref CommServiceResult res)
        {
            // commStatus is set only by packets this job polled, so a job that ended offline in
            // notStarted reports the field's initial value.
            if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
            {
                res.SpecificData = joinProcessState.ToString();
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }
        /// <summary>
        /// Returns the devData instance passed to the constructor, which now carries the credential
        /// online values set in notStarted.
        /// </summary>
        public override InstanceVariables GetVariables()
        {
            return devData;
        }

        public override bool VariablesChanged
        {
            get
            {
                // Always reports changed variables, because the credentials were written into
                // devData.
                return true;
            }
        }
    }
}
