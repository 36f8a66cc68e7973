/*
 * Reads a device's change counters and, when the device has a real-time clock, its clock time, in
 * one upload request, then hands the results to device data. DoJob is a state machine: the first
 * step works out which counters apply and builds the request, and the wait step polls it and
 * decodes the replies. Replies are matched to counters by position, so the upload list and the
 * counter list must keep the same order. After success, the caller can read ChangeCounterList or
 * use SetChangeCounters and SetActualTimeDifference to copy the results into instance variables.
 */
using System;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public class SpecialCommFunctionChangeCounterP2 : SpecialCommFunctionChangeCounter
    {
        #region private data
        /// <summary>
        /// Steps of DoJob: build the request, wait for the reply, then report completion.
        /// </summary>
        private enum States
        {
            uploadStep1,
            uploadStep1Wait,
            done
        }
        private States state=States.uploadStep1;
        /// <summary>
        /// Counters chosen in the first step, in the same order as their upload slots, so slot i's
        /// reply belongs to entry i.
        /// </summary>
        ChangeCounterArrayList changeCounters;
        InstanceVariables devData;
        Parameters parList;
        Transactions transactionsList;
        DtmMethodsBase func;
        /// <summary>
        /// Seconds by which the PC clock is ahead of the device clock; it stays 0 when no clock was
        /// read.
        /// </summary>
        double actualTimeDifference;
        #endregion
        #region Constructor
        public SpecialCommFunctionChangeCounterP2(NetCommWrapper commServer, 
            DtmContext context, 
            SpecialCommFunctions.CommFunctionOperations operation,
            InstanceVariables devData,
            Parameters parList,
            Transactions transactionsList)
            : base(commServer, context, operation)
        {
            this.devData=devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            changeCounters = new ChangeCounterArrayList();
        }
        #endregion ConstructorSpecialCommFunctionChangeC
        #region Procedural
        /// <summary>
        /// Each call runs one step; while the poll reports the transfer unfinished, the state is
        /// left as it is so a later call polls again.
        /// </summary>
        public override void DoJob()
        {
           
            switch (state)
            {
                // **************************** upload Step 1 **************************
                case States.uploadStep1:
                    // Read all change counters from device
                    string[] changeCounterList = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace).GetChangeCounterList(new DtmMethodArgument(devData, context)).Split(',');

                    // Names with no matching parameter are skipped. A FromVersion of "*" means
                    // every firmware; otherwise it is parsed as an integer, so FromVersion "5"
                    // with firmware 4 skips that counter.
                    for (int i = 0; i < changeCounterList.Length; i++)
                    {
                        Parameter par = parList.Items.GetItemByName(changeCounterList[i]);
                        if (par != null)
                        {
                            // Check if this change counter is available in the current FW version
                            if (par.FromVersion != "*" && context.OnlineInfo.FirmwareVersion < Int32.Parse(par.FromVersion))
                                continue;

                            // overtake the change counter from deviceData
                            changeCounters.Add(new ChangeCounter(changeCounterList[i], devData.GetVariable(changeCounterList[i]).ValueStr));
                        }
                    }


                    // Read from device
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                    // Slot i in the packet is the i-th kept counter, read with the upload
                    // transaction named by its parameter.
                    for (int i = 0; i < changeCounters.Count; i++)
                    {
                        ChangeCounter item = changeCounters[i] as ChangeCounter;
                        Parameter par = parList.Items.GetItemByName(item.Name);
                        Transaction tra = transactionsList.Items.GetItemByName(par.TransactionName);
                        SpecialCommFunctions.AddVvoParameterUploadFromTransaction(tra as VvoTransaction, this.comm, i, this.devData);
                    }

                    func = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    // The six clock fields use keys 101 to 106 so they stay apart from the counter
                    // slots numbered from 0.
                    if (func.RealTimeClockAvailable(new DtmMethodArgument(devData, context)))
                    {
                        // the clock is read in the same request as the counters
                        comm.AddParameter(101, 68, true, CommJob.IndexBytes("0,0"));
                        comm.AddParameter(102, 68, true, CommJob.IndexBytes("0,1"));
                        comm.AddParameter(103, 68, true, CommJob.IndexBytes("0,2"));
                        comm.AddParameter(104, 68, true, CommJob.IndexBytes("0,3"));
                        comm.AddParameter(105, 68, true, CommJob.IndexBytes("0,4"));
                        comm.AddParameter(106, 68, true, CommJob.IndexBytes("0,5"));
                    }

                    // The request is only built here; sending and completion are checked by
                    // polling in the wait step.
                    state = States.uploadStep1Wait;
                    break;
                case States.uploadStep1Wait:
                    progress = comm.GetProgress();
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // A failed status goes to the retry manager, which either restarts from
                        // the build step or ends the job with an error.
                        if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                        {
                            for (int i = 0; i < changeCounters.Count; i++)
                            {
                                ChangeCounter item = changeCounters[i] as ChangeCounter;
                                // File counters come back as a raw byte array and are converted
                                // with BytesToLongVVO2; all other counters are read directly as
                                // integers from the same slot index.
                                if(item.Name.StartsWith("ChangeCounterFile"))
                                {
                                    byte[] data = comm.GetDataArray(i);
                                    // Cast data to ChangeCounter value
                                    int bcdtest = (int)ByteArray.BytesToLongVVO2(data);
                                    item.CounterDevice = bcdtest;

                                }
                                else
                                    item.CounterDevice = comm.GetDataInt(i);
                            }
                            func = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                            if (func.RealTimeClockAvailable(new DtmMethodArgument(devData, context)))
                            {
                                DateTime rtcDateTime;
                                try
                                {
                                    // Keys 101 to 106 are read as year, month, day, hour, minute
                                    // and second, in the order the DateTime constructor takes
                                    // them.
                                    rtcDateTime = new DateTime(
                                        comm.GetDataInt(101),
                                        comm.GetDataInt(102),
                                        comm.GetDataInt(103),
                                        comm.GetDataInt(104),
                                        comm.GetDataInt(105),
                                        comm.GetDataInt(106));
                                }
                                catch
                                {
                                    // If the device values do not form a valid date, the
                                    // constructor throws and this fixed date is used, so the
                                    // difference comes out very large rather than the job failing.
                                    rtcDateTime = new DateTime(2000, 1, 1, 0, 0, 0);
                                }
                                // OLE Automation dates count days, so multiplying by 24 and 3600
                                // gives seconds: a device clock 30 seconds behind the PC gives
                                // +30, one ahead gives a negative value.
                                actualTimeDifference = (((DateTime.Now.ToOADate() - rtcDateTime.ToOADate()) * 24) * 3600);

                                // The result is written to device data right away and marked as
                                // fully loaded.
                                devData.GetVariable("ActualTimeDifference").ValueDbl = actualTimeDifference;
                                devData.GetVariable("ActualTimeDifference").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            }
                            state = States.done;
                            success = true;
                        }
                        else
                        {
                            // A retry sends the job back through the whole build step, so a fresh
                            // packet is created.
                            if (retryManager.RetryCheck(comm))
                            {
                                state = States.uploadStep1;
                            }
                            else
                            {
                                setError();
                            }
                        }
                    }
                    break;
                // **************************** Done ---------------------
                case States.done:
                    // Completion is only reported on the call after success, because the success
                    // branch just moves to this state.
                    commFunctionState = CommJob.JobStates.done;
                    break;
            }
        }

        /// <summary>
        /// Ends the job as failed, with a message made of "E", the status code, a newline and the
        /// error text.
        /// </summary>
        private void setError()
        {
            state = States.done;
            errorMessage = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
            success = false;
            commFunctionState = CommJob.JobStates.done;
        }
        /// <summary>
        /// Releases the current packet if one was ever created; a job cancelled before its first
        /// step has nothing to release.
        /// </summary>
        public override void Cancel()
        {
            if (comm != null) comm.Release();
        }

        /// <summary>
        /// Counters read by this job, each holding the value stored in device data and the value
        /// read from the device.
        /// </summary>
        public override ChangeCounterArrayList ChangeCounterList
        {
            get
            {
                return changeCounters;
            }
        }

        /// <summary>
        /// Writes the time difference computed during the last successful read, or 0 if no clock
        /// was read.
        /// </summary>
        public void SetActualTimeDifference(InstanceVariables devdata)
        {
            devData.GetVariable("ActualTimeDifference").ValueDbl = actualTimeDifference;
            devData.GetVariable("ActualTimeDifference").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }

        /// <summary>
        /// Walks the full counter list from the device functions again and looks up each name among
        /// the counters read, so it relies on every listed name having been kept in the first step.
        /// </summary>
        public void SetChangeCounters(InstanceVariables devdata)
        {
            string[] changeCounterList = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace).GetChangeCounterList(new DtmMethodArgument(devData, context)).Split(',');
            for (int i = 0; i < changeCounterList.Length; i++)
            {
                ChangeCounter item = changeCounters.GetItem(changeCounterList[i]);
                devData.GetVariable(changeCounterList[i]).ValueLong = item.CounterDevice;
                devdata.GetVariable(changeCounterList[i]).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }
        }
        #endregion
    }
}
