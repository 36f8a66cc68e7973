/*
 * Runs one pass of the DTM's periodic work. It first forwards a pending context-changed notice and
 * runs the comtest jobs, then acts according to the DTM state. In the configured state it only
 * reports parameter-list changes and opens a requested UI function. In the online and transitional
 * communication states, BLE and Ethernet channel handlers run their own cyclic jobs. For other
 * channels the job manager moves its current job through selection, execution and completion,
 * starts timers, sends progress to UI clients and reschedules or removes finished jobs. Releasing
 * communication runs as a handshake spread over several calls through releaseCommState:
 * requestRecieved, then waitingForJobs, then ready.
 */
using System;






using Jigfdt.COMInterop;
using Jigfdt.Fdt100;

using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;		// alle FDT-Interface Defines und Hilfsfunktionen

using VVO.EddDtmSuite.Runtime;


namespace ZALVAREN.EddDtmSuite.Runtime
{
	public partial class DtmBo : IDtm, IDtmInformation, IFdtEvents, IDtmParameter, IDtmActiveXInformation, IDtmOnlineParameter, IDtmChannel, UCOMIPersist, UCOMIPersistPropertyBag, UCOMIPersistStreamInit, IDtmBo, IDtmOnlineDiagnosis, IDtmDocumentation, IDtmSingleDeviceDataAccess, IDtmSingleInstanceDataAccess, IDtm2, IDtmInformation2, IDtmDiagnosis, IDtmHardwareIdentification
	{

