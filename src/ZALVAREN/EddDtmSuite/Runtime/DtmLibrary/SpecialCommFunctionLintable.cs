/*
 * Moves a linearization table between the device and two InstanceVariableArray tables, one holding
 * x values and one holding y values, over asynchronous NetCommWrapper packets. The constructor
 * picks the upload or download path. Each DoJob call either builds a packet or polls the pending
 * one, so callers must keep calling DoJob until commFunctionState reaches done. An upload reads
 * points 0 and 1 first and stops early when point 1's x value reaches endValue. Otherwise it reads
 * the remaining x values and then the remaining y values, while a download writes every point in
 * one packet. The change-counter checks decide whether a transfer is needed at all.
 */
using System;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Class to realize the Lintable upload and download
    /// </summary>
    public class SpecialCommFunctionLintable : SpecialCommFunctions
    {
        /// <summary>
        /// Lintable execution states
        /// </summary>
        private enum States
        {
            /// <summary>
            /// Upload states come in pairs: a step state builds and starts a packet, and its Wait
            /// state polls that packet. The upload runs step 1, 2, 3 in order unless step 1 ends it
            /// early.
            /// </summary>
            uploadStep1,
            uploadStep1Wait,
            uploadStep2,
            uploadStep2Wait,
            uploadStep3,
            uploadStep3Wait,
            /// <summary>
            /// Download uses a single build-and-poll pair of states.
            /// </summary>
            download,
            downloadWait,
            /// <summary>
            /// Terminal state, reached on success and on error alike; DoJob does nothing more once
            /// here.
            /// </summary>
            done
        }

        /// <summary>
        /// Used as the first component of every index string sent to the device.
        /// </summary>
        int tableNo = 0;
        /// <summary>
        /// Taken only from tableX's count, yet every loop also indexes tableY with it, so tableY
        /// needs matching entries.
        /// </summary>
        int tableLength = 0;
        double endValue = 100;                      // Default with 100, see also EndValue.

        /// <summary>
        /// Changed only by the constructor, DoJob and setError.
        /// </summary>
        States state;
        InstanceVariableArray tableX = null;       // x values
        InstanceVariableArray tableY = null;       // y values

        public SpecialCommFunctionLintable(NetCommWrapper commServer, DtmContext context, CommFunctionOperations operation, int tableNo, InstanceVariableArray tableX, InstanceVariableArray tableY)
          : base(commServer, context, operation)
        {
            this.tableNo = tableNo;
            this.tableX = tableX;
            this.tableY = tableY;
            // For example, a tableX with 10 variables gives tableLength 10: step 1 reads points 0
            // and 1, and steps 2 and 3 read points 2 through 9.
            tableLength = tableX.Variables.Count;
            endValue = 100;

            if (operation == CommFunctionOperations.upload)
            {
                state = States.uploadStep1;
            }
            else
            {
                // Every operation other than upload takes the download path.
                state = States.download;
            }
        }

        /// <summary>
        /// Set the lintable maximum as final endValue.
        /// </summary>
        public double EndValue { get { return endValue; } set { endValue = value; } }

        /// <summary>
        /// Perform the Lintable upload and download function
        /// </summary>
        public override void DoJob()
        {
            int i;

            #region upload state machine

            // Each call advances at most one state and never blocks; a Wait state stays put until
            // PollAsync reports completion.
            switch (state)
            {
                case States.uploadStep1:
                    for (i = 2; i < tableLength; i++)
                    {
                        // Before reading, every point from index 2 upward is preset to endValue
                        // and marked validModified. If the upload stops after the first two
                        // points, the rest of the table already holds the end value. Points 0 and
                        // 1 are left as they are because the first read overwrites them.
                        InstanceVariable vt = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, i));
                        // Because this preset runs on the first DoJob call, EndValue must be set
                        // before that call for a new end value to be used here.
                        vt.ValueStr = endValue.ToString();

                        vt.Status = InstanceDataStatusTypes.validModified;

                        vt = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, i));
                        vt.ValueStr = endValue.ToString();
                        vt.Status = InstanceDataStatusTypes.validModified;
                    }
                    // The four parameters request x and y of point 0 and x and y of point 1. The
                    // parameter indices 0 to 3 are the slots that GetDataString reads back in the
                    // wait state.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);   // Query Locate min x-Wert      use async call
                    comm.AddParameter(0, 70, true, CommJob.IndexBytes(tableNo.ToString() + ",0,0"));
                    comm.AddParameter(1, 70, true, CommJob.IndexBytes(tableNo.ToString() + ",0,1"));
                    comm.AddParameter(2, 70, true, CommJob.IndexBytes(tableNo.ToString() + ",1,0"));
                    comm.AddParameter(3, 70, true, CommJob.IndexBytes(tableNo.ToString() + ",1,1"));

                    state = States.uploadStep1Wait;
                    break;
                case States.uploadStep1Wait:
                    // While the request is still running, nothing changes and the caller simply
                    // calls DoJob again.
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();

                        // A status of 0 is success. Any other value goes to setError, which leaves
                        // the endValue presets from step 1 in the tables.
                        if (commStatus == 0)
                        {
                            // Slot 0 goes to x of point 0, slot 1 to y of point 0, slot 2 to x of
                            // point 1 and slot 3 to y of point 1, mirroring the parameter order.
                            InstanceVariable vt = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, 0));
                            vt.ValueStr = comm.GetDataString(0);
                            vt.Status = InstanceDataStatusTypes.allDataLoaded;

                            vt = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, 0));
                            vt.ValueStr = comm.GetDataString(1);
                            vt.Status = InstanceDataStatusTypes.allDataLoaded;

                            vt = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, 1));
                            vt.ValueStr = comm.GetDataString(2);
                            vt.Status = InstanceDataStatusTypes.allDataLoaded;

                            vt = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, 1));
                            vt.ValueStr = comm.GetDataString(3);
                            vt.Status = InstanceDataStatusTypes.allDataLoaded;

                            // For example, with endValue 100 and x of point 1 read as 100, the
                            // upload ends here. Points 2 and up then keep the endValue preset from
                            // step 1.
                            if (DtmMethodsBase.DoubleParse(tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, 1)).ValueStr) >= endValue)
                            {
                                // Static pressure sensor only contains two values.
                                // So leave the upload.

                                tableX.Status = InstanceDataStatusTypes.allDataLoaded;
                                tableY.Status = InstanceDataStatusTypes.allDataLoaded;

                                // Setting success and the done job state together is what tells
                                // callers the transfer finished.
                                state = States.done;
                                success = true;
                                commFunctionState = CommJob.JobStates.done;
                            }
                            else
                            {
                                state = States.uploadStep2;
                            }
                        }
                        else
                        {
                            setError();
                        }
                    }
                    break;
                case States.uploadStep2:
                    // Each parameter index equals its point index, starting at 2, so
                    // GetDataString(i) in the wait state reads the matching slot. When tableLength
                    // is 2 or less, the packet gets no parameters.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);   // Query Locate all x-Werte      use async call
                    for (i = 2; i < tableLength; i++)
                    {
                        comm.AddParameter(i, 70, true, CommJob.IndexBytes(tableNo.ToString() + "," + i.ToString() + ",0"));
                    }
                    state = States.uploadStep2Wait;
                    break;
                case States.uploadStep2Wait:
                    // The x read fills the first half of the progress range and the y read the
                    // second half. For example, a packet progress of 0.4 gives 0.2 here and 0.7 in
                    // step 3.
                    progress = 0.5 * comm.GetProgress();
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();

                        if (commStatus == 0)
                        {
                            // Only x entries from point 2 upward change here; the y entries keep
                            // the endValue preset until step 3 finishes.
                            for (i = 2; i < tableLength; i++)
                            {
                                InstanceVariable vt = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, i));
                                vt.ValueStr = comm.GetDataString(i);
                                vt.Status = InstanceDataStatusTypes.allDataLoaded;
                            }
                            state = States.uploadStep3;
                        }
                        else
                        {
                            setError();
                        }
                    }
                    break;
                case States.uploadStep3:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);    // Query Locate all y-values   use async call
                    for (i = 2; i < tableLength; i++)
                    {
                        // Same point indexing as step 2, but with 1 as the last component,
                        // matching the y slots used in step 1.
                        comm.AddParameter(i, 70, true, CommJob.IndexBytes(tableNo.ToString() + "," + i.ToString() + ",1"));
                    }
                    state = States.uploadStep3Wait;
                    break;
                case States.uploadStep3Wait:
                    progress = 0.5 + 0.5 * comm.GetProgress();
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();

                        if (commStatus == 0)
                        {
                            for (i = 2; i < tableLength; i++)
                            {
                                InstanceVariable vt = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, i));
                                vt.ValueStr = comm.GetDataString(i);
                                vt.Status = InstanceDataStatusTypes.allDataLoaded;
                            }
                            // The array-level statuses are set only after every point has been
                            // read, and these are the statuses UpDnloadRequired checks.
                            tableX.Status = InstanceDataStatusTypes.allDataLoaded;
                            tableY.Status = InstanceDataStatusTypes.allDataLoaded;

                            state = States.done;
                            success = true;
                            commFunctionState = CommJob.JobStates.done;
                        }
                        else
                        {
                            setError();
                        }
                    }

                    break;

                #endregion

                #region download state machine

                case States.download:

                    // Update all tableX values
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);   // Write Locate all x-values        use async call
                    // Download parameters are numbered consecutively from 1: x values take 1 to
                    // tableLength and y values take the following numbers. For example, with
                    // tableLength 3, x uses 1 to 3 and y uses 4 to 6.
                    int n = 1;
                    for (i = 0; i < tableLength; i++)
                    {
                        InstanceVariable vt = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, i));
                        comm.AddParameter(n, 70, true, CommJob.IndexBytes(tableNo.ToString() + "," + i.ToString() + ",0"));
                        // Sends the string value the variable holds at the moment the packet is
                        // built.
                        comm.SetData(n, vt.ValueStr);
                        n++;
                    }

                    for (i = 0; i < tableLength; i++)
                    {
                        InstanceVariable vt = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, i));
                        comm.AddParameter(n, 70, true, CommJob.IndexBytes(tableNo.ToString() + "," + i.ToString() + ",1"));
                        comm.SetData(n, vt.ValueStr);
                        n++;
                    }
                    state = States.downloadWait;
                    break;
                case States.downloadWait:
                    // A single packet covers the whole download, so its progress is passed through
                    // unscaled.
                    progress = comm.GetProgress();
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();

                        if (commStatus == 0)
                        {
                            // Item statuses become allDataLoaded only on success; on failure they
                            // stay as they were.
                            for (i = 0; i < tableLength; i++)
                            {
                                InstanceVariable vt = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, i));
                                vt.Status = InstanceDataStatusTypes.allDataLoaded;
                            }
                            for (i = 0; i < tableLength; i++)
                            {
                                InstanceVariable vt = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, i));
                                vt.Status = InstanceDataStatusTypes.allDataLoaded;
                            }
                            tableX.Status = InstanceDataStatusTypes.allDataLoaded;
                            tableY.Status = InstanceDataStatusTypes.allDataLoaded;

                            state = States.done;
                            success = true;
                            commFunctionState = CommJob.JobStates.done;
                        }
                        else
                        {
                            setError();
                        }
                    }
                    break;

                #endregion

                // Extra calls after completion are harmless no-ops.
                case States.done:
                    break;
            }
        }

        /// <summary>
        /// Sets the states for aborting the upload and download function
        /// </summary>
        private void setError()
        {
            // Ending in done stops any further DoJob work. The message is "E", the status code, a
            // newline and the packet's error text; for example, status 5 gives "E5", a newline,
            // then the text.
            state = States.done;
            errorMessage = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
            success = false;
            commFunctionState = CommJob.JobStates.done;
        }

        /// <summary>
        /// Gets the X table of the uploaded or downloaded values
        /// </summary>
        /// <returns>Returns the table</returns>
        public InstanceVariableArray GetTableX()
        {
            // Returns the same array given to the constructor, so the caller sees values written
            // in place.
            return tableX;
        }

        /// <summary>
        /// Gets the Y table of the uploaded or downloaded values
        /// </summary>
        /// <returns>Returns the table</returns>
        public InstanceVariableArray GetTableY()
        {
            return tableY;
        }

        public override void Cancel()
        {
            // Releases the pending packet if one was ever created; state, success and
            // commFunctionState are left untouched.
            if (comm != null) comm.Release();
        }

        /// <summary>
        /// A transfer is needed when the "ChangeCounterLinTable" counter is present and no longer
        /// equal, or when either table is not allDataLoaded. If the counter is missing from the
        /// list, only the table status decides.
        /// </summary>
        public bool UpDnloadRequired(ArrayList changeCounters)
        {
            bool upDnloadRequired = false;

            string chCntStr = "ChangeCounterLinTable";
            // ArrayList.IndexOf compares entries with Equals against a ChangeCounter built from
            // the name alone. A result of -1 means the counter is absent and is ignored.
            int chCntIdx = changeCounters.IndexOf(new ChangeCounter(chCntStr));
            if (chCntIdx >= 0)
            {
                ChangeCounter chCnt = changeCounters[chCntIdx] as ChangeCounter;
                if (!chCnt.IsEqual())
                {
                    upDnloadRequired = true;
                }
            }
            // After a failed transfer this class never sets the array status to allDataLoaded, so
            // this check asks for a transfer again.
            if (!(tableX.Status == InstanceDataStatusTypes.allDataLoaded))
            {
                upDnloadRequired = true;
            }
            if (!(tableY.Status == InstanceDataStatusTypes.allDataLoaded))
            {
                upDnloadRequired = true;
            }

            return upDnloadRequired;
        }
        /// <summary>
        /// Applies the same rule as UpDnloadRequired but looks for the counter named
        /// "ChangeCounterSensLin"; the table status checks are identical.
        /// </summary>
        public bool UpDnloadRequiredSensLin(ArrayList changeCounters)
        {
            bool upDnloadRequired = false;

            string chCntStr = "ChangeCounterSensLin";
            int chCntIdx = changeCounters.IndexOf(new ChangeCounter(chCntStr));
            if (chCntIdx >= 0)
            {
                ChangeCounter chCnt = changeCounters[chCntIdx] as ChangeCounter;
                if (!chCnt.IsEqual())
                {
                    upDnloadRequired = true;
                }
            }
            if (!(tableX.Status == InstanceDataStatusTypes.allDataLoaded))
            {
                upDnloadRequired = true;
            }
            if (!(tableY.Status == InstanceDataStatusTypes.allDataLoaded))
            {
                upDnloadRequired = true;
            }

            return upDnloadRequired;
        }
    }
}
