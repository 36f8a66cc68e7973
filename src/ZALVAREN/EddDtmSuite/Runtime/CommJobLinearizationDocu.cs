using System;
#if (USE_INTERFACE_CS)
using ZALVAREN.Tomcom;
#endif
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;


namespace ZALVAREN.EddDtmSuite.Runtime

{
    public class CommJobLinearizationDocu : CommJob
    {
        private enum ActionSelection { loadLinearizationDocu, storeLinearizationDocu }

        private ActionSelection actionSel;
        private enum States
        {
            notStarted, linearizationRequest, waitLinearizationRequest, packetCount, setPacketPointer, readData, writeData, transmissionFinished, doneOK, doneError
        }

        private States state;
        private bool StateInitialized = false;
        private int commStatus;

        private bool loop = false;
        private InstanceVariables devData;
        private Parameters parList;
        private DtmContext context;
        private CommPacket comm;
        private ushort gui_Id;
        private ushort packetSize;
        private int retryCount;
        private uint packetCount;
        private uint packetNo;
        private int startAdr;
        private int dataLength;
        private ArrayList linData;
        private TimeoutCheck timeout;

        public CommJobLinearizationDocu(JobRequestData initData,
                            NetCommWrapper commServer,
                            InstanceVariables devData,
                            Parameters parList,
                            Transactions transactionsList,
                            DtmContext context,
                            TextProvider dictionary)
                            : base(initData, commServer, dictionary)
        {
            this.jobType = JobTypes.linearizationDocu;
            state = States.notStarted;
            this.devData = devData;
            this.parList = parList;
            this.context = context;
            gui_Id = 111;

            packetCount = 0;
            packetNo = 0;
            linData = new ArrayList();
            timeout = new TimeoutCheck(60);
            startAdr = 0;

            if (initData.SpecificData == "download")
                actionSel = ActionSelection.storeLinearizationDocu;
            else
                actionSel = ActionSelection.loadLinearizationDocu;
        }

        //*********************  Job handler  *******************************

