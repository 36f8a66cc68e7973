/*
 * Reads a device's change counters, and where available its real-time clock and the summed values
 * for MB and CB entries, through a polled state machine. DoJob does one step per call. Each upload
 * state builds a packet with NewCommPacket, and the wait state after it calls PollAsync until the
 * transfer completes, so the caller must keep calling DoJob until commFunctionState reports done.
 * Results go into changeCounters, exposed by ChangeCounterList, and the clock offset is written
 * into devData. Firmware thresholds from CompatibleVersion decide how far the chain goes, and
 * setError ends it on a failed transfer.
 */
using System;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Fills the counter list of the SpecialCommFunctionChangeCounter base for the
    /// firmware-dependent Met variant, using the comm, progress, success and error fields inherited
    /// from it.
    /// </summary>
    public class SpecialCommFunctionChangeCounterMet : SpecialCommFunctionChangeCounter
    {
        /// <summary>
        /// The states.
        /// </summary>
        private enum States
        {
            /// <summary>
            /// The upload change counter list.
            /// </summary>
            uploadStep1,

            /// <summary>
            /// The upload change counter list wait.
            /// </summary>
            uploadStep1Wait, 

            /// <summary>
            /// The upload change counter mb
            /// </summary>
            uploadChangeCounterMb,

            /// <summary>
            /// The upload change counter mb wait
            /// </summary>
            uploadChangeCounterMbWait,

            /// <summary>
            /// The upload change counter cb
            /// </summary>
            uploadChangeCounterCb,

            /// <summary>
            /// The upload change counter cb wait
            /// </summary>
            uploadChangeCounterCbWait,

            /// <summary>
            /// The done.
            /// </summary>
            done,
        }

        /// <summary>
        /// The state.
        /// </summary>
        private States state;

        /// <summary>
        /// The change counters.
        /// </summary>
        private ChangeCounterArrayList changeCounters;

        /// <summary>
        /// The dev data.
        /// </summary>
        private InstanceVariables devData;

        /// <summary>
        /// The par list.
        /// </summary>
        private Parameters parList;

        /// <summary>
        /// The transactions list.
        /// </summary>
        private Transactions transactionsList;

        /// <summary>
        /// The func.
        /// </summary>
        private DtmMethodsBase func;

        /// <summary>
        /// The actual time difference.
        /// </summary>
        private double actualTimeDifference;

        /// <summary>
        /// Initializes a new instance of the <see cref="SpecialCommFunctionChangeCounterMet"/> class.
        /// </summary>
        /// <param name="commServer">
        /// The comm server.
        /// </param>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <param name="operation">
        /// The operation.
        /// </param>
        /// <param name="devData">
        /// The dev data.
        /// </param>
        /// <param name="parList">
        /// The par list.
        /// </param>
        /// <param name="transactionsList">
        /// The transactions list.
        /// </param>
        public SpecialCommFunctionChangeCounterMet(NetCommWrapper commServer, DtmContext context, SpecialCommFunctions.CommFunctionOperations operation, InstanceVariables devData, Parameters parList, Transactions transactionsList)
            : base(commServer, context, operation)
        {
            // Starting at uploadStep1 means the first DoJob call builds the request, and
            // changeCounters stays empty until that call runs.
            this.state = States.uploadStep1;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.changeCounters = new ChangeCounterArrayList();
        }

        /// <summary>
        /// The do job.
        /// </summary>
        public override void DoJob()
        {
            // Each call does the work of at most one state and returns. A wait state returns
            // unchanged while PollAsync is still false, so the job moves forward only as fast as
            // it is polled.
            switch (this.state)
            {
                case States.uploadStep1:
                    // The namespace's function set supplies a comma-separated list of counter
                    // names. A name that is not found in parList is skipped, so it never gets an
                    // entry or a packet slot.
                    string[] changeCounterList = DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace).GetChangeCounterList(new DtmMethodArgument(this.devData, this.context, null)).Split(new char[] { ',' });
                    for (int i = 0; i < changeCounterList.Length; i++)
                    {
                        var par = this.parList.Items.GetItemByName(changeCounterList[i]);
                        if (par != null)
                        {
                            // A FromVersion of "*" sets no lower firmware bound. Any other value
                            // is parsed as an integer, and int.Parse throws if it is not numeric.
                            // For example, FromVersion "120" with firmware 110 leaves that counter
                            // out.
                            if (par.FromVersion != "*")
                            {
                                if (this.context.OnlineInfo.FirmwareVersion < int.Parse(par.FromVersion))
                                {
                                    continue;
                                }
                            }

                            // The counter starts with the value string currently stored in the
                            // instance data, and CounterDevice is filled only after the upload
                            // succeeds.
                            this.changeCounters.Add(new ChangeCounter(changeCounterList[i], this.devData.GetVariable(changeCounterList[i]).ValueStr));
                        }
                    }

                    // One packet carries every counter, and each parameter is added at index i,
                    // its position in changeCounters. This is what lets the wait state read each
                    // result back with GetDataArray(i) or GetDataInt(i).
                    this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    for (int i = 0; i < this.changeCounters.Count; i++)
                    {
                        var cc = this.changeCounters[i] as ChangeCounter;
                        var par = this.parList.Items.GetItemByName(cc.Name);
                        // par is never null here, because only names found in parList were added
                        // above. A missing transaction adds no slot and marks the counter, so the
                        // wait state skips it.
                        var trans = this.transactionsList.Items.GetItemByName(par.TransactionName);
                        if (trans != null)
                        {
                            SpecialCommFunctions.AddVvoParameterUploadFromTransaction(trans as VvoTransaction, this.comm, i, this.devData);
                        }
                        else
                        {
                            cc.HasTransaction = false;
                        }
                    }

                    this.func = DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace);
                    if (this.func.RealTimeClockAvailable(new DtmMethodArgument(this.devData, this.context, null)))
                    {
                        // The six clock values are requested at indices 101 to 106. The wait state
                        // reads them back in DateTime constructor order: year, month, day, hour,
                        // minute, second.
                        this.comm.AddParameter(101, 68, true, CommJob.IndexBytes("0,0,1,0"));
                        this.comm.AddParameter(102, 68, true, CommJob.IndexBytes("0,1,1,0"));
                        this.comm.AddParameter(103, 68, true, CommJob.IndexBytes("0,2,1,0"));
                        this.comm.AddParameter(104, 68, true, CommJob.IndexBytes("0,3,1,0"));
                        this.comm.AddParameter(105, 68, true, CommJob.IndexBytes("0,4,1,0"));
                        this.comm.AddParameter(106, 68, true, CommJob.IndexBytes("0,5,1,0"));
                    }

                    this.state = States.uploadStep1Wait;
                    break;

                case States.uploadStep1Wait:
                    // Progress is refreshed on every poll, including the calls where the transfer
                    // is still running.
                    this.progress = this.comm.GetProgress();
                    if (this.comm.PollAsync())
                    {
                        this.commStatus = this.comm.GetCommStatus();
                        if (this.commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                        {
                            for (int i = 0; i < this.changeCounters.Count; i++)
                            {
                                var cc = this.changeCounters[i] as ChangeCounter;
                                if (cc.HasTransaction)
                                {
                                    // Names starting with "ChangeCounterFile" are decoded from raw
                                    // bytes with BytesToLongVVO2 and cast to int. All other
                                    // counters are read with GetDataInt.
                                    if (cc.Name.StartsWith("ChangeCounterFile"))
                                    {
                                        byte[] buf = this.comm.GetDataArray(i);
                                        int temp = (int)ByteArray.BytesToLongVVO2(buf);
                                        cc.CounterDevice = temp;
                                    }
                                    else
                                    {
                                        cc.CounterDevice = this.comm.GetDataInt(i);
                                    }
                                }
                            }

                            this.func = DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace);
                            if (this.func.RealTimeClockAvailable(new DtmMethodArgument(this.devData, this.context, null)))
                            {
                                DateTime time;
                                try
                                {
                                    // If the device returns values DateTime cannot represent, such
                                    // as month 0, the constructor throws and the fallback of 1
                                    // January 2000 is used.
                                    time = new DateTime(this.comm.GetDataInt(101), this.comm.GetDataInt(102), this.comm.GetDataInt(103), this.comm.GetDataInt(104), this.comm.GetDataInt(105), this.comm.GetDataInt(106));
                                }
                                catch
                                {
                                    time = new DateTime(2000, 1, 1, 0, 0, 0);
                                }

                                // The OADate difference is in days, and multiplying by 24 * 3600
                                // turns it into seconds, positive when the device clock is behind
                                // the PC. For example, device 10:00:00 and PC 10:00:30 on the same
                                // day give 30. The fallback date gives a very large value.
                                this.actualTimeDifference = (DateTime.Now.ToOADate() - time.ToOADate()) * 24 * 3600;

                                this.devData.GetVariable("ActualTimeDifference").ValueDbl = this.actualTimeDifference;
                                this.devData.GetVariable("ActualTimeDifference").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            }

                            // The "Dis" namespace stops after this first step. Other namespaces
                            // are cast to MetScanPrMethods and go on to the MB step only when the
                            // firmware is at least the "C" composite version.
                            if (this.context.FunctionNameSpace != "Dis")
                            {
                                MetScanPrMethods methodsMet = DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace) as MetScanPrMethods;

                                if (this.context.OnlineInfo.FirmwareVersion >= methodsMet.CompatibleVersion(this.context.DeviceTypeId, "C").Composite)
                                {
                                    this.state = States.uploadChangeCounterMb;
                                }
                                else
                                {
                                    this.state = States.done;
                                    this.success = true;
                                }
                            }
                            else
                            {
                                this.state = States.done;
                                this.success = true;
                            }
                        }
                        else
                        {
                            this.setError();
                        }
                    }

                    break;
                case States.uploadChangeCounterMb:
                    // Without a MaxMbCount variable the job ends successfully, and ChangeCounterMb
                    // entries keep the CounterDevice they already had.
                    if (this.devData.GetVariable("MaxMbCount") != null)
                    {
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // Indices run from 1 to MaxMbCount inclusive, and a parameter is added
                        // only where an MbType variable exists, with packet index equal to i. For
                        // example, MaxMbCount 3 with MbType present for 1 and 3 adds parameters 1
                        // and 3 only.
                        for (int i = 1; i <= this.devData.GetVariable("MaxMbCount").ValueInt; i++)
                        {
                            if (this.devData.GetVariable("MbType", "MB", i) != null)
                            {
                                this.comm.AddParameter(i, 8, true, CommJob.IndexBytes("0," + i.ToString() + ",6"));
                            }
                        }

                        this.state = States.uploadChangeCounterMbWait;
                    }
                    else
                    {
                        this.state = States.done;
                        this.success = true;
                    }
                    break;
                case States.uploadChangeCounterMbWait:
                    if (this.comm.PollAsync())
                    {
                        this.commStatus = this.comm.GetCommStatus();
                        int mbCount = 0;

                        // A failed transfer is passed to setError here, and no counter is changed.
                        // Status 1 (modules that answer with an error) leaves the total at 0.
                        if (this.commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                        {
                            // The loop repeats the request loop's index and MbType test, so it
                            // reads exactly the slots that were added.
                            for (int i = 1; i <= this.devData.GetVariable("MaxMbCount").ValueInt; i++)
                            {
                                if (this.devData.GetVariable("MbType", "MB", i) != null)
                                {
                                    mbCount = mbCount + this.comm.GetDataInt(i);
                                }
                            }
                        }
                        else if (this.commStatus > 1)
                        {
                            this.setError();
                            break;
                        }

                        // Every entry whose name starts with "ChangeCounterMb" gets the same
                        // total. For example, reads of 2 and 5 give 7. When status is 1, each of
                        // these entries gets 0.
                        for (int i = 0; i < this.changeCounters.Count; i++)
                        {
                            var cc = this.changeCounters[i] as ChangeCounter;
                            if (cc.Name.StartsWith("ChangeCounterMb"))
                            {
                                cc.CounterDevice = mbCount;
                            }
                        }

                        MetScanPrMethods methodsMet = DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace) as MetScanPrMethods;

                        // The CB step runs only when the firmware is at least the "R" composite
                        // version. Otherwise the job finishes here with success.
                        if (this.context.OnlineInfo.FirmwareVersion >= methodsMet.CompatibleVersion(this.context.DeviceTypeId, "R").Composite)
                        {
                            this.state = States.uploadChangeCounterCb;
                        }
                        else
                        {
                            this.state = States.done;
                            this.success = true;
                        }
                    }

                    break;

                case States.uploadChangeCounterCb:
                    // As in the MB step, a missing MaxCbCount ends the job successfully and leaves
                    // the ChangeCounterCb entries as they were.
                    if (this.devData.GetVariable("MaxCbCount") != null)
                    {
                        this.comm = this.commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        for (int i = 1; i <= this.devData.GetVariable("MaxCbCount").ValueInt; i++)
                        {
                            if (this.devData.GetVariable("CbType", "CB", i) != null)
                            {
                                // CB parameters use the same index scheme as MB, one slot per
                                // existing CbType variable, with i as the packet index.
                                this.comm.AddParameter(i, 8, true, CommJob.IndexBytes("0," + i.ToString() + ",8"));
                            }
                        }

                        this.state = States.uploadChangeCounterCbWait;
                    }
                    else
                    {
                        this.state = States.done;
                        this.success = true;
                    }
                    break;
                case States.uploadChangeCounterCbWait:
                    if (this.comm.PollAsync())
                    {
                        this.commStatus = this.comm.GetCommStatus();
                        int cbCount = 0;

                        // Status handling matches the MB wait state: OK sums the slots, status 1
                        // leaves the total at 0, and anything above 1 goes to setError.
                        if (this.commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                        {
                            for (int i = 1; i <= this.devData.GetVariable("MaxCbCount").ValueInt; i++)
                            {
                                if (this.devData.GetVariable("CbType", "CB", i) != null)
                                {
                                    cbCount = cbCount + this.comm.GetDataInt(i);
                                }
                            }
                        }
                        else if (this.commStatus > 1)
                        {
                            this.setError();
                            break;
                        }

                        // Every "ChangeCounterCb" entry gets the same summed total, just as the MB
                        // entries do.
                        for (int i = 0; i < this.changeCounters.Count; i++)
                        {
                            var cc = this.changeCounters[i] as ChangeCounter;
                            if (cc.Name.StartsWith("ChangeCounterCb"))
                            {
                                cc.CounterDevice = cbCount;
                            }
                        }

                        this.state = States.done;
                        this.success = true;
                    }

                    break;

                // Success is set where the state is switched to done. The caller therefore sees
                // commFunctionState done only on the following DoJob call, except after setError,
                // which sets it directly.
                case States.done:
                    this.commFunctionState = CommJob.JobStates.done;
                    break;
            }
        }

        /// <summary>
        /// The set error.
        /// </summary>
        private void setError()
        {
            // Switching to done first makes any later DoJob call only reconfirm the done job
            // state.
            this.state = States.done;
            // The message is "E" and the status number, then a newline, then the packet's error
            // text, both taken from the packet that failed.
            this.errorMessage = "E" + this.comm.GetCommStatus().ToString() + "\n" + this.comm.GetErrorText();
            this.success = false;
            // Setting the job state here ends the job at once, without waiting for another DoJob
            // call to reach the done case.
            this.commFunctionState = CommJob.JobStates.done;
        }

        /// <summary>
        /// The cancel.
        /// </summary>
        public override void Cancel()
        {
            // Only the packet held in comm is released, which is the one from the latest upload
            // step, because each step replaces comm. The state is not changed.
            if (this.comm != null)
            {
                this.comm.Release();
            }
        }

        /// <summary>
        /// Gets the change counter list.
        /// </summary>
        public override ChangeCounterArrayList ChangeCounterList
        {
            // The property returns the same list instance that DoJob fills, so values read before
            // the job finishes may be incomplete.
            get
            {
                return this.changeCounters;
            }
        }

        /// <summary>
        /// Writes the last computed difference into this instance's devData, the same way the clock
        /// branch of uploadStep1Wait does. The value is 0 if that branch never ran.
        /// </summary>
        public void SetActualTimeDifference(InstanceVariables devdata)
        {
            this.devData.GetVariable("ActualTimeDifference").ValueDbl = this.actualTimeDifference;
            this.devData.GetVariable("ActualTimeDifference").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }
    }
}
