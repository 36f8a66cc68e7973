/*
 * Reads the device's list of false echo entries through a state machine that advances one step on
 * each DoJob call. It first downloads a Reset command to the false echo object. It then uploads
 * the object's action byte until the device reports None, uploads one echo entry, and, if the
 * entry is valid, stores it and downloads Next before polling the action byte again. The job ends
 * when an entry with Valid zero arrives, when a packet returns a status other than OK, or when the
 * running timeout is over; CommStatus keeps the status that ended it. The caller calls DoJob until
 * it returns true, then reads Echos and GetSpecificData, and calls Release to free the one packet
 * held in comm.
 */
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.CommJobs;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.CommJobs
{
	// Runs MicroEddFalseEchoImageLoader  Command 74 / 75 
    public class CommJobFalseEchoLoaderFmcw : CommJob
    {
        /// <summary>
        /// Each device exchange has a setup state that builds and sends a packet and a wait state
        /// that polls it on later DoJob calls.
        /// </summary>
        private enum States
        {
            init,
            waitInit,
            checkStatus,
            waitCheckStatus,
            uploadEcho,
            waitUploadEcho,
            uploadEchoNext,
            waitUploadEchoNext,
            done
        };

        /// <summary>
        /// Sent as the "cmd" byte and read back as the "action" byte; with default enum numbering
        /// None is 0, Reset is 1 and Next is 2.
        /// </summary>
        internal enum falseEchoesAction // listAction
        {
            None, Reset, Next
        };

        private States state = States.init;         //!< States
        private CommPacket comm;                    //!< Communication package to and from device
        /// <summary>
        /// Holds the integer value of a NetCommWrapper.VVOCommState, either from the last completed
        /// packet or NoResp after a timeout.
        /// </summary>
        public int CommStatus;                      //!< Communication status for end result

        /// <summary>
        /// Replaced by a new instance in every checkStatus step, so each entry added to echoList is
        /// a separate object.
        /// </summary>
        FalseEchoUpload echo = null;                //!< current upload data structure
        ArrayList echoList;                         //!< upload list
        /// <summary>
        /// Replaced at each Reset or Next download, so it measures time from the most recent of
        /// those.
        /// </summary>
        CommJob.TimeoutCheck timeout = null;        //!< Local timeout handling

        DtmContext context;                         //!< The context, needed for device type and so on.

        /// <summary>
        /// Class constructor
        /// </summary>
        public CommJobFalseEchoLoaderFmcw(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, DtmContext context,
                                          Parameters parList, Transactions transactionsList, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            this.commServer = commServer;
            state = States.init;
            echoList = new ArrayList();
            this.context = context;
        }

        /// <summary>
        /// return loaded FalseEcho list to client.
        /// </summary>
        public FalseEchoUpload[] Echos
        {
            get
            {
                // Copies the entries collected so far into a new array; before any valid entry
                // arrives it is empty.
                FalseEchoUpload[] echos = new FalseEchoUpload[echoList.Count];
                echoList.CopyTo(echos);
                return echos;
            }
        }

        /// <summary>
        /// The acutal job handling
        /// </summary>
        /// <returns>true, if job is finished</returns>
        public bool DoJob()
        {
            bool result = false;
            switch (state)
            {
                // do selection
                case States.init:
                    // The download addresses the false echo object for this device type and
                    // carries a single UBYTE "cmd" element.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.vstFalseEchoObject, context.DeviceTypeId));
                    CommPacket.VvoStructElement[] request = new CommPacket.VvoStructElement[] {new CommPacket.VvoStructElement("cmd", "UBYTE", (byte) falseEchoesAction.Reset)};
                    comm.SetDataStructG3(1, ref request);
                    // Each of the two download steps starts a 60 second timeout, which also limits
                    // the busy polls of the status that follow it.
                    timeout = new TimeoutCheck(60);
                    state = States.waitInit;
                    break;
                case States.waitInit:
                    if (comm.PollAsync())
                    {
                        // Any status other than OK ends the job with that status in CommStatus.
                        CommStatus = comm.GetCommStatus();
                        if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {
                            state = States.checkStatus;
                        }
                        else
                        {
                            result = true;
                        }
                    }
                    else
                    {
                        // A device that does not answer in time ends the job as not answered.
                        if (timeout.TimeOver)
                        {
                            CommStatus = (int)NetCommWrapper.VVOCommState.NoResp;
                            result = true;
                        }
                    }
                    break;

                // do Next
                case States.checkStatus:
                    // Uploads the same false echo object to read its action byte.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    // Creates the entry that the following uploadEcho step fills.
                    echo = new FalseEchoUpload(context);
                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.vstFalseEchoObject, context.DeviceTypeId));
                    state = States.waitCheckStatus;
                    break;
                case States.waitCheckStatus:
                    if (comm.PollAsync())
                    {
                        CommStatus = comm.GetCommStatus();
                        if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {
                        CommPacket.VvoStructElement[] response = new CommPacket.VvoStructElement[] {new CommPacket.VvoStructElement("action", "UBYTE")};
                        // Reads the single UBYTE "action" element from the reply.
                        comm.GetDataStructG3(1, ref response, false);
                            // Any action other than None means the device is still busy, so the
                            // status query is repeated until it reports None or the timeout is over.
                            if (response[0].GetDataByte == (byte)falseEchoesAction.None)
                            {
                                state = States.uploadEcho;
                            }
                            else if (timeout.TimeOver)
                            {
                                CommStatus = (int)NetCommWrapper.VVOCommState.NoResp;
                                result = true;
                            }
                            else
                            {
                                // Returning to checkStatus sends a new upload, so the status is
                                // queried once per DoJob round trip until it reports None.
                                state = States.checkStatus;
                            }
                        }
                        else
                        {
                            result = true;
                        }
                    }
                    break;

                // element upload
                case States.uploadEcho:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    // echo supplies both the communication index and the structure index that
                    // select the entry to upload.
                    comm.AddParameterG3(echo.CommIndex, echo.StructIndex);
                    state = States.waitUploadEcho;
                    break;

                case States.waitUploadEcho:
                    if (comm.PollAsync())
                    {
                        CommStatus = comm.GetCommStatus();
                        if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {
                            // Fills echo.RequestData from the reply, and ReadData is called on it
                            // before Valid is checked.
                            comm.GetDataStructG3(echo.CommIndex, ref echo.RequestData, false);
                            echo.ReadData();
                            if (echo.Valid != 0)
                            {
                                echoList.Add(echo);
                                state = States.uploadEchoNext;
                            }
                            else
                            {
                                // An entry whose Valid is zero is not stored and marks the end of
                                // the list; CommStatus stays OK. This transition returns true,
                                // while a later call in done returns false.
                                state = States.done;
                                result = true;
                             }
                        }
                        else
                        {
                            result = true;
                        }
                    }
                    break;

                // do Next
                case States.uploadEchoNext:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.vstFalseEchoObject, context.DeviceTypeId));
                    // Reuses the request variable declared in the init case, since all switch
                    // sections share one scope.
                    request = new CommPacket.VvoStructElement[] { new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)falseEchoesAction.Next) };
                    comm.SetDataStructG3(1, ref request);
                    timeout = new TimeoutCheck(60);
                    state = States.waitUploadEchoNext;
                    break;
                case States.waitUploadEchoNext:
                    if (comm.PollAsync())
                    {
                        CommStatus = comm.GetCommStatus();
                        if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
                        {
                            // After Next, the status poll runs again so the next entry is uploaded
                            // only once the device reports None.
                            state = States.checkStatus;
                        }
                        else
                        {
                            result = true;
                        }
                    }
                    else
                    {
                        // A device that does not answer in time ends the job as not answered.
                        if (timeout.TimeOver)
                        {
                            CommStatus = (int)NetCommWrapper.VVOCommState.NoResp;
                            result = true;
                        }
                    }
                    break;
                    
                // job finished ... client can read the data from Echos
                case States.done:
                    // No further device traffic; Echos holds the result.
                    break;
            }

            return result;
        }

        /// <summary>
        /// Releases the packet still pending with the device.
        /// </summary>
        public override void Release()
        {
            // Only the packet of the most recent step is held, so only that one is released.
            if (comm != null)
                comm.Release();
        }

        /// <summary>
        /// Reports the status of the last packet as CommJobFalseSignalP3 does; the results
        /// themselves are read by the calling job.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            // With an OK status the result reports only a cancellation; otherwise ErrInfo carries
            // the status number and lastError.
            if (CommStatus == (int)NetCommWrapper.VVOCommState.OK)
            {
                if (Canceled)
                    res.Canceled = 1;
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(CommStatus.ToString(), lastError);
            }
        }
    }
}
