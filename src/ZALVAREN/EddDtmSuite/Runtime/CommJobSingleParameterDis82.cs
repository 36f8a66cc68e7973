/*
 * Computes a device state for the "$DeviceState" special id of a single-parameter job.
 * initSpecialFunction builds one upload packet of eleven reads. doSpecialFunction is polled until
 * that packet completes. It then copies the results into a private copy of the instance variables
 * and marks which HART and display selections are valid. DisFunctions turns those values into a
 * state, which is converted to a frame diagnosis code and stored on the matching item. A failed
 * read marks the item with a communication error instead. The comm field links the two methods:
 * initSpecialFunction creates it and doSpecialFunction clears it when the read ends.
 */
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class CommJobSingleParameterDis82 : CommJobSingleParameter
    {
        /// <summary>
        /// uninitialized means no special read was armed, so doSpecialFunction returns false;
        /// upload1 means the packet built in initSpecialFunction is being polled.
        /// </summary>
        private enum funcStates
        {
            uninitialized,
            upload1
        }

        private funcStates funcState;
        /// <summary>
        /// Kept from initSpecialFunction so that doSpecialFunction can look up the result item by
        /// the same id.
        /// </summary>
        private string specialFunctionId;
        /// <summary>
        /// Holds the last calculated state and is set only after a successful read.
        /// </summary>
        private int devStat;
        /// <summary>
        /// Receives the values read from the device and is handed to the state calculation through
        /// DtmMethodArgument.
        /// </summary>
        private InstanceVariables devData;

        public CommJobSingleParameterDis82(JobRequestData initData, NetCommWrapper commServer, TextProvider dictionary,
            Transactions transactionsList, Parameters parameterList, DtmContext context, InstanceVariables devData,
            FdtSingleDeviceParameter singleDeviceParameterHandler)
            :
            base(initData, commServer, dictionary, transactionsList, parameterList, context,
                singleDeviceParameterHandler)
        {
            specialFunctionId = "";
            funcState = funcStates.uninitialized;
            devStat = 0;

            // Works on a copy made by serializing and deserializing, so filling in device values
            // does not change the caller's instance data.
            this.devData = InstanceVariables.DeSerialize(devData.Serialize());
        }

        /// <summary>
        /// Records the id. For "$DeviceState" it also creates the upload packet in comm and arms
        /// upload1.
        /// </summary>
        protected override bool initSpecialFunction(string funcId)
        {
            specialFunctionId = funcId;
            switch (specialFunctionId)
            {
                case "$DeviceState":
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                    // One structure read fetches everything the state calculation needs, at packet
                    // positions 0 to 10. doSpecialFunction reads the values back by these same
                    // positions.
                    comm.AddParameter(0, 157, true, CommJob.IndexBytes("1"));
                    // Positions 1 to 4 read parameter 72 with first index i and second index 1.
                    // For example, i = 3 sends {3, 1}. These four values become the HART variable
                    // states.
                    for (int i = 1; i <= 4; i++)
                        comm.AddParameter(i, 72, true, new int[] { i, 1 });
                    comm.AddParameter(5, 29, true, new int[] { 0 });
                    comm.AddParameter(6, 127, true, new int[] { 1, 0 });

                    // Positions 7 to 10 read parameter 149 with middle index 18 to 21 and become
                    // the four displayed value selections.
                    comm.AddParameter(7, 149, true, new int[] { 1, 18, 3 });
                    comm.AddParameter(8, 149, true, new int[] { 1, 19, 3 });
                    comm.AddParameter(9, 149, true, new int[] { 1, 20, 3 });
                    comm.AddParameter(10, 149, true, new int[] { 1, 21, 3 });

                    // Ids other than "$DeviceState" still return true but leave funcState
                    // unchanged.
                    funcState = funcStates.upload1;
                    break;
            }

            return true;
        }

        /// <summary>
        /// Returns false while the packet is still pending or when nothing was armed. It returns
        /// true once the packet completes, after commStatus has been set.
        /// </summary>
        protected override bool doSpecialFunction()
        {
            bool ret = false;
            switch (funcState)
            {
                case funcStates.upload1:
                    if (comm.PollAsync())
                    {
                        this.commStatus = comm.GetCommStatus();
                        // Can be null if the special id is not in itemList. It is dereferenced
                        // below without a check.
                        DtmItemListItem dtmItem = this.getItemFromList(specialFunctionId, itemList);
                        // Status 0 or 1 counts as a successful read; a higher status takes the
                        // error branch.
                        if (this.commStatus <= 1)
                        {
                            // Loopstatus and HartCommunication get no per-parameter status check,
                            // so they are stored whatever their individual read status was.
                            this.devData.GetVariable("Loopstatus").ValueInt = comm.GetDataInt(0);
                            this.devData.GetVariable("HartCommunication").ValueInt = comm.GetDataInt(5);

                            // The four HART variable states are taken only when this value is 820.
                            // In every other case they are marked invalid so the state calculation
                            // does not use them.
                            if (this.devData.GetVariable("HartCommunication").ValueInt == 820)
                            {
                                this.devData.GetVariable("HartPvState").ValueInt = comm.GetDataInt(1);
                                this.devData.GetVariable("HartSvState").ValueInt = comm.GetDataInt(2);
                                this.devData.GetVariable("HartTvState").ValueInt = comm.GetDataInt(3);
                                this.devData.GetVariable("HartQvState").ValueInt = comm.GetDataInt(4);

                                // A per-parameter status of 0 marks the value as loaded; any other
                                // status marks it invalidModified. This excludes a failed sub-read
                                // even when the packet as a whole succeeded.
                                this.devData.GetVariable("HartPvState").Status = comm.GetParameterStatus(1) == 0 ? InstanceVariables.InstanceDataStatusTypes.allDataLoaded : InstanceVariables.InstanceDataStatusTypes.invalidModified;
                                this.devData.GetVariable("HartSvState").Status = comm.GetParameterStatus(2) == 0 ? InstanceVariables.InstanceDataStatusTypes.allDataLoaded : InstanceVariables.InstanceDataStatusTypes.invalidModified;
                                this.devData.GetVariable("HartTvState").Status = comm.GetParameterStatus(3) == 0 ? InstanceVariables.InstanceDataStatusTypes.allDataLoaded : InstanceVariables.InstanceDataStatusTypes.invalidModified;
                                this.devData.GetVariable("HartQvState").Status = comm.GetParameterStatus(4) == 0 ? InstanceVariables.InstanceDataStatusTypes.allDataLoaded : InstanceVariables.InstanceDataStatusTypes.invalidModified;
                            }
                            else
                            {
                                this.devData.GetVariable("HartPvState").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                                this.devData.GetVariable("HartSvState").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                                this.devData.GetVariable("HartTvState").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                                this.devData.GetVariable("HartQvState").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                            }

                            // The page id at position 6 is stored without a status update, unlike
                            // the four selections that follow.
                            this.devData.GetVariable("PlicscomPageIdSel").ValueInt = comm.GetDataInt(6);
                            this.devData.GetVariable("DisplayedValue1Sel").ValueInt = comm.GetDataInt(7);
                            this.devData.GetVariable("DisplayedValue2Sel").ValueInt = comm.GetDataInt(8);
                            this.devData.GetVariable("DisplayedValue3Sel").ValueInt = comm.GetDataInt(9);
                            this.devData.GetVariable("DisplayedValue4Sel").ValueInt = comm.GetDataInt(10);

                            this.devData.GetVariable("DisplayedValue1Sel").Status = comm.GetParameterStatus(7) == 0 ? InstanceVariables.InstanceDataStatusTypes.allDataLoaded : InstanceVariables.InstanceDataStatusTypes.invalidModified;
                            this.devData.GetVariable("DisplayedValue2Sel").Status = comm.GetParameterStatus(8) == 0 ? InstanceVariables.InstanceDataStatusTypes.allDataLoaded : InstanceVariables.InstanceDataStatusTypes.invalidModified;
                            this.devData.GetVariable("DisplayedValue3Sel").Status = comm.GetParameterStatus(9) == 0 ? InstanceVariables.InstanceDataStatusTypes.allDataLoaded : InstanceVariables.InstanceDataStatusTypes.invalidModified;
                            this.devData.GetVariable("DisplayedValue4Sel").Status = comm.GetParameterStatus(10) == 0 ? InstanceVariables.InstanceDataStatusTypes.allDataLoaded : InstanceVariables.InstanceDataStatusTypes.invalidModified;

                            DisFunctions dintf = new DisFunctions();
                            DtmMethodArgument args = new DtmMethodArgument(this.devData, this.context, this.dictionary);

                            // The calculation reads the variables filled above through args, so it
                            // must run after all of those assignments.
                            devStat = dintf.CalculateDeviceState(args);

                            // The calculated device state goes through the NAMUR icon index and
                            // then into the frame diagnosis code.
                            dtmItem.Value = dintf.GetDiagnoseStatusForPactware(dintf.GetNamurStatusIconIndex(args, devStat.ToString()));
                        }
                        else
                        {
                            // On a failed read the value "4" and parameter status 128 are
                            // reported, together with a communication error.
                            dtmItem.Value = "4";
                            dtmItem.ParameterStatus = 128;
                            dtmItem.CommError = true;
                        }

                        // Both branches clear comm and return true, so the special read ends
                        // whatever its outcome. funcState stays upload1.
                        comm = null;
                        ret = true;
                    }
                    break;
            }

            return ret;
        }
    }
}
