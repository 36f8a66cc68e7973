/*
 * Sends edited adjustment, tube diameter and application values to the device as a chain of
 * single-step states, driven by repeated DoJob calls. Min and max adjustments are written in two
 * packets, ordered by the device's current max values, which are read first. Flex sub-devices then
 * get an optional tube diameter write and a loop that re-reads a correction parameter, followed by
 * the six application selections sent one by one. Sub-devices of type son instead run a separate
 * unfreeze-curves job to its end. Names of parameters written here are added to the caller's
 * changedParameterList.
 */
using System;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public class SpecialCommFunctionPreDownloadSPF : SpecialCommFunctions
    {
        /// <summary>
        /// Declared in roughly the order the steps run. The flex path and the son path branch at
        /// initApplication, and done has no handler of its own.
        /// </summary>
        private enum States
        {
            uploadStep1,
            uploadStep1Wait,
            downloadStep1,
            downloadStep1Wait,
            downloadStep2,
            downloadStep2Wait,
            downloadStepTube,
            downloadStepTubeWait,
            uploadStepCorrection,
            uploadStepCorrectionWait,
            initApplication,
            waitApplication,
            downloadApplication,
            downloadApplicationWait,
            PropVelocityCorrection,
            PropVelocityCorrectionWait,
            done,
        }

        private States state;
        /// <summary>
        /// Unit code text placed in the index string of the physical-value parameters.
        /// </summary>
        private String unitCode;
        private InstanceVariables devData;
        private Parameters parList;
        private Transactions transactionsList;
        /// <summary>
        /// Current max percent read back from the device, used only to choose the write order of
        /// the percent values.
        /// </summary>
        private double percentMax;
        /// <summary>
        /// Current max physical value read back from the device, used only to choose the write
        /// order of the physical values.
        /// </summary>
        private double distMax;
        /// <summary>
        /// Position in the application list of the next name to check. It is reset to 0 in
        /// initApplication.
        /// </summary>
        private int applicationIdx;
        ZalvarenSubDeviceId subDeviceId;
        /// <summary>
        /// Sub-job created only on the son path and driven from PropVelocityCorrectionWait.
        /// </summary>
        private SpecialCommFunctionUnfreezeCurves unfreezeCurves;
        /// <summary>
        /// The constructor stores the caller's ArrayList object, so names added here are seen by
        /// the caller.
        /// </summary>
        private ArrayList changedParameterList;

        /// <summary>
        /// The names must match both an instance variable and a Parameter name for a value to be
        /// sent. The list is processed left to right.
        /// </summary>
        string applicationListStr = "MediumSolidSel,ApplicationTypeSel,FastChangeOfLevelSel,VesselLiquidSel,VesselSolidSel,MediumLiquidSel";           //TubeDiameter is downloaded in State 'downloadStepTube'


        /// <summary>
        /// Constructor
        /// </summary>
        public SpecialCommFunctionPreDownloadSPF(NetCommWrapper commServer,
                                                 DtmContext context,
                                                 CommFunctionOperations operation,
                                                 InstanceVariables devData,
                                                 Parameters parList,
                                                 Transactions transactionsList,
                                                 String unitCode,
                                                 ref ArrayList changedParameterList)
            : base(commServer, context, operation)
        {
            // The job always starts by checking whether the adjustment values need writing.
            state = States.uploadStep1;
            this.unitCode = unitCode;
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionsList;
            this.changedParameterList = changedParameterList;
        }

        /// <summary>
        /// Runs one step per call. States that build a packet return at once, and the matching Wait
        /// state polls it on later calls.
        /// </summary>
        public override void DoJob()
        {
            switch (state)
            {
                case States.uploadStep1:
                    // If none of the four adjustment values is modified, the upload and both
                    // adjustment downloads are skipped, and the sub-device type picks the next
                    // branch.
                    if (devData.GetVariable("AdjustMinPercent").Status != InstanceVariables.InstanceDataStatusTypes.validModified &&
                        devData.GetVariable("AdjustMaxPercent").Status != InstanceVariables.InstanceDataStatusTypes.validModified &&
                        devData.GetVariable("AdjustMinPhysical").Status != InstanceVariables.InstanceDataStatusTypes.validModified &&
                        devData.GetVariable("AdjustMaxPhysical").Status != InstanceVariables.InstanceDataStatusTypes.validModified)
                    {
                        // The sub-device type is parsed from the SubDeviceType string. Only the
                        // flex type goes to the tube step; every other type goes to
                        // initApplication.
                        subDeviceId = new ZalvarenSubDeviceId(devData.Variables["SubDeviceType"].ValueStr);
                        if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
                        {
                            state = States.downloadStepTube;
                        }
                        else
                        {
                            state = States.initApplication;
                        }
                        break;
                    }
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    // Reads two values: the max physical value at unit code index 1 (slot 0) and
                    // the max percent at index 3 of group 57 (slot 1).
                    comm.AddParameter(0, 1, true, CommJob.IndexBytes("1,1," + unitCode + ",1"));
                    comm.AddParameter(1, 1, true, CommJob.IndexBytes("1,3,57,1"));
                    // All four adjustment names are reported as changed, even if only one of them
                    // was edited.
                    changedParameterList.Add("AdjustMinPercent");
                    changedParameterList.Add("AdjustMaxPercent");
                    changedParameterList.Add("AdjustMinPhysical");
                    changedParameterList.Add("AdjustMaxPhysical");

                    state = States.uploadStep1Wait;
                    break;
                case States.uploadStep1Wait:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            // Slot order matches the AddParameter calls above: slot 0 holds the
                            // distance and slot 1 holds the percent.
                            distMax = comm.GetDataFloat(0);
                            percentMax = comm.GetDataFloat(1);
                            state = States.downloadStep1;
                        }
                        else
                        {
                            setError();
                        }
                    }
                    break;
                case States.downloadStep1:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    // The write order keeps the first write from setting min above the device's
                    // stored max. Example: stored max 100 and new min 20 means 100 >= 20, so the
                    // min goes first. Stored max 10 and new min 20 means the new max goes first.
                    if (percentMax >= DtmMethodsBase.DoubleParse(devData.GetVariable("AdjustMinPercent").ValueStr))
                    {
                        comm.AddParameter(0, 1, true, CommJob.IndexBytes("1,2,57,1"));
                        comm.SetData(0, devData.GetVariable("AdjustMinPercent").ValueStr);
                    }
                    else
                    {
                        comm.AddParameter(0, 1, true, CommJob.IndexBytes("1,3,57,1"));
                        comm.SetData(0, devData.GetVariable("AdjustMaxPercent").ValueStr);
                    }

                    // The same ordering rule applies to the physical pair, using the read-back
                    // distMax against the new AdjustMinPhysical.
                    if (distMax >= DtmMethodsBase.DoubleParse(devData.GetVariable("AdjustMinPhysical").ValueStr))
                    {
                        comm.AddParameter(1, 1, true, CommJob.IndexBytes("1,0," + unitCode + ",1"));
                        comm.SetData(1, devData.GetVariable("AdjustMinPhysical").ValueStr);
                    }
                    else
                    {
                        comm.AddParameter(1, 1, true, CommJob.IndexBytes("1,1," + unitCode + ",1"));
                        comm.SetData(1, devData.GetVariable("AdjustMaxPhysical").ValueStr);
                    }
                    state = States.downloadStep1Wait;
                    break;
                case States.downloadStep1Wait:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // Status 0 and 1 are both accepted for these downloads. Upload steps
                        // require exactly 0.
                        if (commStatus <= 1)
                        {
                            state = States.downloadStep2;
                        }
                        else
                        {
                            setError();
                        }
                    }
                    break;

                case States.downloadStep2:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                    // Uses the same comparison as downloadStep1 but writes the other value of each
                    // pair, so after both steps all four values have been sent.
                    if (percentMax >= DtmMethodsBase.DoubleParse(devData.GetVariable("AdjustMinPercent").ValueStr))
                    {
                        comm.AddParameter(0, 1, true, CommJob.IndexBytes("1,3,57,1"));
                        comm.SetData(0, devData.GetVariable("AdjustMaxPercent").ValueStr);
                    }
                    else
                    {
                        comm.AddParameter(0, 1, true, CommJob.IndexBytes("1,2,57,1"));
                        comm.SetData(0, devData.GetVariable("AdjustMinPercent").ValueStr);
                    }

                    if (distMax >= DtmMethodsBase.DoubleParse(devData.GetVariable("AdjustMinPhysical").ValueStr))
                    {
                        comm.AddParameter(1, 1, true, CommJob.IndexBytes("1,1," + unitCode + ",1"));
                        comm.SetData(1, devData.GetVariable("AdjustMaxPhysical").ValueStr);
                    }
                    else
                    {
                        comm.AddParameter(1, 1, true, CommJob.IndexBytes("1,0," + unitCode + ",1"));
                        comm.SetData(1, devData.GetVariable("AdjustMinPhysical").ValueStr);
                    }
                    state = States.downloadStep2Wait;
                    break;
                case States.downloadStep2Wait:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus <= 1)
                        {
                            // Repeats the branch from uploadStep1, because both the skip path and
                            // the write path must reach the same next step.
                            subDeviceId = new ZalvarenSubDeviceId(devData.Variables["SubDeviceType"].ValueStr);
                            if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
                            {
                                state = States.downloadStepTube;
                            }
                            else
                            {
                                state = States.initApplication;
                            }
                        }
                        else
                        {
                            setError();
                        }
                    }
                    break;
                case States.downloadStepTube:
                    // The tube packet is sent only when the diameter was edited. Otherwise flex
                    // devices go straight to the correction read.
                    if (devData.Variables["TubeDiameter"].Status == InstanceVariables.InstanceDataStatusTypes.validModified)
                    {
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // The diameter unit text is part of the index for parameter 15.
                        comm.AddParameter(0, 15, true, CommJob.IndexBytes("0," + devData.GetVariable("TubeDiameterUnit").ValueStr + ",0,0"));
                        comm.SetData(0, devData.GetVariable("TubeDiameter").ValueStr);
                        // The same packet writes 1 to parameter 16 at index 1,0,0,0.
                        // uploadStepCorrection reads this value back later.
                        comm.AddParameter(1, 16, true, CommJob.IndexBytes("1,0,0,0"));
                        comm.SetData(1, "1");
                        changedParameterList.Add("TubeDiameter");
                        state = States.downloadStepTubeWait;
                        break;
                    }
                    // Flex devices always pass through the correction read, whether or not a tube
                    // diameter was written.
                    state = States.uploadStepCorrection;
                    break;
                case States.downloadStepTubeWait:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus <= 1)
                        {
                            // Marked allDataLoaded so the diameter is not sent a second time.
                            devData.Variables["TubeDiameter"].Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            state = States.uploadStepCorrection;
                        }
                        else
                        {
                            setError();
                        }
                    }
                    break;

                case States.uploadStepCorrection:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    // Reads parameter 16 at the same index the tube step set to 1.
                    comm.AddParameter(0, 16, true, CommJob.IndexBytes("1,0,0,0"));
                    state = States.uploadStepCorrectionWait;

                    break;
                case States.uploadStepCorrectionWait:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus <= 1)
                        {
                            // A nonzero value sends the job back to read again. This code sets no
                            // limit on the number of repeats.
                            if (comm.GetDataInt(0) == 0)
                            {
                                state = States.initApplication;
                            }
                            else
                            {
                                state = States.uploadStepCorrection;
                            }
                        }
                        else
                        {
                            setError();
                        }
                    }
                    break;

                case States.initApplication:
                    subDeviceId = new ZalvarenSubDeviceId(devData.Variables["SubDeviceType"].ValueStr);
                    // Only TDR (flex) types take the application options; all other
                    // types go to the propagation velocity check.
                    if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
                    {
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                        // For flex devices, parameter 144 at index 0 decides whether the
                        // application selections are downloaded.
                        comm.AddParameter(0, 144, true, CommJob.IndexBytes("0"));
                        state = States.waitApplication;
                        // Restarts the application list at its first name before the loop in
                        // downloadApplication.
                        applicationIdx = 0;
                        break;
                    }
                    state = States.PropVelocityCorrection;
                    break;
                case States.waitApplication:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus == 0)
                        {
                            // A nonzero value ends the job with success, and none of the
                            // application selections is sent.
                            if (comm.GetDataInt(0) != 0)
                            {
                                state = States.done;
                                success = true;
                                commFunctionState = CommJob.JobStates.done;
                            }
                            else
                            {
                                state = States.downloadApplication;
                            }
                        }
                        else
                        {
                            setError();
                        }
                    }
                    break;
                case States.downloadApplication:
                    // Splitting on each call gives the same six names every time, so
                    // applicationIdx stays valid across calls.
                    string[] appList = applicationListStr.Split(',');
                    // Once every name has been checked, the job ends with success. This is the
                    // only exit of the application loop.
                    if (applicationIdx >= appList.Length)
                    {
                        state = States.done;
                        success = true;
                        commFunctionState = CommJob.JobStates.done;
                        break;
                    }

                    // A name is sent only when its variable exists and is modified, and its
                    // Parameter and VvoTransaction are found. Any other name is skipped with no
                    // packet.
                    if ((devData.Variables[appList[applicationIdx].ToString()] != null))
                    {
                        if (devData.Variables[appList[applicationIdx]].Status == InstanceVariables.InstanceDataStatusTypes.validModified)
                        {
                            Parameter par = parList.Items.GetItemByName(appList[applicationIdx]);
                            if (par != null)            // changedParameterList is returned back to the caller and used for GUI-Manipulation
                            {
                                // The name is reported as changed once its Parameter exists, even
                                // if no transaction is found and nothing is sent.
                                changedParameterList.Add(par.Name);
                                Transaction trans = transactionsList.Items.GetItemByName(par.TransactionName);
                                if (trans != null)
                                {
                                    if (trans is VvoTransaction)
                                    {
                                        VvoTransaction vvoTrans = trans as VvoTransaction;
                                        // Builds one index per entry of the transaction. A
                                        // reference index is read from the instance data, an enum
                                        // index becomes 0, and any other index is taken as a
                                        // constant.
                                        int[] index = new int[vvoTrans.IndexList.Length];
                                        for (int i = 0; i < index.Length; i++)
                                        {
                                            VvoIndex vvoIndex = vvoTrans.IndexList[i];
                                            if (vvoIndex is VvoIndexRef)
                                                index[i] = (vvoIndex as VvoIndexRef).GetData(null, devData);
                                            else if (vvoIndex is VvoIndexEnum)
                                                index[i] = 0;
                                            else
                                                index[i] = (vvoIndex as VvoIndexConst).IndexValue;
                                        }
                                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                                        // Downloads the variable's string value under the
                                        // transaction number with the computed index.
                                        comm.AddParameter(0, vvoTrans.Number, true, index);
                                        comm.SetData(0, devData.GetVariable(appList[applicationIdx]).ValueStr);
                                        state = States.downloadApplicationWait;
                                    }
                                }
                            }
                        }
                    }
                    // The index moves on whether or not a packet was built. Example: with only
                    // VesselLiquidSel (position 3) modified, calls at 0, 1 and 2 only advance, the
                    // call at 3 sends and moves to 4, and after 4 and 5 the call at 6 ends the
                    // job.
                    applicationIdx++;
                    break;
                case States.downloadApplicationWait:
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        if (commStatus <= 1)
                        {
                            // Returns to the loop, where applicationIdx already points at the next
                            // name.
                            state = States.downloadApplication;
                        }
                        else
                        {
                            setError();
                        }
                    }
                    break;
                case States.PropVelocityCorrection:
                    subDeviceId = new ZalvarenSubDeviceId(devData.Variables["SubDeviceType"].ValueStr);
                    // Only the son type starts the unfreeze sub-job. Every other non-flex type
                    // finishes here with success.
                    if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son &&
                        devData.Variables["PropagationVelocityCorrection"].ToString() != null)
                    {
                        if (devData.Variables["PropagationVelocityCorrection"].Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                        {       //if there are any changes, the signal properties are set to unfreeze
                            devData.Variables["FalseSignal"].Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                        }
                        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                        // The sub-job gets the same server, context, data, parameters and
                        // transactions, with the download operation.
                        unfreezeCurves = new SpecialCommFunctionUnfreezeCurves(commServer, context, CommFunctionOperations.download, devData, parList, transactionsList);
                        state = States.PropVelocityCorrectionWait;
                        break;
                    }
                    // Non-son types that reach this state end the job without sending anything
                    // more.
                    state = States.done;
                    success = true;
                    commFunctionState = CommJob.JobStates.done;
                    break;
                case States.PropVelocityCorrectionWait:
                    // The sub-job is advanced one step per call of this DoJob. This job counts as
                    // done with success when the sub-job's state is done.
                    unfreezeCurves.DoJob();
                    if (unfreezeCurves.CommFunctionState == CommJob.JobStates.done)
                    {
                        state = States.done;
                        success = true;
                        commFunctionState = CommJob.JobStates.done;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Cancel the job
        /// </summary>
        public override void Cancel()
        {
            if (comm != null)
                comm.Release();
        }

        /// <summary>
        /// Ends the job as failed. It is called only from Wait states, so comm holds the packet
        /// that failed.
        /// </summary>
        private void setError()
        {
            state = States.done;
            // The message is "E", the numeric status, a newline and the packet's error text, for
            // example "E3" followed by that text.
            errorMessage = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
            success = false;
            commFunctionState = CommJob.JobStates.done;
        }
    }
}
