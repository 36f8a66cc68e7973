/*
 * Moves the input addresses of one application type between devData and the device, advancing one
 * state per DoJob call. The constructor picks the upload or download start state and maps the
 * application type to an index element and an address variable name. Download first asks
 * inputDownloadRequired whether anything is not Valid, then sends one packet with address slots
 * and, for stdSlave, value and trigger slots. Upload builds the same slot layout without any
 * status check and copies the results back into devData after the poll completes. Both paths
 * finish in done, where a later DoJob call sets commFunctionState; setError sets it at once.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime;
using static ZALVAREN.EddDtmSuite.Runtime.CommJob;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Transfers the input addresses of one application type. For PAC it also transfers the
    /// autostandardize values, plus the trigger values when IsCompatibleVersion("J") holds.
    /// </summary>
    public class SpecialCommFunctionInputsProTrac : SpecialCommFunctions
    {
        /// <summary>
        /// Download runs downloadStep1 and then downloadStep1Wait, upload runs uploadStep1 and then
        /// uploadStep1Wait, and both end in done.
        /// </summary>
        enum States
        {
            downloadStep1,
            downloadStep1Wait,
            uploadStep1,
            uploadStep1Wait,
            done
        };
        States state;
        InstanceVariables devData;
        /// <summary>
        /// Selects the address variable, the index element and whether the extra stdSlave value and
        /// trigger slots are used.
        /// </summary>
        ProTracFunctions.Applications applicationType;
        /// <summary>
        /// Slot layout: addresses use slot i, values 100 + i and triggers 200 + i. The ranges stay
        /// apart only while the input count is at most 100.
        /// </summary>
        int offsetVal1 = 100;
        int offsetVal2 = 200;
        /// <summary>
        /// Bounds every slot loop; the constructor sets it, and on download inputDownloadRequired
        /// overwrites it before any slot is added.
        /// </summary>
        int inpCount;
        /// <summary>
        /// First element of the 0xC2 address index, so input i of xRayAlarm is addressed as "2,i".
        /// </summary>
        int parInputIdx1;
        String parAdrName = "";

        /// <summary>
        /// Supplies the input counts, the version check and the name of the autostandardize value
        /// variable; each job creates its own instance.
        /// </summary>
        ProTracFunctions funcPt;

        public SpecialCommFunctionInputsProTrac(NetCommWrapper commServer, DtmContext context, CommFunctionOperations operation, ProTracFunctions.Applications appType, InstanceVariables devData, Parameters parList, Transactions transactionsList)
        : base(commServer, context, operation)
        {
            // Any operation other than upload takes the download path.
            if (operation == CommFunctionOperations.upload)
                state = States.uploadStep1;
            else
                state = States.downloadStep1;
            this.devData = devData;
            this.applicationType = appType;
            funcPt = new ProTracFunctions();
            parInputIdx1 = 0;
            // An application type not listed keeps index 0 and an empty address name.
            switch (applicationType)
            {
                case ProTracFunctions.Applications.xRayAlarm:
                    parInputIdx1 = 2;
                    parAdrName = "InpXRayAddr";
                    break;
                case ProTracFunctions.Applications.stdSlave:
                    parInputIdx1 = 1;
                    parAdrName = "InpAutostandardizeAddr";
                    break;
                case ProTracFunctions.Applications.summationSlave:
                    parInputIdx1 = 0;
                    parAdrName = "InpSummationAddr";
                    break;
                case ProTracFunctions.Applications.normCompensation:
                    parInputIdx1 = 4;
                    parAdrName = "InpNormCompAddr";
                    break;
                default:
                    break;
            }

            // This count is used for upload. For download, inputDownloadRequired replaces it with
            // GetSlaveInputCount.
            inpCount = funcPt.GetInputCount(applicationType, devData);
        }


        public override void DoJob()
        {
            switch (state)
            {
                // The packet is created before the check; when nothing needs writing it is never
                // polled, but comm still refers to it for Cancel.
                case States.downloadStep1:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    // Must run before the loop below, because it sets the inpCount that the loop
                    // uses.
                    if (inputDownloadRequired())
                    {
                        if (inpCount > 0)
                        {
                            for (int i = 0; i < inpCount; i++)
                            {
                                // For stdSlave and input 3, the address goes into slot 3 with
                                // index "1,3".
                                comm.AddParameter(i, 0xC2, true, CommJob.IndexBytes(parInputIdx1.ToString() + "," + i.ToString()));
                                // The address is sent in its string form, while upload stores the
                                // read value back through ValueInt.
                                comm.SetData(i, devData.GetVariable(parAdrName, "", 0, i).ValueStr);

                                if (applicationType == ProTracFunctions.Applications.stdSlave)
                                {
                                    // This check chooses between the 0xB1 value plus 0xB5 trigger
                                    // layout and the single 0xBB value layout, and upload and
                                    // inputDownloadRequired apply the same test.
                                    if (funcPt.IsCompatibleVersion("J", devData))
                                    {
                                        // For i = 2 this gives index 185 for the value and "4,1"
                                        // for the trigger. PvUnit is appended as the last value
                                        // index element.
                                        int j = 183 + i;
                                        comm.AddParameter(offsetVal1 + i, 0xB1, true, CommJob.IndexBytes(j.ToString() + ",0," + devData.GetVariable("PvUnit").ValueInt.ToString()));
                                        comm.SetData(offsetVal1 + i, devData.GetVariable(funcPt.GetInpAutostandardizeValName(devData), "", 0, i).ValueStr);
                                        j = 2 + i;
                                        comm.AddParameter(offsetVal2 + i, 0xB5, true, CommJob.IndexBytes(j.ToString() + ",1"));
                                        comm.SetData(offsetVal2 + i, devData.GetVariable("InpAutostandardizeTrigger", "", 0, i).ValueStr);
                                    }
                                    else
                                    {
                                        // Versions failing the check write the value through 0xBB
                                        // with no trigger. Input 1 gives "4,1,0,<PvUnit>".
                                        comm.AddParameter(offsetVal1 + i, 0xBB, true, CommJob.IndexBytes("4," + i.ToString() + ",0," + devData.GetVariable("PvUnit").ValueInt.ToString()));
                                        comm.SetData(offsetVal1 + i, devData.GetVariable(funcPt.GetInpAutostandardizeValName(devData), "", 0, i).ValueStr);
                                    }
                                }
                            }
                        }
                        // Only reached with at least one slot, because inputDownloadRequired
                        // returns true only when inpCount is above 0.
                        state = States.downloadStep1Wait;
                    }
                    else
                    {
                        // If every variable is already Valid, no packet is sent and the job still
                        // succeeds.
                        state = States.done;
                        success = true;
                    }
                    break;
                case States.downloadStep1Wait:
                    // Progress is refreshed on every call, including calls where the poll has not
                    // yet finished.
                    progress = comm.GetProgress();

                    // Completion counts as success only with communication status 0 or 1.
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if ((commStatus == 0) || (commStatus == 1))
                        {
                            state = States.done;
                            success = true;
                        }
                        else
                            setError();
                    }
                    break;
                case States.uploadStep1:
                    // Every input is read on each upload, whatever the variable statuses are.
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                    // A count of 0 gives an empty packet that is still polled, and the read-back
                    // loop then does nothing.
                    if (inpCount > 0)
                    {
                        for (int i = 0; i < inpCount; i++)
                        {
                            // Uses the same slot and index layout as the download, so the results
                            // can be read back by slot number.
                            comm.AddParameter(i, 0xC2, true, CommJob.IndexBytes(parInputIdx1.ToString() + "," + i.ToString()));
                            if (applicationType == ProTracFunctions.Applications.stdSlave)
                            {
                                if (funcPt.IsCompatibleVersion("J", devData))
                                {
                                    int j = 183 + i;
                                    comm.AddParameter(offsetVal1 + i, 0xB1, true, CommJob.IndexBytes(j.ToString() + ",0," + devData.GetVariable("PvUnit").ValueInt.ToString()));
                                    j = 2 + i;
                                    comm.AddParameter(offsetVal2 + i, 0xB5, true, CommJob.IndexBytes(j.ToString() + ",1"));
                                }
                                else
                                {
                                    // The index starts with a fixed 4 and carries the input number
                                    // as its second element, while the 0xB1 layout shifts its
                                    // first element by the input number instead.
                                    comm.AddParameter(offsetVal1 + i, 0xBB, true, CommJob.IndexBytes("4," + i.ToString() + ",0," + devData.GetVariable("PvUnit").ValueInt.ToString()));
                                }
                            }
                        }
                    }
                    state = States.uploadStep1Wait;
                    break;
                case States.uploadStep1Wait:
                    progress = comm.GetProgress();

                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // Statuses 0 and 1 are accepted. Any other status ends the job without
                        // success and leaves all variables unchanged.
                        if ((commStatus == 0) || (commStatus == 1))
                        {
                            // Iterates over the constructor's inpCount, the same count that was
                            // used to add the slots.
                            for (int i = 0; i < inpCount; i++)
                            {
                                // Each address is read as an integer from slot i and marked Valid,
                                // so a later download skips it.
                                devData.GetVariable(parAdrName, "", 0, i).ValueInt = comm.GetDataInt(i);
                                devData.GetVariable(parAdrName, "", 0, i).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                if (applicationType == ProTracFunctions.Applications.stdSlave)
                                {
                                    // The value slots are read back only for PAC, matching the
                                    // slots added in uploadStep1.
                                    devData.GetVariable(funcPt.GetInpAutostandardizeValName(devData), "", 0, i).ValueInt = comm.GetDataInt(offsetVal1 + i);
                                    devData.GetVariable(funcPt.GetInpAutostandardizeValName(devData), "", 0, i).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                    // The trigger is read back only under the same version check
                                    // that added its slot. IsCompatibleVersion is asked again for
                                    // every input.
                                    if (funcPt.IsCompatibleVersion("J", devData))
                                    {
                                        devData.GetVariable("InpAutostandardizeTrigger", "", 0, i).ValueInt = comm.GetDataInt(offsetVal2 + i);
                                        devData.GetVariable("InpAutostandardizeTrigger", "", 0, i).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                    }
                                }
                            }
                            state = States.done;
                            success = true;
                        }
                        else
                        {
                            // No error message is set on this path, unlike setError, and
                            // commFunctionState is set only by the next DoJob in done.
                            state = States.done;
                            success = false;
                        }
                    }
                    break;
                // Success is not set in this state, so every path sets it before it moves to done.
                case States.done:
                    commFunctionState = CommJob.JobStates.done;
                    break;
            }
        }


        /// <summary>
        /// Returns true if any address, or for PAC any autostandardize value or trigger (the latter
        /// only for compatible version "J"), is not Valid. A slave input count of 0 returns false
        /// and sets inpCount to 0.
        /// </summary>
        bool inputDownloadRequired()
        {
            bool downloadRequired = false;

            // Uses GetSlaveInputCount, which may differ from the GetInputCount value set in the
            // constructor. The result stays in inpCount for downloadStep1.
            inpCount = funcPt.GetSlaveInputCount(applicationType, devData);
            if (inpCount > 0)
            {
                for (int i = 0; i < inpCount; i++)
                {
                    // The loop does not stop at the first match, so every input is checked on each
                    // call.
                    if (devData.GetVariable(parAdrName, "", 0, i).Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                        downloadRequired = true;
                    if (applicationType == ProTracFunctions.Applications.stdSlave)
                    {
                        if (devData.GetVariable(funcPt.GetInpAutostandardizeValName(devData), "", 0, i).Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                            downloadRequired = true;
                        if (funcPt.IsCompatibleVersion("J", devData))
                        {
                            if (devData.GetVariable("InpAutostandardizeTrigger", "", 0, i).Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                                downloadRequired = true;
                        }
                    }
                }
            }
            return downloadRequired;
        }

        /// <summary>
        /// Ends the job at once. Status 7, for example, gives "E7" followed by the error text on
        /// the next line.
        /// </summary>
        void setError()
        {
            state = States.done;
            errorMessage = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
            success = false;
            commFunctionState = CommJob.JobStates.done;
        }


        /// <summary>
        /// Releases the packet if one exists; a job cancelled before its first DoJob has none.
        /// </summary>
        public override void Cancel()
        {
            if (comm != null)
                comm.Release();
        }
    }
}
