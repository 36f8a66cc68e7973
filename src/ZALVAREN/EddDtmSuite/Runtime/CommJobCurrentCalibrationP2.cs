/*
 * Runs a two-point current output calibration as a state machine that advances one step per doJob
 * call. Each call either builds a download or upload packet in comm or polls the pending one, then
 * picks the next state. Step 1 and step 2 are set up by downloads. The job then waits in
 * waitForUserInput, where XML passed in through SetJobParameter picks the next action: set a
 * user-entered current, start a step, measure, cancel or end. Accepting the step 2 value leads
 * without further input through the finishing writes into a current read. After a read, the job
 * keeps re-reading until a new action arrives.
 */
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class CommJobCurrentCalibrationP2 : CommJob
    {
        /// <summary>
        /// progressInfo reports the numeric value of these states as progress, and currentResp
        /// reports the literal 15, which equals currentResp here. Reordering or inserting members
        /// therefore changes the reported progress.
        /// </summary>
        enum States
        {
            notStarted,
            waitForUserInput, 
            initStep1Req, initStep1Resp, setStep1Resp,
            initStep2Req, initStep2Resp, setStep2Resp,
            initStep3Req, initStep3Resp,
            initStep4Req, initStep4Resp,
            cancelReq, cancelResp,
            currentReq, currentResp,
            doneOk, doneError
        }

        /// <summary>
        /// The constructor does not set this, so it starts at its default value, notStarted.
        /// </summary>
        States state;
        /// <summary>
        /// Packet of the latest request. It is replaced by each request state, polled by the
        /// response states and released by Release.
        /// </summary>
        CommPacket comm;
        InstanceVariables devData;
        Parameters parList;
        DtmContext context;
        /// <summary>
        /// Status of the last completed poll. It is kept after the job ends so that GetSpecificData
        /// can report it as error info when it is not OK.
        /// </summary>
        int commStatus;
        /// <summary>
        /// Pending action XML from SetJobParameter. The empty string means nothing new, and
        /// waitForUserInput clears it after parsing so each action is consumed once.
        /// </summary>
        string newActionXml;
        /// <summary>
        /// Parsed from the current attribute of setStep1 and setStep2 actions and written as data
        /// of parameter 96 for that step.
        /// </summary>
        double currentEnteredByUser;
        /// <summary>
        /// Action waiting to be dispatched. It is null until the first action, and null matches no
        /// case, so the job keeps waiting. currentResp sets it to current so the wait state
        /// triggers another read.
        /// </summary>
        string nextStepRequest;



        public CommJobCurrentCalibrationP2(
                            JobRequestData initData,
                            NetCommWrapper commServer,
                            InstanceVariables devData,
                            DtmContext context,
                            Parameters parList,
                            TextProvider dictionary) : base(initData, commServer, dictionary)
        {
            this.context = context;
            this.devData = devData;
            this.parList = parList;
            this.JobType = CommJob.JobTypes.currentOutputCalibration;

            // The empty string is the no-pending-action marker tested in waitForUserInput.
            newActionXml = "";
        }

        protected override void doJob()
        {
            // A release request ends the job as failed from any state, before any further packet
            // is created or polled.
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
                
                    // No packet is built here: the first call only moves to initStep1Req, so step
                    // 1 setup starts on the next call.
                    case States.notStarted:
                        state = States.initStep1Req;
                        break;

                    #region Wait for user input -> select next action by user interaction

                    // Select next action via jobParameter.
                    // If action is 'current', a current measurement will be triggert.
                    
                    // mode: 
                    //   initStep1 = start step 1
                    //   initStep2 = start step 2
                    //   setStep1  = send current value to device step 1
                    //   setStep2  = send current value to device step 2
                    //   current   = get current from device
                    //   cancel    = interrupt calibration verification 
                    //   end       = close calibration verification
                    
                    case States.waitForUserInput:
                        
                        // XML is parsed only when new input arrived. Both branches copy the action
                        // attribute into nextStepRequest, and only setStep actions also read a
                        // current, e.g. current="12.5" sets currentEnteredByUser to 12.5 through
                        // DtmMethodsBase.DoubleParse.
                        if (newActionXml != "")
                        {
                            XmlDocument statXmlDoc = new XmlDocument();
                            statXmlDoc.LoadXml(newActionXml);
                            switch (statXmlDoc.DocumentElement.GetAttribute("action"))
                            {
                                case "setStep1":
                                case "setStep2":
                                    currentEnteredByUser = DtmMethodsBase.DoubleParse(statXmlDoc.DocumentElement.GetAttribute("current"));
                                    nextStepRequest = statXmlDoc.DocumentElement.GetAttribute("action");
                                    break;
                                default:
                                    nextStepRequest = statXmlDoc.DocumentElement.GetAttribute("action");
                                    break;
                            }
                            newActionXml = "";
                        }
                        // This is reported while state is still waitForUserInput, so the progress
                        // value is 1.
                        progressInfo(States.waitForUserInput.ToString());
                        // An unknown or missing action matches no case, so the state stays
                        // waitForUserInput and is checked again on the next call.
                        switch (nextStepRequest)
                        {
                            case "initStep1":
                                state = States.initStep1Req;
                                break;
                            case "initStep2":
                                state = States.initStep2Req;
                                break;
                            case "setStep1":
                                // The setStep and cancel packets are built here directly and go
                                // straight to the response state that polls them, without a
                                // separate request state.
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                comm.AddParameter(1, 96, true, IndexBytes("136, 1, 0, 2, 3"));
                                comm.SetData(1, currentEnteredByUser); 
                                state = States.setStep1Resp;
                                break;
                            case "setStep2":
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                comm.AddParameter(1, 96, true, IndexBytes("136, 2, 0, 2, 3"));
                                comm.SetData(1, currentEnteredByUser);  
                                state = States.setStep2Resp;
                                break;
                            case "cancel":
                                // Writes 0 to the same parameter and index that the step 1 and
                                // step 2 setup set to 1. Once the write is accepted, the job ends
                                // as OK.
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                comm.AddParameter(1, 95, true, IndexBytes("136, 0, 2, 3"));
                                comm.SetData(1, 0);
                                state = States.cancelResp;
                                break;
                            case "current":
                                state = States.currentReq;
                                break;
                            case "end":
                                state = States.doneOk;
                                break;
                        }
                        // Cleared after every dispatch so each action runs once. currentResp sets
                        // it back to current to keep measuring.
                        nextStepRequest = "";
                        break;

                    #endregion

                    #region Step 1 -> init activate step 1 (current_range_index = 0)

                    case States.initStep1Req:
                        // Both parameters go into one download packet and are written together.
                        // initStep1Resp polls the result.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                        //setup cfCurrent for 001, output range 1 2 or 3
                        comm.AddParameter(1, 95, true, CommJob.IndexBytes("136,0,2,3"));  //Setting combine in 'range_ref' = steady current and DigitalOut State
                        comm.SetData(1, 1);
                        
                        //step 1  
                        comm.AddParameter(2, 96, true, CommJob.IndexBytes("136, 1, 1, 2, 3"));
                        comm.SetData(2, 10000);    
                        
                        state = States.initStep1Resp;
                        break;

                    #endregion

                    #region Step 2 -> init activate step 2 (current_range_index = 1)

                    case States.initStep2Req:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                        //setup cfCurrent for 001, output range 1 2 or 3
                        comm.AddParameter(1, 95, true, CommJob.IndexBytes("136,0,2,3"));  //Setting combine in 'range_ref' = steady current and DigitalOut State
                        comm.SetData(1, 1);

                        //step 2
                        comm.AddParameter(2, 95, true, CommJob.IndexBytes("136, 1, 2, 3"));
                        comm.SetData(2, 1);

                        comm.AddParameter(3, 96, true, CommJob.IndexBytes("136, 2, 1, 2, 3"));
                        comm.SetData(3, 45000);

                        state = States.initStep2Resp;
                        break;

                    #endregion

                    // Reached automatically once the step 2 value is accepted. All finishing
                    // writes go in one packet, and a third parameter is added only for device type
                    // 51150.
                    case States.initStep3Req:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                        comm.AddParameter(1, 95, true, CommJob.IndexBytes("136, 2, 2, 3"));  //Setting combine in 'range_ref' = steady current and DigitalOut State
                        comm.SetData(1, 1);

                        comm.AddParameter(2, 95, true, CommJob.IndexBytes("136, 0, 2, 3"));  //back to normal operation 4..20mA
                        comm.SetData(2, 0);

                        //reset 'Loop develop check' configuration
                        if (context.DeviceTypeId == "51150")
                        {
                            comm.AddParameter(3, 81, true, CommJob.IndexBytes("128"));
                            comm.SetData(3, 1);
                        }
                        
                        state = States.initStep3Resp;
                        break;
                 
                    // Only reached for device type 51150. It writes 0 to the parameter 81 that
                    // initStep3 set to 1, in a separate packet sent after that one completed.
                    case States.initStep4Req:
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                        //reset 'Loop develop check' 
                        comm.AddParameter(1, 81, true, CommJob.IndexBytes("128"));
                        comm.SetData(1, 0);
                        state = States.initStep4Resp;
                        break;
                        

                    // All download responses share one poll. Nothing changes until PollAsync
                    // reports completion, and any non-OK status ends the job through SetErrorStat.
                    case States.initStep1Resp:
                    case States.initStep2Resp:
                    case States.initStep3Resp:
                    case States.initStep4Resp:
                    case States.setStep1Resp:
                    case States.setStep2Resp:
                    case States.cancelResp:

                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
                            {
                                // The follow-up depends on which request finished. Init steps
                                // return to waiting for input, a set step value chains into the
                                // next setup step without user input, and cancel ends the job.
                                switch(state)
                                {
                                    case States.initStep1Resp:
                                    case States.initStep2Resp:
                                        // Progress is reported before the state changes, so the
                                        // value is that of the response state, e.g. 3 for
                                        // initStep1Resp.
                                        progressInfo(state.ToString());
                                        state = States.waitForUserInput;
                                        break;
                                    case States.cancelResp:
                                        progressInfo("cancel");
                                        state = States.doneOk;
                                        break;
                                    case States.initStep3Resp:
                                        progressInfo(state.ToString());
                                        if (context.DeviceTypeId == "51150") state = States.initStep4Req;
                                        else state = States.currentReq;
                                         break;
                                    case States.initStep4Resp:                                        
                                            state = States.currentReq;
                                         break;
                                    case States.setStep1Resp:
                                        state = States.initStep2Req;
                                        break;
                                    case States.setStep2Resp:
                                        state = States.initStep3Req;
                                        break;
                                }
                            }
                            else
                            {
                                SetErrorStat();
                            }
                        }
                        break;

                    case States.currentReq:
                        // Reads a single float through an upload packet. This state is reached
                        // after the finishing writes and from the wait state when the action is
                        // current.
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        comm.AddParameter(1, 27, true, CommJob.IndexBytes("0, 39, 2, 3"));
                        state = States.currentResp;
                        break;

                    case States.currentResp:
                        if(comm.PollAsync())
                        { 
                            commStatus = comm.GetCommStatus();
                            if (commStatus <= 1)  // if NOT_FOUND(1) or OK(0)
                            {
                                float cfInVal = (float)comm.GetDataFloat(1);
                     
                                // Scales the read value by 1000 and sends it rounded to a whole
                                // number, e.g. a read of 0.0124 becomes 12.4 and is sent as $12.
                                double inVal = (double)cfInVal * 1000;

                                progress = progressData.GetProgressInfo(15, 1.0, this.jobType, "$" + (inVal).ToString("0"));

                                // Setting current before returning to the wait state makes the
                                // next call start another read. Reads repeat until an action from
                                // SetJobParameter replaces it.
                                nextStepRequest = "current";
                                state = States.waitForUserInput;
                            }
                            else SetErrorStat();
                        }
                        break;

                    // Both end states report progress 100 and set jobDone; only Success differs.
                    case States.doneError:
                        progress = new ProgressInfo(jobType, "", 100, false);
                        Success = false;
                        jobDone = true;
                        break;
                    case States.doneOk:
                        progress = new ProgressInfo(jobType, "", 100, false);
                        Success = true;
                        jobDone = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Only stores the XML. It is parsed on the next doJob call made while in waitForUserInput,
        /// and a second call before that overwrites the first.
        /// </summary>
        public override void SetJobParameter(string jobParameterXml)
        {
            newActionXml = jobParameterXml;
        }

        /// <summary>
        /// Ends the job as failed without setting lastError, so the error info carries the numeric
        /// commStatus.
        /// </summary>
        private void SetErrorStat()
        {
            state = States.doneError;
            Success = false;
            jobDone = true;
        }
        /// <summary>
        /// Passes the numeric value of the current state as the progress value, together with the
        /// given text.
        /// </summary>
        private void progressInfo(string info)
        {
            progress = progressData.GetProgressInfo((int)state, 1.0, jobType, info);
        }

        #region general job functions

        /// <summary>
        /// Returns empty specific data when the last status is OK. Otherwise it returns error info
        /// built from the numeric status and lastError.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
            {
                res.SpecificData = "";
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        /// <summary>
        /// Releases only the packet currently held in comm, which is the one from the latest
        /// request.
        /// </summary>
        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }
        }
        #endregion
    }
}
