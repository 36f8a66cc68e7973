/*
 * Switches the device's fieldbus type and then waits for the device to come back, as a state
 * machine that advances one step each time doJob is called. The first call prepares the bus
 * connection and queues one download. That download writes 1 to
 * DeviceIdentificationSet_FieldbusType when action is "1", and 0 otherwise. Later calls poll the
 * packet, copy the value into BusTypeId, wait at least 30 seconds, and then read DeviceName until
 * a read succeeds. GetSpecificData reports from commStatus, the status of the last finished
 * packet.
 */
using System;

namespace ZALVAREN.EddDtmSuite.Runtime
{
  using ZALVAREN.EddDtmSuite.Runtime.Variables;
  using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
  using ZALVAREN.EddDtmSuite.Runtime.Text;

  public class CommJobActivateHart : CommJob
  {
    /// <summary>
    /// doJob moves notStarted to waitingHart to waitingRestart, then between waitingRestart and
    /// waitingRestartStep2 until a probe succeeds, then to doneOK. A failed write or a cancel leads
    /// to doneError instead. The integer values of the two main waiting states also key the
    /// progress steps.
    /// </summary>
    private enum States
    {
      notStarted,
      waitingHart,
      waitingRestart,
      waitingRestartStep2,
      doneOK,
      doneError
    }

    private States state;
    /// <summary>
    /// Status of the most recently finished packet; 0 means success, and GetSpecificData tests for
    /// that value.
    /// </summary>
    private int commStatus;
    private InstanceVariables devData;
    private Parameters parList;
    private Transactions transactionsList;
    private DtmContext context;
    private CommPacket comm;
    private CommPacket.VvoStructElement[] data;
    /// <summary>
    /// Copied from the request's SpecificData; only the exact string "1" selects value 1, and
    /// anything else selects 0.
    /// </summary>
    private string action;
    /// <summary>
    /// Earliest moment at which the restart check in waitingRestart may pass; it is set 30 seconds
    /// after the write is acknowledged.
    /// </summary>
    private DateTime waitTime;

    /// <summary>
    /// Activation and deactivation of HART
    /// </summary>
    public CommJobActivateHart(JobRequestData initData, NetCommWrapper commServer, DtmContext context,
                               InstanceVariables devData, Parameters parList, Transactions transactionsList,
                               TextProvider dictionary)
      :
      base(initData, commServer, dictionary)
    {
      jobType = JobTypes.activateHart;
      state = States.notStarted;
      action = initData.SpecificData;
      this.context = context;
      this.devData = devData;
      this.parList = parList;
      this.transactionsList = transactionsList;
    }

    /// <summary>
    /// job ausführen, wird vom Communication Manager aufgerufen
    /// </summary>
    protected override void doJob()
    {
      // A cancel while the write or the restart wait is outstanding first calls ResetSpecialMode,
      // because notStarted may have changed the bus mode; a cancel before the first step skips
      // that call.
      if (releaseRequest)
      {
        // job wird vom Manager abgebrochen
        if (state == States.waitingHart || state == States.waitingRestart || state == States.waitingRestartStep2)
          ResetSpecialMode();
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
            progressData.StartPerc = 0;
            progressData.EndPerc = 100;

            // I2C disable asynchron mode
            if (commServer.GetBusTypeParent().ToUpper() == "I2C")
            {
              // Inhibiting asynchronous mode here, like suppressing encryption on BLE below, is
              // followed by a reconnect so the setting is in force before the write is queued.
              commServer.I2CAsynchronModeInhibition = true;
              commServer.Reconnect();
            }
			if (commServer.GetBusTypeParent().ToUpper() == "BLE")
			{
			  commServer.EncryptionSuppression = true;
			  commServer.Reconnect();
			}

			string stepText = (action == "1") ? dictionary.Text("FentaTia_sId_210730_115540") : dictionary.Text("FentaTia_sId_210730_115606");

            // Both steps show the text for the chosen direction; the weights 10 and 30 divide the
            // range between the short write and the longer restart wait.
            progressData.AddStep((int)States.waitingHart, 10, stepText);
            progressData.AddStep((int)States.waitingRestart, 30, stepText);

            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
            comm.AddParameterG3(1, 501, 3); // syntax5, slot,index

            data = new CommPacket.VvoStructElement[1];
            if (action == "1")
              data[0] = new CommPacket.VvoStructElement("DeviceIdentificationSet_FieldbusType", "UBYTE", "1");
            else data[0] = new CommPacket.VvoStructElement("DeviceIdentificationSet_FieldbusType", "UBYTE", "0");
            comm.SetDataStructG3(1, ref data);

            state = States.waitingHart;
            break;

          case States.waitingHart:
            progress = progressData.GetProgressInfo((int)state,
                                                    1.00,
                                                    jobType);
            // PollAsync returns false while the reply is pending, so the case simply returns and
            // is entered again on the next doJob call.
            if (comm.PollAsync())
            {
              commStatus = comm.GetCommStatus();

              if (commStatus == 0)
              {
                // The local BusTypeId copy is updated only after the device acknowledged the
                // write, so it matches the value the device accepted.
                if (action == "1")
                  devData.GetVariable("BusTypeId").SetOnlineValue(1);
                else devData.GetVariable("BusTypeId").SetOnlineValue(0);

                waitTime = DateTime.Now.AddSeconds(30);
                state = States.waitingRestart;
              }
              else
              {
                ResetSpecialMode();
                state = States.doneError;
              }
            }
            break;

          case States.waitingRestart:
            progress = progressData.GetProgressInfo((int)state,
                                                    1.00,
                                                    jobType);

            // All three conditions must hold: the 30-second wait has passed (CompareTo gives -1
            // when waitTime is earlier than now), the device is reported connected, and
            // communication is possible. Until then the state stays unchanged.
            if ((waitTime.CompareTo(DateTime.Now) == -1) && (context.OnlineInfo.IsDeviceConnected) &&(context.CommunicationPossible))
            {
              // The DeviceName read acts as a probe that the device answers again; the value it
              // returns is not read here.
              comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
              comm.AddParameterG3(1, "DeviceName", transactionsList, 1);
              state = States.waitingRestartStep2;
            }
            break;

          case States.waitingRestartStep2:
            if (comm.PollAsync())
            {
              commStatus = comm.GetCommStatus();

              if (commStatus == 0)
              {
                // I2C enable asynchron mode
                ResetSpecialMode();
				state = States.doneOK;
              }
              else
              {
                // A failed probe returns to waitingRestart; waitTime has already passed, so the
                // next attempt starts as soon as the connection checks pass, with no retry limit.
                state = States.waitingRestart;
              }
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
      // Only the packet currently held in comm is released; earlier packets were replaced in
      // doJob.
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
      // The result follows commStatus rather than the Success property; on error it carries the
      // numeric status together with lastError.
      if (commStatus == 0)
      {
        res.Success = 1;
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

  } // class CommJobActivateHart

} // ns
