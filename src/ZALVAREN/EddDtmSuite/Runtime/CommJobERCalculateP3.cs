/*
 * Runs an ER value job against a device as a non-blocking state machine that the base job calls
 * repeatedly through doJob. Options arrive as XML attributes in the constructor. In "calculate"
 * mode the job downloads a distance with an action request, polls the same parameter with fresh
 * upload packets until the device clears the action byte, then uploads and range-checks the
 * result; any other mode just downloads a given ER value. The current packet is kept in comm
 * across calls and replaced step by step, and after completion GetSpecificData reports the value
 * or the status while GetVariables writes the value into the instance variables.
 */
using System;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class CommJobERCalculateP3 : CommJob
    {
        #region private types

        /// <summary>
        /// Steps of doJob; waitingStep1 and waitingStep2 have the values 1 and 2 so that (int)state
        /// matches the progress step ids added in notStarted.
        /// </summary>
        private enum States
        {
            notStarted = 0,
            waitingStep1 = 1,
            waitingStep2 = 2,
            initActionFinished = 3,    //perform initial action
            waitingActionFinished = 4,   //poll initiated action has finished
            doneOK = 5,
            doneError = 6
        };                                                                     

        #endregion

        #region private variables

        private States state;
        /// <summary>
        /// Zero means success; nonzero holds the packet status from GetCommStatus, or 128 when the
        /// read-back result is invalid or out of range, and GetSpecificData reports it as the error
        /// code.
        /// </summary>
        private int commStatus; 
        private ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData;
        private ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList;
        private ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transactions transactionsList;
        private DtmContext context;
        private CommPacket comm;
        /// <summary>
        /// Any value other than "calculate" selects the direct path that downloads newERValue
        /// without waiting for a device calculation.
        /// </summary>
        private string erMode = "calculate";
        /// <summary>
        /// "interface" selects one set of parameter ids and target variable; any other value
        /// selects the other set.
        /// </summary>
        private string application = "interface";
        private double distanceVal;
        /// <summary>
        /// In direct mode this is the value from the request that gets sent; in calculate mode it
        /// is overwritten by the value read back from the device, so GetVariables and
        /// GetSpecificData return the device result.
        /// </summary>
        private double newERValue;

        #endregion

        #region constructor
        public CommJobERCalculateP3(JobRequestData initData, NetCommWrapper commServer, ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData,
            ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList,
            ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transactions transactionsList, DtmContext context,
            ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary) : base(initData, commServer, dictionary)
        {
            jobType = CommJob.JobTypes.erCalculate;
            state = States.notStarted;

            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;

            // SpecificData must be well-formed XML, otherwise LoadXml throws and the constructor
            // does not complete.
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.LoadXml(initData.SpecificData);


            // GetAttribute returns an empty string for a missing attribute, so each missing or
            // empty attribute leaves its field at the default, for example no distance attribute
            // keeps distanceVal at 0.
            if (xmlDoc.DocumentElement.GetAttribute("ermode") != "")
                erMode = xmlDoc.DocumentElement.GetAttribute("ermode");
            if (xmlDoc.DocumentElement.GetAttribute("distance") != "")
                distanceVal = DtmLibrary.DtmMethodsBase.DoubleParse(xmlDoc.DocumentElement.GetAttribute("distance"));
            if (xmlDoc.DocumentElement.GetAttribute("ervalue") != "")
                newERValue = DtmLibrary.DtmMethodsBase.DoubleParse(xmlDoc.DocumentElement.GetAttribute("ervalue"));
            if (xmlDoc.DocumentElement.GetAttribute("application") != "")
                application = xmlDoc.DocumentElement.GetAttribute("application");
        }

        #endregion

        #region public methods

        /// <summary>
        /// sequential implementation of job
        /// </summary>
        /// <remarks>doJob is implemented as state machine, the implementation has to make sure, that there is no blocking wait,
        /// if you need to wait for a command call CommPacket.PollAsync to check for finished execution</remarks>
        protected override void doJob()
        {
            // Cancellation is checked before the state switch, so the job ends on the next call
            // whatever step it is in; the packet held in comm is freed later by Release.
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                this.Success = false;
                jobDone = true;
                return;
            }
            //this implementation creates a command and waits until the command is finished
            //other methods may create more commands
            CommPacket.VvoStructElement[] logicalItems;
            switch (state)
            {
                case States.notStarted:
                    this.Success = true;
                    progressData.StartPerc = 0;
                    progressData.EndPerc = 100;
                    // Both branches build a single download packet and move to waitingStep1; they
                    // differ only in the parameter and in the struct written.
                    if (erMode == "calculate")
                    {
                        // The two steps end at 40 and 80 percent and carry the ids 1 and 2 that
                        // waitingStep1 and waitingStep2 report through (int)state.
                        progressData.AddStep(1, 40, dictionary.Text("developerA_sId_120215_140947"));
                        progressData.AddStep(2, 80, dictionary.Text("developerA_sId_120215_140947"));
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        if (application == "interface")
                            comm.AddParameterG3(1, 164); // Casing_End_Calculate_ER
                        else
                            comm.AddParameterG3(1, 674); // Casing_End_Calculate_ER

                        logicalItems = new CommPacket.VvoStructElement[2];
                        // Action is written as 1 to start the calculation; waitingActionFinished
                        // later treats an Action of 0 read back as finished.
                        logicalItems[0] = new CommPacket.VvoStructElement("Action", "UBYTE", 1);
                        logicalItems[1] = new CommPacket.VvoStructElement("Distance", "FLOAT", distanceVal);
                        comm.SetDataStructG3(1, ref logicalItems);
                    }
                    else
                    {
                        // Only step 1 is defined here because the direct path never enters
                        // waitingStep2.
                        progressData.AddStep(1, 40, dictionary.Text("developerB_sId_153"));
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        if (application == "interface")
                            comm.AddParameterG3(1, 158, 7); // Calibration_End_Calc_ER
                        else
                            comm.AddParameterG3(1, 305, 1); // Calibration_End_Calc_ER

                        logicalItems = new CommPacket.VvoStructElement[1];
                        logicalItems[0] = new CommPacket.VvoStructElement("ERValue", "FLOAT", newERValue);
                        comm.SetDataStructG3(1, ref logicalItems);
                    }
                    // No wait happens here; the packet is polled on the next call.
                    state = States.waitingStep1;
                    break;
                case States.waitingStep1:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    // PollAsync returning false means the transfer is still running, so the state
                    // stays and the next call polls again.
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            // Only calculate mode needs the follow-up polling; the direct path is
                            // complete once the download succeeds.
                            if (erMode == "calculate")
                                state = States.initActionFinished;
                            else
                                state = States.doneOK;
                        }
                        else
                        {
                            state = States.doneError;
                        }
                    }
                    break;
                case States.initActionFinished:
                    // Each poll cycle needs a new read packet. A packet that has already been
                    // polled to completion is released, not reused.
                    comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                    // Reads back the same parameter that was written in notStarted, so the
                    // device's Action byte can be checked.
                    if (application == "interface")
                        comm.AddParameterG3(1, 164); // Casing_End_Calculate_ER
                    else
                        comm.AddParameterG3(1, 674); // Casing_End_Calculate_ER
                    state = States.waitingActionFinished;
                    break;
                case States.waitingActionFinished: //wait for the initiated action to be finished
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            logicalItems = new CommPacket.VvoStructElement[2];
                            logicalItems[0] = new CommPacket.VvoStructElement("Action", "UBYTE");
                            comm.GetDataStructG3(1, ref logicalItems, false);
                            // Action 0 means the device finished; any other value sends the job
                            // back to initActionFinished for another read, with no limit on the
                            // number of rounds other than cancellation through releaseRequest.
                            if (logicalItems[0].GetDataByte == 0)
                            {
                                // The results are read from a different parameter than the action,
                                // using a fresh upload packet.
                                comm = NextCommPacket(comm, NetCommWrapper.Command.upload);
                                if (application == "interface")
                                    comm.AddParameterG3(1, 166); // Casing_End_Calc_Results
                                else
                                    comm.AddParameterG3(1, 675); // Casing_End_Calc_Results

                                state = States.waitingStep2;
                            }
                            else
                            {
                                state = States.initActionFinished;
                            }
                        }
                        else
                        {
                            state = States.doneError;
                        }
                    }
                    break;

                case States.waitingStep2: //wait for step 2 to be finished
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            logicalItems = new CommPacket.VvoStructElement[2];
                            logicalItems[0] = new CommPacket.VvoStructElement("Valid", "UBYTE");
                            logicalItems[1] = new CommPacket.VvoStructElement("UpperERValue", "FLOAT");
                            comm.GetDataStructG3(1, ref logicalItems, false);
                            // Valid must be exactly 1; any other byte is treated as an invalid
                            // result and sets status 128.
                            if (logicalItems[0].GetDataByte == 1) {
                                newERValue = logicalItems[1].GetDataFloat;
                                // Both bounds are exclusive: 9999.5 passes, while 0, a negative
                                // value or 10000 fails and sets status 128.
                                if (newERValue < 10000 && newERValue > 0)
                                {
                                    state = States.doneOK;
                                }
                                else
                                {
                                    commStatus = 128;
                                    state = States.doneError;
                                }
                            }
                            else
                            {
                                commStatus = 128;
                                state = States.doneError;
                            }
                        }
                        else
                        {
                            state = States.doneError;
                        }
                    }
                    break;
                // doneOK and doneError are only handled on the call after the state was set, so
                // jobDone becomes true one poll cycle later.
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
        /// Only the latest packet is released here. Earlier packets were released as the job
        /// replaced them.
        /// </summary>
        public override void Release()
        {
            // comm is still null if no packet was ever created, for example when the job is
            // released before the first doJob call.
            if (comm != null)
            {
                comm.Release();
            }
        }

        public override void GetSpecificData(ref CommServiceResult res)
        {
            // A successful status returns the result as an ERCalculate element that echoes mode
            // and application alongside the value.
            if (commStatus == 0)
            {
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.LoadXml("<ERCalculate/>");
                System.Xml.XmlElement rootEl = (System.Xml.XmlElement)xmlDoc.SelectSingleNode("ERCalculate");

                rootEl.SetAttribute("ermode", erMode);
                rootEl.SetAttribute("application", application);
                rootEl.SetAttribute("ervalue", newERValue.ToString());

                res.SpecificData = xmlDoc.InnerXml;
            }
            else
            {
                // The status code, for example "128" for a rejected result, becomes the error code
                // together with lastError.
                res.ErrInfo = new ZALVAREN.EddDtmSuite.Runtime.CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }

        public override ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables GetVariables()
        {
            // The value goes to ERValue for "interface" and to EndOfProbeErConfig_Er otherwise,
            // each marked through SetOfflineChanged after the value is set.
            if (application == "interface")
            {
                devData.GetVariable("ERValue").ValueDbl = newERValue;
                devData.GetVariable("ERValue").SetOfflineChanged();
            }
            else
            {
                devData.GetVariable("EndOfProbeErConfig_Er").ValueDbl = newERValue;
                devData.GetVariable("EndOfProbeErConfig_Er").SetOfflineChanged();
            }
            return devData;
        }

        #endregion

        #region public properties
        /// <summary>
        /// True once the job succeeded, so callers pick up the variables from GetVariables only then.
        /// </summary>
        public override bool VariablesChanged { get { return Success; } }
        #endregion
    }
}
