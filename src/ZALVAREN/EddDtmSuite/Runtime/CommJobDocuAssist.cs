/*
 * Collects the device data for a documentation record by running child jobs one after another,
 * inside a state machine advanced by repeated doJob calls. The constructor stores the UserNote
 * attribute from the request's XML and prepares the method argument and the namespace-specific
 * function set. doJob first uploads all parameters plus three curve-related values. Then, where
 * device and platform allow it, it reads echo curves, next device details if loadDeviceDetails
 * asks for them, and finally Met8xx dynamic values. Each child is advanced once per tick until it
 * reports done, and results go into devData, which GetSpecificData returns serialized.
 */
namespace ZALVAREN.EddDtmSuite.Runtime
{
  using System.Collections.Generic;
  using System.Text;
  using ZALVAREN.EddDtmSuite.Runtime.Variables;
  using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
  using ZALVAREN.EddDtmSuite.Runtime.Text;
  using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
  using System.Xml;

  public class CommJobDocuAssist : CommJob
  {
    /// <summary>
    /// Each waiting state drives the child created by the init state before it. initEchoCurve,
    /// initDeviceDetails and initDynValues skip ahead when their data is not wanted or not
    /// supported.
    /// </summary>
    private enum States
    {
      notStarted,
      waitingUpload,
      initDeviceDetails,
      waintingDeviceDetails,
      initEchoCurve,
      waitingEchoCurve,
      initDynValues,
      waitingDynValues,
      doneOK,
      doneError
    }

    private States state;
    private InstanceVariables devData;
    private Parameters parList;
    private Transactions transactionsList;

    private DtmContext context;
    private DtmMethodArgument arg;
    private DtmMethodsBase func;

    /// <summary>
    /// Child job currently being driven; each stage replaces it, so only one child is advanced at a
    /// time.
    /// </summary>
    CommJob job;
    /// <summary>
    /// Request object reused across stages. The echo-curve stage replaces it with a new object, and
    /// later stages change fields of whichever instance is current.
    /// </summary>
    JobRequestData jobData = new JobRequestData();
    public CommJobDocuAssist(JobRequestData initData, NetCommWrapper commServer,
                             InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context,
                             TextProvider dictionary)
      :
      base(initData, commServer, dictionary)
    {
      jobType = JobTypes.docuAssist;
      state = States.notStarted;
      this.devData = devData;
      this.parList = parList;
      this.transactionsList = transactionsList;
      this.context = context;

      // SpecificData must be XML with a document element. Its UserNote attribute is copied into
      // devData before any communication; a missing attribute yields an empty string from
      // GetAttribute.
      XmlDocument configuration = new XmlDocument();
      configuration.LoadXml(initData.SpecificData);
      this.devData.GetVariable("UserNote").ValueStr = configuration.DocumentElement.GetAttribute("UserNote");

      arg = new DtmMethodArgument(devData, context, dictionary, 0, parList);
      func = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace); // lade dynamisaches Class-Objekt
    }

