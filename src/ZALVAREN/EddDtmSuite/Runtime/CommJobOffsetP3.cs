//
using ZALVAREN.EddDtmSuite.Runtime;       /* BaseContext, TextProvider */
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// class handling jobs with communication to device
    /// states specific job is overwritten (function)
    /// source template: CommJobDeviceScan
    /// </summary>
    /// <remarks>constructor inherited</remarks>
    public class CommJobOffsetP3 : CommJob
    {
        #region ENUMERATIONS
        /// <summary>
        /// communication state engine
        /// </summary>
        private enum States
        {
            /// <summary>
            /// Correction mode runs notStarted, then BaseDataResp, then WriteOffsetResp. Cancel
            /// mode is started by the constructor at CancelOffset and runs to CancelOffsetResp.
            /// Both modes end in doneOk or doneError.
            /// </summary>
            notStarted,
            BaseDataResp,
            WriteOffsetResp,
            CancelOffset,
            CancelOffsetResp,
            doneOk,
            doneError
        }

        /// <summary>
        /// Object indexes passed to AddParameterG3. PhysicalValues is read as a structure holding
        /// distance, unit and status, and the offset objects are read as single floats.
        /// </summary>
        public enum vvo3Index
        {
            PhysicalValues = 130,
            UserOffset = 137,
            DeviceDistanceOffset = 156,
            ElectronicDistanceOffset = 157
        }

        enum DevTypes
        {
            P93_RADAR = 0,                // Radar P93 Datenprotokoll
            P93_US = 1,                   // Ultraschall P93 Datenprotokoll
            P93_FLEX = 4                  // Flex P93 Datenprotokoll
        }

        #endregion ENUMERATIONS
        #region FIELDS
        /// <summary>
        /// Current step. In cancel mode the constructor presets it to CancelOffset, so notStarted
        /// is skipped.
        /// </summary>
        private CommJobOffsetP3.States state;

        private CommPacket comm;
        private DtmContext context;

        /// <summary>
        /// device communication status
        /// </summary>
        private int commStatus;

        /// <summary>
        /// Scratch structure layout. It is rebuilt before every read or write so that its element
        /// names and types match the object being accessed.
        /// </summary>
        private CommPacket.VvoStructElement[] data;

        private string mode;
        /// <summary>
        /// Device and user offsets that are in force before the correction. In cancel mode they
        /// come from the request so that they can be written back.
        /// </summary>
        private double oldOffset;
        private double userOffset;
        /// <summary>
        /// Target distance entered by the user. It is converted to the device unit before the
        /// offset is computed.
        /// </summary>
        private double distanceEnteredByUser;
        private int distanceEnteredByUserUnit;
        /// <summary>
        /// Loop counter used only by progressInfo to shift the step id. It is reset to 0 in
        /// notStarted.
        /// </summary>
        private int loopCnt;
        #endregion FIELDS

        #region CONSTRUCTORS
        /// <summary>
        /// constructor required for creation of job instance
        /// </summary>
        /// <param name="initData">common job parameter</param>
        /// <param name="commServer">communication server</param>
        public CommJobOffsetP3(JobRequestData initData,
                               NetCommWrapper commServer,
                               InstanceVariables devData,
                               DtmContext context,
                               TextProvider dictionary)
            : base(initData, commServer, dictionary)
        {

            // Parses SpecificData. Cancel mode takes oldOffset and userOffset and leaves context
            // unset, because the cancel states never use it. Any other mode takes newOffset as the
            // target distance.
            System.Xml.XmlDocument dom = new System.Xml.XmlDocument();
            dom.LoadXml(initData.SpecificData);
            this.mode = dom.DocumentElement.GetAttribute("mode");
            if (this.mode == "cancel")
            {
                this.state = States.CancelOffset;
                this.oldOffset = DtmMethodsBase.DoubleParse(
                                                dom.DocumentElement.GetAttribute("oldOffset"));
                this.userOffset = DtmMethodsBase.DoubleParse(
                                                dom.DocumentElement.GetAttribute("userOffset"));
            }
            else
            {
            this.distanceEnteredByUser = DtmMethodsBase.DoubleParse(
                                                dom.DocumentElement.GetAttribute("newOffset"));

            this.context = context;

            // Starts with the unit number for metres from the unit table. If devData is given,
            // that unit is replaced by the DeviceUnit variable.
            UnitList ul = new UnitList(context.TypeData.UnitTableSelection);

            this.distanceEnteredByUserUnit = ul.UnitNo("m");    // meter for radar

            if (devData != null)
                this.distanceEnteredByUserUnit = devData.GetVariable("DeviceUnit").ValueInt;
            }

            JobType = JobTypes.offsetCorrection;
        }
        #endregion CONSTRUCTORS

        #region SERVICES
        /// <summary>
        /// states specific job implementaion
        /// </summary>
        protected override void doJob()
        {
            // A release request ends the job at once, so a pending offset write or restore is not
            // waited on.
            if (this.releaseRequest)
            {
                state = States.doneError;
                this.lastError = "Canceled";
                Success = false;
                jobDone = true;
                return;
            }

            switch (state)
            {
                case States.notStarted:
                    {
                        // Sets progress steps and then reads all four base values in one upload.
                        // UserOffset is requested with an extra argument of 1, and the writes use
                        // the same argument.
                        progressData.StartPerc = 0;
                        progressData.EndPerc = 100;
                        progressData.AddStep((int)States.WriteOffsetResp, 40, dictionary.Text("userA_sId_618"));  //Reading base data, please wait...
                        progressData.AddStep((int)States.CancelOffsetResp, 40, dictionary.Text("userA_sId_620"));  //Writing offset to device, please wait...

                        loopCnt = 0;
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                        comm.AddParameterG3(1, (int)vvo3Index.DeviceDistanceOffset);
                        comm.AddParameterG3(2, (int)vvo3Index.ElectronicDistanceOffset);
                        comm.AddParameterG3(3, (int)vvo3Index.PhysicalValues);
                        comm.AddParameterG3(4, (int)vvo3Index.UserOffset, 1);

                        state = States.BaseDataResp;
                        break;
                    }

                case States.BaseDataResp:
                    {
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                            {
                                this.data = new CommPacket.VvoStructElement[1];
                                this.data[0] = new CommPacket.VvoStructElement("offset", "FLOAT");
                                // Slot order follows the parameters added above: slot 1 is the
                                // device offset, slot 2 is the electronic offset, slot 3 is the
                                // measurement and slot 4 is the user offset.
                                comm.GetDataStructG3(1, ref this.data);
                                this.oldOffset = this.data[0].GetDataFloat;
                            
                                this.data = new CommPacket.VvoStructElement[1];
                                this.data[0] = new CommPacket.VvoStructElement("offset", "FLOAT");
                                comm.GetDataStructG3(2, ref this.data);
                                double distance = this.data[0].GetDataFloat;

                                this.data = new CommPacket.VvoStructElement[] {
                                            new CommPacket.VvoStructElement("distance", "FLOAT"),
                                            new CommPacket.VvoStructElement("unit",     "UWORD"),
                                            new CommPacket.VvoStructElement("status",   "UBYTE") };
                                comm.GetDataStructG3(3, ref this.data);

                                double distanceDevice = this.data[0].GetDataFloat;
                                int unitDevice = this.data[1].GetDataUInt16;
                                byte measStatus = this.data[2].GetDataByte;

                                this.data = new CommPacket.VvoStructElement[1];
                                this.data[0] = new CommPacket.VvoStructElement("offset", "FLOAT");
                                comm.GetDataStructG3(4, ref this.data);
                                this.userOffset = this.data[0].GetDataFloat;

                                // A nonzero measurement status stops the job before anything is
                                // written. The return skips the rest of this state, and
                                // SetErrorStat has already ended the job.
                                if (measStatus != 0)
                                {
                                    // logging + exit function
                                    context.OnError(dictionary.Text("userB_sId_353"/* "Invalid Measurement "*/));
                                    SetErrorStat();
                                    return;
                                }

                                // Converts the user's distance only when its unit differs from the
                                // unit the device reported.
                                if (distanceEnteredByUserUnit != unitDevice)
                                {
                                    UnitList ul = new UnitList(context.TypeData.UnitTableSelection);
                                    distanceEnteredByUser = ul.ConvertUnit(distanceEnteredByUser,
                                                                       distanceEnteredByUserUnit,
                                                                       unitDevice);
                                }
            
                                // The new offset moves the current reading to the user's distance
                                // and folds in both existing offsets. For example, a target of 5.0
                                // with a reading of 5.2, an old offset of 0.1 and a user offset of
                                // 0.05 gives -0.05.
                                double offset = this.distanceEnteredByUser - distanceDevice + this.oldOffset 
                                                + this.userOffset;

                                // Caps the offset so that it plus the electronic offset is not
                                // above zero. For example, -0.05 with an electronic offset of 0.3
                                // gives 0.25, so the offset becomes -0.3.
                                if (offset + distance > 0)
                                {
                                    offset = -distance;
                                }
                            
                                // One download writes the new device offset and sets the user
                                // offset to 0, so the whole correction is held in
                                // DeviceDistanceOffset.
                                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                comm.AddParameterG3(1, (int)vvo3Index.DeviceDistanceOffset);
                                this.data = new CommPacket.VvoStructElement[1];
                                this.data[0] = new CommPacket.VvoStructElement("offset", "FLOAT", offset);
                                comm.SetDataStructG3(1, ref this.data);

                                comm.AddParameterG3(2, (int)vvo3Index.UserOffset, 1);
                                this.data = new CommPacket.VvoStructElement[1];
                                this.data[0] = new CommPacket.VvoStructElement("offset", "FLOAT", 0);
                                comm.SetDataStructG3(2, ref this.data);

                                state = States.WriteOffsetResp;
                            }
                            else
                                SetErrorStat();
                        }
                        break;
                    }

                case States.WriteOffsetResp:
                    {
                        // Reports progress for the write step while its response is awaited.
                        progress = progressData.GetProgressInfo((int)state

                            , 40

                            , jobType);

                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();

                            if (commStatus == 0)
                            {
                                state = States.doneOk;
                            }
                            else
                                SetErrorStat();
                        }

                        break;
                    }
                
                case States.CancelOffset:
                    {
						// Restores the device offset and user offset taken from the request,
						// writing them in the same layout and with the same extra argument as the
						// correction write.
						comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        comm.AddParameterG3(1, (int)vvo3Index.DeviceDistanceOffset);
                        this.data = new CommPacket.VvoStructElement[1];
                        this.data[0] = new CommPacket.VvoStructElement("offset", "FLOAT", oldOffset);
                        comm.SetDataStructG3(1, ref this.data);
                        

                        comm.AddParameterG3(2, (int)vvo3Index.UserOffset, 1);
                        this.data = new CommPacket.VvoStructElement[1];
                        this.data[0] = new CommPacket.VvoStructElement("offset", "FLOAT", userOffset);
                        comm.SetDataStructG3(2, ref this.data);
                        
                        state = States.CancelOffsetResp;
                        break;
                    }
                case States.CancelOffsetResp:
                    {
                        progress = progressData.GetProgressInfo((int)state
                            , 40
                            , jobType);
                        if (comm.PollAsync())
                        {
                            commStatus = comm.GetCommStatus();
                            if (commStatus == 0)
                                state = States.doneOk;
                            else
                                SetErrorStat();
                        }
                        break;
                    }

                case States.doneError:
                    {
                        progress = new ProgressInfo(jobType, "", 100, false);

                        Success = false;
                        jobDone = true;
                        break;
                    }

                case States.doneOk:
                    {
                        progress = new ProgressInfo(jobType, "", 100, false);

                        Success = true;
                        jobDone = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Ends the job as failed without setting lastError. GetSpecificData therefore reports
        /// commStatus together with whatever lastError already holds.
        /// </summary>
        private void SetErrorStat()
        {
            state = States.doneError;
            Success = false;
            jobDone = true;
        }

        private void progressInfo(double progr)
        {
            // The step id is the state value plus 12 for each loop. For example, with loopCnt 0
            // the id is just the state value.
            int i = (int)state + (12 * loopCnt);
            progress = progressData.GetProgressInfo(i, progr, jobType);
        }

        /// <summary>
        /// Builds the result XML. It carries oldOffset and userOffset under the same attribute
        /// names that the constructor reads in cancel mode, and newOffset holds the distance after
        /// unit conversion.
        /// </summary>
        private string GetOffsetXml()
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // Starts from an explicit root element so that the attributes always have an element
            // to go on.
            doc.LoadXml("<OffsetCorrection />"); /* workaround to avoid empty XML result in svc mode */

            doc.DocumentElement.SetAttribute("mode", this.mode);
            
            doc.DocumentElement.SetAttribute("oldOffset", oldOffset.ToString());

            doc.DocumentElement.SetAttribute("newOffset", distanceEnteredByUser.ToString());

            doc.DocumentElement.SetAttribute("userOffset", userOffset.ToString());

            return doc.OuterXml;
        }

        public override void GetSpecificData(ref CommServiceResult res)
        {
            // A zero status from the last packet returns the offset XML. Otherwise the status and
            // lastError are returned as error info. A stop on an invalid measurement leaves
            // commStatus at 0, so the offset XML is returned in that case too.
            if (this.commStatus == 0)
            {
                res.SpecificData = GetOffsetXml();
            }
            else
            {
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
            }

        }

        /// <summary>
        /// release communications (owned by job itself, here's room for call your things...)
        /// </summary>
        /// <remarks>
        /// hint: to release your things like timers/communications/comm.packets/OS resources
        /// </remarks>
        public override void Release()
        {
            // Releases only the current packet. In correction mode that is the write packet, which
            // replaced the read packet.
            if (comm != null)
            {
                comm.Release();
            }
        }
        #endregion SERVICES

    }
}
