/*
 * Moves one list-valued ProTrac parameter between the instance variables and the device through a
 * polled state machine. The constructor picks the upload or download start state from the
 * operation and takes the list length. Each DoJob call advances one step: the first step builds a
 * single packet with one entry per element at slot i, plus slots 100+i and 200+i for
 * autostandardize. The wait step polls until the packet completes and, for uploads, copies the
 * returned values back into the per-element variables. The done case then reports the job finished
 * on the following DoJob call, so the slot numbers used when building must match those used when
 * reading back.
 */
using System;
using System.Collections;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Uploads or downloads one list parameter of a ProTrac device, element by element, in a single
    /// packet whose slot numbers follow the list index.
    /// </summary>
    public class SpecialCommFunctionArrayListProTrac : SpecialCommFunctions
    {
        /// <summary>
        /// Current step of the job; the constructor sets it to uploadStep1 or downloadStep1, and
        /// each DoJob call moves it forward until it reaches done.
        /// </summary>
        private States state;
        private Variables.InstanceVariables devData;
        /// <summary>
        /// Number of list elements; it sets both the number of packet entries and the loop bound
        /// when reading back. For autostandardize, element slots 0 to inpCount-1 stay apart from
        /// the 100+i and 200+i slots only while the count is below 100.
        /// </summary>
        private int inpCount;
        /// <summary>
        /// Change counters searched by name in inputUploadRequired; the field holds the reference
        /// passed to the constructor.
        /// </summary>
        private ArrayList changeCounters;
        // the following varivales are used by ProTrac version dependent indexes
        private int offsetVal1 = 100;
        /// <summary>
        /// Slot base for the autostandardize triggers, used only from version J on: element 2 goes
        /// to slot 202.
        /// </summary>
        private int offsetVal2 = 200;
        /// <summary>
        /// Selects the address layout in every switch below; in the build steps, a name matching no
        /// case adds nothing to the packet.
        /// </summary>
        string listParName = "";
        
        private enum States
        {
            downloadStep1,
            downloadStep1Wait,
            uploadStep1,
            uploadStep1Wait,
            done
        }

        public SpecialCommFunctionArrayListProTrac(
            ZALVAREN.EddDtmSuite.Runtime.NetCommWrapper commServer,
            ZALVAREN.EddDtmSuite.Runtime.DtmContext context,
            CommFunctionOperations operation,
            string listParName,
            ArrayList changeCounters,
            ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData,
            ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList,
            ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transactions transactionsList)
            : base(commServer, context, operation)
        {
            // Only the upload operation starts the upload steps; any other operation value starts
            // the download steps.
            if (operation == CommFunctionOperations.upload) state = States.uploadStep1;
            else state = States.downloadStep1;
            this.changeCounters = changeCounters;
            this.devData = devData;
            this.listParName = listParName;
            // A helper instance is created here only to read the list length from devData.
            ProTracFunctions func = new ProTracFunctions();
            // The count is taken again in inputDownloadRequired, so a download uses the list
            // length current at that time.
            inpCount = func.GetArrayListCount(listParName, devData);
        }

        public override void DoJob()
        {
            // Scratch value for computed subindexes, overwritten for each element that needs one.
            int subIndex = 0;
            switch(state)
            {
                // Builds the whole write packet in one call; the packet is created even when the
                // check below finds no download is needed.
                case States.downloadStep1:
                    comm = commServer.NewCommPacket (NetCommWrapper.Command.download);
                    subIndex = 0;
                    // inputDownloadRequired also refreshes inpCount, so the loop below uses the
                    // current list length.
                    if( inputDownloadRequired())
                    {
                        if (inpCount > 0)
                        {
                            for (int i = 0; i < inpCount; i++)
                            {
                                // Each case adds an entry at slot i and then sets data on that
                                // same slot, so the value lands on the entry just added.
                                switch (listParName)
                                {
                                    case "TempCompTemp":
                                        // The unit value is placed into the index bytes, so the
                                        // address depends on the currently selected temperature
                                        // unit.
                                        comm.AddParameter(i, 187, true, ZALVAREN.EddDtmSuite.Runtime.CommJob.IndexBytes("3," + i.ToString() + ",1," + devData.GetVariable("TempCompUnit").ValueStr));
                                        comm.SetData(i, devData.GetVariable(listParName, "", 0, i).ValueStr);
                                        break;
                                    case "TempCompDensity":
                                        // Density entries differ from temperature entries only in
                                        // the third index byte, 0 instead of 1, and take the
                                        // density adjust unit; element 2 gives "3,2,0," followed
                                        // by that unit.
                                        comm.AddParameter(i, 187, true, ZALVAREN.EddDtmSuite.Runtime.CommJob.IndexBytes("3," + i.ToString() + ",0," + devData.GetVariable("DensityAdjustUnit").ValueStr));
                                        comm.SetData(i, devData.GetVariable(listParName, "", 0, i).ValueStr);
                                        break;
                                    case "TempCompApiDensity":
                                        // Here the element index comes first in the index bytes:
                                        // element 2 gives "2,1,104".
                                        comm.AddParameter(i, 177, true, ZALVAREN.EddDtmSuite.Runtime.CommJob.IndexBytes(i.ToString() + ",1,104"));
                                        comm.SetData(i, devData.GetVariable(listParName, "", 0, i).ValueStr);
                                        break;
                                    case "TempCompApiCoeff":
                                        // The coefficients start at subindex 4, so element 0 maps
                                        // to subindex 4 and element 2 to subindex 6.
                                        subIndex = 4 + i;
                                        comm.AddParameter(i, 177, true, ZALVAREN.EddDtmSuite.Runtime.CommJob.IndexBytes(subIndex.ToString() + ",1,251"));
                                        comm.SetData(i, devData.GetVariable(listParName, "", 0, i).ValueStr);
                                        break;
                                    case "InpXRayAddr":
                                        // The address lists all use 194, and the first index byte
                                        // picks the list: 0 summation, 1 autostandardize, 2 X-ray,
                                        // 4 norm comp.
                                        comm.AddParameter(i, 194, true, ZALVAREN.EddDtmSuite.Runtime.CommJob.IndexBytes("2," + i.ToString()));
                                        comm.SetData(i, devData.GetVariable(listParName, "", 0, i).ValueStr);
                                        break;
                                    case "InpAutostandardizeAddr":
                                        // A new helper is created for each element; it supplies
                                        // the version check and the name of the value variable.
                                        ProTracFunctions func = new ProTracFunctions();
                                        comm.AddParameter(i, 194, true, ZALVAREN.EddDtmSuite.Runtime.CommJob.IndexBytes("1," + i.ToString()));
                                        comm.SetData(i, devData.GetVariable(listParName, "", 0, i).ValueStr);
                                        // From version J on, each element also writes a value at
                                        // slot 100+i and a trigger at slot 200+i; for element 1
                                        // the value goes to subindex 184 and the trigger to
                                        // subindex 3.
                                        if (func.IsCompatibleVersion("J", devData))
                                        {
                                            subIndex = 183 + i;
                                            comm.AddParameter(this.offsetVal1 + i, 177, true, ZALVAREN.EddDtmSuite.Runtime.CommJob.IndexBytes(subIndex.ToString() + ",0," + devData.GetVariable("PvUnit").ValueInt.ToString()));
                                            // The unit byte is the integer PV unit, while the
                                            // value itself comes from the variable named by
                                            // GetInpAutostandardizeValName for the current
                                            // devData.
                                            comm.SetData(this.offsetVal1 + i, devData.GetVariable(func.GetInpAutostandardizeValName(devData), "", 0, i).ValueStr);
                                            subIndex = 2 + i;
                                            comm.AddParameter(this.offsetVal2 + i, 181, true, ZALVAREN.EddDtmSuite.Runtime.CommJob.IndexBytes(subIndex.ToString() + ",1"));
                                            comm.SetData(this.offsetVal2 + i, devData.GetVariable("InpAutostandardizeTrigger", "", 0, i).ValueStr);
                                        }
                                        else
                                        {
                                            // Before version J the value uses 187 with index bytes
                                            // "4,i,0," plus the PV unit, and no trigger is
                                            // written, so no 200+i slot is added.
                                            comm.AddParameter(this.offsetVal1 + i, 187, true, ZALVAREN.EddDtmSuite.Runtime.CommJob.IndexBytes("4," + i.ToString() + ",0," + devData.GetVariable("PvUnit").ValueInt.ToString()));
                                            comm.SetData(this.offsetVal1 + i, devData.GetVariable(func.GetInpAutostandardizeValName(devData), "", 0, i).ValueStr);
                                        }
                                        break;
                                    case "InpSummationAddr":
                                        comm.AddParameter(i, 194, true, ZALVAREN.EddDtmSuite.Runtime.CommJob.IndexBytes("0," + i.ToString()));
                                        comm.SetData(i, devData.GetVariable(listParName, "", 0, i).ValueStr);
                                        break;
                                    case "InpNormCompAddr":
                                        comm.AddParameter(i, 194, true, ZALVAREN.EddDtmSuite.Runtime.CommJob.IndexBytes("4," + i.ToString()));
                                        comm.SetData(i, devData.GetVariable(listParName, "", 0, i).ValueStr);
                                        break;

                                }
                            }
                        }
                        // When the count is zero an empty packet is still sent and awaited.
                        state = States.downloadStep1Wait;
                    }
                    else
                    {
                        // Nothing to write: the job finishes as successful without any traffic,
                        // and the done case reports completion on the next call.
                        state = States.done;
                        success = true;
                    }
                    break;

                case States.downloadStep1Wait:
                    // Progress is refreshed on every call, even before the packet completes.
                    progress = comm.GetProgress();
                    // The download ends once polling completes; it is successful only when the
                    // communication status is 0 or 1.
                    if( comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        state = States.done;
                        // commFunctionState is not set here; the done case sets it on the next
                        // DoJob call.
                        success = (commStatus == 0 || commStatus == 1);
                    }
                    break;

                // Upload builds the same addresses as download but without data; the slot numbers
                // used here must match those read back in uploadStep1Wait.
                case States.uploadStep1:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    subIndex = 0;
                    // inputUploadRequired does not refresh inpCount, so the length taken in the
                    // constructor is used for building and reading back.
                    if (inputUploadRequired()) 
                    {
                        if (inpCount > 0)
                        {
                            for (int i = 0; i < inpCount; i++)
                            {
                                switch( listParName )
                                {
                                    case "TempCompTemp":
                                        comm.AddParameter(i, 187, true, ZALVAREN.EddDtmSuite.Runtime.CommJob.IndexBytes("3," + i.ToString() + ",1," + devData.GetVariable("TempCompUnit").ValueStr));
                                        break;
                                    case "TempCompDensity":
                                        comm.AddParameter(i, 187, true, ZALVAREN.EddDtmSuite.Runtime.CommJob.IndexBytes("3," + i.ToString() + ",0," + devData.GetVariable("DensityAdjustUnit").ValueStr));
                                        break;
                                    case "TempCompApiDensity":
                                        comm.AddParameter(i, 177, true, ZALVAREN.EddDtmSuite.Runtime.CommJob.IndexBytes(i.ToString() + ",1,104"));
                                        break;
                                    case "TempCompApiCoeff":
                                        subIndex = 4 + i;
                                        comm.AddParameter(i, 177, true, ZALVAREN.EddDtmSuite.Runtime.CommJob.IndexBytes(subIndex.ToString() + ",1,251"));
                                        break;
                                    case "InpXRayAddr":
                                        comm.AddParameter(i, 194, true, ZALVAREN.EddDtmSuite.Runtime.CommJob.IndexBytes("2," + i.ToString()));
                                        break;
                                    case "InpAutostandardizeAddr":
                                        // Autostandardize requests the address at slot i and the
                                        // value at 100+i, and from version J on also the trigger
                                        // at 200+i.
                                        comm.AddParameter(i, 194, true, ZALVAREN.EddDtmSuite.Runtime.CommJob.IndexBytes("1," + i.ToString()));
                                        ProTracFunctions func = new ProTracFunctions();
                                        if (func.IsCompatibleVersion("J", devData))
                                        {
                                            subIndex = 183 + i;
                                            comm.AddParameter(this.offsetVal1 + i, 177, true, ZALVAREN.EddDtmSuite.Runtime.CommJob.IndexBytes(subIndex.ToString() + ",0," + devData.GetVariable("PvUnit").ValueInt.ToString()));
                                            subIndex = 2 + i;
                                            comm.AddParameter(this.offsetVal2 + i, 181, true, ZALVAREN.EddDtmSuite.Runtime.CommJob.IndexBytes(subIndex.ToString() + ",1"));
                                        }
                                        else
                                        {
                                            comm.AddParameter(this.offsetVal1 + i, 187, true, ZALVAREN.EddDtmSuite.Runtime.CommJob.IndexBytes("4," + i.ToString() + ",0," + devData.GetVariable("PvUnit").ValueInt.ToString()));
                                        }
                                        break;
                                    case "InpSummationAddr":
                                        comm.AddParameter(i, 194, true, ZALVAREN.EddDtmSuite.Runtime.CommJob.IndexBytes("0," + i.ToString()));
                                        break;
                                    case "InpNormCompAddr":
                                        comm.AddParameter(i, 194, true, ZALVAREN.EddDtmSuite.Runtime.CommJob.IndexBytes("4," + i.ToString()));
                                        break;

                                }
                            }
                        }
                        state = States.uploadStep1Wait;
                    }
                    else
                    {
                        // Same early finish as for download: success without traffic.
                        state = States.done;
                        success = true;
                    }
                    break;

                case States.uploadStep1Wait:
                    progress = comm.GetProgress();
                    if (comm.PollAsync())
                    {
                        // The reply is read only after polling reports that the packet has
                        // completed.
                        commStatus = comm.GetCommStatus();
                        // Status 1 is accepted here as well as 0.
                        if (commStatus == 0 || commStatus == 1)
                        {
                            for (int i=0; i < inpCount; i ++)
                            {
                                switch (listParName)
                                {
                                    case "InpXRayAddr":
                                    case "InpSummationAddr":
                                    case "InpNormCompAddr":
                                        // Address lists take integers from slot i.
                                        devData.GetVariable(listParName, "", 0, i).ValueInt = comm.GetDataInt(i);
                                        break;
                                    
                                    case "InpAutostandardizeAddr":
                                        ProTracFunctions func = new ProTracFunctions();
                                        devData.GetVariable(listParName, "", 0, i).ValueInt = comm.GetDataInt(i);
                                        // For autostandardize, slot 100+i is read in both
                                        // branches, since the upload adds that slot for every
                                        // version.
                                        devData.GetVariable(func.GetInpAutostandardizeValName(devData), "", 0, i).ValueDbl = comm.GetDataFloat(this.offsetVal1 + i);
                                        devData.GetVariable(func.GetInpAutostandardizeValName(devData), "", 0, i).Status = Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;                                
                                        // The trigger is read only from version J on, matching the
                                        // slots added when the packet was built.
                                        if (func.IsCompatibleVersion("J", devData))
                                        {
                                            devData.GetVariable("InpAutostandardizeTrigger", "", 0, i).ValueInt = comm.GetDataInt(this.offsetVal2 + i);
                                            devData.GetVariable("InpAutostandardizeTrigger", "", 0, i).Status = Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                        }
                                        break;
                                    default:
                                        // Temperature compensation lists are read as floating
                                        // point values, the address lists above as integers.
                                        devData.GetVariable(listParName, "", 0, i).ValueDbl = comm.GetDataFloat(i);
                                        break;
                                }
                                // Each element, whatever its list, is marked loaded and its
                                // modified count is reset to 0.
                                devData.GetVariable(listParName, "", 0, i).Status = Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                devData.GetVariable(listParName, "", 0, i).Modified = 0;
                            }
                            // The whole list is marked valid and unmodified only after all of its
                            // elements are stored.
                            devData.GetVariable(listParName).Status = Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            devData.GetVariable(listParName).Modified = 0;
                            state = States.done;
                            success = true;
                        }
                        else
                        {
                            state = States.done;
                            success = false;
                        }
                        // These lines run after both branches; the result follows the
                        // communication status.
                        state = States.done;
                        success = (commStatus == 0 || commStatus == 1);
                    }
                    break;
                
                // Apart from setError, this is the only place the job is reported finished, so the
                // caller sees completion one DoJob call after the result is set.
                case States.done:
                    commFunctionState = Runtime.CommJob.JobStates.done;
                    break;
            }
        }

        /// <summary>
        /// A download is needed if the list is not valid, and for autostandardize also if any of
        /// the related values is not valid.
        /// </summary>
        private bool inputDownloadRequired()
        {
            // Starts false; any element that needs writing sets it true, and the loop does not
            // stop early.
            bool ret = false;
            ProTracFunctions func = new ProTracFunctions();
            // Refreshes inpCount as a side effect, which the download loop then uses; with a count
            // of 0 no download is requested.
            inpCount = func.GetArrayListCount(listParName, devData);
            if (inpCount > 0)
            {
                for (int i = 0; i < inpCount; i++)
                {
                    // The list status is checked on every pass, though it does not depend on i.
                    if (devData.GetVariable(listParName).Status != Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded) ret = true;
                    // the autostandardize function depend on PV unitm therefore the variable must be checked
                    if (listParName == "InpAutostandardizeAddr")
                    {
                        // For autostandardize each element's value variable is checked too, so a
                        // single unloaded value at element 3 causes the whole list to be written.
                        if (devData.GetVariable(func.GetInpAutostandardizeValName(devData), "", 0, i).Status != Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded) ret = true;
                    }
                }
            }
            return ret;
        }


        /// <summary>
        /// The change counter is picked by list: address lists use the sum counter and temperature
        /// compensation lists use their own counter; any other name falls back to the sum counter.
        /// </summary>
        private bool inputUploadRequired()
        {
            bool ret = false;
            // Default counter name, kept for any list name matching neither group.
            string cname = "ChangeCounterSum";
            switch( listParName )
            {
                case "InpXRayAddr":
                case "InpAutostandardizeAddr":
                case "InpSummationAddr":
                case "InpNormCompAddr":
                    cname = "ChangeCounterSum";
                    break;
                case "TempCompTemp":
                case "TempCompDensity":
                case "TempCompApiDensity":
                case "TempCompApiCoeff":
                    cname = "ChangeCounterProcessTempComp";
                    break;
            }
            // The lookup uses IndexOf, so it relies on the equality of ChangeCounter matching by
            // name.
            int index = changeCounters.IndexOf(new ChangeCounter(cname));
            // A counter not found in the list gives -1 and leaves ret false at this point.
            if (index >= 0)
            {
                if (!(changeCounters[index] as ChangeCounter).IsEqual())
                {
                    ret = true;
                }
            }
            // The result of the counter comparison is overwritten, so an upload is always
            // requested.
            ret = true;
            return ret;
        }

        private void setError()
        {
            // Ends the job as failed and reports it done at once, without passing through the done
            // case.
            this.state = States.done;
            // Needs a packet that was already created; the message is the letter E with the
            // status, then the error text on a new line.
            this.errorMessage = "E" + this.comm.GetCommStatus().ToString() + "\n" + this.comm.GetErrorText();
            this.success = false;
            this.commFunctionState = Runtime.CommJob.JobStates.done;
        }

        public override void Cancel()
        {
            // Releases the packet only if one was created; state and success are left unchanged.
            if (this.comm != null) comm.Release();
        }

    }
}