    /// <summary>
    /// job ausführen, wird vom Communication Manager aufgerufen
    /// </summary>
    protected override void doJob()
    {
      if (releaseRequest)
      {
        // job wird vom Manager abgebrochen
        state = States.doneError;
        lastError = "Canceled";
        Success = false;
        jobDone = true;
      }
      else
      {
        switch (state)
        {
          case States.notStarted:
            Success = true;
            progressData.StartPerc = 10;
            progressData.EndPerc = 100;
            // After the 10 percent start, the steps are weighted 20, 10, 20 and 20; the echo-curve
            // states have no step of their own.
            progressData.AddStep((int)States.waitingUpload, 20, dictionary.Text("6103"));
            progressData.AddStep((int)States.initDeviceDetails, 10, dictionary.Text("FentaTia_sId_221007_071700"));
            progressData.AddStep((int)States.waintingDeviceDetails, 20, dictionary.Text("FentaTia_sId_221007_071700"));
            progressData.AddStep((int)States.waitingDynValues, 20, dictionary.Text("valravia_sId_180328_100716"));


            // The upload list is every parameter name followed by a comma, then three fixed names.
            // For example, parameters A and B give
            // "A,B,FalseEchoCurveBlob,LoadComparisonCurve,LoadMinMaxValues".
            StringBuilder paramsToUpload = new StringBuilder();
            foreach (Parameter param in parList.Items)
            {
              paramsToUpload.Append(param.Name + ",");
            }
            paramsToUpload.Append("FalseEchoCurveBlob,LoadComparisonCurve,LoadMinMaxValues");

            // The child takes this job's FdtInvokeId as both GUI id and invoke id, and its
            // progress is not sent on to FDT.
            jobData.GuiId = FdtInvokeId;
            jobData.FdtInvokeId = FdtInvokeId;
            jobData.JobType = JobTypes.uploadGuiNonSync;
            jobData.SpecificData = paramsToUpload.ToString();
            jobData.BlockingGui = true;
            jobData.HideProgress = false;
            jobData.SendFdtOnProgress = false;

            job = CommJobSelection.GetCommJobUpload(arg, jobData, commServer, parList, transactionsList);
            state = States.waitingUpload;
            break;

          case States.waitingUpload:
            progress = progressData.GetProgressInfo((int)state, 0.1, jobType);
            job.DoJob();

            // The stage ends once the child reports done; its Success is not read here, so the job
            // continues to the echo-curve stage after any upload outcome.
            if (job.JobState == JobStates.done)
            {
              state = States.initEchoCurve;
            }
            break;

          case States.initEchoCurve:
            ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(context.DeviceTypeId);
            // EchoCurveAvailable decides by device type; without curves the job goes straight to
            // device details.
            if (func.EchoCurveAvailable(context.DeviceTypeId))
            {
              // If the platform is neither P2 nor P3, no echo curve job is known for it, and the
              // job goes on without the curves.
              if (context.Plattform == "P2")
              {
                // The request is built from arg and handed to the child as serialized XML.
                RequestEchoCurves req = ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.BackupGenerator.InitRequestEchoCurvesP2(arg);

                jobData = new JobRequestData();
                jobData.JobType = JobTypes.deviceCurves;
                jobData.SpecificData = req.SerializeXml();

                job = new CommJobEchoP2(jobData, commServer, devData, context, parList, transactionsList, dictionary);
                state = States.waitingEchoCurve;
              }
              if (context.Plattform == "P3")
              {
                RequestEchoCurvesP3 req = ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.BackupGenerator.InitRequestEchoCurvesP3(arg);

                jobData = new JobRequestData();
                jobData.JobType = JobTypes.deviceCurves;
                jobData.SpecificData = req.SerializeXml();

                job = new CommJobEchoP3(jobData, commServer, devData, context, parList, transactionsList, dictionary);
                state = States.waitingEchoCurve;
              }
              else if (context.Plattform != "P2")
                state = States.initDeviceDetails;
            }
            else
            {
              // no echo curve available
              state = States.initDeviceDetails;
            }
            break;

          case States.waitingEchoCurve:
            progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
            job.DoJob();

            if (job.JobState == JobStates.done)
            {
              state = States.initDeviceDetails;
            }
            break;

          case States.initDeviceDetails:
            progress = progressData.GetProgressInfo((int)state, 0.1, jobType);

            // loadDeviceDetails returning false skips the device-details stage entirely and goes
            // on to dynamic values.
            bool loadDetails = loadDeviceDetails();
            if (loadDetails)
            {
              if (context.CommunicationPossible)
              {
                jobData.JobType = JobTypes.deviceDetails;
                jobData.SpecificData = "";
                jobData.HideProgress = false;
                jobData.SendFdtOnProgress = false;
                jobData.BlockingGui = false;

                job = CommJobSelection.GetCommJobDeviceDetails(arg, jobData, commServer);
                // Priority 1 avoids a restart, and oneShot mode reads it once through the stack.
                job.Priority = 1; // kein Neustart
                job.JobMode = JobModes.oneShot;  // Einzellesen im Stack
              }
              state = States.waintingDeviceDetails;
            }
            else
            {
              state = States.initDynValues;
            }
            break;

          case States.waintingDeviceDetails:
            progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
            job.DoJob();

            if (job.JobState == JobStates.done)
            {
              CommServiceResult cres = new CommServiceResult();
              // Any result the child produced is applied through SetDeviceDetails as a string;
              // Persistent is then set to 0 whether or not a result arrived.
              job.GetSpecificData(ref cres);
              if (cres.SpecificData != null)
                DtmMethodsBase.SetDeviceDetails(devData, cres.SpecificData.ToString());
              
              devData.Persistent = 0;
              state = States.initDynValues;
            }
            break;

          case States.initDynValues:
            // Only devices that IsMet8xx accepts get dynamic values read; all others finish right
            // away with doneOK.
            if (func.IsMet8xx(arg))
            {
              if (context.CommunicationPossible)
              {
                jobData.JobType = JobTypes.dynamicValues;
                jobData.SpecificData = "";
                jobData.HideProgress = false;
                jobData.SendFdtOnProgress = false;
                jobData.BlockingGui = false;

                job = new CommJobDynValuesMet8xx(jobData, commServer, devData, parList, transactionsList, context, dictionary);
              }
              state = States.waitingDynValues;
            }
            else
            {
              state = States.doneOK;
            }
            break;

          case States.waitingDynValues:
            progress = progressData.GetProgressInfo((int)state, 0.1, jobType);
            job.DoJob();

            if (job.JobState == JobStates.done)
            {
              CommServiceResult cres = new CommServiceResult();
              job.GetSpecificData(ref cres);
              // The child's result is read as CsrDynValues, and its XML is copied into devData
              // through a fresh DtmMethodArgument built on the current devData.
              XmlElement dynValues = (cres.SpecificData as CsrDynValues).GetDynValues();
              func.CopyDynamicValuesToInstanceData(new DtmMethodArgument(devData, context, dictionary, 0, parList), dynValues);
              state = States.doneOK;
            }
            break;

          case States.doneOK:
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
    }

    /// <summary>
    /// resources freigeben, im Fehlerfall auch wenn der Job noch nicht durch ist
    /// </summary>
    public override void Release()
    {
    }

    /// <summary>
    /// s. ZALVAREN_Comm_Manager_Abstract_Documentation.docx
    /// </summary>
    public override void GetSpecificData(ref CommServiceResult res)
    {
      // The caller receives the whole variable set serialized, including the UserNote and whatever
      // details and dynamic values the stages above stored.
      res.SpecificData = devData.Serialize(); // return protocoll
    }

    /// <summary>
    /// s. ZALVAREN_Comm_Manager_Abstract_Documentation.docx
    /// </summary>
    public override InstanceVariables GetVariables()
    {
      return devData;
    }

    public override bool VariablesChanged
    {
      get
      {
        return true; //work around because otherwise job returns without results.
      }
    }


    [DtmFunction("Sensormerkmale/Gerätemerkmale schon geladen?")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public bool loadDeviceDetails()
    {
      // Returns true when both arrays exist and colA is either empty or its first entry still has
      // defaultData status. For example, a first entry holding any other status gives false, and
      // so does a missing array. Only the first entry of colA is checked; colB only needs to
      // exist.
      bool ret = true;

      InstanceVariableArray colA = (InstanceVariableArray)arg.Variables.GetVariable("DeviceDetailsColA");
      InstanceVariableArray colB = (InstanceVariableArray)arg.Variables.GetVariable("DeviceDetailsColB");

      if ((colA == null) || (colB == null))
      {
        ret = false;
      }
      else if (colA.Variables.Count > 0 && colA.Variables[0].Status != InstanceVariables.InstanceDataStatusTypes.defaultData)
      {
        ret = false;
      }

      return ret;
    }
  }
}
