/*
 * Writes a device's network settings (host name, DHCP flag, IP address, subnet mask, gateway) and
 * then reads them back into the instance variables, as a comm job that advances on repeated doJob
 * calls. The constructor takes the five values from the job's semicolon-separated specific data.
 * doJob then runs a state machine: it builds a download packet for the APL_Net parameter, polls it
 * until it finishes, builds an upload packet for the same parameter, polls that, and copies the
 * decoded structure into the APL_Net_* and APL_Protocols_DHCP variables. A nonzero comm status or
 * a release request ends in doneError, and Release frees whichever packet comm currently holds.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class CommJobLanInternetP4 : CommJob
    {
        #region Private Classes

        /// <summary>
        /// Each doJob call runs exactly one case; doneOK and doneError only set the result flags
        /// and jobDone.
        /// </summary>
        private enum States
        {
            notStarted,
            waitingStep1,
            initReadAplInfo,
            waitingReadAplInfo,
            doneOK,
            doneError
        }

        #endregion

        #region Private member

        private States state = States.notStarted;
        /// <summary>
        /// Status of the last finished packet; 0 means success, and GetSpecificData reports any
        /// other value as the error code.
        /// </summary>
        private int commStatus;

        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        private DtmContext context;

        /// <summary>
        /// Holds the packet in flight; the upload packet replaces it after the download succeeds,
        /// so Release frees only the current one.
        /// </summary>
        private CommPacket comm;

        private DtmMethodArgument arg;

        private string hostName;
        private string dhcp;
        private string ipAdress;
        private string subnetMask;
        private string gateway;

        #endregion

        #region Constructor

        public CommJobLanInternetP4(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {
            jobType = JobTypes.lanInternetP4;

            state = States.notStarted;

            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;

            arg = new DtmMethodArgument(devData, context, dictionary, 0, parList);

            // SpecificData must hold at least five ';'-separated fields in the order host name,
            // DHCP, IP, mask, gateway, e.g. "h;0;a;m;g"; fewer fields throw
            // IndexOutOfRangeException here, and extra fields are ignored.
            string[] data = initData.SpecificData.Split(';');

            hostName = data[0];
            dhcp = data[1];
            ipAdress = data[2];
            subnetMask = data[3];
            gateway = data[4];
        }

        #endregion

        #region Public Methods

        protected override void doJob()
        {
            // A release request ends the job at once, in whatever state it is in, without waiting
            // for an outstanding packet.
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                this.Success = false;
                jobDone = true;

                return;
            }

            switch (state)
            {
                #region Initialize comm job

                case States.notStarted:
                    this.Success = true;

                    progressData.StartPerc = 0;
                    progressData.EndPerc = 100;
                    // Only one progress step is registered, and waitingStep1 is the only state
                    // that reports progress against it.
                    progressData.AddStep(1, 10, arg.Dictionary.Text("axel_vdsID_184"));

                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    // All five values go out as strings in a single APL_Net write, using the
                    // parameter version of the connected device.
                    comm.AddParameterG3(1, "APL_Net", transactionsList, arg.Context.OnlineInfo.Vvo3ParameterVersion, hostName, dhcp, ipAdress, subnetMask, gateway);

                    state = States.waitingStep1; 

                    break;

                #endregion

                #region Wait for network settings to be written

                case States.waitingStep1:
                    // Progress is recomputed on every poll from the state number and the packet's
                    // own progress.
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

                    // PollAsync returns true once the packet has finished; until then the state
                    // stays the same and the next doJob call polls again.
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            state = States.initReadAplInfo;
                        }
                        else
                        {
                            state = States.doneError;
                        }
                    }

                    break;

                #endregion

                // The read-back uses a new upload packet, so the stored variables hold what the
                // device returns, not the values that were sent.
                case States.initReadAplInfo:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameterG3(1, "APL_Net", transactionsList, arg.Context.OnlineInfo.Vvo3ParameterVersion);

                    state = States.waitingReadAplInfo;

                    break;

                case States.waitingReadAplInfo:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            // Layout of the uploaded APL_Net structure: four ASCII fields of size
                            // 20 and a UBYTE DHCP flag in this order; the indexes 0 to 4 below
                            // depend on this order.
                            CommPacket.VvoStructElement[] header = new CommPacket.VvoStructElement[] {
                                new CommPacket.VvoStructElement("HostName", "ASCII", "", 20),
                                new CommPacket.VvoStructElement("DHCP", "UBYTE"),
                                new CommPacket.VvoStructElement("IP_Address", "ASCII", "", 20),
                                new CommPacket.VvoStructElement("SubnetMask", "ASCII", "", 20),
                                new CommPacket.VvoStructElement("Gateway", "ASCII", "", 20)                                
                            };

                            comm.GetDataStructG3(1, ref header, false);

                            devData.GetVariable("APL_Net_HostName").SetOnlineValue(header[0].Data.ToString());
                            // The DHCP flag is stored in APL_Protocols_DHCP, while the other four
                            // values go to APL_Net_ variables.
                            devData.GetVariable("APL_Protocols_DHCP").SetOnlineValue(header[1].GetDataUInt16);
                            devData.GetVariable("APL_Net_IP_Address").SetOnlineValue(header[2].Data.ToString());
                            devData.GetVariable("APL_Net_SubnetMask").SetOnlineValue(header[3].Data.ToString());
                            devData.GetVariable("APL_Net_Gateway").SetOnlineValue(header[4].Data.ToString());

                            state = States.doneOK;
                        }
                        else
                        {
                            state = States.doneError;
                        }
                    }
                    break;

                #region Job done OK

                case States.doneOK:
                    // Both terminal states report 100 percent and set jobDone; they differ only in
                    // Success.
                    progress = new ProgressInfo(jobType, "", 100, false);
                    this.Success = true;
                    jobDone = true;
                    break;

                #endregion

                #region Job done with error

                case States.doneError:
                    progress = new ProgressInfo(jobType, "", 100, false);
                    this.Success = false;
                    jobDone = true;
                    break;

                #endregion

                default:
                    break;
            }
        }

        public override void Release()
        {
            if (comm != null)
            {
                comm.Release();
            }
        }

        /// <summary>
        /// On success SpecificData is left empty; otherwise the numeric comm status and lastError
        /// go into ErrInfo.
        /// </summary>
        public override void GetSpecificData(ref CommServiceResult res)
        {
            if (commStatus == 0)
            {
                res.SpecificData = "";
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);                             
            }
        }

        public override InstanceVariables GetVariables()
        {
            return devData;
        }

        /// <summary>
        /// Reported as changed after every run, including failed ones.
        /// </summary>
        public override bool VariablesChanged
        {
            get { return true; }
        }

        #endregion
    }
}
