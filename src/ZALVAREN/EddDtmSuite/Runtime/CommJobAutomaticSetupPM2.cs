/*
 * Runs the device's automatic setup and then reloads the device data, as a state machine advanced
 * by repeated doJob calls. It writes "1" to the parameter addressed by 20 and index bytes "9",
 * then reads the same parameter back. The values 0, 2, 3, 4 and 5 end the setup with a matching
 * result text; any other value counts as progress and leads to another read. Once the setup has
 * ended, a CommJobUploadPlicsmobile2 child is driven tick by tick until it finishes, and its
 * variables replace devData. GetSpecificData hands out the result text on success.
 */
using System;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime
{
  using DeviceDescription;
  using Text;
  using DtmLibrary;
  using Variables;
  public class CommJobAutomaticSetupPM2 : CommJob
  {
    /// <summary>
    /// doJob runs initSetup, then alternates between waitingSetup1 and waitingSetup2 until a final
    /// code is read. It then runs reload and waitingReload, and ends in done or doneError.
    /// </summary>
    private enum States
    {
      initSetup,
      waitingSetup1,
      waitingSetup2,
      reload,
      waitingReload,
      done,
      doneError
    }

    private States state;
    private CommPacket comm;
    private int commStatus;
    private InstanceVariables devData;
    private Parameters parList;
    private Transactions transactionsList;
    private DtmContext context;
    private CommJob reloadJob;
    /// <summary>
    /// Localized text for the final setup code read back; it is set only when one of the final
    /// codes arrived.
    /// </summary>
    private string resultInfo;

    public CommJobAutomaticSetupPM2(JobRequestData initData, NetCommWrapper commServer, DtmContext context,
                               InstanceVariables devData, Parameters parList, Transactions transactionsList, TextProvider dictionary)
      : base(initData, commServer, dictionary)
    {
      jobType = JobTypes.automaticSetupPM2;
      state = States.initSetup;

      this.context = context;
      this.devData = devData;
      this.parList = parList;
      this.transactionsList = transactionsList;

      XmlDocument specData = new XmlDocument();

    }

    /// <summary>
    /// job ausführen, wird vom Communication Manager aufgerufen
    /// </summary>
    protected override void doJob()
    {
      if (releaseRequest)
      {
        // job wird vom Manager abgebrochen
        state = States.done;
        lastError = "Canceled";
        Success = false;
        jobDone = true;
      }
      else
      {
        switch (state)
        {
          case States.initSetup:
            // Progress starts at 10 percent; the remaining range is weighted 60 for the setup
            // polling and 30 for the reload.
            progressData.StartPerc = 10;
            progressData.EndPerc = 100;

            progressData.AddStep((int)States.waitingSetup2, 60, dictionary.Text("FentaTia_sId_220103_111258"));
            progressData.AddStep((int)States.waitingReload, 30, dictionary.Text("6103"));

            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
            comm.AddParameter(1, 20, true, CommJob.IndexBytes("9"));
            comm.SetData(1, "1");
            state = States.waitingSetup1;
            break;

          case States.waitingSetup1:
            // This state waits on the initial write and, after a progress value, on the previous
            // read before queuing the next one; any nonzero status ends the job in doneError.
            if (comm.PollAsync())
            {
              commStatus = comm.GetCommStatus();
              if (commStatus == 0)
              {

                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                comm.AddParameter(1, 20, true, CommJob.IndexBytes("9"));
                state = States.waitingSetup2;
              }
              else state = States.doneError;
            }
            break;

          case States.waitingSetup2:
            if (comm.PollAsync())
            {
              commStatus = comm.GetCommStatus();
              if (commStatus == 0)
              {

                // The read value is matched exactly; 1, and every value other than 0, 2, 3, 4 and
                // 5, counts as progress.
                double result = comm.GetDataInt(1);
                resultInfo = "" ;
                switch (result)
                {
                  case 0:
                    resultInfo = this.dictionary.Text("FentaTia_sId_220103_083942");
                    state = States.reload;
                    break;
                  case 2:
                    resultInfo = this.dictionary.Text("FentaTia_sId_220103_084046");
                    state = States.reload;
                    break;
                  case 3:
                    resultInfo = this.dictionary.Text("FentaTia_sId_220103_084117");
                    state = States.reload;
                    break;
				  case 4:
					resultInfo = this.dictionary.Text("FentaTia_sId_220103_101326");
					state = States.reload;
					break;
				  case 5:
					resultInfo = this.dictionary.Text("FentaTia_sId_220128_135620");
					state = States.reload;
					break;
				  default:
                    // Progress values are offset by 100 and scaled to a fraction. For example, a
                    // read of 150 gives (150 - 100) / 100 = 0.5, which is half of the setup step's
                    // share.
                    var tp = (result - 100.00) / 100.00;
                    progress = progressData.GetProgressInfo((int)state, tp, jobType);
                    state = States.waitingSetup1;
                    break;
                }
              }
              else
              {
                state = States.doneError;
              }
            }
            break;
          case States.reload:
            // The reload uses the same NetCommWrapper and variable sets as this job; its request
            // sets only the uploadGui job type.
            var requestReloadJob = new JobRequestData();
            requestReloadJob.JobType = JobTypes.uploadGui;
            reloadJob = new CommJobUploadPlicsmobile2(requestReloadJob, commServer, devData, parList, transactionsList, context, dictionary, null);
            state = States.waitingReload;
            break;
          case States.waitingReload:
            // The child advances once per tick, and its percent is rescaled into the reload step;
            // for example, 40 percent becomes a fraction of 0.4 of the 30-weight step.
            reloadJob.DoJob();
            progress = progressData.GetProgressInfo((int)state, reloadJob.Progress.Percent / 100.0, jobType);
            if (reloadJob.JobState == JobStates.done)
            {
              // On failure the child's error text becomes this job's lastError. On success the
              // child's variables replace devData, so GetVariables returns the reloaded data.
              Success = reloadJob.Success;
              if (!Success)
              {
                lastError = reloadJob.GetLastError();
                state = States.doneError;
              }
              else
              {
                state = States.done;
                devData = reloadJob.GetVariables();
              }
            }
            break;
          case States.doneError:
            progress = new ProgressInfo(jobType, "", 100, false);
            Success = false;
            jobDone = true;
            break;

          case States.done:
            progress = new ProgressInfo(jobType, "", 100, false);
            jobDone = true;
            Success = true;
            break;
        }
      }
    }

    /// <summary>
    /// resources freigeben, im Fehlerfall auch wenn der Job noch nicht durch ist
    /// </summary>
    public override void Release()
    {
      if (comm != null)
      {
        comm.Release();
      }
    }

    /// <summary>
    /// s. ZALVAREN_Comm_Manager_Abstract_Documentation.docx
    /// </summary>
    public override void GetSpecificData(ref CommServiceResult res)
    {
      // Both conditions are needed, because commStatus can be 0 from the setup packets while the
      // reload child failed, and only Success reflects that failure.
      if (commStatus == 0 && Success)
      {
        res.Success = 1;
        res.SpecificData = resultInfo;
      }
      else
      {
        res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
        res.Success = 0;
      }
    }

    /// <summary>
    /// s. ZALVAREN_Comm_Manager_Abstract_Documentation.docx
    /// </summary>
    public override InstanceVariables GetVariables()
    {
      return devData;
    }
  }
}