        protected override void doJob()
        {
            if (releaseRequest)
            {
                state = States.doneError;
                lastError = "Canceled";
                Success = false;
                jobDone = true;
            }
            else
            {
                do
                {
                    loop = false;
                    switch (state)
                    {
                        // Nothing started yet
                        case States.notStarted:
                            progressData.StartPerc = 0;
                            progressData.EndPerc = 100;

                            packetSize = (ushort)(commServer.MaxDataLenResp - 14);
                            if (actionSel == ActionSelection.storeLinearizationDocu)
                            {
                                // unter 255 bleiben!
                                ushort m = (ushort)(commServer.MaxDataLenReq - 8);
                                if (packetSize > m)
                                    packetSize = m;
                            }

                            if (P3Functions.IsPuls2x(context.DeviceTypeId) || P3Functions.IsPuls4x(context.DeviceTypeId))
                            {
                                switch (actionSel)
                                {
                                    case ActionSelection.loadLinearizationDocu:
                                        progressData.AddStep(1, 10, dictionary.Text("5400"));
                                        progressData.AddStep(2, 10, dictionary.Text("5400"));
                                        progressData.AddStep(3, 10, dictionary.Text("5400"));
                                        progressData.AddStep(5, 60, dictionary.Text("5400"));
                                        progressData.AddStep(7, 10, dictionary.Text("5400"));

                                        state = States.linearizationRequest;
                                        break;

                                    case ActionSelection.storeLinearizationDocu:
                                        progressData.AddStep(1, 10, dictionary.Text("staffA_sId_153"));
                                        progressData.AddStep(2, 10, dictionary.Text("staffA_sId_153"));
                                        progressData.AddStep(3, 10, dictionary.Text("staffA_sId_153"));
                                        progressData.AddStep(6, 60, dictionary.Text("staffA_sId_153"));
                                        progressData.AddStep(7, 10, dictionary.Text("staffA_sId_153"));

                                        state = States.linearizationRequest;

                                        Debug.WriteLine("LinearizationDocu Download: " + this.devData.GetVariable("LinearizationDocu").ValueStr);
                                        byte[] linDoc = ByteArray.HexToBytes(this.devData.GetVariable("LinearizationDocu").ValueStr);
                                        if (linDoc.Length == 0)
                                        {
                                            state = States.doneOK;
                                        }
                                        else
                                        {
                                            dataLength = linDoc.Length;

                                            int cnt = 0;
                                            if ((dataLength % packetSize) == 0)
                                            {
                                                packetCount = (uint)(linDoc.Length / packetSize);
                                            }
                                            else
                                            {
                                                packetCount = (uint)(linDoc.Length / packetSize + 1);
                                            }

                                            linData = new ArrayList();

                                            for (int k = 0; k < packetCount; k++)
                                            {
                                                byte[] pData = new byte[packetSize];
                                                for (int n = 0; n < packetSize; n++)
                                                {
                                                    if (cnt < linDoc.Length)
                                                        pData[n] = linDoc[cnt++];
                                                    else
                                                        pData[n] = 0;
                                                }
                                                linData.Add(pData);
                                            }
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                state = States.doneOK;
                            }

                            StateInitialized = false;
                            loop = true;
                            break;

                        // LoadPhysicalAssiReq
                        case States.linearizationRequest:
                            if (loadLinearizationRequest())
                            {
                                progress = progressData.GetProgressInfo((int)state, 0.7, jobType);

                                state = States.waitLinearizationRequest;
                                StateInitialized = false;
                            }
                            break;

                        // WaitPhysicalAssiReq
                        case States.waitLinearizationRequest:

                            if (waitLinearizationRequest())
                            {
                                progress = progressData.GetProgressInfo((int)state, 0.7, jobType);
                                if (actionSel == ActionSelection.loadLinearizationDocu)
                                    state = States.packetCount;
                                else
                                {
                                    timeout = new TimeoutCheck(60);
                                    state = States.writeData;
                                }
                                StateInitialized = false;
                            }
                            break;

                        case States.packetCount:
                            if (readPacketCount())
                            {
                                progress = progressData.GetProgressInfo((int)state, 0.7, jobType);

                                state = States.readData;
                                timeout = new TimeoutCheck(60);
                                StateInitialized = false;
                            }
                            break;

                        case States.setPacketPointer:
                            if (setPacketPointer())
                            {
                                timeout = new TimeoutCheck(60);
                                if (actionSel == ActionSelection.loadLinearizationDocu)
                                    state = States.readData;
                                else
                                    state = States.writeData;

                                StateInitialized = false;
                            }
                            break;

                        case States.readData:
                            if (readData())
                            {
                                StateInitialized = false;
                            }
                            break;

                        case States.writeData:
                            if (writeData())
                            {
                                progress = progressData.GetProgressInfo((int)state, 0.7, jobType);

                                StateInitialized = false;
                            }
                            break;

                        case States.transmissionFinished:
                            if (transmissionFinished())
                            {
                                progress = progressData.GetProgressInfo((int)state, 0.7, jobType);
                                if (actionSel == ActionSelection.loadLinearizationDocu)
                                {
                                    if (evalData())
                                    {
                                        state = States.doneOK;
                                    }
                                    else
                                    {
                                        commStatus = (int)NetCommWrapper.VVOCommState.VVOErrorCode;
                                        state = States.doneError;
                                    }
                                }
                                else
                                {
                                    this.devData.GetVariable("LinearizationDocu").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                    this.devData.GetVariable("LinearizationDocu").Modified = 0;
                                    state = States.doneOK;
                                }
                                StateInitialized = false;
                            }
                            break;

                        case States.doneError:
                            progress = new ProgressInfo(jobType, "", 100, false);
                            Success = false;
                            jobDone = true;
                            break;

                        case States.doneOK:
                            progress = new ProgressInfo(jobType, "", 100, false);
                            Success = true;
                            jobDone = true;
                            break;
                    }
                }
                while (loop);
            }
        }

        public override bool UploadRequired(ChangeCounterArrayList changeCounters)
        {
            bool b = false;
            // state, ob nötig
            if (this.devData.Exists("LinearizationDocu"))
            {
                if (this.devData.GetVariable("LinarizationCurve_CurveType").ValueInt == (int)ZalvarenLinCurvetype.Table)
                {
                    string name = "ChangeCounterLinTable";
                    b = (this.devData.GetVariable("LinearizationDocu").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded);

                    int index = changeCounters.IndexOf(new ChangeCounter(name));
                    if (index >= 0)
                    {
                        ChangeCounter counter = changeCounters[index] as ChangeCounter;
                        if (!counter.IsEqual())
                        {
                            b = true;
                        }
                    }
                }
            }
            return b;
        }

        public bool DownloadRequired(ChangeCounterArrayList changeCounters)
        {
            bool b = false;
            // state, ob nötig
            if (this.devData.Exists("LinearizationDocu"))
            {
                if (this.devData.GetVariable("LinarizationCurve_CurveType").ValueInt == (int)ZalvarenLinCurvetype.Table)
                {
                    b = (this.devData.GetVariable("LinearizationDocu").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded);
                }
            }
            return b;
        }

        private bool evalData()
        {
            string linDocu = "";

            byte[] linData2 = new byte[linData.Count];
            linData.CopyTo(linData2);
            if (linData.Count > 0)
            {
                linDocu = ByteArray.BytesToHex(linData2);
            }
            this.devData.GetVariable("LinearizationDocu").ValueStr = linDocu;
            this.devData.GetVariable("LinearizationDocu").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            this.devData.GetVariable("LinearizationDocu").Modified = 0;
            Debug.WriteLine("LinearizationDocu Upload: " + this.devData.GetVariable("LinearizationDocu").ValueStr);

            return true;
        }


        private bool loadLinearizationRequest()
        {
            if (!StateInitialized)
            {
                byte timeout = 60;
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

                if (actionSel == ActionSelection.loadLinearizationDocu)
                {
                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.S_LIN_ACTION_REQUEST, context.DeviceTypeId));

                    CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[6];
                    data[0] = new CommPacket.VvoStructElement("Action", "UBYTE", (int)ZalvarenLinAction.ActionRead);
                    data[1] = new CommPacket.VvoStructElement("PacketSize", "UBYTE", packetSize);
                    data[2] = new CommPacket.VvoStructElement("Gui_Id", "UWORD", gui_Id);
                    data[3] = new CommPacket.VvoStructElement("Timeout", "UBYTE", timeout);
                    data[4] = new CommPacket.VvoStructElement("StartAddress", "ULONG", startAdr);
                    dataLength = 0;
                    data[5] = new CommPacket.VvoStructElement("Length", "ULONG", dataLength);
                    comm.SetDataStructG3(1, ref data);
                }
                else
                {
                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.S_LIN_ACTION_REQUEST, context.DeviceTypeId));

                    CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[6];
                    data[0] = new CommPacket.VvoStructElement("Action", "UBYTE", (int)ZalvarenLinAction.ActionWrite);
                    data[1] = new CommPacket.VvoStructElement("PacketSize", "UBYTE", packetSize);
                    data[2] = new CommPacket.VvoStructElement("Gui_Id", "UWORD", gui_Id);
                    data[3] = new CommPacket.VvoStructElement("Timeout", "UBYTE", timeout);
                    data[4] = new CommPacket.VvoStructElement("StartAddress", "ULONG", startAdr);
                    data[5] = new CommPacket.VvoStructElement("Length", "ULONG", dataLength);
                    comm.SetDataStructG3(1, ref data);
                }
                StateInitialized = true;
                loop = true;
                return false;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0)
                    {
                        loop = true;
                        return true;
                    }
                    else
                    {
                        setErrorStat();
                        return false;
                    }
                }
                else
                    return false;
            }
        }

        private bool waitLinearizationRequest()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.S_LIN_STATUS_REQUEST, context.DeviceTypeId));
                StateInitialized = true;
                loop = true;
                return false;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0)
                    {
                        CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[2];
                        data[0] = new CommPacket.VvoStructElement("GUI_Id", "UWORD");
                        data[1] = new CommPacket.VvoStructElement("Status", "UBYTE");

                        comm.GetDataStructG3(1, ref data, false);
                        switch (data[1].GetDataByte)
                        {
                            case (byte)ZalvarenLinRequestIndication.RequestIsProcessed:
                                StateInitialized = false;
                                return false;

                            case (byte)ZalvarenLinRequestIndication.DataTransmissionCompleted:
                            case (byte)ZalvarenLinRequestIndication.DataTransmissionPending:
                                break;

                            case (byte)ZalvarenLinRequestIndication.ErrorOccured:
                                setErrorStat();
                                this.devData.GetVariable("LinearizationDocu").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                                return false;
                        }
                        loop = true;
                        return true;
                    }
                    else
                    {
                        setErrorStat();
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        private bool readPacketCount()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.S_LIN_PACKET_COUNT, context.DeviceTypeId));
                StateInitialized = true;
                loop = true;
                return false;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0)
                    {
                        CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[1];
                        data[0] = new CommPacket.VvoStructElement("PacketCount", "UWORD");

                        comm.GetDataStructG3(1, ref data, false);

                        packetCount = data[0].GetDataUInt16;
                        packetNo = 0;
                        loop = true;
                        return true;
                    }
                    else
                    {
                        setErrorStat();
                        return false;
                    }
                }
                else
                    return false;
            }
        }

        private bool readData()
        {
            if (!StateInitialized)
            {
                if (packetCount != 0)
                {
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.S_LIN_PACKET_DATA_REQUEST, context.DeviceTypeId));
                    StateInitialized = true;
                    loop = true;
                }
                else
                {
                    state = States.transmissionFinished;
                    loop = true;
                    return true;
                }
                return false;
            }
            else
            {
                if (comm.PollAsync())
                {
                    progress = progressData.GetProgressInfo((int)state, packetNo / (double)(packetCount + 1), jobType);

                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0)
                    {
                        CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[2];
                        data[0] = new CommPacket.VvoStructElement("PacketNumber", "UWORD");
                        data[1] = new CommPacket.VvoStructElement("Data", "BYTEARRAY");

                        comm.GetDataStructG3(1, ref data, false);

                        uint receivedPacketNo = data[0].GetDataUInt16;
                        byte[] linPage = data[1].Data as byte[];

                        if (receivedPacketNo == packetNo)
                        {
                            for (int k = 0; k < linPage.Length; k++)
                            {
                                linData.Add(linPage[k]);						// Hinzufügen zum vorherigen LincurveStreak
                            }
                            // last Packet?
                            if ((packetNo + 1) >= packetCount)
                            {
                                state = States.transmissionFinished;
                                loop = true;
                                return true;
                            }
                            packetNo++;
                            state = States.readData;
                            StateInitialized = false;
                        }
                        else
                        {
                            retryCount++;
                            if (retryCount > 3)
                            {
                                setErrorStat();
                                return false;
                            }
                            state = States.setPacketPointer;
                            StateInitialized = false;
                        }
                        timeout = new TimeoutCheck(60);
                        loop = true;
                        return false;
                    }
                    else
                    {
                        if (waitForSensor(comm, 1))
                        {
                            if (!timeout.TimeOver)
                            {
                                StateInitialized = false;
                            }
                            else
                            {
                                setErrorStat();
                            }
                        }
                        else
                        {
                            setErrorStat();
                        }
                        return false;
                    }
                }
                else
                    return false;
            }
        }

        private bool writeData()
        {
            if (!StateInitialized)
            {
                if (packetCount != 0)
                {
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.S_LIN_PACKET_DATA_REQUEST, context.DeviceTypeId));
                    CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[2];
                    data[0] = new CommPacket.VvoStructElement("PacketNumber", "UWORD", packetNo);
                    data[1] = new CommPacket.VvoStructElement("Data", "BYTEARRAY", linData[(int)packetNo], packetSize);
                    comm.SetDataStructG3(1, ref data);
                    StateInitialized = true;
                    loop = true;
                }
                else
                {
                    state = States.transmissionFinished;
                    loop = true;
                    return true;
                }
                return false;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0)
                    {
                        // last Packet?
                        if ((packetNo + 1) >= packetCount)
                        {
                            state = States.transmissionFinished;
                            loop = true;
                            return true;
                        }
                        else
                        {
                            packetNo++;
                            state = States.writeData;
                            StateInitialized = false;
                            timeout = new TimeoutCheck(60);
                            loop = true;
                            return false;
                        }
                    }
                    else
                    {
                        // Wenn noch kein Timeout und Quittung !=Error, dann repeat sonst error.
                        if (!timeout.TimeOver && !(comm.GetParameterStatus(1) == (int)NetCommWrapper.VVOCommState.VVOErrorCode))
                        {
                            StateInitialized = false;
                            state = States.setPacketPointer;
                        }
                        else
                        {
                            setErrorStat();
                        }
                        return false;
                    }
                }
                else
                    return false;
            }
        }

        private bool setPacketPointer()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.S_LIN_ADDR_PTR, context.DeviceTypeId));
                CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[2];
                data[0] = new CommPacket.VvoStructElement("Gui_Id", "UWORD", gui_Id);
                data[1] = new CommPacket.VvoStructElement("packetNo", "UWORD", (ushort)packetNo);
                comm.SetDataStructG3(1, ref data);
                StateInitialized = true;
                loop = true;
                return false;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0)
                    {
                        StateInitialized = false;
                        loop = true;
                        return true;
                    }
                    else
                    {
                        setErrorStat();
                        return false;
                    }
                }
                else
                    return false;
            }
        }

        private bool transmissionFinished()
        {
            if (!StateInitialized)
            {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.S_LIN_TRANSMISSION_FINISHED, context.DeviceTypeId));
                CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[1];
                data[0] = new CommPacket.VvoStructElement("Gui_Id", "UWORD", gui_Id);
                comm.SetDataStructG3(1, ref data);
                StateInitialized = true;
                loop = true;
                return false;
            }
            else
            {
                if (comm.PollAsync())
                {
                    commStatus = comm.GetCommStatus();
                    if (commStatus == 0)
                    {
                        loop = true;
                        return true;
                    }
                    else
                    {
                        setErrorStat();
                        return false;
                    }
                }
                else
                    return false;
            }
        }

        private void setErrorStat()
        {
            state = States.doneError;
            if (actionSel == ActionSelection.loadLinearizationDocu)
                lastError = dictionary.Text("staffB_sId_190828_131153");
            else
                lastError = dictionary.Text("staffB_sId_190828_131134");
        }

        //*********************  Job Interface  *******************************

        public override void Release()
        {
            if (comm != null) { comm.Release(); }
        }


        public override void GetSpecificData(ref CommServiceResult res)
        {
            if (commStatus == 0 && state == States.doneOK)
            {
                res.SpecificData = string.Format("<DataLinearizationDocu LinearizationDocu=\"{0}\"></DataLinearizationDocu>", this.devData.GetVariable("LinearizationDocu").ValueStr);
                res.Success = 1;
            }
            else
            {
                res.SpecificData = "";
                res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
                res.Success = 0;
            }
        }
    }
}
