/*
 * Writes the PC's current local date and time to the device as one six-field structure, or reads
 * such a structure back, using the G3 packet calls. Each DoJob call either builds a packet or
 * polls it, and the done state reports completion; only status 0 counts as success here. A
 * download updates no instance variables. An upload only parses the reply into modificationDate
 * and modificationDateOk. SetModificationDate must be called afterwards to copy that result into
 * six per-field variables and the combined LastModificationDate.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public class SpecialCommFunctionModificationDateP3 : SpecialCommFunctions
    {
        private enum States
        {
            downloadStep1,
            downloadStep1Wait,
            uploadStep1,
            uploadStep1Wait,
            done,
        }
        private States state;
        private ChangeCounterArrayList changeCounters;

        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;

        /// <summary>
        /// Filled only by an upload that parses. modificationDateOk tells SetModificationDate
        /// whether this holds a device value.
        /// </summary>
        private DateTime modificationDate;
        private bool modificationDateOk;

        public SpecialCommFunctionModificationDateP3(NetCommWrapper commServer, DtmContext context, CommFunctionOperations operation, InstanceVariables devData, Parameters parList, Transactions transactionsList)
            : base(commServer, context, operation)
        {
            // Overwritten below: the first state depends only on the operation, and anything but
            // upload means download.
            state = States.uploadStep1;

            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            changeCounters = new ChangeCounterArrayList();
            modificationDateOk = false;

            if (operation == CommFunctionOperations.upload)
                state = States.uploadStep1;
            else
                state = States.downloadStep1;
        }

        public override void DoJob()
        {
            switch (state)
            {
                case States.downloadStep1:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    comm.AddParameterG3(1, 0x0098); // 152

                    DateTime dt = DateTime.Now;
                    
                    // The write order is day, month, year, hour, minute, second. The year is a
                    // 16-bit field and the rest are single bytes, all given as plain decimal
                    // strings.
                    CommPacket.VvoStructElement[] writeStruct = new CommPacket.VvoStructElement[6];
                    writeStruct[0] = new CommPacket.VvoStructElement("LastModificationDate_LastChangeDay", "UBYTE", dt.Day.ToString()); // Tag-Dezimal
                    writeStruct[1] = new CommPacket.VvoStructElement("LastModificationDate_LastChangeMonth", "UBYTE", dt.Month.ToString()); // Monat
                    writeStruct[2] = new CommPacket.VvoStructElement("LastModificationDate_LastChangeYear", "UWORD", dt.Year.ToString()); // Jahr
                    writeStruct[3] = new CommPacket.VvoStructElement("LastModificationDate_LastChangeHour", "UBYTE", dt.Hour.ToString()); // Uhrzeit-Stunde
                    writeStruct[4] = new CommPacket.VvoStructElement("LastModificationDate_LastChangeMinute", "UBYTE", dt.Minute.ToString()); // Uhrzeit-Minute
                    writeStruct[5] = new CommPacket.VvoStructElement("LastModificationDate_LastChangeSecond", "UBYTE", dt.Second.ToString()); // Uhrzeit-Sekunde

                    // Passed by ref; the structure is sent under the parameter index 1 added
                    // above.
                    comm.SetDataStructG3(1, ref writeStruct);
                    state = States.downloadStep1Wait;
                    break;
                case States.downloadStep1Wait:
                    progress = comm.GetProgress();
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // Unlike the non-P3 job, status 1 counts as an error here.
                        if (commStatus == 0)
                        {
                            state = States.done;
                            success = true;
                        }
                        else
                        {
                            setError();
                        }
                    }
                    break;
                case States.uploadStep1:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    
                    // The reply is read back below under the same parameter index 1.
                    comm.AddParameterG3(1, 14, transactionsList, 1, null);

                    state = States.uploadStep1Wait;
                    break;
                case States.uploadStep1Wait:
                    progress = comm.GetProgress();

                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            CommPacket.VvoStructElement[] readStruct = comm.ReadDataStructG3(1);
                      
                            try
                            {
                                // The reply is read at indexes 1 to 6 as day, month, year, hour,
                                // minute, second, one place later than the write layout. A reply
                                // with fewer than seven elements, or any out-of-range part, throws
                                // and is caught below.
                                modificationDate = new DateTime(readStruct[3].GetDataUInt16, readStruct[2].GetDataByte, readStruct[1].GetDataByte, readStruct[4].GetDataByte, readStruct[5].GetDataByte, readStruct[6].GetDataByte);
                                modificationDateOk = true;
                            }
                            catch
                            {
                                // A bad date still ends the job with success = true. Only
                                // modificationDateOk records the failure, so SetModificationDate
                                // clears the value instead of setting it.
                                modificationDateOk = false;
                            }

                            state = States.done;
                            success = true;
                        }
                        else
                        {
                           setError();
                        }
                    }
                    break;
                case States.done:
                    commFunctionState = CommJob.JobStates.done;
                    break;
            }
        }

        /// <summary>
        /// Ends the job at once with success false. The message is "E" plus the packet's status, a
        /// newline and the packet's error text.
        /// </summary>
        private void setError()
        {
            state = States.done;
            errorMessage = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
            success = false;
            commFunctionState = CommJob.JobStates.done;
        }

        public override void Cancel()
        {
            if (comm != null)
                comm.Release();
        }

        /// <summary>
        /// Call this after an upload has completed. Example: a parsed time of 12:00:00 puts that
        /// day's whole-day OLE Automation count plus 0.5 into LastModificationDate, 12 into the
        /// hour variable and 0 into minute and second.
        /// </summary>
        public void SetModificationDate(InstanceVariables devdata)
        {
            if (modificationDateOk)
            {
                // The cast throws InvalidCastException if the functions object for this namespace
                // is not P3Functions. The names of the six per-field variables come from that
                // object, not from fixed strings here.
                P3Functions functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                string parNameLastModificationDateStandardChangeYear = functions.GetParNameGlobalChangeYear();
                string parNameLastModificationDateStandardChangeMonth = functions.GetParNameGlobalChangeMonth();
                string parNameLastModificationDateStandardChangeDay = functions.GetParNameGlobalChangeDay();
                string parNameLastModificationDateStandardChangeHour = functions.GetParNameGlobalChangeHour();
                string parNameLastModificationDateStandardChangeMinute = functions.GetParNameGlobalChangeMinute();
                string parNameLastModificationDateStandardChangeSecond = functions.GetParNameGlobalChangeSecond();


                // All seven values are written first, then all seven statuses are set to
                // allDataLoaded.
                devdata.GetVariable(parNameLastModificationDateStandardChangeYear).ValueInt = modificationDate.Year;
                devdata.GetVariable(parNameLastModificationDateStandardChangeMonth).ValueInt = modificationDate.Month;
                devdata.GetVariable(parNameLastModificationDateStandardChangeDay).ValueInt = modificationDate.Day;
                devdata.GetVariable(parNameLastModificationDateStandardChangeHour).ValueInt = modificationDate.Hour;
                devdata.GetVariable(parNameLastModificationDateStandardChangeMinute).ValueInt = modificationDate.Minute;
                devdata.GetVariable(parNameLastModificationDateStandardChangeSecond).ValueInt = modificationDate.Second;
                devdata.GetVariable("LastModificationDate").ValueDbl = modificationDate.ToOADate();

                devdata.GetVariable(parNameLastModificationDateStandardChangeYear).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                devdata.GetVariable(parNameLastModificationDateStandardChangeMonth).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                devdata.GetVariable(parNameLastModificationDateStandardChangeDay).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                devdata.GetVariable(parNameLastModificationDateStandardChangeHour).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                devdata.GetVariable(parNameLastModificationDateStandardChangeMinute).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                devdata.GetVariable(parNameLastModificationDateStandardChangeSecond).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                devdata.GetVariable("LastModificationDate").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }
            else
            {
                // With no usable date, the combined value is cleared to 0.0 and marked
                // defaultData, and the per-field variables are left unchanged.
                devdata.GetVariable("LastModificationDate").ValueDbl = 0.0;
                devdata.GetVariable("LastModificationDate").Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
            }
        }
    }
}
