/*
 * Reads a device's change counters, its global modification record and, where the device has a
 * real-time clock, its current time, all in one upload packet. The caller invokes DoJob
 * repeatedly: the first call builds the request, later calls poll it, and once it completes the
 * values are spread into the counter list and into fields. After the job finishes, the Set methods
 * copy those fields into the instance variables. A failed transfer either restarts the request
 * through the retry manager or ends the job with an error message.
 */
using System;
using System.Collections.Generic;
using static ZALVAREN.EddDtmSuite.Runtime.CommJob;
using static ZALVAREN.EddDtmSuite.Runtime.CommPacket;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.NetCommWrapper;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// A state machine driven by repeated DoJob calls. The request packet, the transaction list and
    /// the parsed values live in fields so that they carry over between calls and remain available
    /// to the Set methods afterwards.
    /// </summary>
    public class SpecialCommFunctionChangeCounterP3 : SpecialCommFunctionChangeCounter
    {

        /// <summary>
        /// Upload steps in the order DoJob moves through them. States.done is reached on success,
        /// on an empty counter list and on a final error.
        /// </summary>
        enum States
        {
            uploadStep1,
            uploadStep1Wait,

            done
        }

        private States state;

        /// <summary>
        /// One entry per named change counter. It holds the instance value read at start and the
        /// device value filled in after the upload.
        /// </summary>
        private ChangeCounterArrayList changeCounters;
        private VvoG3Transaction tra;
        /// <summary>
        /// Distinct transactions that were requested. A transaction's index in this list is also
        /// the slot number used in the packet and when the data is read back.
        /// </summary>
        private List<VvoG3Transaction> transactions;
        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        /// <summary>
        /// Unsigned 32-bit counter taken from slot 101. It is stored before the date is parsed, so
        /// it stays valid even when the date is not.
        /// </summary>
        private long globalModificationCounter;
        private DateTime modificationDate;
        /// <summary>
        /// True only when the six date bytes from slot 101 formed a valid DateTime. It decides what
        /// SetModificationDate writes.
        /// </summary>
        private bool modificationDateOk;
		private P3Functions func;
		/// <summary>
		/// Seconds by which the PC clock is ahead of the device clock; a negative value means the
		/// device is ahead.
		/// </summary>
		private double actualTimeDifference;


        /// <summary>
        /// Only initialises state. No communication starts until the first DoJob call.
        /// </summary>
        public SpecialCommFunctionChangeCounterP3(NetCommWrapper commServer, DtmContext context, SpecialCommFunctions.CommFunctionOperations operation,
         InstanceVariables devData, Parameters parList, Transactions transactionsList) : base(commServer, context, operation)
        {
            state = States.uploadStep1;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            changeCounters = new ChangeCounterArrayList();
            tra = new VvoG3Transaction();
            modificationDateOk = false;
        }

        /// <summary>
        /// Performs at most one step per call, so the caller keeps calling until commFunctionState
        /// becomes JobStates.done.
        /// </summary>
        public override void DoJob()
        {
            switch (state)
            {
                case States.uploadStep1:
                    // The counter names arrive as one comma-separated string. Splitting an empty
                    // string gives a single empty element, which the next check treats as "no
                    // counters".
                    string[] list = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace).GetChangeCounterList(new DtmMethodArgument(devData, context)).Split(new char[] { ',' });
                    if (list[0] != "")
                    {
                        for (int i = 0; i < list.Length; i++)
                        {
                            // Each counter starts from the current string value of the instance
                            // variable with the same name.
                            changeCounters.Add(new ChangeCounter(list[i], devData.GetVariable(list[i]).ValueStr));
                        }
                        transactions = new List<VvoG3Transaction>();
                        // Every pass through this state, including a retry, builds a new upload
                        // packet.
                        comm = commServer.NewCommPacket(Command.upload);
                        for (int i = 0; i < list.Length; i++)
                        {
                            Parameter par = parList.Items.GetItemByName(list[i]);
                            // Several counters can live in the same transaction. It is requested
                            // only once, and its slot is its position in transactions. For
                            // example, counters A and B in T1 and C in T2 give T1 slot 0 and T2
                            // slot 1.
                            tra = transactionsList.Items.GetItemByName(par.TransactionName) as VvoG3Transaction; 
                            bool isInList = false;
                            for (int j = 0; j < transactions.Count; j++)
                            {
                                if (transactions[j].Name == par.TransactionName) isInList = true;
                            }
                            if (!isInList)
                            {
                                transactions.Add(tra);
                                int transactionNo = transactions.IndexOf(tra);
                                comm.AddParameterG3(transactionNo, tra.Index);
                            }
                        }
						// Slot 101 holds the global modification record that is parsed after the
						// upload. Slots 102 and 103 are used for time values, which keeps them
						// apart from the transaction slots starting at 0.
						comm.AddParameterG3(101, 14);

						// Read the device time
						func = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as P3Functions;
						DtmMethodArgument da = new DtmMethodArgument(devData, context);
						// The time slots are requested only when the device reports a clock. The
						// same check gates reading them back, so both sides stay in step.
						if (func.RealTimeClockAvailable(new DtmMethodArgument(devData, context)))
						{
							comm.AddParameterG3(102, func.GetParNoSystemTimeFormat(da));
							// These devices supply their time from a UTC parameter, and their
							// layout is parsed differently further down.
							if (P3Functions.IsApl(da.Context.DeviceTypeId))
								comm.AddParameterG3(103, func.GetParNoSystemTimeUtc(da));
							else
								comm.AddParameterG3(103, func.GetParNoSystemTime(da));
						}
						state = States.uploadStep1Wait;
                    }
                    else
                    {
                        // With no counters, no communication takes place and the job succeeds
                        // straight away.
                        state = States.done;
                        success = true;
                    }
                    break;
                case States.uploadStep1Wait:
                    progress = comm.GetProgress();
                    // PollAsync returns true once the transfer has ended; until then the state
                    // stays the same and only progress is updated.
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                        {
                            // Distribute the read values into the change counters
                            P3Functions p3Functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as P3Functions;
                            for (int i = 0; i < transactions.Count; i++)
                            {
                                // Slot i is read with transactions[i], which matches the order the
                                // slots were added in.
                                VvoStructElement[] d = comm.GetDataStructG3ForTransaction(i, transactions[i]);
                                foreach (var item in d)
                                {
                                    ChangeCounter c = changeCounters.GetItem(item.Name);
                                    // Elements in a transaction that are not named counters are
                                    // ignored.
                                    if (c != null)
                                    {
                                        // One named parameter is read as a 32-bit value and every
                                        // other counter as 16-bit.
                                        if (item.Name == p3Functions.GetParNameEchoStorageComparisonEchoCurveTime_s()) c.CounterDevice = item.GetDataUInt32;
                                        else c.CounterDevice = item.GetDataUInt16;
                                    }
                                }
                            }

                            VvoStructElement[] modDateStruct;
                            // Extract the modification date
                            modDateStruct = new VvoStructElement[7];
                            // The element order and types must match the byte layout of slot 101:
                            // a ULONG counter, then day, month, a UWORD year, hour, minute and
                            // second.
                            modDateStruct[0] = new VvoStructElement("global", "ULONG");
                            modDateStruct[1] = new VvoStructElement("d", "UBYTE");
                            modDateStruct[2] = new VvoStructElement("m", "UBYTE");
                            modDateStruct[3] = new VvoStructElement("y", "UWORD");
                            modDateStruct[4] = new VvoStructElement("h", "UBYTE");
                            modDateStruct[5] = new VvoStructElement("min", "UBYTE");
                            modDateStruct[6] = new VvoStructElement("s", "UBYTE");
                            comm.GetDataStructG3(101, ref modDateStruct, false);
                            // The DateTime constructor throws on out-of-range parts such as month
                            // 0 or day 32. In that case the flag is cleared and modificationDate
                            // keeps its earlier value.
                            try
                            {
                                globalModificationCounter = modDateStruct[0].GetDataUInt32;
                                modificationDate = new DateTime(
                                    modDateStruct[3].GetDataUInt16,
                                    modDateStruct[2].GetDataByte,
                                    modDateStruct[1].GetDataByte,
                                    modDateStruct[4].GetDataByte,
                                    modDateStruct[5].GetDataByte,
                                    modDateStruct[6].GetDataByte);
                                modificationDateOk = true;
                            }
                            catch
                            {
                                modificationDateOk = false;
                            }

							// Calculate the actual time difference
							func = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as P3Functions;
							if (func.RealTimeClockAvailable(new DtmMethodArgument(devData, context)))
							{
                                VvoStructElement[] DayLightSavingStruct;

								// Read the time format
								DayLightSavingStruct = new VvoStructElement[1];
								// The first byte of slot 102 is the time format byte. It only
								// matters for the non-APL layout, where it decides how the hour is
								// converted.
								DayLightSavingStruct[0] = new VvoStructElement("mo", "UBYTE");
								comm.GetDataStructG3(102, ref DayLightSavingStruct, false);
								int daylightsaving = DayLightSavingStruct[0].GetDataByte;

								// Extract the system time
								VvoStructElement[] SystemTimeStruct;
								DateTime systemTime;

								if (P3Functions.IsApl(context.DeviceTypeId))
								{
                                    // The APL layout has no meridiem byte and lists its fields
                                    // year first, so no hour conversion is needed.
                                    SystemTimeStruct = new VvoStructElement[6];
									SystemTimeStruct[0] = new VvoStructElement("Year", "UWORD");
									SystemTimeStruct[1] = new VvoStructElement("Month", "UBYTE");
									SystemTimeStruct[2] = new VvoStructElement("Day", "UBYTE");
									SystemTimeStruct[3] = new VvoStructElement("Hour", "UBYTE");
									SystemTimeStruct[4] = new VvoStructElement("Minute", "UBYTE");
									SystemTimeStruct[5] = new VvoStructElement("Second", "UBYTE");
									comm.GetDataStructG3(103, ref SystemTimeStruct, false);
									// Now is captured before parsing so that an invalid device
									// time falls back to the same instant, which gives a
									// difference of exactly 0.
									DateTime now = DateTime.Now;
									try
									{
										systemTime = new DateTime(
											SystemTimeStruct[0].GetDataUInt16,
											SystemTimeStruct[1].GetDataByte,
											SystemTimeStruct[2].GetDataByte,
											SystemTimeStruct[3].GetDataByte,
											SystemTimeStruct[4].GetDataByte,
											SystemTimeStruct[5].GetDataByte);
									}
									catch
									{
										systemTime = now;
									}
									// OLE Automation dates count in days, so multiplying by 24 *
									// 3600 gives seconds. For example, PC time 10:00:30 against
									// device time 10:00:00 gives 30.
									actualTimeDifference = (now.ToOADate() - systemTime.ToOADate()) * 24 * 3600;
								}
                                else
                                {
                                    // This layout includes a meridiem byte, which the hour
                                    // conversion below reads.
                                    SystemTimeStruct = new VvoStructElement[7];
                                    SystemTimeStruct[0] = new VvoStructElement("yr", "UWORD");
                                    SystemTimeStruct[1] = new VvoStructElement("mo", "UBYTE");
                                    SystemTimeStruct[2] = new VvoStructElement("dy", "UBYTE");
                                    SystemTimeStruct[3] = new VvoStructElement("hr", "UBYTE");
                                    SystemTimeStruct[4] = new VvoStructElement("mi", "UBYTE");
                                    SystemTimeStruct[5] = new VvoStructElement("se", "UBYTE");
                                    SystemTimeStruct[6] = new VvoStructElement("meridiem", "UBYTE");
                                    comm.GetDataStructG3(103, ref SystemTimeStruct, false);
                                    int hr = SystemTimeStruct[3].GetDataByte;
                                    int meridiem = SystemTimeStruct[6].GetDataByte;
                                    // The hour is moved to 24-hour form only when the time format
                                    // byte is 1. An hour below 12 with meridiem flag 1 gets 12 added,
                                    // and hour 12 with any other meridiem flag becomes 0. For example,
                                    // hr 3 with meridiem 1 becomes 15. In every other case the hour
                                    // is used as read.
                                    if (daylightsaving == 1)
                                    {
                                        if (hr < 12)
                                        {
                                            if (meridiem == 1)
                                                hr += 12;
                                        }
                                        else if (hr == 12 && meridiem != 1)
                                            hr = 0;
                                    }
									try
									{
										systemTime = new DateTime(
											SystemTimeStruct[0].GetDataUInt16,
											SystemTimeStruct[1].GetDataByte,
											SystemTimeStruct[2].GetDataByte,
											hr,
											SystemTimeStruct[4].GetDataByte,
											SystemTimeStruct[5].GetDataByte);
									}
									catch
									{
										// On an invalid device time, the fallback and the Now in
										// the next statement are taken a moment apart, so the
										// difference is only close to 0.
										systemTime = DateTime.Now;
									}
									actualTimeDifference = (DateTime.Now.ToOADate() - systemTime.ToOADate()) * 24 * 3600;
								}
								// The difference is written here, and also kept in the field for
								// SetActualTimeDifference.
								devData.GetVariable("ActualTimeDifference").ValueDbl = actualTimeDifference;
								devData.GetVariable("ActualTimeDifference").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

								// Save the actual device time values
								devData.GetVariable("ActualDeviceTime").ValueDbl = systemTime.ToOADate();
								devData.GetVariable("ActualDeviceTime").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

								// Save the actual local and utc PC time
								DateTime pcTime = DateTime.Now;
								devData.GetVariable("ActualPcTime").ValueDbl = pcTime.ToOADate();
								devData.GetVariable("ActualPcTime").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
								// The same local reading is converted to UTC, so both PC values
								// stand for one instant.
								devData.GetVariable("ActualPcTimeUtc").ValueDbl = pcTime.ToUniversalTime().ToOADate();
								devData.GetVariable("ActualPcTimeUtc").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
							}

							state = States.done;
                            success = true;
                        }
                        else
                        {
                            // A successful retry check returns to uploadStep1, which rebuilds the
                            // packet and requests everything again.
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
                case States.done:
                    // This is the signal the caller waits for. Success and errorMessage are
                    // already set by this point.
                    commFunctionState = JobStates.done;
                    break;
            }
        }
        /// <summary>
        /// The message is "E", then the numeric comm status, a line break and the packet's error
        /// text. For example, status 5 gives "E5" on the first line.
        /// </summary>
        private void setError()
        {
            state = States.done;
            errorMessage = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
            success = false;
            commFunctionState = JobStates.done;
        }

        /// <summary>
        /// Releases the packet only if a request was built. When the counter list was empty, comm
        /// was never assigned by this class.
        /// </summary>
        public override void Cancel()
        {
            if (comm != null)
                comm.Release();
        }
        public override ChangeCounterArrayList ChangeCounterList { get { return changeCounters; } }
        /// <summary>
        /// Writes the stored difference as an online value. The null-conditional skips the call if
        /// the lookup returns null.
        /// </summary>
        public void SetActualTimeDifference(InstanceVariables devdata)
        {
            devData.GetVariable("ActualTimeDifference")?.SetOnlineValue(actualTimeDifference);
        }
        /// <summary>
        /// The counter is written whenever a parameter name for it exists. The date is written only
        /// for devices with a clock, using the flag set while parsing slot 101.
        /// </summary>
        public void SetModificationDate(InstanceVariables devdata)
        {
            P3Functions func = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as P3Functions;
            string parName = func.GetParNameGlobalChangeCounter();
            // An empty name means this device type has no global change counter parameter.
            if (parName != "")
            {
                devdata.GetVariable(parName).ValueLong = globalModificationCounter;
                devdata.GetVariable(parName).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }


            if (func.RealTimeClockAvailable(new DtmMethodArgument(devData, context)))
            {
                // The six date-part variables and LastModificationDate are all filled from the
                // same DateTime, so they agree with one another.
                if (modificationDateOk)
                {
                    string parYear = func.GetParNameGlobalChangeYear();
                    string parMonth = func.GetParNameGlobalChangeMonth();
                    string parDay = func.GetParNameGlobalChangeDay();
                    string parHour = func.GetParNameGlobalChangeHour();
                    string parMinute = func.GetParNameGlobalChangeMinute();
                    string parSecond = func.GetParNameGlobalChangeSecond();
                    devdata.GetVariable(parYear).ValueInt = modificationDate.Year;
                    devdata.GetVariable(parMonth).ValueInt = modificationDate.Month;
                    devdata.GetVariable(parDay).ValueInt = modificationDate.Day;
                    devdata.GetVariable(parHour).ValueInt = modificationDate.Hour;
                    devdata.GetVariable(parMinute).ValueInt = modificationDate.Minute;
                    devdata.GetVariable(parSecond).ValueInt = modificationDate.Second;
                    devdata.GetVariable("LastModificationDate").ValueDbl = modificationDate.ToOADate();
                    devdata.GetVariable(parYear).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    devdata.GetVariable(parMonth).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    devdata.GetVariable(parDay).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    devdata.GetVariable(parHour).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    devdata.GetVariable(parMinute).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    devdata.GetVariable(parSecond).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    devdata.GetVariable("LastModificationDate").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                }
                else
                {
                    // invalid date time received
                    devdata.GetVariable("LastModificationDate").ValueDbl = 0;
                    // On an invalid date, the value is reset to 0 and marked as default data, not
                    // as loaded.
                    devdata.GetVariable("LastModificationDate").Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                }
            }
        }
        /// <summary>
        /// Uses the func field, which DoJob assigns only during an upload step that had counters.
        /// Call this only after such a run.
        /// </summary>
        public void SetGlobalChangeCounter(InstanceVariables devdata)
        {

            string parName = func.GetParNameGlobalChangeCounter();
            devData.GetVariable(parName).ValueLong = globalModificationCounter;
            devData.GetVariable(parName).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }
        /// <summary>
        /// Rebuilds the name list the same way as DoJob and copies each counter's device value. It
        /// expects changeCounters to hold an entry for every name.
        /// </summary>
        public void SetChangeCounters(InstanceVariables devdata)
        {
            string[] list = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace).GetChangeCounterList(new DtmMethodArgument(devData, context)).Split(new char[] { ',' });
            for (int i = 0; i < list.Length; i++)
            {
                ChangeCounter c = changeCounters.GetItem(list[i]);
                devData.GetVariable(list[i]).ValueLong = c.CounterDevice;
                devdata.GetVariable(list[i]).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }
        }
    }
}
