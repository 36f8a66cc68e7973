using System;
using System.Resources;

using Jigfdt.COMInterop;
using Jigfdt.Fdt100;
using ZALVAREN.EddDtmSuite.Runtime.Communication;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    using JOBTYPES = CommJob.JobTypes;

    /// <summary>
    /// The main class of the DTM
    /// Every FDT function is called from this class
    /// => Implementated FDT interfaces
    /// </summary>
    public partial class DtmBo : IDtm, IDtmInformation, IFdtEvents, IDtmParameter, IDtmActiveXInformation, IDtmOnlineParameter, IDtmChannel, UCOMIPersist, UCOMIPersistPropertyBag, UCOMIPersistStreamInit, VVO.EddDtmSuite.Runtime.IDtmBo, IDtmOnlineDiagnosis, IDtmDocumentation, IDtmSingleDeviceDataAccess, IDtmSingleInstanceDataAccess, IDtm2, IDtmInformation2, IDtmDiagnosis, IDtmHardwareIdentification
    {
        /// <summary>
        /// Checks if a job can be started in the current state
        /// Wobei vom FDT-Interface TpDevicePrepareReleaseCommunication ausgeschlossen ist.
        /// </summary>
        /// <param name="jobIndex">index of job to start</param>
        /// <returns>true: start, false: do not start</returns>
        private bool checkJobStart(int jobIndex)
        {
            CommJob job = jobs.Items[jobIndex];
            // The link check comes first, so no job type bypasses a missing connection.
            if (context.CommunicationPossible == false)
                return false;

            // Once the communication release has reached the ready state, no job of any type is
            // started, so the release is not overtaken by new traffic.
            if (this.releaseCommState == PrepareToReleaseCommunicationStates.ready)
                return false;

            bool startJob = false;
            // Only job types outside the list below depend on the device type check; listed types
            // may start while the check is still pending or failed.
            switch (job.JobType)
            {
                case JOBTYPES.ident:
                case JOBTYPES.connectDevice:
                case JOBTYPES.txDeviceVariables:
                case JOBTYPES.rxTxDeviceVariables:
                case JOBTYPES.rxDeviceVariables:
                case JOBTYPES.rxAllBlockDeviceVariables:
                case JOBTYPES.txAllBlockDeviceVariables:
                case JOBTYPES.readOnlineButtonValue:
                case JOBTYPES.tpDeviceChangeCommunicationMode:
                case JOBTYPES.processDeviceAlarms:
                case JOBTYPES.identifyNewDevice:
                case JOBTYPES.executeOnlineMethod:
                case JOBTYPES.readOnlineMethodProgress:
                case JOBTYPES.readOnlineMethodResult:
                case JOBTYPES.txChangingDeviceVariables:
                case JOBTYPES.rxTxChangingDeviceVariables:
                case JOBTYPES.rxChangingDeviceVariables:
                case JOBTYPES.rxChangingAllBlockDeviceVariables:
                case JOBTYPES.txChangingAllBlockDeviceVariables:
                case JOBTYPES.debugDeviceCommunication:
                case JOBTYPES.txDeviceSetSimulationModeCommand:
                    startJob = true;
                    break;
                default:
                    // Any type check state other than ok, including one not yet decided, keeps the
                    // job queued.
                    startJob = this.context.OnlineInfo.TypeCheckState == OnlineDeviceTypeInfo.TypeCheckInfo.checkedOk;
                    break;
            }
            return startJob;
        }

        /// <summary>
        /// Detects if there is a cyclic job that has to be started.
        /// </summary>
        /// <param name="idx">index</param>
        /// <param name="t">actual time (ticks)</param>
        /// <returns>true: start; false: do not start</returns>
        private bool isCyclicJob(int idx, ref long t)
        {
            if (jobs.Items[idx] == null)
                return false;

            // The out parameter is always set once the slot is occupied, even when the method
            // returns false; an empty slot leaves it unchanged.
            t = DateTime.Now.Ticks;
            if (jobs.Items[idx].JobMode == CommJob.JobModes.cyclic)
            {
                // A value of zero or less means execution has not begun, so the current time
                // stands in; otherwise the caller receives the original start tick.
                if(jobs.Items[idx].ExecutionStarted > 0)
                    t = jobs.Items[idx].ExecutionStarted;
                
                // A cyclic job that is no longer needed still counts as cyclic while a release
                // action is pending, so that action can still run.
                if (jobs.Items[idx].NoLongerNeeded && !jobs.Items[idx].ReleaseActionRequired)
                    return false;
                
                return true;
            }

            // Only cyclic jobs return true; every other mode returns false.
            return false;
        }
    }
}
