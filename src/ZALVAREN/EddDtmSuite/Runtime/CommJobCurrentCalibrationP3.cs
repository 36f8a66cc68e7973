/*
 * Drives a current-output calibration dialogue with a device as a state machine that moves one
 * step each time doJob is called. The job first downloads a lower calibration point. It then waits
 * for XML actions passed through SetJobParameter, which choose the next step: set up the upper
 * point, download the two user-entered currents, cancel, read back the measured current, or end.
 * Each request state builds a CommPacket, and its response state polls that packet until it
 * completes; a failed exchange ends the job in error. Progress text and the last communication
 * status reach callers through the progress field and GetSpecificData.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime {
   public class CommJobCurrentCalibrationP3 : CommJob {
      /// <summary>
      /// Request states create a packet and response states poll it. waitForUserInput is the hub
      /// that every successful exchange except cancel returns to, either directly or through a
      /// current reading.
      /// </summary>
      private enum States { notStarted, waitForUserInput, initStep1Req, initStep1Resp, setStep1Resp,
         initStep2Req, initStep2Resp, setStep2Resp, initStep3Req, initStep3Resp, cancelReq, cancelResp,
         currentReq, currentResp, doneOk, doneError }
      /// <summary>
      /// Parameter indices passed to AddParameterG3 when writing calibration data.
      /// </summary>
      private enum vvo3Index { CurrentCalibrationPoint = 173, CurrentCalibrationValues = 174,
         CurrentOutputCalibrationAbort = 340 }
      private States state;
      private CommPacket comm;
      private InstanceVariables devData;
      private Parameters parList;
      // working variables
      private DtmContext context;
      private int commStatus;
      /// <summary>
      /// User-entered currents, already multiplied by 1000 from the action XML; setStep2 sends them
      /// as the ULONG lower and upper calibration values.
      /// </summary>
      private double currentEnteredByUser1;
      private double currentEnteredByUser2;
      // user variables
      private string newActionXml;
      /// <summary>
      /// Action to perform on the next pass through waitForUserInput. It is set from the XML or,
      /// after a current reading, to "current" so readings repeat until another action arrives.
      /// </summary>
      private string nextStepRequest;

      public CommJobCurrentCalibrationP3(JobRequestData initData, NetCommWrapper commServer,
         InstanceVariables devData, DtmContext context, Parameters parList, TextProvider dictionary)
         : base(initData, commServer, dictionary) {
         this.context = context;
         this.devData = devData;
         this.parList = parList;
         JobType = JobTypes.currentOutputCalibration;
         newActionXml = "";
      }

      protected override void doJob() {
         // A release request ends the job in error before any state is processed, whatever step it
         // was in.
         if (releaseRequest) {
            state = States.doneError;
            lastError = "Canceled";
            Success = false;
            jobDone = true;
            return;
         }
         switch (state) {
            case States.notStarted:
               state = States.initStep1Req;
               break;
            case States.waitForUserInput:
               if (newActionXml != "") {
                  System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                  // Stops the XML loader from resolving external resources, such as a DTD
                  // referenced by the action document.
                  xmlDoc.XmlResolver = null;
                  xmlDoc.LoadXml(newActionXml);
                  // Only setStep1 and setStep2 read a current attribute, and they multiply it by
                  // 1000, so current="4.5" becomes 4500.
                  switch (xmlDoc.DocumentElement.GetAttribute("action")) {
                     case "setStep1":
                        currentEnteredByUser1 = DtmMethodsBase.DoubleParse(
                           xmlDoc.DocumentElement.GetAttribute("current")) * 1000;
                        nextStepRequest = xmlDoc.DocumentElement.GetAttribute("action");
                        break;
                     case "setStep2":
                        currentEnteredByUser2 = DtmMethodsBase.DoubleParse(
                           xmlDoc.DocumentElement.GetAttribute("current")) * 1000;
                        nextStepRequest = xmlDoc.DocumentElement.GetAttribute("action");
                        break;
                     default:
                        nextStepRequest = xmlDoc.DocumentElement.GetAttribute("action");
                        break;
                  }
                  newActionXml = "";
               }
               // Reported while still in waitForUserInput, so the progress step is that state's
               // index whatever action is chosen below.
               progressInfo(States.waitForUserInput.ToString());
               // An empty, null or unknown action matches no case and leaves the state unchanged,
               // so the job keeps waiting.
               switch (nextStepRequest) {
                  case "initStep1": state = States.initStep1Req; break;
                  case "initStep2": state = States.initStep2Req; break;
                  // Confirming the first point moves on to setting up the second point rather than
                  // storing anything; the entered current is kept until setStep2.
                  case "setStep1": state = States.initStep2Req; break;
                  case "setStep2":
                     comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                     comm.AddParameterG3(1, (int)vvo3Index.CurrentCalibrationValues);
                     CommPacket.VvoStructElement[] reqData = new CommPacket.VvoStructElement[2];
                     // The cast to uint drops any fraction, so an entered 4.0006 gives 4000.6 and
                     // is sent as 4000.
                     reqData[0] = new CommPacket.VvoStructElement("LowerValue", "ULONG", (uint)currentEnteredByUser1);
                     reqData[1] = new CommPacket.VvoStructElement("UpperValue", "ULONG", (uint)currentEnteredByUser2);
                     comm.SetDataStructG3(1, ref reqData);
                     state = States.setStep2Resp;
                     break;
                  case "cancel":
                     comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                     comm.AddParameterG3(1, (int)vvo3Index.CurrentOutputCalibrationAbort);
                     CommPacket.VvoStructElement[] cancelData = new CommPacket.VvoStructElement[1];
                     cancelData[0] = new CommPacket.VvoStructElement("Abort", "UBYTE", 1);
                     comm.SetDataStructG3(1, ref cancelData);
                     state = States.cancelResp;
                     break;
                  case "current": state = States.currentReq; break;
                  case "end": state = States.doneOk; break;
               }
               // Cleared after dispatch so an action runs once; only currentResp sets it again
               // without user input.
               nextStepRequest = "";
               break;
            case States.initStep1Req:
               comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
               // First calibration point: PointType 0 with Value 10, then polled in initStep1Resp.
               comm.AddParameterG3(1, (int)vvo3Index.CurrentCalibrationPoint);
               CommPacket.VvoStructElement[] initData = new CommPacket.VvoStructElement[2];
               initData[0] = new CommPacket.VvoStructElement("PointType", "UBYTE", 0);
               initData[1] = new CommPacket.VvoStructElement("Value", "UBYTE", 10);
               comm.SetDataStructG3(1, ref initData);
               state = States.initStep1Resp;
               break;
            case States.initStep2Req:
               comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
               // Same parameter as step 1 but with PointType 1 and Value 90; reached from
               // initStep2 or setStep1.
               comm.AddParameterG3(1, (int)vvo3Index.CurrentCalibrationPoint);
               CommPacket.VvoStructElement[] initData1 = new CommPacket.VvoStructElement[2];
               initData1[0] = new CommPacket.VvoStructElement("PointType", "UBYTE", 1);
               initData1[1] = new CommPacket.VvoStructElement("Value", "UBYTE", 90);
               comm.SetDataStructG3(1, ref initData1);
               state = States.initStep2Resp;
               break;
            case States.initStep3Req:
               // Goes straight to reading the current once the calibration values are stored.
               state = States.currentReq;
               break;
            case States.initStep1Resp:
               // A false result from PollAsync means the exchange is still running, so the state
               // is kept and the next call polls again.
               if (comm.PollAsync()) {
                  commStatus = comm.GetCommStatus();
                  if (commStatus == (int)NetCommWrapper.VVOCommState.OK) {
                     progressInfo(States.initStep1Resp.ToString());
                     state = States.waitForUserInput;
                  } else {
                     SetErrorStat();
                  }
               }
               break;
            case States.initStep2Resp:
               if (comm.PollAsync()) {
                  commStatus = comm.GetCommStatus();
                  if (commStatus == (int)NetCommWrapper.VVOCommState.OK) {
                     progressInfo(States.initStep2Resp.ToString());
                     state = States.waitForUserInput;
                  } else {
                     SetErrorStat();
                  }
               }
               break;
            case States.initStep3Resp:
               if (comm.PollAsync()) {
                  commStatus = comm.GetCommStatus();
                  if (commStatus == (int)NetCommWrapper.VVOCommState.OK) {
                     progressInfo(States.initStep3Resp.ToString());
                     state = States.currentReq;
                  } else {
                     SetErrorStat();
                  }
               }
               break;
            case States.setStep2Resp:
               if (comm.PollAsync()) {
                  commStatus = comm.GetCommStatus();
                  if (commStatus == (int)NetCommWrapper.VVOCommState.OK) {
                     progressInfo(States.initStep3Resp.ToString());
                     // Storing the values leads to a fresh current reading through initStep3Req.
                     state = States.initStep3Req;
                  } else {
                     SetErrorStat();
                  }
               }
               break;
            case States.currentReq:
               // Uploads parameter 296; currentResp decodes the reply as one FLOAT element.
               comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
               comm.AddParameterG3(1, 296, 4);
               state = States.currentResp;
               break;
            case States.currentResp:
               if (comm.PollAsync()) {
                  commStatus = comm.GetCommStatus();
                  // Accepts any status up to VVOErrorCode rather than only OK, unlike the other
                  // response states.
                  if (commStatus <= (int)NetCommWrapper.VVOCommState.VVOErrorCode) {
                     CommPacket.VvoStructElement[] recData = new CommPacket.VvoStructElement[1];
                     recData[0] = new CommPacket.VvoStructElement("scaled", "FLOAT");
                     comm.GetDataStructG3(1, ref recData, false);
                     // The value is multiplied by 1000 and shown without decimals after a $
                     // prefix, so 0.0123 becomes "$12".
                     double current = recData[0].GetDataFloat * 1000f;
                     progress = progressData.GetProgressInfo((int)state, 1, jobType,
                        "$" + current.ToString("0"));
                     // Re-arms the current request, so the waiting state issues another reading on
                     // the next call unless a new action overrides it.
                     nextStepRequest = "current";
                     state = States.waitForUserInput;
                  } else {
                     SetErrorStat();
                  }
               }
               break;
            case States.cancelResp:
               if (comm.PollAsync()) {
                  commStatus = comm.GetCommStatus();
                  if (commStatus == (int)NetCommWrapper.VVOCommState.OK) {
                     progressInfo("cancel");
                     // A successful abort write ends the job with Success true, not in error.
                     state = States.doneOk;
                  } else {
                     SetErrorStat();
                  }
               }
               break;
            case States.doneError:
               // Both final states build the same ProgressInfo and set jobDone; only Success
               // differs.
               progress = new ProgressInfo(jobType, "", 100, false);
               Success = false;
               jobDone = true;
               break;
            case States.doneOk:
               progress = new ProgressInfo(jobType, "", 100, false);
               Success = true;
               jobDone = true;
               break;
         }
      }

      public override void SetJobParameter(string jobParameterXml) {
         // The XML is only stored here. doJob parses it when the state is waitForUserInput, and a
         // second call before then replaces the first.
         newActionXml = jobParameterXml;
      }

      /// <summary>
      /// Ends the job after a failed exchange. lastError is not set here, so GetSpecificData
      /// reports the numeric status together with whatever lastError already holds.
      /// </summary>
      private void SetErrorStat() {
         state = States.doneError;
         Success = false;
         jobDone = true;
      }

      /// <summary>
      /// The reported step is whichever state is current at the call, which is why the response
      /// states call this before switching state.
      /// </summary>
      private void progressInfo(string info) {
         progress = progressData.GetProgressInfo((int)state, 1, jobType, info);
      }

      public override void GetSpecificData(ref CommServiceResult res) {
         // Reflects only the status of the most recent exchange; any other value is passed back as
         // its number together with lastError.
         if (commStatus == (int)NetCommWrapper.VVOCommState.OK) {
            res.SpecificData = "";
         } else {
            res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
         }
      }

      public override void Release() {
         // Only the most recently created packet is held, so only that one is released.
         if (comm != null) {
            comm.Release();
         }
      }
   }
}
