/*
 * Runs a fixed post-download sequence for one device as a state machine that the caller drives by
 * calling DoJob repeatedly, with each call doing at most one state's work. The first two download
 * packets rewrite the display-view measured-variable parameters for each eligible view whose
 * variable or format is not fully loaded. The first packet sends the flipped value ("1" becomes
 * "0", anything else becomes "1"), and the second sends the stored value. A third packet writes
 * the operation mode of each relay that MetV2Functions reports as pump control. The comm packet
 * created in a send state is the one its wait state polls and the one Cancel releases, while
 * DownloadRequired separately decides from a version check whether the sequence is needed.
 */
using static ZALVAREN.EddDtmSuite.Runtime.NetCommWrapper;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime;
using static ZALVAREN.EddDtmSuite.Runtime.CommPacket;
using System.Collections;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Transitions only ever move forward through States, so each of the three packets is built at
    /// most once per instance.
    /// </summary>
    public class SpecialCommFunctionPostDownloadMETV2 : SpecialCommFunctions
    {
        /// <summary>
        /// Each send state builds one packet and hands off to its Wait state, which polls until
        /// completion; the order is two display-view writes, then relay writes, then done.
        /// </summary>
        private enum States
        {
            uploadStep0,
            uploadStep0Wait,
            uploadStep1,
            uploadStep1Wait,
            downloadStepAbRelais,
            downloadStepAbRelaisWait,
            done
        };

        /// <summary>
        /// Current step, set to uploadStep0 by the constructor and only advanced from there.
        /// </summary>
        private States state;
        /// <summary>
        /// Instance variable store that supplies both the values to send and the load status that
        /// decides which ones are sent.
        /// </summary>
        private InstanceVariables devData;
        private ZalvarenSubDeviceId id;

        public SpecialCommFunctionPostDownloadMETV2(
            NetCommWrapper commServer,
            DtmContext context,
            CommFunctionOperations operation,
            InstanceVariables devData)
            : base(commServer, context, operation)
        {
            this.devData = devData;
            state = States.uploadStep0;
            id = new ZalvarenSubDeviceId(context.DeviceTypeId);
        }

        /// <summary>
        /// Call repeatedly until commFunctionState becomes done; in a Wait state a call returns
        /// without changing anything until PollAsync reports completion.
        /// </summary>
        public override void DoJob()
        {
            int displayViews;

            switch (state)
            {
                case States.uploadStep0:
                    // Read on each send step; it gates how many groups of three views are
                    // considered: views 18 to 20 always, 21 to 23 only when above 1, and 24 to 26
                    // only when above 2. With displayViews = 2, views 18 to 23 can be written and
                    // 24 to 26 are skipped.
                    displayViews = devData.GetVariable("DisplayViews").ValueInt;
                    // A new packet is created before any view is checked, so the wait state has a
                    // packet to poll even when no view qualifies.
                    comm = commServer.NewCommPacket(Command.download);
                    // A view is written when either its measured-variable or its format variable
                    // is not allDataLoaded; only when both are fully loaded is it left out.
                    if ((devData.GetVariable("DisplayViewAb18MeasuredVariables").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    || (devData.GetVariable("DisplayViewAb18MeasuredVariableFormat").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                    {
                        // Slot numbers follow the view groups: 0 to 2 for views 18 to 20, 10 to 12
                        // for 21 to 23, and 20 to 22 for 24 to 26, each using parameter 149 with
                        // index bytes 1,<view>,3.
                        comm.AddParameter(0, 149, true, CommJob.IndexBytes("1,18,3"));
                        // Sends the flipped value: a stored "1" goes out as "0", and any other
                        // value goes out as "1".
                        comm.SetData(0, devData.GetVariable("DisplayViewAb18MeasuredVariables").ValueStr == "1" ? "0" : "1");
                    };
                    if ((devData.GetVariable("DisplayViewAb19MeasuredVariables").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                        || (devData.GetVariable("DisplayViewAb19MeasuredVariableFormat").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                    {
                        comm.AddParameter(1, 149, true, CommJob.IndexBytes("1,19,3"));
                        comm.SetData(1, devData.GetVariable("DisplayViewAb19MeasuredVariables").ValueStr == "1" ? "0" : "1");
                    }
                    if ((devData.GetVariable("DisplayViewAb20MeasuredVariables").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                        || (devData.GetVariable("DisplayViewAb20MeasuredVariableFormat").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                    {
                        comm.AddParameter(2, 149, true, CommJob.IndexBytes("1,20,3"));
                        comm.SetData(2, devData.GetVariable("DisplayViewAb20MeasuredVariables").ValueStr == "1" ? "0" : "1");
                    };
                    if (displayViews > 1)
                    {
                        if ((devData.GetVariable("DisplayViewAb21MeasuredVariables").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                            || (devData.GetVariable("DisplayViewAb21MeasuredVariableFormat").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                        {
                            comm.AddParameter(10, 149, true, CommJob.IndexBytes("1,21,3"));
                            comm.SetData(10, devData.GetVariable("DisplayViewAb21MeasuredVariables").ValueStr == "1" ? "0" : "1");
                        };
                        if ((devData.GetVariable("DisplayViewAb22MeasuredVariables").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                            || (devData.GetVariable("DisplayViewAb22MeasuredVariableFormat").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                        {
                            comm.AddParameter(11, 149, true, CommJob.IndexBytes("1,22,3"));
                            comm.SetData(11, devData.GetVariable("DisplayViewAb22MeasuredVariables").ValueStr == "1" ? "0" : "1");
                        };
                        if ((devData.GetVariable("DisplayViewAb23MeasuredVariables").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                            || (devData.GetVariable("DisplayViewAb23MeasuredVariableFormat").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                        {
                            comm.AddParameter(12, 149, true, CommJob.IndexBytes("1,23,3"));
                            comm.SetData(12, devData.GetVariable("DisplayViewAb23MeasuredVariables").ValueStr == "1" ? "0" : "1");
                        }
                    };
                    if (displayViews > 2)
                    {
                        if ((devData.GetVariable("DisplayViewAb24MeasuredVariables").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                            || (devData.GetVariable("DisplayViewAb24MeasuredVariableFormat").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                        {
                            comm.AddParameter(20, 149, true, CommJob.IndexBytes("1,24,3"));
                            comm.SetData(20, devData.GetVariable("DisplayViewAb24MeasuredVariables").ValueStr == "1" ? "0" : "1");
                        };
                        if ((devData.GetVariable("DisplayViewAb25MeasuredVariables").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                            || (devData.GetVariable("DisplayViewAb25MeasuredVariableFormat").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                        {
                            comm.AddParameter(21, 149, true, CommJob.IndexBytes("1,25,3"));
                            comm.SetData(21, devData.GetVariable("DisplayViewAb25MeasuredVariables").ValueStr == "1" ? "0" : "1");
                        };
                        if ((devData.GetVariable("DisplayViewAb26MeasuredVariables").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                            || (devData.GetVariable("DisplayViewAb26MeasuredVariableFormat").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                        {
                            comm.AddParameter(22, 149, true, CommJob.IndexBytes("1,26,3"));
                            comm.SetData(22, devData.GetVariable("DisplayViewAb26MeasuredVariables").ValueStr == "1" ? "0" : "1");
                        }
                    }
                    state = States.uploadStep0Wait;
                    break;

                case States.uploadStep0Wait:
                    // Not finished yet: the state is left unchanged so the next DoJob call polls
                    // again.
                    if (comm.PollAsync() != true)
                        break;
                    // The status is kept in commStatus before moving on to the second display-view
                    // write.
                    commStatus = comm.GetCommStatus();
                    if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                    {
                    }
                    else
                    {
                    }
                    state = States.uploadStep1;
                    break;

                // Uses the same views, slots and load-status conditions as uploadStep0, but each
                // slot now carries the stored value unchanged; for a stored "1", the first packet
                // sent "0" and this one sends "1".
                case States.uploadStep1:
                    displayViews = devData.GetVariable("DisplayViews").ValueInt;
                    comm = commServer.NewCommPacket(Command.download);
                    if ((devData.GetVariable("DisplayViewAb18MeasuredVariables").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    || (devData.GetVariable("DisplayViewAb18MeasuredVariableFormat").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                    {
                        comm.AddParameter(0, 149, true, CommJob.IndexBytes("1,18,3"));
                        comm.SetData(0, devData.GetVariable("DisplayViewAb18MeasuredVariables").ValueStr);
                    };
                    if ((devData.GetVariable("DisplayViewAb19MeasuredVariables").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                        || (devData.GetVariable("DisplayViewAb19MeasuredVariableFormat").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                    {
                        comm.AddParameter(1, 149, true, CommJob.IndexBytes("1,19,3"));
                        comm.SetData(1, devData.GetVariable("DisplayViewAb19MeasuredVariables").ValueStr);
                    }
                    if ((devData.GetVariable("DisplayViewAb20MeasuredVariables").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                        || (devData.GetVariable("DisplayViewAb20MeasuredVariableFormat").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                    {
                        comm.AddParameter(2, 149, true, CommJob.IndexBytes("1,20,3"));
                        comm.SetData(2, devData.GetVariable("DisplayViewAb20MeasuredVariables").ValueStr);
                    };
                    if (displayViews > 1)
                    {
                        if ((devData.GetVariable("DisplayViewAb21MeasuredVariables").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                            || (devData.GetVariable("DisplayViewAb21MeasuredVariableFormat").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                        {
                            comm.AddParameter(10, 149, true, CommJob.IndexBytes("1,21,3"));
                            comm.SetData(10, devData.GetVariable("DisplayViewAb21MeasuredVariables").ValueStr);
                        };
                        if ((devData.GetVariable("DisplayViewAb22MeasuredVariables").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                            || (devData.GetVariable("DisplayViewAb22MeasuredVariableFormat").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                        {
                            comm.AddParameter(11, 149, true, CommJob.IndexBytes("1,22,3"));
                            comm.SetData(11, devData.GetVariable("DisplayViewAb22MeasuredVariables").ValueStr);
                        };
                        if ((devData.GetVariable("DisplayViewAb23MeasuredVariables").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                            || (devData.GetVariable("DisplayViewAb23MeasuredVariableFormat").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                        {
                            comm.AddParameter(12, 149, true, CommJob.IndexBytes("1,23,3"));
                            comm.SetData(12, devData.GetVariable("DisplayViewAb23MeasuredVariables").ValueStr);
                        }
                    };
                    if (displayViews > 2)
                    {
                        if ((devData.GetVariable("DisplayViewAb24MeasuredVariables").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                            || (devData.GetVariable("DisplayViewAb24MeasuredVariableFormat").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                        {
                            comm.AddParameter(20, 149, true, CommJob.IndexBytes("1,24,3"));
                            comm.SetData(20, devData.GetVariable("DisplayViewAb24MeasuredVariables").ValueStr);
                        };
                        if ((devData.GetVariable("DisplayViewAb25MeasuredVariables").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                            || (devData.GetVariable("DisplayViewAb25MeasuredVariableFormat").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                        {
                            comm.AddParameter(21, 149, true, CommJob.IndexBytes("1,25,3"));
                            comm.SetData(21, devData.GetVariable("DisplayViewAb25MeasuredVariables").ValueStr);
                        };
                        if ((devData.GetVariable("DisplayViewAb26MeasuredVariables").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                            || (devData.GetVariable("DisplayViewAb26MeasuredVariableFormat").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                        {
                            comm.AddParameter(22, 149, true, CommJob.IndexBytes("1,26,3"));
                            comm.SetData(22, devData.GetVariable("DisplayViewAb26MeasuredVariables").ValueStr);
                        }
                    }
                    state = States.uploadStep1Wait;
                    break;

                case States.uploadStep1Wait:
                    // Same polling rule as the first wait: stay here until the packet completes.
                    if (comm.PollAsync() != true)
                        break;
                    // As after the first write, the status is kept in commStatus and the relay
                    // step follows.
                    commStatus = comm.GetCommStatus();
                    if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                    {
                    }
                    else
                    {
                    }
                    state = States.downloadStepAbRelais;
                    break;

                case States.downloadStepAbRelais:
                    // A fresh MetV2Functions maps relay numbers to blocks and tests each block for
                    // pump control.
                    MetV2Functions metV2 = new MetV2Functions();
                    // Relays are numbered 1 to MaxRelaisCount; a value of 0 or less leaves the
                    // loop empty, and the packet goes out with no parameters.
                    int maxRelaisCount = devData.GetVariable("MaxRelaisCount").ValueInt;
                    comm = commServer.NewCommPacket(Command.download);
                    // Each matching relay gets its own slot, counting up from slot 1.
                    int itemRelDataSet = 1;

                    for (int i = 1; i <= maxRelaisCount; i++)
                    {
                        // Relay item number i is turned into its block number for the AB relais
                        // area of this device type; the block, not i, is used for the variable
                        // lookup and the index bytes.
                        int block = metV2.BlockNoFromItemNo(i, "AB", "relais", context.DeviceTypeId);
                        // Built anew for each relay from the same devData and context, with null
                        // as the third argument.
                        DtmMethodArgument methodArgs = new DtmMethodArgument(devData, context, null);

                        // Only pump-control relays are considered, and among them only those whose
                        // operation mode is not fully loaded.
                        if (metV2.IsRelayPumpControl(methodArgs, block))
                        {
                            if (devData.GetVariable("AbRelaisOperationMode", "AB", block).Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                            {
                                // Parameter 81 with index bytes 0,<block>,3. For example, if
                                // relays 1 to 3 exist and only relays 1 and 3 qualify, slot 1 gets
                                // relay 1's block and slot 2 gets relay 3's block.
                                comm.AddParameter(
                                    itemRelDataSet,
                                    81,
                                    true,
                                    CommJob.IndexBytes("0," + block.ToString() + ",3"));
                                comm.SetData(itemRelDataSet, devData.GetVariable("AbRelaisOperationMode", "AB", block).ValueStr);
                                itemRelDataSet++;
                            };
                        };
                    };
                    state = States.downloadStepAbRelaisWait;
                    break;

                case States.downloadStepAbRelaisWait:
                    // Polls the relay packet on each call until it completes, then keeps its
                    // status.
                    if (comm.PollAsync() != true)
                        break;
                    commStatus = comm.GetCommStatus();
                    if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                    {
                    }
                    else
                    {
                    }
                    state = States.done;
                    break;

                // success is set true for every path that reaches this state.
                case States.done:
                    success = true;
                    commFunctionState = CommJob.JobStates.done;
                    break;
            } // switch
        } // DoJob

        /// <summary>
        /// Releases the current packet if one exists; before the first send state runs, comm may
        /// still be null.
        /// </summary>
        public override void Cancel()
        {
            if (comm != null)
                comm.Release();
        }

        /// <summary>
        /// Returns true only when MetV2Functions finds the device data not compatible with version
        /// "D", using a new MetV2Functions for each call.
        /// </summary>
        public bool DownloadRequired(ArrayList changeCounters)
        {
            bool downloadRequired = false;

            MetV2Functions metV2 = new MetV2Functions();
            if (!metV2.IsCompatibleVersion("D", devData))
            {
                downloadRequired = true;
            };

            return downloadRequired;
        }
    }
}
