/*
 * Writes the active application configuration value to the device as its own step when the
 * application has changed, driven as a small state machine through repeated DoJob calls.
 * DownloadRequired checks a change counter and variable status and sets applChanged, which DoJob
 * then reads, so DownloadRequired has to run first for the write to happen. DoJob sends one packet
 * through AddParameterG3, polls it, and finishes with success on OK or with a dictionary error
 * text otherwise.
 */
using System;
using static ZALVAREN.EddDtmSuite.Runtime.NetCommWrapper;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public class SpecialCommFunctionPreDownloadBarP3 : SpecialCommFunctions
    {

        private enum States
        {
            downloadStepAppl,
            downloadStepApplWait,
            downloadStepUnit,
            downloadStepUnitWait,
            done
        };

        private States state;
        private InstanceVariables devData;
        private ZalvarenSubDeviceId id;
        private Transactions transactionsList;
        private TextProvider dictionary;

        /// <summary>
        /// Set only by DownloadRequired and never cleared, so once set, a later DoJob sends the
        /// application write.
        /// </summary>
        bool applChanged = false;

        public SpecialCommFunctionPreDownloadBarP3(
            NetCommWrapper commServer,
            DtmContext context,
            CommFunctionOperations operation,
            InstanceVariables devData,
            TextProvider dictionary,
            Transactions transactionsList)
            : base(commServer, context, operation)
        {
            this.devData = devData;
            this.transactionsList = transactionsList;
            this.dictionary = dictionary;

            state = States.downloadStepAppl;
            id = new ZalvarenSubDeviceId(context.DeviceTypeId);
        }

        public override void DoJob()
        {
            switch (state)
            {
                case States.downloadStepAppl:
                    // When false, the state jumps to done without any packet, and success is
                    // reported on the following call.
                    if (applChanged) //write application first if set 
                    {
                        comm = commServer.NewCommPacket(Command.download);
                        // Slot 1 carries the ApplicationConfigPressure transaction from
                        // transactionsList, with the active application string as its single
                        // argument.
                        comm.AddParameterG3(1, "ApplicationConfigPressure", transactionsList, 1,
                            new object[] { devData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueStr });
                        state = States.downloadStepApplWait;
                    }
                    else
                    {
                        state = States.done;
                    }
                    break;


                case States.downloadStepApplWait:
                    // Keeps polling on later calls until the packet finishes.
                    if (comm.PollAsync() != true)
                        break;
                    commStatus = comm.GetCommStatus();
                    // Only OK leads to done; any other status goes through setError, which
                    // finishes the job at once with success false.
                    if (commStatus == (int)NetCommWrapper.CommSrvReturnVal.OK)
                    {
                        state = States.done;
                    }
                    else
                    {
                        setError();
                    }
                    break;

                case States.done:
                    success = true;
                    commFunctionState = CommJob.JobStates.done;
                    break;
            } // switch
        } // DoJob

        public override void Cancel()
        {
            if (comm != null)
                comm.Release();
        }


        /// <summary>
        /// Ends the job as failed by setting state, success and commFunctionState here, taking the
        /// message from the dictionary rather than from the packet.
        /// </summary>
        private void setError()
        {
            state = States.done;
            errorMessage = dictionary.Text("author_sId_131106_143624");
            success = false;
            commFunctionState = CommJob.JobStates.done;
        }

        /// <summary>
        /// Returns true if the customer-parameter change counter differs, if the active application
        /// was modified, or if any of five unit variables was modified. Only the first two also set
        /// applChanged, so a unit-only change returns true without DoJob sending anything.
        /// </summary>
        public bool DownloadRequired(ArrayList changeCounters)
        {
            bool downloadRequired = false;

            string customerParameterCounterString = "ChangeCounterCustomerParameter";
            // IndexOf looks for an entry equal to a new ChangeCounter carrying this name; -1 means
            // the list has no such counter, and this check is skipped.
            int location = changeCounters.IndexOf(new ChangeCounter(customerParameterCounterString));
            if (location >= 0)
            {
                // IsEqual returning false marks the counter as changed, which counts as an
                // application change.
                if ((changeCounters[location] as ChangeCounter).IsEqual() == false)
                {
                    downloadRequired = true;
                    applChanged = true;
                }
            };

            if (devData.GetVariable("ApplicationConfigPressure_ActiveApplication").Status == InstanceVariables.InstanceDataStatusTypes.validModified)
            {
                applChanged = true;
                downloadRequired = true;
            };

            if ((devData.GetVariable("DeviceUnits_PhysicalValueUnit").Status == InstanceVariables.InstanceDataStatusTypes.validModified)
                || (devData.GetVariable("DeviceUnits_TemperatureUnit").Status == InstanceVariables.InstanceDataStatusTypes.validModified)
                || (devData.GetVariable("DeviceUnits_DensityUnit").Status == InstanceVariables.InstanceDataStatusTypes.validModified)
                || (devData.GetVariable("DeviceUnits_FlowUnit").Status == InstanceVariables.InstanceDataStatusTypes.validModified)
                || (devData.GetVariable("DeviceUnits_PressureUnit").Status == InstanceVariables.InstanceDataStatusTypes.validModified))
            {
                downloadRequired = true;
            };

            return downloadRequired;
        }
    }
}