        #region cyclical job processing
        /// <summary>
        /// interne komplette Abarbeitung
        /// </summary>
        private void doCyclicJobs()
        {
            // The flag is cleared before the notification is sent, so a request raised after the
            // clear is kept and handled on a later pass.
            if (fdtLock.SendChangesRequest)
            {
                fdtLock.SendChangesRequest = false;
                sendContextChanged();
            }

            // Comtest jobs run on every pass, whatever the DTM state.
            doComtestJobs();


            // The up, destroyed, new_created and zombie states, and any state not listed, add no
            // work beyond the steps above.
            switch (context.DtmState)
            {
                case FdtTypes.FdtStates.up:				// only for Actual State
                     break;

                case FdtTypes.FdtStates.destroyed:
                    break;

                case FdtTypes.FdtStates.new_created:
                    break;

                case FdtTypes.FdtStates.zombie:
                    break;

                case FdtTypes.FdtStates.configured:
                    // The change flag is reset before the notification, as with the context
                    // request above.
                    if (singleDeviceParameterHandler.ContentChanged)
                    {
                        singleDeviceParameterHandler.ContentChanged = false;
                        sendSingleDeviceParameterListChanged();
                    }

                    // The request is set inactive before the 500 ms pause and ShowFdtUi, so each
                    // active request opens the UI only once. The pause blocks this pass.
                    if (openApplicationRequest.State == OpenApplicationRequest.openApplicationRequestState.active)
                    {
                        OpenApplicationRequest openApplications = openApplicationRequest;
                        openApplicationRequest.State = OpenApplicationRequest.openApplicationRequestState.inactive;
                        System.Threading.Thread.Sleep(500);
                        FdtUiFunctions.ShowFdtUi(openApplications.FunctionId, context);
                    }
                    break;

                case FdtTypes.FdtStates.online:
                case FdtTypes.FdtStates.going_online:
                case FdtTypes.FdtStates.going_offline:
                case FdtTypes.FdtStates.communication_set:
                     
                     #region comcheck

                    // This is the same parameter-list check as in the configured state, so changes
                    // are also reported while online or changing state.
                    if (singleDeviceParameterHandler.ContentChanged)
                    {
                        singleDeviceParameterHandler.ContentChanged = false;
                        sendSingleDeviceParameterListChanged();
                    }

                    // BLE and Ethernet handlers drive their own cyclic work. The job manager and
                    // the release handshake below are used only for other channel types.
                    if(communicationDtmChannel is ChannelHandlerBleCommunicationNew)
                    {
                        ChannelHandlerBleCommunicationNew commChannel = communicationDtmChannel as ChannelHandlerBleCommunicationNew;
                        commChannel.DoCyclicJobs();
                    }
                    else
                    if (communicationDtmChannel is ChannelHandlerEthernetCommunication)
                    {
                        ChannelHandlerEthernetCommunication commChannel = communicationDtmChannel as ChannelHandlerEthernetCommunication;
                        commChannel.DoCyclicJobs();
                    }
                    else
                    {
                        // This is the first step of the release handshake: every job is marked for
                        // release and the state moves to waitingForJobs. The step to ready happens
                        // only once the manager reports noJobs, in the else branch below.
                        if (releaseCommState == PrepareToReleaseCommunicationStates.requestRecieved)
                        {
                            jobs.PrepareToReleaseAll();
                            releaseCommState = PrepareToReleaseCommunicationStates.waitingForJobs;
                        }

                        // This runs on every pass, so jobs that are no longer needed are flagged
                        // even when no release was requested.
                        jobs.PrepareToReleaseUnusedJobs();

                

                        // index carries the job index through the selection and completion steps
                        // of this pass.
                        int index = 0;
                        if (jobs.State != JobManager.JobManagerStates.noJobs)
                        {
                            // The manager's state is checked again after each step, so one pass
                            // can select, run and complete a job.
                            if (jobs.State == JobManager.JobManagerStates.noJobSelected)
                            {
                                jobs.SelectNextJob();
                                if (jobs.State == JobManager.JobManagerStates.jobSelected)
                                {
                                    index = jobs.CurrentJobIndex;
                                    // A job that fails the start check is marked for release, but
                                    // it still gets a timer and a communication-active notice in
                                    // this pass.
                                    if (!checkJobStart(index))
                                    {
                                        jobs.PrepareToRelease(index);
                                    }

                                    // Fast-priority jobs use fastTimer. Every other priority uses
                                    // the default timer.
                                    switch (jobs.CurrentJob.Priority)
                                    {
                                        case (int)CommJob.JobPriorities.fast:
                                            startTimer(fastTimer);
                                            break;

                                        default:
                                            startTimer();
                                            break;
                                    }


                                    //State of communication channel is set to "inUse" if one or more communication job is processed
                                    sendCommunicationActive((int)jobs.CurrentJob.JobType);

                                }
                            }

                            if (jobs.State == JobManager.JobManagerStates.jobSelected)
                            {
                                jobs.DoJobs();

                                // The current job is checked for null before its progress flags
                                // are read.
                                if (jobs.CurrentJob != null)
                                {
                                    if (!jobs.CurrentJob.HideProgress)
                                    {
                                        progress.NewProgress(jobs.Progress, jobs.CurrentJob.SendFdtOnProgress);

                                        string progressMsg = progress.GetServiceCallbackXml();
                                        // An empty string means there is nothing to report.
                                        // Otherwise the same XML goes to each registered UI
                                        // client.
                                        if (progressMsg != "")
                                        {
                                            foreach (uiClient dataRef in uiClientList)
                                            {
                                                dataRef.Ui.CallbackMessageVoid("ServiceCallbackProgress", progressMsg);
                                            }
                                        }
                                    }
                                }
                            }

                            // On completion the result is checked and the channel is reported
                            // inactive by sending 0.
                            if (jobs.State == JobManager.JobManagerStates.jobDone)
                            {
                                index = jobs.CurrentJobIndex;
                                commJobResultCheck(index);

                                sendCommunicationActive(0);

                                long nextStartTime = 0;
                                // isCyclicJob fills nextStartTime. The refresh time is scaled by
                                // 10,000,000 ticks, which is one second of DateTime ticks, so a
                                // refresh time of 2 adds 20,000,000 ticks, or 2 s. In synchronized
                                // mode or fast polling, the job is due again at once.
                                if (isCyclicJob(index, ref nextStartTime))
                                {
                                    if (context.SynchronizedModeActive == false && pollingFast == false)
                                    {
                                        nextStartTime += context.SpecificFunctionContext.StartOptions.CyclicParameterRefreshTime * 10000000L;
                                    }
                                    else
                                    {
                                        nextStartTime = (DateTime.Now.Ticks);
                                    }

                                    // A suspended job stays in the manager and runs again after
                                    // nextStartTime. A non-cyclic job is removed.
                                    jobs.Suspend(nextStartTime);
                                }
                                else
                                    jobs.Remove();
                            }

                            if (jobs.State == JobManager.JobManagerStates.jobSelected)
                            {
                                // On platform "P3", a trigger job that is in work gives way to
                                // other jobs. The first uncanceled, waiting publish, subscribe or
                                // persistant_data_write job gets NextStartTime 0, so it is due at
                                // once, and the trigger job is marked for release.
                                if (jobs.CurrentJob.JobType == CommJob.JobTypes.trigger &&
                                    jobs.CurrentJob.JobState == CommJob.JobStates.inWork &&
                                    context.Plattform == "P3")
                                {
                                    foreach (CommJob item in jobs.Items)
                                    {
                                        if ((item.JobType == CommJob.JobTypes.publish ||
                                            item.JobType == CommJob.JobTypes.subscribe ||
                                            item.JobType == CommJob.JobTypes.persistant_data_write) &&
                                            item.Canceled == false && item.JobState == CommJob.JobStates.waiting)
                                        {
                                            item.NextStartTime = 0;
                                            jobs.CurrentJob.PrepareToRelease();
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // This branch runs only when no jobs remain. It completes the
                            // handshake by moving to ready and asking the comm server to release
                            // communication once.
                            if (releaseCommState == PrepareToReleaseCommunicationStates.waitingForJobs)
                            {
                                releaseCommState = PrepareToReleaseCommunicationStates.ready;
                                commServer.PrepareToReleaseCommunication();
                            }
                        }
                    }                   

                    // This is the same one-time open-application handling as in the configured
                    // state. It runs after the channel work, whatever the channel type.
                    if (openApplicationRequest.State == OpenApplicationRequest.openApplicationRequestState.active)
                    {
                       OpenApplicationRequest openApplications = openApplicationRequest;
                       openApplicationRequest.State = OpenApplicationRequest.openApplicationRequestState.inactive;
                       System.Threading.Thread.Sleep(500);
                       FdtUiFunctions.ShowFdtUi(openApplications.FunctionId, context);
                    }
                    break;
                     #endregion

                default:
                     break;
            }
            
        }
        #endregion


    }
}
