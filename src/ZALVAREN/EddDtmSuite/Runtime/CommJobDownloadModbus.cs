/*
 * Writes parameter values to a device in one download packet and then reads them back, as a state
 * machine that moves on one state per call of doJob. It first reads the change counters through an
 * upload comm function. It then builds the packet from the changed parameter list and polls it
 * until it completes. After that it writes the modification date and starts an upload job for the
 * same changed parameters. That upload job's variables become this job's result. Every failure
 * branch sets lastError and moves to doneError, and a pending release request cancels the job at
 * the start of any step.
 */
#region Using Directives
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

#endregion

namespace ZALVAREN.EddDtmSuite.Runtime {
  public class CommJobDownloadModbus : CommJobDownloadMet6xx {
    /// <summary>
    /// Upload job created in the reload state and polled in waitReload; when it succeeds, its
    /// variables replace devData.
    /// </summary>
    private CommJobUploadModbus reloadJob;

    public CommJobDownloadModbus(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary)
      : base(initData, commServer, devData, parList, transactionsList, context, dictionary) {
    }

    /// <summary>
    /// Each call runs at most one state, and every wait state only moves on once its packet or comm
    /// function reports done, so callers must keep calling until jobDone is set.
    /// </summary>
    protected override void doJob() {
      // Checked before the switch, so a cancel ends the job at whatever state it has reached,
      // without waiting for a running packet or comm function.
      if (releaseRequest) {
        state = States.doneError;
        lastError = "Canceled";
        Success = false;
        jobDone = true;
        return;
      }

      JobRequestData reloadInitData;
      switch (state) {
        case States.preDownloadActions:
          // behandelt in der Basisklasse
          break;
        case States.waitPreDownloadActions:
          // behandelt in der Basisklasse
          break;
        case States.notStarted:
          // Progress starts at 10 percent, and the steps below weight the later phases by state
          // number; the download phase, at 30, carries the largest share.
          progressData.StartPerc = 10;

          progressData.AddStep((int)States.notStarted, 5, dictionary.Text("staff_sId_69"));

          progressData.AddStep((int)States.waitBaseData, 5, dictionary.Text("staff_sId_69"));
          progressData.AddStep((int)States.standardParameter, 30, dictionary.Text("staff_sId_69"));
          progressData.AddStep((int)States.reload, 10, dictionary.Text("103"));
          progress = progressData.GetProgressInfo((int)state, 0.5, jobType);

          // Opened in upload mode: it only reads the device's change counters before anything is
          // written.
          changeCounterLoader = new SpecialCommFunctionChangeCounterMet(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);
          state = States.waitBaseData;
          break;
        case States.waitBaseData:
          progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
          // Each call advances the comm function by one step; the state changes only once
          // CommFunctionState reaches done.
          changeCounterLoader.DoJob();
          if (changeCounterLoader.CommFunctionState == CommJob.JobStates.done) {
            if (changeCounterLoader.Success) {
              changeCounters = changeCounterLoader.ChangeCounterList;
              state = States.standardParameter;
            } else {
              // Error text takes the form "E", then the comm status number, then a newline, then
              // the function's message; the other failure branches use the same form.
              lastError = "E" + changeCounterLoader.CommStatus.ToString() + "\n" + changeCounterLoader.ErrorMessage;
              state = States.doneError;
            }
          }
          break;
        case States.standardParameter:
          // A fresh download packet is built from the current changed parameter list; items is
          // cleared first so entries from an earlier run are not sent again.
          comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
          items.Clear();
          getDownloadItemList(items, changedParameterList);
          for (int i = 0; i < items.Count; i++) {
            upDownloadItem item = items[i] as upDownloadItem;
            var transaction = item.LinkedTransaction as VvoTransaction;
            // CommIndex is the item's position in the packet, and the per-parameter status is
            // later read back through it; for example, the third item gets index 2.
            item.CommIndex = i;
            comm.AddParameter(item.CommIndex, transaction.Number, transaction.Escape == 1, item.VvoIndex);
            item.SetDownloadData(comm, devData, parList, items);
          }
          state = States.waitStandardParameter;
          break;
        case States.waitStandardParameter:
          progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
          // PollAsync returns true once the packet has finished, and until then the step only
          // refreshes progress from the packet.
          if (comm.PollAsync()) {
            commStatus = comm.GetCommStatus();
            // VVOErrorCode still counts as success: the device rejected only some
            // parameters, and those are collected into errorLogger rather than failing the whole
            // job.
            if ((commStatus == (int)NetCommWrapper.VVOCommState.OK) || (commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)) {
              if (commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode) {
                for (int i = 0; i < items.Count; i++) {
                  upDownloadItem item = items[i] as upDownloadItem;
                  if (comm.GetParameterStatus(item.CommIndex) != 0) {
                    string errMsg = item.GetErrorInfo(comm, parList, context, devData, dictionary, transactionsList);
                    if (errMsg != "") { errorLogger.Add(errMsg); }
                  }
                }
              }
              state = States.modificationDate;
              // Success is set here, but a later failure in modificationDate or reload resets it
              // through doneError.
              Success = true;
            } else {
              lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
              state = States.doneError;
            }
          }
          break;
        case States.modificationDate:
          // Runs in download mode after the parameter write, and must succeed before the values
          // are read back.
          modificationDate = new SpecialCommFunctionModificationDate(commServer, context, SpecialCommFunctions.CommFunctionOperations.download, devData, parList, transactionsList);
          state = States.waitModificationDate;
          break;
        case States.waitModificationDate:
          modificationDate.DoJob();
          if (modificationDate.CommFunctionState == CommJob.JobStates.done) {
            if (modificationDate.Success) {
              state = States.reload;
            } else {
              lastError = "E" + modificationDate.CommStatus.ToString() + "\n" + modificationDate.ErrorMessage;
              state = States.doneError;
            }
          }
          break;
        case States.reload:
          reloadInitData = new JobRequestData();
          reloadInitData.JobType = CommJob.JobTypes.uploadGui;
          // The reload receives changedParameterList, so it reads back the same parameters that
          // were just written.
          this.reloadJob = new CommJobUploadModbus(reloadInitData, commServer, devData, parList, transactionsList, context, dictionary, changedParameterList);
          state = States.waitReload;
          break;
        case States.waitReload:
          reloadJob.DoJob();
          if (reloadJob.JobState == CommJob.JobStates.done) {
            Success = reloadJob.Success;
            if (!Success) {
              lastError = reloadJob.GetLastError();
              state = States.doneError;
            } else {
              state = States.doneOk;
              devData = reloadJob.GetVariables();
            }
          }
          break;
        case States.doneOk:
          // Both final states report 100 percent and set jobDone, so a caller that keeps polling
          // stays in the same final state.
          progress = new ProgressInfo(jobType, "", 100, false);
          Success = true;
          jobDone = true;
          break;
        case States.doneError:
          progress = new ProgressInfo(jobType, "", 100, false);
          Success = false;
          jobDone = true;
          break;
      }

    }

    public override void GetSpecificData(ref CommServiceResult res) {
      // Only an Ok status of a successful job returns device data. VVOErrorCode, although it
      // lets the job succeed, takes the error branch here.
      if (commStatus == (int)NetCommWrapper.VVOCommState.OK && Success) {
        CsrUpDownload specData = new CsrUpDownload();
        specData.DeviceName = deviceName;
        res.SpecificData = specData;
      }
      else {
        res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
      }
    }

    public override void Release() {
      // comm is first assigned in standardParameter, so a job released before that step has no
      // download packet to release.
      if (comm != null) {
        comm.Release();
      }
    }

    public override InstanceVariables GetVariables() {
      return devData;
    }

    /// <summary>
    /// Always reports a change, whether or not the download succeeded.
    /// </summary>
    public override bool VariablesChanged { get { return true; } }

  }
}
