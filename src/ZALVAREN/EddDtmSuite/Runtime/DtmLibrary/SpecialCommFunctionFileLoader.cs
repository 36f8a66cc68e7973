/*
 * Reads or writes the values of every parameter whose FileNo property equals fileNr, using a state
 * machine advanced one step per DoJob call. The constructor collects those parameters into
 * paramArray. DoJob then opens the file through object 0xA6 to get a handle and moves each value
 * in two halves with object 0xA7: subindex 32 at packet index x and subindex 33 at x +
 * paramArray.Count. Finally it passes the four handle bytes back to 0xA6. On upload the values are
 * stored in devData as trimmed strings marked allDataLoaded, while on download only variables not
 * yet marked loaded are sent. A 0x90 status repeats the whole data transfer.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime;
using static ZALVAREN.EddDtmSuite.Runtime.CommJob;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Collections;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public class SpecialCommFunctionFileLoader : SpecialCommFunctions
    {
        enum States
        {
            initGetHandle,
            waitGetHandle,
            initDataUp,
            waitDataUp,
            initDataDn,
            waitDataDn,
            initFreeHandle,
            waitFreeHandle,
            done
        };
        States state;
        InstanceVariables devData;
        Parameters parList;
        Transactions transactionsList;
        int fileNr;
        /// <summary>
        /// Handle bytes returned when the file is opened. Element 0 goes into every 0xA7 index, and
        /// all four bytes are sent back in initFreeHandle.
        /// </summary>
        byte[] fHandle;

        /// <summary>
        /// One collected parameter: name is its variable name in devData, nr is its FileIndex
        /// property, and IsBinHex selects hex conversion instead of ASCII.
        /// </summary>
        class fileParameter
        {
            public String name;
            public int nr;
            public bool IsBinHex;
        }
        ArrayList paramArray;
        bool paramChanged;

        public SpecialCommFunctionFileLoader(NetCommWrapper commServer, DtmContext context, CommFunctionOperations operation, InstanceVariables devData, Parameters parList, Transactions transactionsList, int fileNr)
        : base(commServer, context, operation)
        {
            state = States.initGetHandle;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.fileNr = fileNr;

            ParameterList();
        }


        public override void DoJob()
        {
            switch (state)
            {
                case States.initGetHandle:
                    // The open request is built as an upload packet for both operations. Only the
                    // last index element differs: 0 for upload, 1 for download.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    if (operation == CommFunctionOperations.upload)
                        comm.AddParameter(1, 0xA6, true, CommJob.IndexBytes(fileNr.ToString() + ",255,0"));
                    else
                        comm.AddParameter(1, 0xA6, true, CommJob.IndexBytes(fileNr.ToString() + ",255,1"));
                    state = States.waitGetHandle;
                    break;
                case States.waitGetHandle:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            fHandle = new byte[4];
                            // The array from GetDataArray replaces the four-byte allocation.
                            // initFreeHandle reads elements 0 through 3, so the reply must hold at
                            // least four bytes.
                            fHandle = comm.GetDataArray(1);
                            if (operation == CommFunctionOperations.upload)
                                state = States.initDataUp;
                            else
                                state = States.initDataDn;
                        }
                        else
                        {
                            // A failed open ends the job here, and the later states, including
                            // initFreeHandle, are not reached.
                            setError();
                        }
                    }
                    break;
                case States.initDataUp:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                    for (int x = 0; x <= paramArray.Count - 1; x++)
                    {
                        fileParameter p = (fileParameter)paramArray[x];
                        // File 3 uses 3 as the third index element and every other file uses 1.
                        // initDataDn makes the same choice.
                        if (fileNr == 3)
                        {
                            comm.AddParameter(x, 0xA7, true, CommJob.IndexBytes(fHandle[0].ToString() + ",32,3," + p.nr.ToString() + ",0"));
                            // Second half of the same value. With three parameters the first
                            // halves sit at indices 0 to 2 and the second halves at 3 to 5, which
                            // is the pairing the wait states read back.
                            comm.AddParameter(x + paramArray.Count, 0xA7, true, CommJob.IndexBytes(fHandle[0].ToString() + ",33,3," + p.nr.ToString() + ",0"));
                        }
                        else
                        {
                            comm.AddParameter(x, 0xA7, true, CommJob.IndexBytes(fHandle[0].ToString() + ",32,1," + p.nr.ToString() + ",0"));
                            comm.AddParameter(x + paramArray.Count, 0xA7, true, CommJob.IndexBytes(fHandle[0].ToString() + ",33,1," + p.nr.ToString() + ",0"));
                        }
                    }
                    state = States.waitDataUp;
                    break;
                case States.waitDataUp:
                    // Progress is copied on every call, before polling, so it moves while the
                    // transfer runs.
                    progress = comm.GetProgress();
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // Both 0 and 1 are accepted, so per-parameter statuses are still examined
                        // when the packet as a whole reports 1.
                        if (commStatus <= 1)
                        {
                            for (int x = 0; x <= paramArray.Count - 1; x++)
                            {
                                fileParameter p = (fileParameter)paramArray[x];
                                if (devData.GetVariable(p.name) != null)
                                {
                                    // Only the first half's status selects the case, and the
                                    // second half is appended only when its own status is 0. Each
                                    // break leaves just the switch, so every parameter is still
                                    // handled after a 0x90 has set a retry.
                                    switch (comm.GetParameterStatus(x))
                                    {
                                        case 0x90: //Diese Operation erzeugt das File neu, falls es noch nicht vorhanden sein sollte. Deshalb hier ein Retry
                                            state = States.initDataUp;
                                            break;
                                        case 0x84: //Handle ist ungültig
                                            devData.Variables[p.name].ValueStr = "";
                                            devData.Variables[p.name].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                            break;
                                        case 0x00:
                                            // The first half is kept even when the second half's
                                            // status is nonzero, so such a value is stored with
                                            // only its first part.
                                            String strVal = "";
                                            byte[] tmp = comm.GetDataArray(x);
                                            if(p.IsBinHex)
                                            {
                                                if(tmp != null)
                                                    strVal = ByteArray.BytesToHex(comm.GetDataArray(x));
                                                if(comm.GetParameterStatus(x+paramArray.Count) == 0)
                                                {
                                                    tmp = comm.GetDataArray(x+paramArray.Count);
                                                    if(tmp != null)
                                                        strVal += ByteArray.BytesToHex(comm.GetDataArray(x+paramArray.Count));
                                                }
                                            }
                                            else
                                            {
                                                if (tmp != null)
                                                    strVal = ByteArray.ByteArrayToAscii(comm.GetDataArray(x));
                                                if(comm.GetParameterStatus(x+paramArray.Count) == 0)
                                                {
                                                    tmp = comm.GetDataArray(x+paramArray.Count);
                                                    if(tmp != null)
                                                        strVal += ByteArray.ByteArrayToAscii(comm.GetDataArray(x+paramArray.Count));
                                                }
                                            }
                                            devData.Variables[p.name].ValueStr = strVal.Trim();
                                            devData.Variables[p.name].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                            devData.Variables[p.name].ParameterStatus = 0;
                                            break;
                                        default:
                                            devData.Variables[p.name].ParameterStatus = comm.GetParameterStatus(x);
                                            devData.Variables[p.name].ValueStr = "";
                                            devData.Variables[p.name].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                            break;
                                    }
                                }
                            }
                            // Only when no parameter asked for a retry does the job go on to
                            // release the handle.
                            if (state == States.waitDataUp)
                                state = States.initFreeHandle;
                        }
                        else
                        {
                            setError();
                        }
                    }
                    break;
                case States.initDataDn:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    for (int x = 0; x <= paramArray.Count - 1; x++)
                    {
                        fileParameter p = (fileParameter)paramArray[x];
                        // Only variables not marked allDataLoaded are written. The indices of the
                        // other parameters stay unused in this packet.
                        if (devData.GetVariable(p.name).Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                        {
                            if (fileNr == 3)
                            {
                                comm.AddParameter(x, 0xA7, true, CommJob.IndexBytes(fHandle[0].ToString() + ",32,3," + p.nr.ToString() + ",0"));
                                comm.AddParameter(x + paramArray.Count, 0xA7, true, CommJob.IndexBytes(fHandle[0].ToString() + ",33,3," + p.nr.ToString() + ",0"));
                            }
                            else
                            {
                                comm.AddParameter(x, 0xA7, true, CommJob.IndexBytes(fHandle[0].ToString() + ",32,1," + p.nr.ToString() + ",0"));
                                comm.AddParameter(x + paramArray.Count, 0xA7, true, CommJob.IndexBytes(fHandle[0].ToString() + ",33,1," + p.nr.ToString() + ",0"));
                            }
                            // The text is split after 64 hex digits (32 bytes) or after 32
                            // characters. Example: a 40-character ASCII value sends characters 0
                            // to 31 under subindex 32 and the last 8 under subindex 33. A value of
                            // 32 characters or fewer sends an empty second half.
                            String par = devData.Variables[p.name].ValueStr.Trim();
                            if (p.IsBinHex)
                            {
                                if (par.Length <= 64)
                                {
                                    byte[] parBin = ByteArray.HexToBytes(par);
                                    comm.SetDataArray(x, parBin);
                                    parBin = ByteArray.AsciiToByteArray("");
                                    comm.SetDataArray(x+paramArray.Count, parBin);
                                }
                                else
                                {
                                    byte[] parBin = ByteArray.HexToBytes(par.Substring(0,64));
                                    comm.SetDataArray(x, parBin);
                                    parBin = ByteArray.HexToBytes(par.Substring(64));
                                    comm.SetDataArray(x+paramArray.Count, parBin);
                                }
                            }
                            else
                            {
                                if(par.Length <= 32)
                                {
                                    byte[] parStr = ByteArray.AsciiToByteArray(par);
                                    comm.SetDataArray(x, parStr);
                                    parStr = ByteArray.AsciiToByteArray("");
                                    comm.SetDataArray(x+paramArray.Count, parStr);
                                }
                                else
                                {
                                    byte[] parStr = ByteArray.AsciiToByteArray(par.Substring(0,32));
                                    comm.SetDataArray(x, parStr);
                                    parStr = ByteArray.AsciiToByteArray(par.Substring(32));
                                    comm.SetDataArray(x+paramArray.Count, parStr);
                                }
                            }
                        }
                    }
                    state = States.waitDataDn;
                    break;

                case States.waitDataDn:
                    progress = comm.GetProgress();
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus <= 1)
                        {
                            for (int x = 0; x <= paramArray.Count - 1; x++)
                            {
                                fileParameter p = (fileParameter)paramArray[x];
                                if (devData.GetVariable(p.name) != null)
                                {
                                    // Here a 0x90 on either half triggers the retry. The break
                                    // leaves the for loop, so the remaining parameters are not
                                    // checked.
                                    if ((comm.GetParameterStatus(x) == 0x90) || (comm.GetParameterStatus(x+paramArray.Count) == 0x90))//Diese Operation erzeugt das File neu, falls es noch nicht vorhanden sein sollte. Deshalb hier ein Retry
                                    {
                                        state = States.initDataDn;
                                        break;
                                    }
                                }
                            }
                            // Moves on only if no retry was set above.
                            if (state == States.waitDataDn)
                                state = States.initFreeHandle;
                        }
                        else
                        {
                            setError();
                        }
                    }
                    break;

                case States.initFreeHandle:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    // Last index element 2 is used for this request, next to 0 and 1 used to open.
                    // The four handle bytes fill struct elements 0 to 3.
                    comm.AddParameter(1, 0xA6, true, CommJob.IndexBytes(fileNr.ToString() + ",255,2"));
                    comm.SetStructData(1, 0, fHandle[0].ToString());
                    comm.SetStructData(1, 1, fHandle[1].ToString());
                    comm.SetStructData(1, 2, fHandle[2].ToString());
                    comm.SetStructData(1, 3, fHandle[3].ToString());
                    state = States.waitFreeHandle;
                    break;

                case States.waitFreeHandle:
                    // The status of this request is not read. The job ends with success as soon as
                    // the packet completes.
                    if (comm.PollAsync())
                    {
                        state = States.done;
                    }
                    break;

                case States.done:
                    success = true;
                    commFunctionState = CommJob.JobStates.done;
                    break;
            }
        }

        /// <summary>
        /// FileNo and FileIndex default to 0 when missing, so a parameter without FileNo is
        /// collected only when fileNr is 0. The order of parList.Items fixes each parameter's
        /// packet index.
        /// </summary>
        void ParameterList()
        {
            paramChanged = false;
            paramArray = new ArrayList();
            foreach (Parameter par in parList.Items)
            {
                int fnr = (int)par.GetPropertyValue("FileNo", 0);
                if (fnr == fileNr)
                {
                    fileParameter p = new fileParameter();
                    p.name = par.Name;
                    p.nr = (int)par.GetPropertyValue("FileIndex", 0);
                    p.IsBinHex = (par.DtmDataType == InstanceVariables.InstanceDataTypes.BinHex ? true : false);
                    paramArray.Add(p);
                    if (devData.GetVariable(par.Name).Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                        paramChanged = true;
                }
            }
        }

        /// <summary>
        /// Returns the flag as ParameterList set it at construction. It is not recomputed after a
        /// transfer.
        /// </summary>
        public bool ParamChanged()
        {
            return paramChanged;
        }

        /// <summary>
        /// Releases only the current packet and leaves the state unchanged.
        /// </summary>
        public override void Cancel()
        {
            if (comm != null)
                comm.Release();
        }

        /// <summary>
        /// Ends the job at once with success set to false and errorMessage built as "E", the packet
        /// status, a newline and the packet's error text.
        /// </summary>
        void setError()
        {
            state = States.done;
            errorMessage = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
            success = false;
            commFunctionState = CommJob.JobStates.done;
        }
    }
}
