/*
 * Reads a device's min/max-related values in two upload rounds: first the values that
 * `P3Functions.IsMinMaxUnitInfo` accepts, then the parameters whose names mark them as min/max or
 * peak values. `doJob` is a state machine that advances one step per call. Each round builds a
 * packet in `comm` from the items that `getUploadItemList` returns, polls it until it finishes,
 * and then writes the received values into `devData`. The fields `comm`, `items` and `state` carry
 * each round from its build step to its polling step. A retry rebuilds only the round that failed,
 * and a release request ends the job as failed at any step.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
  public class CommJobUploadMinMaxP3 : CommJobUploadP3
  {
    private XmlDocument resultXML = new XmlDocument();
    /// <summary>
    /// Each round has two states, build and wait, in the order they run; the integer values of the
    /// two waiting states also serve as progress step ids.
    /// </summary>
    private enum States
    {
      notStarted             = 0,
      referencedParameters   = 1,
      waitingReferencedParameters  = 2,
      standardParameter      = 3,
      waitingStandardParameter     = 4,
      doneOK                 = 5,
      doneError              = 6,
    }

    /// <summary>
    /// Selects which name filter `getUploadItemList` applies.
    /// </summary>
    enum ParamTypes
    {
      unit,
      parameter,
    }

    private States state;
    public CommJobUploadMinMaxP3(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary)
      : base(initData, commServer, devData, parList, transactionsList, context, dictionary)
    {
      jobType = CommJob.JobTypes.uploadMinMaxP3;
      state = States.notStarted;

      deviceName = "";
      items = new ArrayList();
      this.devData = devData;
      this.parList = parList;
      this.transactionsList = transactionsList;
      this.context = context;
      resultXML.LoadXml("<UploadMinMaxP3/>");
    }

    /// <summary>
    /// The cancel check comes before the switch, so a release request takes effect in any state,
    /// even while a packet is still pending.
    /// </summary>
    protected override void doJob()   // must override
    {
      if (releaseRequest)
      {
        state = States.doneError;
        lastError = "Canceled";
        Success = false;
        jobDone = true;
        return;
      }

      switch (state)
      {
        // Progress starts at 10; the steps keyed by the two waiting states are weighted 20 and 60,
        // and `GetProgressInfo` later looks them up with `(int)state`.
        case States.notStarted:
          {
            Success = true;
            progressData.StartPerc = 10;
            progressData.AddStep((int)States.waitingReferencedParameters, 20, dictionary.Text("Editor_sId_150707_083312") + "..");   // ..Upload Parameters
            progressData.AddStep((int)States.waitingStandardParameter, 60, dictionary.Text("Editor_sId_150707_083312") + "...");   // ...Upload Parameters
            state = States.referencedParameters;
            break;
          }

        case States.referencedParameters:     // Referenced
          {
            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
            // Upload units first, then the min/max parameters.
            items = getUploadItemList(ParamTypes.unit);

            for (int i = 0; i < items.Count; i++)
            {
              upDownloadItemP3 item = items[i] as upDownloadItemP3;
              VvoG3Transaction g3Transaction = item.LinkedTransaction;
              // A sub-index of 0 requests the transaction without a sub-index; any other value is
              // passed on as the sub-index.
              if (item.SubIndex == 0)
                comm.AddParameterG3(item.CommIndex, g3Transaction.Index);
              else
                comm.AddParameterG3(item.CommIndex, g3Transaction.Index, item.SubIndex);
            }

            state = States.waitingReferencedParameters;
            break;
          }

        case States.waitingReferencedParameters:
          {
            progress = progressData.GetProgressInfo((int)state, (int)comm.GetProgress(), jobType);
            // Until `PollAsync` reports the packet finished, the state is left unchanged, so the
            // next call polls again.
            if (comm.PollAsync())
            {
              commStatus = comm.GetCommStatus();
              // The VVO error-code status counts as a completed exchange, so item values are still
              // applied; any other status takes the retry-or-fail path.
              if (commStatus == (int)NetCommWrapper.VVOCommState.OK || commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
              {
                for (int i = 0; i < items.Count; i++)
                {
                  upDownloadItemP3 item = items[i] as upDownloadItemP3;
                  // `items` must still hold the list this packet was built from, because each item
                  // reads its own values back out of `comm`.
                  item.SetVariables(comm, devData, context, dictionary, parList, false);
                }
                state = States.standardParameter;
              }
              else
              {
                // `lastError` is set before the retry decision, so if retries run out it holds the
                // text of the last failed attempt.
                lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                // A failed unit upload that may be retried repeats the unit request before the
                // min/max parameters are read.
                if (retryManager.RetryCheck(comm))
                  state = States.referencedParameters;
                else
                  state = States.doneError;
              }
            }
            break;
          }

        // Starts only after the unit values have been written to `devData`.
        case States.standardParameter:          // Standard Parameters
          {
            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
            items = getUploadItemList(ParamTypes.parameter);
            for (int i = 0; i < items.Count; i++)
            {
              upDownloadItemP3 item = items[i] as upDownloadItemP3;
              VvoG3Transaction g3Transaction = item.LinkedTransaction;
              if (item.SubIndex == 0)
                comm.AddParameterG3(item.CommIndex, g3Transaction.Index);
              else
                comm.AddParameterG3(item.CommIndex, g3Transaction.Index, item.SubIndex);
            }
            state = States.waitingStandardParameter;
            break;
          }

        case States.waitingStandardParameter:
          {
            progress = progressData.GetProgressInfo((int)state, (int)comm.GetProgress(), jobType);
            if (comm.PollAsync())
            {
              commStatus = comm.GetCommStatus();
              if (commStatus == (int)NetCommWrapper.VVOCommState.OK || commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
              {
                for (int i = 0; i < items.Count; i++)
                {
                  upDownloadItemP3 item = items[i] as upDownloadItemP3;
                  item.SetVariables(comm, devData, context, dictionary, parList, false);
                }
                state = States.doneOK;
              }
              else
              {
                lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
                // A retry rebuilds only the parameter packet; the unit values already written are
                // not uploaded again.
                if (retryManager.RetryCheck(comm))
                  state = States.standardParameter;
                else
                  state = States.doneError;
              }
            }
            break;
          }

        // Both end states report 100 percent and set `jobDone`; only `Success` tells them apart.
        case States.doneOK:                  // doneOK
          {
            Success = true;
            progress = new ProgressInfo(jobType, "", 100, false);
            jobDone = true;
            break;
          }

        case States.doneError:                  // doneError
          {
            Success = false;
            progress = new ProgressInfo(jobType, "", 100, false);
            jobDone = true;
            break;
          }

        default:
          break;
      }
    }

    /// <summary>
    /// Frees whichever packet `comm` holds when the job ends, if one was created.
    /// </summary>
    public override void Release()  // End of Job
    {
      if (comm != null)
      {
        comm.Release();
      }
    }

    /// <summary>
    /// On success the result carries `deviceName`, which the constructor sets to an empty string;
    /// on failure it carries the numeric `commStatus` and `lastError`.
    /// </summary>
    public override void GetSpecificData(ref CommServiceResult res)
    {
      if (Success)
      {
        CsrUpDownload csru = new CsrUpDownload();
        csru.DeviceName = deviceName;
        res.SpecificData = csru;
      }
      else
      {
        res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
      }
    }

    public override InstanceVariables GetVariables()
    {
      return devData;
    }

    public override bool VariablesChanged
    {
      // Always true, so callers treat `devData` as changed after this job.
      get { return true; }
    }

    /// <summary>
    /// The prefix match is case-sensitive: for example, "Peak_Temp" matches but "peak_Temp" does
    /// not.
    /// </summary>
    private bool IsMinMaxParamInfo(string parName)
    {
      if (parName.StartsWith("UserMinMax") || parName.StartsWith("ServiceMinMax") || parName.StartsWith("Peak_"))
        return true;
      return false;
    }

    /// <summary>
    /// Walks every instance variable and keeps those whose parameter exists, passes the filter for
    /// `pType`, suits the firmware version, and maps to a G3 transaction that `UsedByDtm` marks
    /// true and that is not a command. Items are unique per transaction and are numbered by `nr` in
    /// order of first appearance. For example, variables A and B on transaction T1 and C on T2 give
    /// two items: T1 as 0 and T2 as 1.
    /// </summary>
    private ArrayList getUploadItemList(ParamTypes pType)
    {
      int nr = 0;
      ArrayList uiItemList = new ArrayList();
      ArrayList uiNoComStd = new ArrayList();
      DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);
      // A direct cast: if the context's function namespace does not resolve to `P3Functions`, it
      // throws `InvalidCastException`.
      P3Functions p3Funcs = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(args.Context.FunctionNameSpace);
      foreach (InstanceVariable v in devData.Variables)
      {
        Parameter pty = parList.Items.GetItemByName(v.ID);
        if (pty != null)
        {
          bool addVariable = false;
          if (pType == ParamTypes.parameter)
            addVariable = IsMinMaxParamInfo(pty.Name);
          else if (pType == ParamTypes.unit)
            addVariable = p3Funcs.IsMinMaxUnitInfo(args, pty.Name);

          if (addVariable)
          {
            Transaction pTran = transactionsList.Items.GetItemByName(pty.TransactionName);
            if (pTran != null)
            {
              if ((pTran is VvoG3Transaction) && pTran.UsedByDtm && !pTran.IsCommand)
              {
                bool showItem = true;
                // A parameter whose version check fails for the connected firmware is left out of
                // the upload.
                if (!pty.CheckVersion(context.OnlineInfo.FirmwareVersion))
                  showItem = false;

                if (showItem)
                {
                  VvoG3Transaction pG3Tran = (pTran as VvoG3Transaction);
                  System.Diagnostics.Debug.Assert(pG3Tran != null, "Wrong Transaction for:" + pty.Name);
                  // When an earlier parameter already added an item for this transaction, that
                  // item is reused, so no second request is made for it.
                  upDownloadItemP3 it = upDownloadItemP3.FindUiItem(pG3Tran, uiItemList);     // maybe already added
                  if (it == null)
                  {
                    it = new upDownloadItemP3(nr, pG3Tran, null, context.OnlineInfo.Vvo3ParameterVersion, false);
                    uiItemList.Add(it);
                    nr++;
                  }
                }
              }
            }
          }
        }
      }
      return uiItemList;
    }
  }
}
