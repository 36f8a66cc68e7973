/*
 * Turns job requests into communication jobs and handles what each finished job leaves behind.
 * newCommJob queues a device identification ahead of a job while the device type check is not ok.
 * It also joins a repeated measured-value request onto the running cyclic reading job. Otherwise
 * it asks createCommJob for the class that fits the request type and the device family in
 * context.FunctionNameSpace. The requested type is kept per job in requestedJobTypes, because
 * commJobResultCheck answers the FDT frame by that type and not by the job's own JobType.
 * commJobResultCheck builds a CommServiceResult, updates the online device info and lock state,
 * clears FDT lock bits, reports progress and data changes, sends the serialized result to the UI
 * clients and calls the job's finished callback last.
 */
using System;
using System.Diagnostics;
using Jigfdt.COMInterop;
using Jigfdt.Fdt100;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using JT = ZALVAREN.EddDtmSuite.Runtime.CommJob.JobTypes;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public partial class DtmBo : IDtm, IDtmInformation, IFdtEvents, IDtmParameter, IDtmActiveXInformation, IDtmOnlineParameter, IDtmChannel, UCOMIPersist, UCOMIPersistPropertyBag, UCOMIPersistStreamInit, VVO.EddDtmSuite.Runtime.IDtmBo, IDtmOnlineDiagnosis, IDtmDocumentation, IDtmSingleDeviceDataAccess, IDtmSingleInstanceDataAccess, IDtm2, IDtmInformation2, IDtmDiagnosis, IDtmHardwareIdentification
    {
        #region job creation and results

        /// <summary>
        /// Function namespaces of the P3 device families.
        /// </summary>
        private static readonly string[] p3Namespaces = { "P3", "P3Bar", "P3FMCW", "P3Bar1x", "Point2x", "Puls2x", "PulsP4", "Aura", "PulsFa", "P3Trac", "SwingP4", "Air2" };

        /// <summary>
        /// The request type of each queued job; a job class may report another type of its own
        /// (an FDT upload runs as uploadGui).
        /// </summary>
        private System.Collections.Generic.Dictionary<CommJob, JT> requestedJobTypes = new System.Collections.Generic.Dictionary<CommJob, JT>();

        /// <summary>
        /// Creates the job for the request and queues it. False when the device family has no job
        /// for the request type.
        /// </summary>
        private bool newCommJob(JobRequestData jrd)
        {
            // A job waiting for the device type check (checkJobStart) is preceded by the device
            // identification, which connects to the device and makes that check.
            if (jrd.JobType != JT.ident && context.OnlineInfo.TypeCheckState != OnlineDeviceTypeInfo.TypeCheckInfo.checkedOk
                && !System.Linq.Enumerable.Any(System.Linq.Enumerable.OfType<CommJob>(jobs.Items), j => j.JobType == JT.ident))
                newCommJob(new JobRequestData { JobType = JT.ident, FdtInvokeId = jrd.FdtInvokeId, GuiId = jrd.GuiId, SendFdtOnProgress = jrd.SendFdtOnProgress });
            // the measured values are read round after round (cyclic) by one job: a view asking again, or another view,
            // registers with the running job and hands it its request
            CommJob reading = jrd.JobType != JT.dynamicValues ? null : System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<CommJob>(jobs.Items),
                j => j.JobType == JT.dynamicValues && j.JobMode == CommJob.JobModes.cyclic && !j.NoLongerNeeded);
            // A running cyclic reading job takes the request, so no second reading job is created.
            // The method still returns true, and any identification queued above stays queued.
            if (reading != null)
            {
                reading.RegisterGui(jrd.GuiId);
                reading.SetJobParameter(jrd.SpecificData);
                return true;
            }
            // a screen downloads the data set it shows: taken into the instance data, as SetOfflineData takes it, before the job
            string shown = jrd.JobType == JT.downloadGui ? DownloadRequestInfo.DeSerialize(jrd.SpecificData).InstanceDataXml : "";
            // Only downloadGui requests deserialize SpecificData; every other type gets "" and
            // skips the callback. A downloadGui request whose InstanceDataXml is empty skips it
            // too.
            if (shown != "")
                callbackMessageString("SetOfflineData", shown);
            CommJob job = createCommJob(jrd);
            // A null from createCommJob means the request type, the namespace, or both have no job
            // class. Nothing is queued for the request, but an identification queued above stays
            // queued.
            if (job == null)
            {
                Debug.WriteLine("DtmBo.newCommJob: no job for " + jrd.JobType + " in " + context.FunctionNameSpace);
                return false;
            }
            // createCommJob never sets the mode, so this line makes a dynamicValues job cyclic.
            // Only then can the lookup above find it, and only then does isCyclicJob keep its
            // requestedJobTypes entry between rounds.
            if (jrd.JobType == JT.dynamicValues)
                job.JobMode = CommJob.JobModes.cyclic;
            // A job class that set its own callback keeps it; the request's callback fills in only
            // an empty slot.
            if (job.JobFinishedCallback == null)
                job.JobFinishedCallback = jrd.JobFinishedCallback;
            // The entry is keyed by the job instance and overwritten if that instance is already
            // present. commJobResultCheck removes it once the job is no longer cyclic.
            requestedJobTypes[job] = jrd.JobType;
            // The outcome of jobs.Add is what the caller gets, so a job that was built can still
            // yield false here.
            return jobs.Add(job);
        }

        /// <summary>
        /// Maps the request type and the device family (function namespace) to its job class.
        /// Reading jobs of the screens work on the online data, all others (downloads too, which
        /// compare the instance data with the online data) on the instance data.
        /// </summary>
        private CommJob createCommJob(JobRequestData jrd)
        {
            string ns = context.FunctionNameSpace;
            // Array.IndexOf compares strings exactly and case-sensitively: "Aura" gives true,
            // while "aura" or "plics" give false. Named cases below are tried before this flag, so
            // it only picks the generic P3 classes.
            bool p3 = Array.IndexOf(p3Namespaces, ns) >= 0;
            // This group shares the MET classes for trend, single device data and SIL documents.
            // Download and dynamic values still tell the three namespaces apart.
            bool met = ns == "MetScanPr" || ns == "MetV2" || ns == "PlicsRadioRTFunctions";
            bool guiJob = jrd.JobType == JT.uploadGui || jrd.JobType == JT.uploadGuiNonSync || jrd.JobType == JT.dynamicValues;
            // Screen reading jobs work on onlineData; every other type works on devData. For
            // example, uploadFdt fills the instance data, while uploadGui fills the online data
            // through the same upload selection.
            InstanceVariables v = guiJob ? onlineData : devData;
            // The fields are read once, so every constructor below receives the same references.
            NetCommWrapper cs = commServer;
            TextProvider dic = dictionary;
            DtmContext ctx = context;
            DeviceDescription.Parameters par = parList;
            DeviceDescription.Transactions tr = transactionsList;

            // A request type not listed here falls through to the null at the end.
            switch (jrd.JobType)
            {
                // Identification does not depend on the namespace. It gets the instance's
                // DeviceTypeId, which commJobResultCheck compares again with the reported subtype.
                case JT.ident: return new CommJobDeviceIdent(jrd, cs, ctx, dic, ctx.DeviceTypeId);
                case JT.equalCheck:
                // Both types share one class. Only onlineCompareFdt is answered to the frame
                // through CompareEnd, which relies on requestedJobTypes.
                case JT.onlineCompareFdt: return new CommJobEqualCheck(jrd, cs, v, par, tr, ctx, dic);
                case JT.uploadFdt:
                case JT.uploadGui:
                case JT.uploadGuiNonSync: return CommJobSelection.GetCommJobUpload(new DtmMethodArgument(v, ctx, dic), jrd, cs, par, tr);
                case JT.downloadFdt:
                case JT.downloadGui:
                    // onlyChanged is true only for downloadGui. Only the P3 family classes get it,
                    // together with onlineData for comparison against v.
                    bool onlyChanged = jrd.JobType == JT.downloadGui;
                    // Several of these names are also in p3Namespaces. Their own class wins here
                    // over the generic CommJobDownloadP3 chosen below.
                    switch (ns)
                    {
                        case "plics": return new CommJobDownloadP2(jrd, cs, v, par, tr, ctx, dic);
                        case "protrac": return new CommJobDownloadProTrac(jrd, cs, v, par, tr, ctx, dic);
                        case "P3Bar": return new CommJobDownloadBarP3(jrd, cs, v, par, tr, ctx, dic, onlineData, onlyChanged);
                        case "P3Bar1x": return new CommJobDownloadBar1xP3(jrd, cs, v, par, tr, ctx, dic, onlineData, onlyChanged);
                        case "Point2x": return new CommJobDownloadPoint2xP3(jrd, cs, v, par, tr, ctx, dic, onlineData, onlyChanged);
                        case "Puls2x": return new CommJobDownloadPuls2xP3(jrd, cs, v, par, tr, ctx, dic, onlineData, onlyChanged);
                        case "PulsFa": return new CommJobDownloadPulsFaP3(jrd, cs, v, par, tr, ctx, dic, onlineData, onlyChanged);
                        case "Aura": return new CommJobDownloadAuraP3(jrd, cs, v, par, tr, ctx, dic, onlineData, onlyChanged);
                        case "P3Trac": return new CommJobDownloadTracP3(jrd, cs, v, par, tr, ctx, dic, onlineData, onlyChanged);
                        case "SwingP4": return new CommJobDownloadSwingP4(jrd, cs, v, par, tr, ctx, dic, onlineData, onlyChanged);
                        case "MetScanPr":
                        case "PlicsRadioRTFunctions": return new CommJobDownloadMet6xx(jrd, cs, v, par, tr, ctx, dic);
                        case "MetV2": return new CommJobDownloadMetV2(jrd, cs, v, par, tr, ctx, dic);
                        case "Modbus": return new CommJobDownloadModbus(jrd, cs, v, par, tr, ctx, dic);
                        case "Dis": return new CommJobDownloadDis82(jrd, cs, v, par, tr, ctx, dic);
                        case "plicsmobile":
                        case "plicsmobile2": return new CommJobDownloadPlicsmobile(jrd, cs, v, par, tr, ctx, dic);
                    }
                    // A P3 namespace without its own case, such as "P3FMCW", gets the generic P3
                    // download. A namespace in neither list gets null, and newCommJob then returns
                    // false.
                    return p3 ? new CommJobDownloadP3(jrd, cs, v, par, tr, ctx, dic, onlineData, onlyChanged) : null;
                case JT.dynamicValues:
                    switch (ns)
                    {
                        case "plics": return new CommJobDynValuesPlics(jrd, cs, v, par, tr, ctx, dic);
                        case "protrac": return new CommJobDynValuesProTrac(jrd, cs, v, par, tr, ctx, dic);
                        case "PulsP4":
                        // "PulsP4" and "SwingP4" are in p3Namespaces but take the P4 reading job
                        // here instead of CommJobDynValuesP3.
                        case "SwingP4": return new CommJobDynValuesP4(jrd, cs, v, par, tr, ctx, dic);
                        case "MetScanPr": return new CommJobDynValuesMetV1(jrd, cs, v, par, tr, ctx, dic);
                        case "MetV2": return new CommJobDynValuesMetV2(jrd, cs, v, par, tr, ctx, dic);
                        case "Modbus": return new CommJobDynValuesModbus(jrd, cs, v, par, tr, ctx, dic);
                        case "Dis": return new CommJobDynValuesDis82(jrd, cs, v, par, tr, ctx, dic);
                        case "plicsmobile": return new CommJobDynValuesPMobileJob(jrd, cs, v, par, tr, ctx, dic);
                        case "plicsmobile2": return new CommJobDynValuesPMobile2Job(jrd, cs, v, par, tr, ctx, dic);
                        case "PlicsRadioRTFunctions": return new CommJobDynValuesPradJob(jrd, cs, v, par, tr, ctx, dic);
                    }
                    return p3 ? new CommJobDynValuesP3(jrd, cs, v, par, tr, ctx, dic) : null;
                case JT.deviceTrend:
                    // The checks run in order: plics, protrac, the MET group, then any P3
                    // namespace; any other namespace gets null.
                    if (ns == "plics") return new CommJobDeviceTrendP2(jrd, cs, v, ctx, par, tr, dic);
                    if (ns == "protrac") return new CommJobDeviceTrendProTrac(jrd, cs, v, ctx, par, tr, dic);
                    if (met) return new CommJobDeviceTrendMET6xx(jrd, cs, v, ctx, par, tr, dic);
                    return p3 ? new CommJobDeviceTrendP3(jrd, cs, v, ctx, par, tr, dic) : null;
                case JT.deviceCurves:
                    // For plics, deviceCurves and falseSignal both create CommJobEchoP2.
                    if (ns == "plics") return new CommJobEchoP2(jrd, cs, v, ctx, par, tr, dic);
                    if (ns == "Point2x") return new CommJobImpedanceCurvePoint(jrd, cs, v, ctx, par, tr, dic);
                    return p3 ? new CommJobEchoP3(jrd, cs, v, ctx, par, tr, dic) : null;
                case JT.falseSignal:
                    if (ns == "plics") return new CommJobEchoP2(jrd, cs, v, ctx, par, tr, dic);
                    return p3 ? new CommJobFalseSignalP3(jrd, cs, v, ctx, par, tr, dic) : null;
                // The blob job is created for every namespace; it has no family check.
                case JT.falseSignalCurveBlob: return new CommJobFalseEchoBlobP3(jrd, cs, v, par, tr, ctx, dic);
                case JT.deviceDetails: return CommJobSelection.GetCommJobDeviceDetails(new DtmMethodArgument(v, ctx, dic), jrd, cs);
                case JT.getDeviceStatus: return new CommJobGetDeviceStatus(jrd, cs, dic, ctx.DeviceTypeId);
                case JT.singleDeviceDataFdt:
                    // Unlike most family-dependent cases, this one never returns null. Any
                    // namespace not matched here gets the general CommJobSingleParameter, and only
                    // the Dis variant also receives v.
                    if (ns == "plics") return new CommJobSingleParameterPlics(jrd, cs, dic, tr, par, ctx, singleDeviceParameterHandler);
                    if (ns == "Dis") return new CommJobSingleParameterDis82(jrd, cs, dic, tr, par, ctx, v, singleDeviceParameterHandler);
                    if (met) return new CommJobSingleParameterMet(jrd, cs, dic, tr, par, ctx, singleDeviceParameterHandler);
                    return new CommJobSingleParameter(jrd, cs, dic, tr, par, ctx, singleDeviceParameterHandler);
                case JT.singleDeviceDataFdtP3: return new CommJobSingleParameterP3(jrd, cs, dic, tr, par, ctx, singleDeviceParameterHandler);
                case JT.singleVvoParameterUpload: return new CommJobReadVvoParameter(jrd, cs, dic);
                case JT.singleVvoParameterDownload: return new CommJobWriteVvoParameter(jrd, cs, dic);
                case JT.singleVvo3Parameter: return new CommJobVvo3Parameter(jrd, cs, dic);
                case JT.fileUpload: return new CommJobUploadMetFile(jrd, cs, dic);
                case JT.reset:
                    if (ns == "plics") return new CommJobResetPlics(jrd, cs, v, par, tr, ctx, dic);
                    return p3 ? new CommJobResetP3(jrd, cs, v, par, tr, ctx, dic) : null;
                case JT.dcMeasurement: return new CommJobDcMeasPlics(jrd, cs, v, par, tr, ctx, dic);
                case JT.eventList:
                    // An event list exists only for "plicsmobile2"; every other namespace gets
                    // null.
                    if (ns == "plicsmobile2") return new CommJobEventListPlicsMobile2(jrd, cs, v, par, tr, ctx, dic);
                    return null;
                case JT.errorList: return new CommJobErrorListProTrac(jrd, cs, v, par, tr, ctx, dic);
                case JT.eventTestMet: return new CommJobEventTestMet(jrd, cs, tr, dic);
                // Simulation is built only for "MetV2"; any other namespace gets null.
                case JT.simulation: return ns == "MetV2" ? new SimulationActivateMet8xx(jrd, cs, v, par, tr, ctx, dic) : null;
                case JT.vvoPassword: return new CommJobVvoPassword(jrd, cs, ctx, v, dic);
                case JT.authentificationPM2: return new CommJobAuthentificationPM2(jrd, cs, ctx, v, par, tr, dic);
                case JT.authentificationP3: return new CommJobAuthentificationP3(jrd, cs, ctx, v, par, tr, dic);
                case JT.authorizationPM2: return new CommJobAuthorizationPM2(jrd, cs, ctx, v, par, tr, dic);
                case JT.authorizationP3: return new CommJobAuthorizationP3(jrd, cs, ctx, v, par, tr, dic);
                case JT.authorizationP3V2: return new CommJobAuthorizationP3V2(jrd, cs, ctx, v, par, tr, dic);
                case JT.networkCodeP3: return new CommJobNetworkCodeP3(jrd, cs, ctx, v, par, tr, dic);
                case JT.pin: return new CommJobPin(jrd, cs, ctx, v, tr, dic);
                case JT.changeSlaveAddress: return new CommJobChangeSlaveAddress(jrd, cs, ctx, dic);
                case JT.changeDeviceAddress:
                    // Address change always yields a job: the P3 class for P3 namespaces and the
                    // general class for all others.
                    return p3 ? new CommJobChangeDeviceAddressP3(jrd, cs, v, par, tr, ctx, dic) : new CommJobChangeDeviceAddress(jrd, cs, v, par, tr, ctx, dic);
                case JT.lockingP3: return new CommJobLockingP3(jrd, cs, ctx, v, par, tr, dic);
                case JT.lockingP3V2: return new CommJobLockingP3V2(jrd, cs, ctx, v, par, tr, dic);
                case JT.lockingP4: return new CommJobLockingP4(jrd, cs, ctx, v, par, tr, dic);
                case JT.lockingProTrac: return new CommJobLockingProTrac(jrd, cs, ctx, v, par, tr, dic);
                case JT.lockingMET: return new CommJobLockingMET(jrd, cs, ctx, v, par, tr, dic);
                case JT.lockingDis82: return new CommJobLockingDis82(jrd, cs, ctx, v, par, tr, dic);
                case JT.lockingPM2: return new CommJobLockingPM2(jrd, cs, ctx, v, par, tr, dic);
                case JT.activateHart: return new CommJobActivateHart(jrd, cs, ctx, v, par, tr, dic);
                case JT.activateSilP4: return new CommJobActivateSilP4(jrd, cs, ctx, v, par, tr, dic);
                case JT.dataCollect: return new CommJobDataCollect(jrd, cs, v, par, tr, dic, "", ctx);
                case JT.dataCollectP3: return new CommJobDataCollectP3(jrd, cs, v, par, tr, dic, ctx);
                case JT.silDocument:
                    if (met) return new CommJobSilDocMet(jrd, cs, ctx, v, par, tr, dic);
                    if (ns == "protrac") return new CommJobSilDocProTrac(jrd, cs, ctx, v, par, tr, dic);
                    // Any namespace outside the MET group and protrac, including non-P3 ones, gets
                    // the P3 SIL document job.
                    return new CommJobSilDocP3(jrd, cs, ctx, v, par, tr, dic);
                case JT.standardization: return new CommJobStandardization(jrd, cs, v, dic, "", ctx);
                case JT.offsetCorrection:
                    if (ns == "plics") return new CommJobOffsetP2(jrd, cs, v, ctx, par, dic);
                    return new CommJobOffsetP3(jrd, cs, v, ctx, dic);
                case JT.offsetCorrectionBarP3: return new CommJobOffsetBarP3(jrd, cs, v, par, tr, ctx, dic);
                case JT.offsetCorrectionBar1xP3: return new CommJobOffsetBar1xP3(jrd, cs, v, par, tr, ctx, dic);
                case JT.currentOutputCalibration:
                    if (ns == "plics") return new CommJobCurrentCalibrationP2(jrd, cs, v, ctx, par, dic);
                    return new CommJobCurrentCalibrationP3(jrd, cs, v, ctx, par, dic);
                case JT.hardwareExchangeP2: return new CommJobHwExchangeP2(jrd, cs, v, par, tr, ctx, dic);
                case JT.hardwareExchangeP3: return new CommJobHwExchangeP3(jrd, cs, v, par, tr, ctx, dic);
                case JT.hardwareExchangeP3Sil: return new CommJobHwExchangeP3Sil(jrd, cs, v, par, tr, ctx, dic);
                case JT.hardwareVerifyP3Sil: return new CommJobHwVerifyP3Sil(jrd, cs, ctx, v, par, tr, dic);
                case JT.hardwareExchangeP4: return new CommJobHwExchangeP4(jrd, cs, v, par, tr, ctx, dic);
                case JT.echoCurveStorage: return new CommJobEchoCurveStorage(jrd, cs, v, par, tr, ctx, dic);
                case JT.linearizationDocu: return new CommJobLinearizationDocu(jrd, cs, v, par, tr, ctx, dic);
                case JT.simCard:
                    if (ns == "plicsmobile") return new CommJobSimCardPMobile(jrd, cs, v, par, tr, ctx, dic);
                    return new CommJobSimCardPM2(jrd, cs, v, par, tr, ctx, dic);
                case JT.scanFdt:
                case JT.hwScan: return new CommJobHwScan(jrd, cs, ctx, dic);
                case JT.vaporCalculate: return new CommJobVaporCalculate(jrd, cs, v, dic, "", ctx);
                case JT.modbusRegister: return new CommJobModbusRegister(jrd, cs, v, dic, "", ctx);
                case JT.modbusRegisterP3: return new CommJobModbusRegisterP3(jrd, cs, v, dic, "", ctx);
                case JT.erCalculate: return new CommJobERCalculateP3(jrd, cs, v, par, tr, ctx, dic);
                case JT.probeLenCalculate: return new CommJobProbeLenCalculateP3(jrd, cs, v, par, tr, ctx, dic);
                case JT.gpsPosition:
                case JT.gpsPositionP3: return new CommJobGpsPosition(jrd, cs, v, par, tr, ctx, dic);
                case JT.proofTestSimuPoint: return new CommJobProofTestSimuPoint(jrd, cs, v, par, tr, ctx, dic);
                // The assistant download receives onlineData and devData explicitly instead of v.
                case JT.assistantDownload: return new CommJobAssiDnP3(jrd, cs, onlineData, devData, par, tr, ctx, dic);
                case JT.silProofTest: return new CommJobSilProofTest(jrd, cs, v, par, tr, ctx, dic);
                case JT.linearizationAssiDownload:
                    if (ns == "P3Bar") return new CommJobLinAssiDownloadBar80(jrd, cs, v, par, tr, ctx, dic);
                    return new CommJobLinAssiDownload(jrd, cs, v, par, tr, ctx, dic);
                case JT.slaveActivation: return new CommJobSlaveActivation(jrd, cs, v, par, tr, ctx, dic);
                case JT.sensorTrimBarP3: return new CommJobSensorTrimBarP3(jrd, cs, v, par, tr, ctx, dic);
                case JT.uploadMinMaxP3: return new CommJobUploadMinMaxP3(jrd, cs, v, par, tr, ctx, dic);
                case JT.stopServiceRecord: return new CommJobStopServiceRecord(jrd, cs, v, par, tr, ctx, dic);
                case JT.automaticSetupPM2: return new CommJobAutomaticSetupPM2(jrd, cs, ctx, v, par, tr, dic);
                case JT.liveAdjustP3: return new CommJobLiveAdjustP3(jrd, cs, ctx, v, par, tr, dic);
                case JT.liveAdjustSwing: return new CommJobLiveAdjustSwingP4(jrd, cs, ctx, v, par, tr, dic);
                case JT.metrologyTestProTrac: return new CommJobMetrologyTestProTrac(jrd, cs, v, ctx, dic);
                case JT.metrologyTestP3:
                    // the metrology pages ask with "" or "SIL" for the test report, a device description page with its assistant's type for the results it shows
                    if (string.IsNullOrEmpty(jrd.SpecificData) || jrd.SpecificData == "SIL") return new CommJobMetrologyTestP3(jrd, cs, v, tr, ctx, dic);
                    // Any other SpecificData, such as an assistant type, gets the generic
                    // metrology test job.
                    return new CommJobGenericMetrologyTestP3(jrd, cs, v, tr, ctx, dic);
                case JT.teachIn:
                    if (ns == "PulsFa") return new CommJobTeachInPulsFa(jrd, cs, v, par, tr, ctx, dic);
                    return new CommJobTeachIn(jrd, cs, v, par, tr, ctx, dic);
                case JT.joinProcessLora: return new CommJobJoinProcessLora(jrd, cs, v, par, tr, ctx, dic);
                case JT.sendMeasValueAura: return new CommJobSendMeasValAura(jrd, cs, v, par, tr, ctx, dic);
                case JT.proofAssistTracP3: return new CommJobProofAssistTracP3(jrd, cs, ctx, v, par, tr, dic);
                case JT.setupAssistData:
                case JT.proofAssistData: return new CommJobAssistData(jrd, cs, v, par, tr, ctx, dic);
                case JT.detailZalvarenStates: return new CommJobDetailZalvarenStates(jrd, cs, v, tr, ctx, dic);
                case JT.docuAssist: return new CommJobDocuAssist(jrd, cs, v, par, tr, ctx, dic);
                case JT.lanInternetP4: return new CommJobLanInternetP4(jrd, cs, v, par, tr, ctx, dic);
                case JT.simulationP3: return new CommJobSimulationP3(jrd, cs, v, par, tr, ctx, dic);
                case JT.setDeviceTimeP2: return new CommJobSetDeviceTimeP2(jrd, cs, v, par, tr, ctx, dic);
                case JT.setDeviceTime: return new CommJobSetDeviceTimeP3(jrd, cs, v, par, tr, ctx, dic);
                case JT.firmwareUpdateApl: return new CommJobFirmwareUpdateApl(jrd, cs, v, par, tr, ctx, dic);
            }
            // A request type with no case above ends here.
            return null;
        }

        /// <summary>
        /// Handles the result of the finished job at the index: tells the frame about an FDT
        /// request (upload, download, compare, device status, hardware scan, single device data read or write), reports the final progress, passes
        /// the result to the screens and publishes changed data.
        /// </summary>
        private void commJobResultCheck(int index)
        {
            // The index points into jobs.Items and must hold a finished job; this method reads the
            // job but does not remove it.
            CommJob job = jobs.Items[index];
            CommServiceResult res = new CommServiceResult();
            res.JobState = job.JobState.ToString();
            res.FdtInvokeId = job.FdtInvokeId;
            res.OwnerId = job.OwnerId;
            // Finished is always "1" here. Success and Canceled become 1 or 0, and JobState and
            // JobType are sent as enum names.
            res.Finished = "1";
            res.JobType = job.JobType.ToString();
            res.Success = job.Success ? 1 : 0;
            res.Canceled = job.Canceled ? 1 : 0;
            // The job fills SpecificData by reference. The lock, compare and device status
            // branches below read it as their own result classes.
            job.GetSpecificData(ref res);

            // The identified device becomes the online device; its type is checked against this
            // instance's type (checkJobStart starts the other jobs only on a match).
            CommJobDeviceIdent ident = job as CommJobDeviceIdent;
            if (ident != null)
            {
                OnlineDeviceTypeInfo info = ident.GetOnlineInfoResult();
                // An ok check whose subtype differs from this instance's type becomes
                // checkedWrong. For example, an identification reporting checkedOk with another
                // SubDeviceType keeps all non-listed jobs queued in checkJobStart. Any other state
                // is taken as reported.
                if (info.TypeCheckState == OnlineDeviceTypeInfo.TypeCheckInfo.checkedOk && info.SubDeviceType != context.DeviceTypeId)
                    info.TypeCheckState = OnlineDeviceTypeInfo.TypeCheckInfo.checkedWrong;
                // The whole OnlineInfo object is replaced, including the lock state it carries.
                context.OnlineInfo = info;
            }
            // A lock job ends with the lock state it read from the device: the views lock or open by it.
            CsrLocking locking = res.SpecificData as CsrLocking;
            // A failed lock job leaves the lock state unchanged and sends no context change.
            if (locking != null && job.Success)
            {
                context.OnlineInfo.LockState = locking.State;
                sendContextChanged();
            }

            JT requested;
            // Jobs queued outside newCommJob have no entry, so they are handled by their own
            // JobType. A job that reports another type, such as an FDT upload that runs as
            // uploadGui, is still answered as uploadFdt through its entry.
            if (!requestedJobTypes.TryGetValue(job, out requested))
                requested = job.JobType;
            long nextStart = 0;
            // A cyclic job that is still needed, or whose release action is pending, keeps its
            // entry so the next round's result maps the same way. Any other job's entry is removed
            // here.
            if (!isCyclicJob(index, ref nextStart))
                requestedJobTypes.Remove(job);

            // Only the frame notifications are guarded. If one throws, it is logged, and progress,
            // change notices, UI results and the callback still follow.
            try
            {
                switch (requested)
                {
                    case JT.uploadFdt:
                        // &= ~ clears only the upload bit. If LockedBy holds both the upload and
                        // download bits, only the download bit remains.
                        fdtLock.LockedBy &= ~(int)FdtLock.LockSrc.lockedByUpload;
                        // On failure the previous DataSetState stays, while the frame is still
                        // told the upload ended, with the failure flag.
                        if (job.Success) devData.DataSetState = (int)InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                        context.SpecificFunctionContext.DtmEvents.OnUploadFinished(job.FdtInvokeId, job.Success);
                        break;
                    case JT.downloadFdt:
                        fdtLock.LockedBy &= ~(int)FdtLock.LockSrc.lockedByDownload;
                        if (job.Success) devData.DataSetState = (int)InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                        context.SpecificFunctionContext.DtmEvents.OnDownloadFinished(job.FdtInvokeId, job.Success);
                        break;
                    case JT.onlineCompareFdt:
                        CsrEqualCheck equal = res.SpecificData as CsrEqualCheck;
                        // The frame gets -1 when the job failed or returned no CsrEqualCheck, 1
                        // when EqualData is "1", and 0 for any other string.
                        CompareEnd(job.FdtInvokeId, !job.Success || equal == null ? -1 : (equal.EqualData == "1" ? 1 : 0));
                        break;
                    case JT.getDeviceStatus:
                        CsrDeviceStatus status = res.SpecificData as CsrDeviceStatus;
                        int namur = -1;
                        // -1 stays only when the job failed or there is no CsrDeviceStatus. Once
                        // TryParse runs it always writes its out value, so a NamurStatus such as
                        // "abc" gives 0.
                        if (job.Success && status != null) int.TryParse(status.NamurStatus, out namur);
                        GetDeviceStatusEnd(job.FdtInvokeId, namur);
                        break;
                    case JT.scanFdt:
                        CommJobHwScan scan = (CommJobHwScan)job;
                        // The scan action may be null, and then the result goes nowhere. It is
                        // cleared afterwards, so a later scan result finds no action unless one is
                        // set again.
                        hwScanAction?.CheckResult(job.Success, scan.GetScanResult(), scan.ScannedBusType);
                        hwScanAction = null;
                        break;
                    case JT.singleDeviceDataFdt:
                    case JT.singleDeviceDataFdtP3:
                        CommJobSingleParameter single = job as CommJobSingleParameter;
                        CommJobSingleParameterP3 singleP3 = job as CommJobSingleParameterP3;
                        // The single device data job is one of two unrelated classes, so both
                        // casts are tried and the one that succeeded supplies the request type and
                        // result data.
                        DeviceDescription.FdtSingleDeviceParameter.RequestType request = single != null ? single.RequestType : singleP3.RequestType;
                        // The response XML combines the job's result data, the request type and
                        // the current DeviceTag value of the instance data.
                        string response = singleDeviceParameterHandler.GetResponseXml(single != null ? single.GetResultData() : singleP3.GetResultData(), request, devData.GetVariable("DeviceTag").ValueStr);
                        // If the container does not implement the single device data events,
                        // fdtEvents is null and no response is sent. A write still releases its
                        // lock below.
                        IDtmSingleDeviceDataAccessEvents fdtEvents = context.SpecificFunctionContext.FdtContainer as IDtmSingleDeviceDataAccessEvents;
                        if (request == DeviceDescription.FdtSingleDeviceParameter.RequestType.read)
                        {
                            fdtEvents?.OnReadResponse(job.FdtInvokeId, response);
                        }
                        else
                        {
                            // WriteRequest took the download lock for the write
                            fdtLock.LockedBy &= ~(int)FdtLock.LockSrc.lockedByDownload;
                            // The write response is sent after the download bit is cleared, so the
                            // lock is already free when the frame hears of the result.
                            fdtEvents?.OnWriteResponse(job.FdtInvokeId, response);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged; the exception goes no further.
                Debug.WriteLine("DtmBo.commJobResultCheck DtmEvents Error:" + ex.Message);
            }

            // The final 100 percent is sent under the job's own JobType, not the requested type.
            // SendFdtOnProgress decides whether the frame hears of it too.
            if (!job.HideProgress)
            {
                progress.NewProgress(new ProgressInfo(job.JobType, "", 100, false), job.SendFdtOnProgress);
            }

            if (job.VariablesChanged)
            {
                // Reference comparison decides the notice: onlineData and devData each have their
                // own. A job working on any other variable set sends neither.
                if (job.GetVariables() == onlineData)
                    sendOnlineDataChanged();
                else if (job.GetVariables() == devData)
                    sendInstanceDataChanged();
            }

            // The result is serialized once, after the branches above, and the same string goes to
            // every UI client.
            string result = res.Serialize();
            // The comtest client receives the result object itself, and only for jobs it owns.
            if (job.OwnerId == "comtest" && comtest != null)
            {
                comtest.SendTransactionResult(res);
            }
            foreach (uiClient uic in uiClientList.Clone())
            {
                // Every UI client receives the result, whichever view requested the job; each
                // filters it by its own data.
                uic.Ui.CallbackMessageVoid("ServiceCallback", result);
            }

            // The callback runs last, after every notice, and receives only the success flag.
            if (job.JobFinishedCallback != null)
                job.JobFinishedCallback(job.Success);
        }

        #endregion
    }
}
