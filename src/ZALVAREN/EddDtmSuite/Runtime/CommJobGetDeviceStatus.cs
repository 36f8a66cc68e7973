/*
 * Reads a device status value as a polled job: the first doJob call builds a communication packet,
 * and each later call polls it, moving on only when the packet has completed. MET controllers need
 * three transfers on parameter 172: take a freeze handle, read the status under that handle, then
 * release it with a download. All other devices need one upload on a platform-specific parameter.
 * The status string, Success and lastError set along the way are what GetSpecificData turns into
 * the result, and Release frees whichever packet is current.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime{
    public class CommJobGetDeviceStatus:CommJob{
       /// <summary>
       /// Values 1 to 4 double as the progress step numbers registered in notStarted and looked up
       /// through (int)state, so reordering or inserting members would pair states with the wrong
       /// steps and weights.
       /// </summary>
       private enum States{
           notStarted,
           waitingStep1,
           waitingStepMetFreeze,
           waitingStepMetStatus,
           waitingStepMetReleaseFreeze,
           done
       }
       /// <summary>
       /// Packet of the transfer in progress; each MET step releases it and creates a new one, so
       /// it always refers to the current transfer.
       /// </summary>
       private CommPacket comm;
       /// <summary>
       /// Status of the last completed poll: 0 is success, 1 a parameter-level error, and anything
       /// else a communication error. It stays 0 until some packet completes, and GetSpecificData
       /// branches on it.
       /// </summary>
       private int commStatus;
       private States state;
       /// <summary>
       /// Device status as text; it is "-1" until a read succeeds and is set back to "-1" when a
       /// read fails.
       /// </summary>
       private string status;
       private ZalvarenSubDeviceId devId;
       /// <summary>
       /// Handle taken from the freeze step, placed first in the index of both the status read and
       /// the release; it is reset to 0 once the release succeeds.
       /// </summary>
       private int FreezeHandle;
       /// <summary>
       /// deviceTypeNo is parsed into devId, whose measuring type and platform later choose the
       /// read path.
       /// </summary>
       public CommJobGetDeviceStatus(JobRequestData initData,NetCommWrapper commServer,TextProvider dictionary,string deviceTypeNo)
            : base(initData, commServer,dictionary)
        {
            jobType = JobTypes.getDeviceStatus;
            state = States.notStarted;
            status = "-1";
            devId = new ZalvarenSubDeviceId(deviceTypeNo);
        }
       protected override void doJob()
        {
            // Checked before the switch on every call, so a cancel request ends the job at the
            // next call whatever step it is in.
            if (releaseRequest)
            {
                state = States.done;
                lastError = "Canceled";                
                Success = false;
                progress = new ProgressInfo(jobType, "", 100, false);
                jobDone = true;
                return;                
            }
            // Each call handles only the current state and then returns, so the job advances at
            // most one step per call; waiting states stay put until PollAsync reports the packet
            // finished.
            switch (state)
            {
                case States.notStarted:
                    progressData.EndPerc = 10;
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    // Only the MET controllers take the freeze path. All others fall
                    // through to the single-read path.
                    if (devId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Met6xx)
                    {//PLICSMP_184 Indicator Device Extended Status
                        // The weights 25, 50 and 25 add up to 100, with the status read given the
                        // largest share.
                        progressData.AddStep(2, 25, dictionary.Text("4214") + ".");//reading device status
                        progressData.AddStep(3, 50, dictionary.Text("4214") + ".");//reading device status
                        progressData.AddStep(4, 25, dictionary.Text("4214") + ".");//reading device status
                        state = States.waitingStepMetFreeze;
                        // The first MET transfer requests a freeze handle, using an all-zero
                        // index.
                        comm.AddParameter(1, 172, true, IndexBytes("0,0,0,0"));
                    }
                    else
                    {
                        
                        progressData.AddStep(1, 100, dictionary.Text("4214") + ".");//reading device status
                        // A platform other than P2 or P3 adds no parameter here, but the state
                        // still moves to waitingStep1 and the packet is polled as it is.
                        if (devId.Plattform == "P2")
                        {//Device Status ; for now only for P2 (P3=Device Specific Status)
                            comm.AddParameter(1, 72, true, IndexBytes("0,0"));
                        }
                        else if (devId.Plattform == "P3")
                        {//G3 Prozessdaten-Status
                            comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.ProzessStatus, devId.DeviceTypeNo), 1);
                        }
                        state = States.waitingStep1;
                    }
                    break;
                case States.waitingStep1:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync()) {
                        commStatus = comm.GetCommStatus();
                        // Error text follows one pattern in every step: status 1 gives "E" plus
                        // the status of parameter 1, and any other nonzero status gives "E", the
                        // status, a newline and the packet's error text, so status 3 yields "E3\n"
                        // followed by that text.
                        if (commStatus == 0) {
                            status = comm.GetDataString(1);
                            this.Success = true;
                            lastError = string.Empty;
                        } else {
                            if (comm.GetCommStatus() == 1) { 
                                lastError = ("E" + comm.GetParameterStatus(1).ToString());
                                status = "-1";
                                this.Success = false;
                            } else {
                                lastError = ("E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText());
                                status = "-1";
                                this.Success = false;                        
                            }
                        }
                        state = States.done;
                        progress = new ProgressInfo(jobType, "", 100, false);
                    }
                    break;

                case States.done:
                    progress = new ProgressInfo(jobType, "", 100, false);
                    jobDone = true;                    
                    break;
                case States.waitingStepMetFreeze:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            byte[] fh = comm.GetDataArray(1);
                            // Only the first byte of the returned data is kept as the handle.
                            FreezeHandle = fh[0];
                            this.Success = true;
                            lastError = string.Empty;
                            // The finished packet is released before the next one is created; with
                            // handle 5 the status read uses the index "5,129,1,0".
                            comm.Release();
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                            comm.AddParameter(1, 172, true, IndexBytes(FreezeHandle.ToString()+",129,1,0"));
                            state = States.waitingStepMetStatus;
                        }
                        else
                        {
                            if (comm.GetCommStatus() == 1)
                            {
                                lastError = ("E" + comm.GetParameterStatus(1).ToString());                                
                                this.Success = false;
                            }
                            else
                            {
                                lastError = ("E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText());                                
                                this.Success = false;
                            }
                            // A failed freeze goes straight to done, and no release is sent
                            // because no handle was obtained.
                            state = States.done;
                        }
                        // On success this 100% is replaced on the next call by the status step's
                        // progress.
                        progress=new ProgressInfo(jobType,"",100,false);
                    }
                    break;
                case States.waitingStepMetStatus:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            byte[] st = comm.GetDataArray(1);
                            // The status is byte 1 of the returned data written as a decimal
                            // number, so data {5, 12, …} gives "12".
                            status = st[1].ToString();
                            this.Success = true;
                            lastError = string.Empty;
                            comm.Release();
                            // The freeze is released by a download to the same parameter with
                            // index "handle,0,0,0" and an empty data array.
                            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                            comm.AddParameter(1, 172, true, IndexBytes(FreezeHandle.ToString() + ",0,0,0"));
                            comm.SetDataArray(1, new byte[0]);
                            state = States.waitingStepMetReleaseFreeze;
                        }
                        else
                        {
                            if (comm.GetCommStatus() == 1)
                            {
                                lastError = ("E" + comm.GetParameterStatus(1).ToString());
                                status = "-1";
                                this.Success = false;
                            }
                            else
                            {
                                lastError = ("E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText());
                                status = "-1";
                                this.Success = false;
                            }
                            state = States.done;
                        }
                        progress = new ProgressInfo(jobType, "", 100, false);
                    }
                    break;
                case States.waitingStepMetReleaseFreeze:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            FreezeHandle = 0;
                            this.Success = true;
                            lastError = string.Empty;                            
                        }
                        else
                        {
                            // A failed release leaves the status already read in the status field,
                            // but commStatus now holds the release's nonzero status, so
                            // GetSpecificData reports "-1" with error info.
                            if (comm.GetCommStatus() == 1)
                            {
                                lastError = ("E" + comm.GetParameterStatus(1).ToString());
                                this.Success = false;
                            }
                            else
                            {
                                lastError = ("E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText());
                                this.Success = false;
                            }
                        }
                        state = States.done;
                        progress = new ProgressInfo(jobType, "", 100, false);
                    }
                    break;
            }
        }
        public override void Release() {
            // comm is null until the first doJob call builds a packet.
            if (comm != null) comm.Release();
        }
        /// <summary>
        /// The result depends on commStatus from the last completed poll, not on Success. A value
        /// of 0 reports the status read, and anything else reports "-1" with an error entry built
        /// from commStatus and lastError. A job canceled before any packet completed still has
        /// commStatus 0, so it reports the initial "-1" without error info.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res){     
            if (commStatus == 0) {
                CsrDeviceStatus devstat = new CsrDeviceStatus(status);
                res.SpecificData = devstat;                    
            } else {
                CsrDeviceStatus devstat = new CsrDeviceStatus("-1");
                res.SpecificData = devstat;
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }
        }
    }
}
