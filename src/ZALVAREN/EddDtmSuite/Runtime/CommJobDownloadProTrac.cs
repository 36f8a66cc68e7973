/*
 * Downloads device parameters as a state machine that advances when doJob is called repeatedly.
 * Each call handles the current state once, and waiting states poll a sub-operation until it
 * reports done. The sequence runs pre-checks, reads change counters, runs pre-download actions,
 * writes the standard parameter packet, then the linearization tables, the input configurations,
 * the temperature compensation array lists and the HART writes. It then sets the modification date
 * and reloads the device through an upload job. The loaded change counters decide which items and
 * tables are written, and changedParameterList gathers the parameter names that are handed to the
 * reload job.
 */
using System;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime {
  public class CommJobDownloadProTrac : CommJob {
    /// <summary>
    /// The integer values of these members are used as progress step keys: the AddStep calls use 5,
    /// 7, 11 and 26, which are waitingPreDownloadActions, waitingStandardParameter, waitingLinTable
    /// and waitingReload. Inserting or reordering members shifts those keys. The declared order is
    /// not the run order; for example, inputAutoStandardize runs between inputXRay and
    /// inputSummation.
    /// </summary>
    private enum States {
      notStarted, 
      waitingBaseData,
      changeCounters,      
      waitingChangeCounters,
      preDownloadActions,
      waitingPreDownloadActions,
      standardParameter, 
      waitingStandardParameter, 
      linTableDensity,
      linTableLevel,
      linTableWeigh,
      waitingLinTable,
      waitingLinTableWeigh,
      inputXRay,
      inputSummation,
      inputNormCompensation,
      inputAutoStandardize,
      waitingInputXRay,
      waitingInputSummation,
      waitingInputNormCompensation,
      waitingInputAutoStandardize,
      inputArrayList,
      waitingInputArrayList,
      hartParameter,
      waitingHartParameter,
      reload,
      waitingReload,
      modificationDate,
      waitingModificationDate,
      doneOk,
      doneError
    }

    /// <summary>
    /// Selects which array list the inputArrayList state builds; waitingInputArrayList steps it
    /// from tempCompTemp through tempCompApiCoeff.
    /// </summary>
    private enum ArrayStates {
      inpXRayAddr,
      inpAutostandardizeAddr,
      inpSummationAddr,
      tempCompTemp,
      tempCompDensity,
      tempCompApiDensity,
      tempCompApiCoeff      
    }  

    private enum SpecialCommItems {
      uploadBusAddress = 1,
    }

    private States state = States.notStarted;
    private ArrayStates arrayState;
    /// <summary>
    /// Status reported by GetSpecificData on failure. Only the standard packet, linearization
    /// table, input, array list and HART steps write to it.
    /// </summary>
    private int commStatus;
    private string deviceName = "";
    /// <summary>
    /// The standard parameter packet is also read for progress during waitingReload and is released
    /// in Release.
    /// </summary>
    private CommPacket comm;
    private int[]       changeCounter = new int[5];
    /// <summary>
    /// Holds the VVO items during the standard parameter step and is then replaced by the HART
    /// items.
    /// </summary>
    private ArrayList   items = new ArrayList();
    private InstanceVariables  devData;
    private Parameters         parList;
    private Transactions       transactionsList;
    private DtmContext         context;
    private SpecialCommFunctionLintableProTrac    lintab = null;
    private SpecialCommFunctionLintableProTracWeigh lintabWeigh;
    private SpecialCommFunctions                  preDownloadProTrac;
    private CommJobUploadProTrac                  reloadJob;
    /// <summary>
    /// Counters read from the device at the start. They decide item selection in
    /// getDownloadItemList and whether each table or array list needs writing.
    /// </summary>
    private ArrayList                             changeCounters;
    private SpecialCommFunctionChangeCounter      changeCounterLoader;
    private SpecialCommFunctionModificationDate   modificationDate;
    /// <summary>
    /// Position in items of the HART write in flight. It starts at -1 so that the first increment
    /// selects item 0.
    /// </summary>
    private int                                   hartTransmissionIndex;
    private HartCommunication                     hartComm;
    /// <summary>
    /// Collects the names of written parameters from the pre-download function, getDownloadItemList
    /// and the input states, and passes them to the reload job.
    /// </summary>
    private ArrayList                             changedParameterList = new ArrayList();
    private SpecialCommFunctionInputsProTrac      inputs;
    private SpecialCommFunctionArrayListProTrac   arrayList;

    /// <summary>
    /// Keeps the shared device data, parameter and transaction definitions and context; the job
    /// type is fixed to downloadGui.
    /// </summary>
    public CommJobDownloadProTrac(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, 
                                   Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary) :
      base(initData, commServer, dictionary) {
      jobType          = JobTypes.downloadGui;
      this.devData     = devData;
      this.parList     = parList;
      this.transactionsList = transactionsList;
      this.context     = context;
    }

    /// <summary>
    /// Performs one step of the state machine per call and sets jobDone once the job has finished,
    /// failed or been cancelled.
    /// </summary>
    protected override void doJob() {
      PlicsMethods             plicsMethods;
      ProTracFunctions         func = new ProTracFunctions();
      // Checked before dispatching on state, so a cancel request ends the job from any state at
      // once. It sets jobDone directly without passing through doneError.
      if (releaseRequest) {
        state = States.doneError;
		    lastError = "Canceled";
        Success = false;
        jobDone = true;
        return;        
      }
      switch (state) {        
        case States.notStarted :
          // The step keys are States values cast to int, and they match the (int)state passed to
          // GetProgressInfo in the waiting states.
          progressData.StartPerc = 10;
          progressData.AddStep(5 , 5,  dictionary.Text("welsalio_sId_69"));
          progressData.AddStep(7, 30, dictionary.Text("welsalio_sId_69"));
          progressData.AddStep(11, 10, dictionary.Text("welsalio_sId_70"));
          progressData.AddStep(26, 40, dictionary.Text("103"));          
          // For WHG devices, the parameter check must pass before anything is sent; if it fails,
          // the error is shown through context.OnError and the job stops.
          if (context.OnlineInfo.WhgDevice == 1) {
            plicsMethods = new PlicsMethods();
            DtmMethodArgument plicsMethodArg = new DtmMethodArgument(devData, context, dictionary);
            if (plicsMethods.CheckWhgParameter(plicsMethodArg, false) == false) {
              string errStr = dictionary.Text("4239");
              errStr = errStr + "\n" + dictionary.Text("4240");
              context.OnError(errStr);
              lastError = errStr;
              state = States.doneError;
              // Success is not set here; the next call reaches doneError, which sets it false and
              // marks the job done.
              return;
            }
          }
          // SIL-approved devices are only downloaded when the field bus address is 0.
          if (devData.GetVariable("ApprovalSil").ValueInt == 1) {
            if (context.OnlineInfo.FieldBusAddress != 0) {
              string errStr = dictionary.Text("4199");
              context.OnError(errStr);
              lastError = errStr;
              state = States.doneError;
              return;
            }
          }
          state = States.changeCounters;            
          break;
        case States.waitingBaseData : 
          break;        
        case States.changeCounters :
          // The loader runs as an upload, reading the counters from the device so they can be
          // compared with the local ones.
          changeCounterLoader = SpecialCommFunctionChangeCounter.NewCounterLoader(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload,
                                          devData, parList, transactionsList);            
          state = States.waitingChangeCounters;
          break;          
        case States.waitingChangeCounters :
          changeCounterLoader.DoJob();
          if (changeCounterLoader.CommFunctionState == JobStates.done) {
            if (changeCounterLoader.Success) {
              changeCounters = changeCounterLoader.ChangeCounterList;              
              state = States.preDownloadActions;
            }
            else {
              // Errors use the form "E" + status + newline + message, for example "E3\n..." for
              // status 3.
              lastError = "E"+changeCounterLoader.CommStatus.ToString()+"\n"+changeCounterLoader.ErrorMessage;
              state = States.doneError;
            }
          }          
          break;                
        case States.preDownloadActions :
          // The device unit is passed to the pre-download actions, and the function also receives
          // changedParameterList by reference.
          string devUnit = devData.GetVariable("DeviceUnit").ValueStr;
          preDownloadProTrac = new SpecialCommFunctionPreDownloadProTrac(commServer, context, 
                                               SpecialCommFunctions.CommFunctionOperations.download, 
                                                    devData, parList, transactionsList, devUnit, ref changedParameterList);           
          state = States.waitingPreDownloadActions;
          break;
        case States.waitingPreDownloadActions :           
          progress = progressData.GetProgressInfo((int)state, preDownloadProTrac.Progress, jobType);
          preDownloadProTrac.DoJob();
          if (preDownloadProTrac.CommFunctionState == JobStates.done) {
            if (preDownloadProTrac.Success) {
              state = States.standardParameter;
            }
            else {
              state = States.doneError;
              lastError = "E"+preDownloadProTrac.CommStatus.ToString()+"\n"+preDownloadProTrac.ErrorMessage;
            }
          }
          break;        
        case States.standardParameter :          
          comm = commServer.NewCommPacket(NetCommWrapper.Command.download); 
          // Builds the VVO write list from changed or counter-flagged parameters; the names of the
          // selected parameters are appended to changedParameterList.
          items = getDownloadItemList("vvo", changedParameterList);          
          for (int i=0; i<items.Count; i++) {
            upDownloadItem item = items[i] as upDownloadItem;
            VvoTransaction trans = item.LinkedTransaction as VvoTransaction;
            // CommIndex is the item's slot in the packet, and waitingStandardParameter uses it to
            // look up the per-parameter status.
            item.CommIndex = i;
            comm.AddParameter(item.CommIndex, trans.Number, trans.Escape == 1, item.VvoIndex);            
            // Receives the full item list as well as the packet, so an item can fill its data with
            // the other items available.
            item.SetDownloadData(comm, devData, parList, items);
          }          
          state = States.waitingStandardParameter;
          break;
        case States.waitingStandardParameter :          
          progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
          // Waits until the packet has finished. Status 0 is full success; status 1 lets the job
          // continue but checks every item.
          if (comm.PollAsync()) {
            commStatus = comm.GetCommStatus();
            if (commStatus == 0 || commStatus == 1) {
              if (commStatus == 1) {
                for (int i=0; i<items.Count; i++) {
                  upDownloadItem item = items[i] as upDownloadItem;
                  if (comm.GetParameterStatus(item.CommIndex) != 0) {
                    // Items whose DownloadException is "2" are not logged when their parameter
                    // status is nonzero.
                    if (item.DownloadException != "2") {
                      string errorInfo = item.GetErrorInfo(comm, parList, context, devData, dictionary, transactionsList);
                      if (errorInfo != "") errorLogger.Add(errorInfo);
                    }
                  }
                }
              }
              state = States.linTableDensity;
              // Success is set here, but later steps can still end the job in doneError.
              Success = true;
            }
            else {
              lastError = "E"+comm.GetCommStatus().ToString()+"\n"+comm.GetErrorText();
              state = States.doneError;
            }
          }
          break;
        case States.linTableDensity :
          lintab = new SpecialCommFunctionLintableProTrac(commServer, context, 
                                     SpecialCommFunctions.CommFunctionOperations.download, 
                                      "Density", devData);
          // The density table is only written when UpDnloadRequired reports a need for the loaded
          // counters; otherwise the level table is checked next.
          if (lintab.UpDnloadRequired(changeCounters)) {
            state = States.waitingLinTable;
          }
          else {
            state = States.linTableLevel;
          }
          break;          
        case States.linTableLevel :
          lintab = new SpecialCommFunctionLintableProTrac(commServer, context, 
                                     SpecialCommFunctions.CommFunctionOperations.download, 
                                      "Level", devData);
          if (lintab.UpDnloadRequired(changeCounters)) {
            state = States.waitingLinTable;
          }
          else {
            // Devices compatible with version "C" also get the weigh table; others go straight to
            // the input configurations.
            if (func.IsCompatibleVersion("C", devData)) state = States.linTableWeigh;
            else state = States.inputXRay;
          }
          break;          
        // Shared by the density and level tables, which are told apart by lintab.App.
        case States.waitingLinTable :
          progress = progressData.GetProgressInfo((int)state, lintab.Progress, jobType);
          lintab.DoJob();
          if (lintab.CommFunctionState == JobStates.done) {
            if (lintab.Success) {
              // The first else belongs to the version check and the second to the App check. After
              // "Level", the job goes to the weigh table or the inputs; after "Density", it goes
              // to the level table.
              if (lintab.App == "Level") if (func.IsCompatibleVersion("C", devData)) state = States.linTableWeigh;
                else state = States.inputXRay;
              else state = States.linTableLevel;
            }
            else {
              lastError = "E"+lintab.CommStatus.ToString()+"\n"+lintab.ErrorMessage;
              // A general table error is logged, and the table's status is copied into commStatus
              // for GetSpecificData.
              errorLogger.Add(dictionary.Text("4218")+": "+dictionary.Text("4204"));
              commStatus = lintab.CommStatus;
              state = States.doneError;
            }
          }
          break;                         
        case States.linTableWeigh :
          lintabWeigh= new SpecialCommFunctionLintableProTracWeigh (commServer, context, 
                                     SpecialCommFunctions.CommFunctionOperations.download, 
                                      "Weigh", devData);
          if (lintabWeigh.UpDnloadRequired(changeCounters)) {
            state = States.waitingLinTableWeigh;
          }
          else {
            state = States.inputXRay;
          }
          break;                                    
        case States.waitingLinTableWeigh :
          progress = progressData.GetProgressInfo((int)state, lintabWeigh.Progress, jobType);
          lintabWeigh.DoJob();
          if (lintabWeigh.CommFunctionState == JobStates.done) {
            if (lintabWeigh.Success) {
              state = States.inputXRay;
            }
            else {
              lastError = "E"+lintabWeigh.CommStatus.ToString()+"\n"+lintabWeigh.ErrorMessage;
              errorLogger.Add(dictionary.Text("4218")+": "+dictionary.Text("4204"));
              commStatus = lintabWeigh.CommStatus;
              state = States.doneError;
            }
          }
          break;                         
        // Each input state names the parameters it configures in changedParameterList so the
        // reload reads them back. The order is X-ray, auto-standardize, summation, then norm
        // compensation when applicable.
        case States.inputXRay :
          inputs = new SpecialCommFunctionInputsProTrac(commServer, context,
              SpecialCommFunctions.CommFunctionOperations.download,
              ProTracFunctions.Applications.xRayAlarm, devData, parList, transactionsList);
          state = States.waitingInputXRay;
          changedParameterList.Add("InpXRayAddr");
          break;
        case States.inputAutoStandardize : 
          inputs = new SpecialCommFunctionInputsProTrac(commServer, context,
              SpecialCommFunctions.CommFunctionOperations.download,
              ProTracFunctions.Applications.stdSlave, devData, parList, transactionsList);
          state = States.waitingInputAutoStandardize;
          changedParameterList.Add("InpAutostandardizeAddr");
          // The name of the auto-standardize value parameter depends on the device data.
          changedParameterList.Add(func.GetInpAutostandardizeValName(devData));
          changedParameterList.Add("InpAutostandardizeTrigger");
          break;
        case States.inputSummation :
          inputs = new SpecialCommFunctionInputsProTrac(commServer, context,
              SpecialCommFunctions.CommFunctionOperations.download,
              ProTracFunctions.Applications.summationSlave, devData, parList, transactionsList);
          state = States.waitingInputSummation;
          changedParameterList.Add("InpSummationAddr");
          break;
        case States.inputNormCompensation :
          inputs = new SpecialCommFunctionInputsProTrac(commServer, context,
              SpecialCommFunctions.CommFunctionOperations.download,
              ProTracFunctions.Applications.normCompensation, devData, parList, transactionsList);
          state = States.waitingInputNormCompensation;
          changedParameterList.Add("InpNormCompAddr");
          break;          
        // All four input operations share this polling code, and the state value on completion
        // picks the next input.
        case States.waitingInputXRay: 
        case States.waitingInputSummation: 
        case States.waitingInputNormCompensation: 
        case States.waitingInputAutoStandardize:           
          inputs.DoJob();
          if (inputs.CommFunctionState == JobStates.done) {
            if (inputs.Success) {
              switch (state) {
                case States.waitingInputXRay : state = States.inputAutoStandardize; break; 
                case States.waitingInputAutoStandardize : state = States.inputSummation; break;
                case States.waitingInputSummation: 
                    // Norm compensation is only written to devices compatible with version "J";
                    // otherwise the array lists follow directly.
                    if (func.IsCompatibleVersion("J", devData)) state = States.inputNormCompensation;
                    else {
                      state = States.inputArrayList; 
                      // The array list chain always starts at the temperature list.
                      arrayState = ArrayStates.tempCompTemp;
                    }
                    break;
                case States.waitingInputNormCompensation: 
                  state = States.inputArrayList; 
                  arrayState = ArrayStates.tempCompTemp;
                  break;
                default: 
                  state = States.inputArrayList; 
                  arrayState = ArrayStates.tempCompTemp;
                  break;
              }
            }
            else {
              lastError = "E"+inputs.CommStatus.ToString()+"\n"+inputs.ErrorMessage;
              errorLogger.Add(dictionary.Text("4218")+": "+dictionary.Text("4343"));
              commStatus = inputs.CommStatus;
              state = States.doneError;
            }
          }
          break;
        case States.inputArrayList :
          string name = "";
          switch (arrayState) {
            case ArrayStates.tempCompTemp : name = "TempCompTemp"; break;
            case ArrayStates.tempCompDensity : name = "TempCompDensity"; break;
            case ArrayStates.tempCompApiDensity : name = "TempCompApiDensity"; break;
            case ArrayStates.tempCompApiCoeff : name = "TempCompApiCoeff"; break;
            default : state = States.hartParameter; break;
          }          
          // The array list function gets the change counters and decides from them what to
          // transfer for this name.
          arrayList = new SpecialCommFunctionArrayListProTrac(commServer, context,
            SpecialCommFunctions.CommFunctionOperations.download,
            name, changeCounters, devData, parList, transactionsList);
          state = States.waitingInputArrayList;
          break;
        case States.waitingInputArrayList :
          arrayList.DoJob();
          if (arrayList.CommFunctionState == JobStates.done) {
            if (arrayList.Success) {
              // Advances through temperature, density, API density and API coefficient lists, then
              // moves on to the HART writes.
              switch (arrayState) {
                case ArrayStates.tempCompTemp: 
                  arrayState = ArrayStates.tempCompDensity;
                  state = States.inputArrayList;
                  break;
                case ArrayStates.tempCompDensity: 
                  arrayState = ArrayStates.tempCompApiDensity;
                  state = States.inputArrayList;
                  break;
                case ArrayStates.tempCompApiDensity: 
                  arrayState = ArrayStates.tempCompApiCoeff;
                  state = States.inputArrayList;
                  break;
                case ArrayStates.tempCompApiCoeff: 
                  state = States.hartParameter;
                  break;
                default: 
                  state = States.hartParameter;
                  break;
              }
            }
            else {
              lastError = "E"+arrayList.CommStatus.ToString()+"\n"+arrayList.ErrorMessage;
              errorLogger.Add(dictionary.Text("4218")+": "+dictionary.Text("4343"));
              commStatus = arrayList.CommStatus;
              state = States.doneError;
            }
          }
          break;
        case States.hartParameter :
          hartTransmissionIndex = -1;
          // HART items are selected like the VVO items, but their names are not recorded in
          // changedParameterList.
          items = getDownloadItemList("hart");          
          // HART writes are skipped unless there are items and the connection runs over HART.
          if (items.Count > 0 && commServer.ConnectedViaHart()) state = States.waitingHartParameter;
          else state = States.modificationDate;
          break;
        // On entry hartComm is null, so the first command starts at once. Later calls poll the
        // pending command and only start the next one after it has finished. With two items, the
        // index goes -1, 0, 1, 2, and at 2 the job moves to the modification date.
        case States.waitingHartParameter :
          bool newCommLoopAllowed = true;
          if (hartComm != null) {            
            if (hartComm.PollAsync()) {
              // Comm statuses of 0 or 1 count as delivered. A nonzero HART response code is only
              // logged with its command number, and the job goes on.
              if (hartComm.GetCommStatus() <= 1) {
                commStatus = hartComm.GetResponseCode();
                if (commStatus != 0) {                
                  // The index still points at the command that just finished, because it is only
                  // incremented further down.
                  HartTransaction conTrans = (items[hartTransmissionIndex] as upDownloadItem).LinkedTransaction as HartTransaction;
                  string errorString = "HART Response Code:"+commStatus.ToString()+" with Command "+conTrans.CommandNumber.ToString();
                  errorLogger.Add(errorString);
                }
              }
              else {
                lastError = "E"+hartComm.GetCommStatus().ToString()+"\n"+hartComm.GetErrorText();
                state = States.doneError;
                // A failed transport stops the loop so that no further command is started.
                newCommLoopAllowed = false;                
              }
            }
            else {
              newCommLoopAllowed = false;
            }
          }
          if (newCommLoopAllowed) {
            hartTransmissionIndex++;
            if (hartTransmissionIndex < items.Count) {
              upDownloadItem item = items[hartTransmissionIndex] as upDownloadItem;            
              hartComm = commServer.NewHartCommunication((item.LinkedTransaction as HartTransaction).CommandNumber);   
              item.SetDownloadDataHart(hartComm, devData);
            }
            else {
              state = States.modificationDate;
            }
          }
          break;            
        case States.modificationDate :
          // The modification date is written after all parameter writes and before the reload.
          modificationDate = new SpecialCommFunctionModificationDate (commServer, context, 
                                     SpecialCommFunctions.CommFunctionOperations.download, 
                                      devData, parList, transactionsList);
          state = States.waitingModificationDate;
          break;          
        case States.waitingModificationDate :
          modificationDate.DoJob();
          if (modificationDate.CommFunctionState == JobStates.done) {
            if (modificationDate.Success) {
              state = States.reload;
            }
            else {
              lastError = "E"+modificationDate.CommStatus.ToString()+"\n"+modificationDate.ErrorMessage;
              errorLogger.Add(modificationDate.ErrorMessage);
              state = States.doneError;
            }
          }
          break;
        case States.reload :          
          JobRequestData rei = new JobRequestData();
          rei.JobType = JobTypes.uploadGui;
          // The reload is an upload job that shares the definitions and receives the collected
          // changed parameter names.
          reloadJob = new CommJobUploadProTrac(rei, commServer, devData, parList, transactionsList, context, dictionary, changedParameterList);
          state = States.waitingReload;
          break;
        case States.waitingReload :          
          // Progress is computed from the standard parameter packet while the reload runs.
          progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
          reloadJob.DoJob();
          if (reloadJob.JobState == JobStates.done) {
            Success = reloadJob.Success;
            if (Success == false) {
              lastError = reloadJob.GetLastError();
              state = States.doneError;
            }
            else {
              state = States.doneOk;
              // The device data is replaced with the reloaded variables, which GetVariables then
              // returns.
              devData = reloadJob.GetVariables();
            }
          }
          break;
        case States.doneOk :           
          // Both end states set progress to 100 and mark the job done. The job only counts as
          // successful in doneOk.
          progress = new ProgressInfo(this.jobType, "", 100, false);
          Success = true;
          jobDone = true;
          break;          
        case States.doneError :        
          progress = new ProgressInfo(this.jobType, "", 100, false);          
          Success = false;
          jobDone = true;          
          break;
      }
    }

    /// <summary>
    /// A successful job returns the device data result. Otherwise the communication status and
    /// lastError are returned as error info.
    /// </summary>
    public override void GetSpecificData(ref CommServiceResult res) {
      // On success only the device name is returned. On failure the status is the last value held
      // in commStatus, and steps that do not write commStatus report their status only inside
      // lastError.
      if (Success) {
        CsrUpDownload csrUd = new CsrUpDownload();
        csrUd.DeviceName    = deviceName;
        res.SpecificData = csrUd;
      }
      else res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
    }

    /// <summary>
    /// Cancels the linearization table function if one was created and releases the standard
    /// parameter packet if it exists.
    /// </summary>
    public override void Release() {
      if (lintab != null) {
        lintab.Cancel();
      }
      if (comm != null) {
        comm.Release();
      }      
    }
          
    /// <summary>
    /// Used for the HART list, where no changed parameter names are collected.
    /// </summary>
    private ArrayList getDownloadItemList(string transactionType) {
      return getDownloadItemList(transactionType, null);
    }

    /// <summary>
    /// Picks which parameters to write for the given transaction type. A parameter must be writable
    /// and have a transaction of that type; it is selected when its variable was modified or its
    /// change counter group differs, and it is then dropped by a DownloadException of "1", a
    /// firmware mismatch or a nonzero Array property.
    /// </summary>
    private ArrayList getDownloadItemList(string transactionType, ArrayList changedParameterList) {
      // This local list shadows the parList field, so parameter definitions are reached through
      // this.parList.
      ArrayList parList = new ArrayList();
      foreach (InstanceVariable instVar in devData.Variables) {
        Parameter par = this.parList.Items.GetItemByName(instVar.ID);
        if (par != null) {
          // Read-only parameters are never written.
          if ((bool)par.GetPropertyValue("ReadOnly", context, devData, this.dictionary, "", 0, false) == true) continue;          
          Transaction  trans = null;
          // VVO items use the TransactionName property and HART items use
          // HartWriteTransactionName. Any other type string finds no transaction and yields an
          // empty list.
          if (transactionType == "vvo") trans = transactionsList.Items.GetItemByName((string)par.GetPropertyValue("TransactionName", ""));
          if (transactionType == "hart") trans = transactionsList.Items.GetItemByName((string)par.GetPropertyValue("HartWriteTransactionName", ""));
          if (trans != null) {
            bool download = false;            
            // Parameters of class "L" or "S" are never selected by their change counter, only by
            // their own modified state.
            if ((string)par.GetPropertyValue("ParameterClass", "") != "L" && (string)par.GetPropertyValue("ParameterClass", "") != "S") {
              string counterName = (string)par.GetPropertyValue("ChangeCounterGroup", "");
              if (counterName != "") {
                // The counter is found through ChangeCounter equality with a new instance built
                // from the group name. A group missing from the loaded counters does not select
                // the parameter.
                int index = changeCounters.IndexOf(new ChangeCounter(counterName));
                if (index >= 0) {
                  if ((this.changeCounters[index] as ChangeCounter).IsEqual() == false) {
                    download = true;
                  }
                }
              }
            }            
            // A modified variable is selected even when its counter is unchanged, but the
            // exclusions below still apply.
            if (instVar.Modified == 1 || instVar.Status == InstanceVariables.InstanceDataStatusTypes.validModified) {              
              download = true;
            }
            ElementPropertyConst propDownlException = (ElementPropertyConst)par.PropertyList.GetItemByName("DownloadException");
            if (propDownlException != null) {
              // A DownloadException of "1" always prevents the write, while "2" only suppresses
              // error logging in the standard parameter step.
              if (propDownlException.ConstValue == "1") download = false;
            }            
            if (par.CheckVersion(context.OnlineInfo.FirmwareVersion) == false) download = false;
            int  array = (int)par.GetPropertyValue("Array", 0);
            // Array parameters are never part of this list.
            if (array != 0) download = false;
            if (trans is VvoTransaction) {
              if (download == true) {
                if (changedParameterList != null) changedParameterList.Add(par.Name);
                VvoTransaction vvoTrans = (trans as VvoTransaction);
                // Each index value is resolved now: a reference index is read from the device
                // data, an enum index becomes 0 and a constant index keeps its fixed value.
                int[] vvoIndexVals = new int[vvoTrans.IndexList.Length];
                for (int i=0; i<vvoIndexVals.Length; i++) {
                  VvoIndex vvoInd = vvoTrans.IndexList[i];
                  if (vvoInd is VvoIndexRef) {
                    vvoIndexVals[i] = (vvoInd as VvoIndexRef).GetData(null, devData);
                  }
                  else if (vvoInd is VvoIndexEnum) {
                    vvoIndexVals[i] = 0;
                  }
                  else {
                    vvoIndexVals[i] = (vvoInd as VvoIndexConst).IndexValue;
                  }
                }
                // The comm index of 0 is a placeholder that the standard parameter step replaces
                // with the packet position.
                upDownloadItem item = new upDownloadItem(0, trans, vvoIndexVals);        
                item.Order = (int)par.GetPropertyValue("DownloadOrder", 0);
                parList.Add(item);
                if (propDownlException != null) {
                  item.DownloadException = propDownlException.ConstValue;
                }
              }
            }
            if (trans is HartTransaction) {
              if (download == true) {          
                HartTransaction hartTrans = (trans as HartTransaction);            
                upDownloadItem item = new upDownloadItem(0, trans, null);                    
                item.Order = (int)par.GetPropertyValue("DownloadOrder", 0);
                parList.Add(item);
              }
            }
          }
        }
      }
      // ArrayList.Sort uses the items' own comparison, so the write order depends on how
      // upDownloadItem compares, with Order already set.
      parList.Sort();
      return parList;
    }

    public override InstanceVariables GetVariables() {
      return devData;
    }

    /// <summary>
    /// Always reports changed, because the device data is replaced after a successful reload.
    /// </summary>
    public override bool VariablesChanged {
      get {
        return true;
      }
    }
  }
}
