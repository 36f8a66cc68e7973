/*
 * Reads a device's change counters over the communication server so they can be compared with the
 * values held in the instance data. DoJob is meant to be called repeatedly: each call performs one
 * step of a small state machine that first builds an upload packet, then polls it until it
 * completes. The first upload fetches every supported change counter and, when the device has a
 * real-time clock, its date and time. On newer firmware, two further uploads then sum per-module
 * counters for MB and CB modules into the matching counters. The collected list is exposed through
 * ChangeCounterList.
 */
using System;
using System.IO;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public class SpecialCommFunctionChangeCounterMetV2 : SpecialCommFunctionChangeCounter
	{
		/// <summary>
		/// Each upload step has a matching Wait state, which polls the packet that the step built;
		/// done only flags the job as finished.
		/// </summary>
		private enum States
		{
			uploadStep1,
            uploadStep1Wait,
            uploadChangeCounterMb,
            uploadChangeCounterMbWait,
            uploadChangeCounterCb,
            uploadChangeCounterCbWait,
            done
		}

		private States state;
		/// <summary>
		/// Holds one ChangeCounter per usable counter name. Its position is also the packet key
		/// used to read that counter's uploaded value.
		/// </summary>
		private ChangeCounterArrayList changeCounters;
		private ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData;
        private ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList;
        private ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transactions transactionsList;
        private DtmMethodsBase func;

        /// <summary>
        /// Seconds by which the PC clock is ahead of the device clock, as set by the last
        /// successful upload with a real-time clock.
        /// </summary>
        private double actualTimeDifference;

		public SpecialCommFunctionChangeCounterMetV2(
			ZALVAREN.EddDtmSuite.Runtime.NetCommWrapper commServer, 
			ZALVAREN.EddDtmSuite.Runtime.DtmContext context, 
			SpecialCommFunctions.CommFunctionOperations operation,
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData,
            ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList,
            ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transactions transactionsList)
			:base(commServer, context, operation)
		{
			// Every job starts from the first upload step, so an instance reads its counters once.
			state = States.uploadStep1;
			this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
			changeCounters = new ChangeCounterArrayList();
		}

		/// <summary>
		/// Advances the job by at most one state per call. Wait states return without changing
		/// state until PollAsync reports that the packet has finished.
		/// </summary>
		public override void DoJob()
		{
			switch (state)
			{
				case States.uploadStep1:

					// The namespace's method set returns the counter names as one comma-separated
					// string. Names with no matching parameter are skipped.
					string[] changeCounterNames = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace).GetChangeCounterList(new DtmMethodArgument(devData, context, null)).Split(',');
					for (int i=0; i<changeCounterNames.Length; i++)
					{
						ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameter par =parList.Items.GetItemByName(changeCounterNames[i]);
						if (par!=null)
						{
							// Check parameter version
							if ((par.FromVersion == "*") || (context.OnlineInfo.FirmwareVersion >= int.Parse(par.FromVersion)))
							{
								changeCounters.Add(new ChangeCounter(changeCounterNames[i], devData.GetVariable(changeCounterNames[i]).ValueStr));
							}
						}
					}
					
					// Upload blocks
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
					// The lookups cannot fail here because only names with a found parameter were
					// added. A counter with no transaction is marked so that its value is not read
					// back.
					for (int i=0; i<changeCounters.Count; i++)
					{
						ChangeCounter chCounter = changeCounters[i] as ChangeCounter;
						ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameter par =parList.Items.GetItemByName(chCounter.Name);
						ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transaction trans = transactionsList.Items.GetItemByName(par.TransactionName);
						if (trans!=null)
							SpecialCommFunctions.AddVvoParameterUploadFromTransaction(trans as ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VvoTransaction, comm, i, devData);
						else
							chCounter.HasTransaction = false;
					}
                    // RTC
                    func = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    // Keys 101 to 106 are read back later, in order, as year, month, day, hour,
                    // minute and second.
                    if (func.RealTimeClockAvailable(new DtmMethodArgument(devData, context, null)))
                    {
                        // Dated
                        comm.AddParameter(101, 68, true,
                            CommJob.IndexBytes("0,0,1,0"));
                        comm.AddParameter(102, 68, true,
                            CommJob.IndexBytes("0,1,1,0"));
                        comm.AddParameter(103, 68, true,
                            CommJob.IndexBytes("0,2,1,0"));
                        comm.AddParameter(104, 68, true,
                            CommJob.IndexBytes("0,3,1,0"));
                        comm.AddParameter(105, 68, true,
                            CommJob.IndexBytes("0,4,1,0"));
                        comm.AddParameter(106, 68, true,
                            CommJob.IndexBytes("0,5,1,0"));
                    }
					// The first packet is not started explicitly in this method; the Wait state
					// only polls it and reads its progress.
					state = States.uploadStep1Wait;
					break;

				case States.uploadStep1Wait:
					progress = comm.GetProgress();
					if (comm.PollAsync())
					{
						commStatus = comm.GetCommStatus();
						// A status of 0 means the packet succeeded. Any other status ends the job
						// through setError.
						if (commStatus == 0)
						{
							// Get upload data
							for (int i=0; i<changeCounters.Count; i++)
							{
								ChangeCounter chCounter = changeCounters[i] as ChangeCounter;
								if (chCounter.HasTransaction)
								{
									// Counters whose names start with ChangeCounterFile are read
									// as raw bytes and converted as 32-bit values. All others are
									// read directly as integers.
									if (chCounter.Name.StartsWith("ChangeCounterFile"))
									{
										// File changecounters are 32 bit long!
										byte[] changeCounterDataBytes  = comm.GetDataArray(i);
										int changeCounterData = (int)ByteArray.BytesToLongVVO2(changeCounterDataBytes);
										chCounter.CounterDevice = changeCounterData;
									}
									else
									{
										chCounter.CounterDevice = comm.GetDataInt(i);
									}
								}
							}

                            // RealTime
                            func = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                            if (func.RealTimeClockAvailable(new DtmMethodArgument(devData, context, null)))
                            {
                                DateTime timeDev;
                                try
                                {
                                    // If the device values do not form a valid date, for example
                                    // month 0, the constructor throws and a fixed fallback date is
                                    // used instead.
                                    timeDev = new DateTime(comm.GetDataInt(101), comm.GetDataInt(102), comm.GetDataInt(103), comm.GetDataInt(104), comm.GetDataInt(105), comm.GetDataInt(106));
                                }
                                catch
                                {
                                    timeDev = new DateTime(2000, 1, 1, 0, 0, 0);
                                }
                                // OADate values are in days, so multiplying by 86400 gives
                                // seconds. Example: a device clock 10 seconds behind the PC gives
                                // 10.0, and one ahead gives a negative value.
                                actualTimeDifference = (DateTime.Now.ToOADate() - timeDev.ToOADate()) * 24.0 * 3600.0;
                                devData.GetVariable("ActualTimeDifference").ValueDbl = actualTimeDifference;
                                devData.GetVariable("ActualTimeDifference").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            }

                            // MB/CB changecounters
                            MetScanPrMethods metFunc = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
                            // Only firmware at or above the composite compatible version for "D"
                            // continues to the MB and CB module uploads. Older firmware finishes
                            // successfully here.
                            if (context.OnlineInfo.FirmwareVersion >= metFunc.CompatibleVersion(context.DeviceTypeId, "D").Composite)
                                state = States.uploadChangeCounterMb;
                            else
                            {
                                state = States.done;
                                success = true;
                            }
						}
						else
							setError();
					}
					break;

                case States.uploadChangeCounterMb:
                    // If MaxMbCount is absent, the job ends successfully without the CB step
                    // either.
                    if (devData.GetVariable("MaxMbCount") != null)
                    {
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // Module numbers run from 1 to MaxMbCount inclusive, and each number is
                        // its own packet key. Only slots that have an MbType variable are queried.
                        // Example: with MaxMbCount 3 and no type for module 2, keys 1 and 3 are
                        // requested.
                        for (int i = 1; i <= devData.GetVariable("MaxMbCount").ValueInt; i++)
                        {
                            if (devData.GetVariable("MbType", "MB", i) != null)
                            {
                                comm.AddParameter(i, 8, true,
                                    CommJob.IndexBytes("0," + i.ToString() + ",6"));
                            }
                        }
                        state = States.uploadChangeCounterMbWait;
                    }
                    else
                    {
                        state = States.done;
                        success = true;
                    }
                    break;

                case States.uploadChangeCounterMbWait:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // If the transfer fails, an error is raised and the job ends. Status 1
                        // (modules that answer with an error) leaves the sum at 0.
                        if (commStatus > 1)
                        {
                            setError();
                            break;
                        }
                        int changeCounterMbValue = 0;
                        // The sum is taken only on full success. With status 1 it stays 0, and
                        // that 0 is still written to the counters below.
                        if (commStatus == 0)
                        {
                            for (int i = 1; i <= devData.GetVariable("MaxMbCount").ValueInt; i++)
                            {
                                if (devData.GetVariable("MbType", "MB", i) != null)
                                {
                                    changeCounterMbValue += comm.GetDataInt(i);
                                }
                            }
                        }
                        // Every counter whose name starts with ChangeCounterMb receives the same
                        // module total.
                        for (int i = 0; i < changeCounters.Count; i++)
                        {
                            ChangeCounter chCounter = changeCounters[i] as ChangeCounter;
                            if (chCounter.Name.StartsWith("ChangeCounterMb"))
                            {
                                chCounter.CounterDevice = changeCounterMbValue;
                            }
                        }

                        state = States.uploadChangeCounterCb;
                    }
                    break;

                case States.uploadChangeCounterCb:
                    // A missing MaxCbCount ends the job successfully and leaves the CB counters as
                    // the first upload set them.
                    if (devData.GetVariable("MaxCbCount") != null)
                    {
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // Mirrors the MB step, using CbType slots from 1 to MaxCbCount.
                        for (int i = 1; i <= devData.GetVariable("MaxCbCount").ValueInt; i++)
                        {
                            if (devData.GetVariable("CbType", "CB", i) != null)
                            {
                                comm.AddParameter(i, 8, true,
                                    CommJob.IndexBytes("0," + i.ToString() + ",8"));
                            }
                        }
                        state = States.uploadChangeCounterCbWait;
                    }
                    else
                    {
                        state = States.done;
                        success = true;
                    }
                    break;
                case States.uploadChangeCounterCbWait:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // As with modules, a failed transfer raises an error and ends the job.
                        if (commStatus > 1)
                        {
                            setError();
                            break;
                        }
                        int changeCounterCbValue = 0;
                        // The sum is taken only on full success. With status 1 it stays 0, and
                        // that 0 is still written to the counters below.
                        if (commStatus == 0)
                        {
                            for (int i = 1; i <= devData.GetVariable("MaxCbCount").ValueInt; i++)
                            {
                                if (devData.GetVariable("CbType", "CB", i) != null)
                                {
                                    changeCounterCbValue += comm.GetDataInt(i);
                                }
                            }
                        }
                        // Every counter whose name starts with ChangeCounterCb receives the same
                        // module total.
                        for (int i = 0; i < changeCounters.Count; i++)
                        {
                            ChangeCounter chCounter = changeCounters[i] as ChangeCounter;
                            if (chCounter.Name.StartsWith("ChangeCounterCb"))
                            {
                                chCounter.CounterDevice = changeCounterCbValue;
                            }
                        }
                        state = States.done;
                        success = true;
                    }
                    break;

                case States.done:
                    // Success has already been set on the transition into this state; this call
                    // only reports the job as finished to the caller.
                    commFunctionState = CommJob.JobStates.done;
					break;
			}
		}

		/// <summary>
		/// Ends the job at once rather than on the next call. The message is "E", then the packet
		/// status, then a newline and the packet's error text. The packet is still current, so both
		/// values come from the upload that failed.
		/// </summary>
		private void setError()
		{
			state = States.done;
			errorMessage = "E" + this.comm.GetCommStatus().ToString() + "\n" + this.comm.GetErrorText();
			success = false;
			commFunctionState = CommJob.JobStates.done;
		}

		/// <summary>
		/// Releases whichever packet was created most recently. Nothing is released before the
		/// first upload step has run.
		/// </summary>
		public override void Cancel()
		{
			if (comm != null)
				comm.Release();
		}

		/// <summary>
		/// Returns the live list, so values written by later DoJob calls show through earlier
		/// references to it.
		/// </summary>
		public override ChangeCounterArrayList ChangeCounterList
		{
			get{return changeCounters;}
		}

        /// <summary>
        /// Writes the time difference from the last upload into the ActualTimeDifference variable
        /// of the instance data stored at construction. It marks that variable as fully loaded,
        /// just as the upload step does.
        /// </summary>
        public void SetActualTimeDifference(ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devdata)
        {
            devData.GetVariable("ActualTimeDifference").ValueDbl = actualTimeDifference;
            devData.GetVariable("ActualTimeDifference").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }
    }
}
