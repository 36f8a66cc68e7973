/*
 * Reads two parallel lists of device text rows through the comm server and returns them as
 * attributes of one XML element. The outer job is a state machine that advances one step per doJob
 * call: it builds two texteLoader instances, polls the first (field B) until it reports finished,
 * then polls the second (field C), and on success copies both lists into indexed ColA/ColB
 * attribute pairs. Each texteLoader is itself a polled state machine that writes a pointer and
 * then uploads numbered 19-byte chunks, joining them into rows. GetSpecificData returns either the
 * XML or an error built from the last loader's comm status.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.Runtime {
  /// <summary>
  /// Read Device information text list.
  /// </summary>
  public class CommJobDeviceDetailsP3: CommJob  {
    /// <summary>
    /// The states run in declared order. loadName and loadText each stay current until their
    /// loader's doJob returns true, and both lead to doneError on a nonzero status.
    /// </summary>
    private enum States {
      notStarted,
      loadName,
      loadText,
      doneOK,
      doneError
    }
    private States state;
    /// <summary>
    /// Copied from whichever loader finished last. GetSpecificData treats 0 as success.
    /// </summary>
    int commStatus;
    /// <summary>
    /// Holds a single DeviceDetails root element that collects the attributes written in loadText.
    /// </summary>
    private XmlDocument xmlDoc;
    DtmContext context;
    texteLoader names;
    texteLoader text;

    // # ## ### #### ##### ###### ####### ######## ######### ##########
    // Constructor
    // # ## ### #### ##### ###### ####### ######## ######### ##########
    public CommJobDeviceDetailsP3(JobRequestData initData,
      NetCommWrapper commServer,
      TextProvider dictionary,
      string maxTextNr,
      DtmContext context) : base(initData, commServer, dictionary) {
      this.context = context;
      jobType = JobTypes.deviceDetails;
      state = States.notStarted;
      xmlDoc = new XmlDocument();
      xmlDoc.LoadXml("<DeviceDetails/>");
    }

    protected override void doJob() {
      // Cancellation is checked before every step. commStatus is not touched here, so a cancel
      // before any loader finishes leaves it at its default 0.
      if (releaseRequest) {
        state = States.doneError;
        lastError = "Canceled";
        Success = false;
        jobDone = true;
      } else {
        switch (state) {
          case States.notStarted:
            Success = true;
            progressData.StartPerc = 0;
            progressData.EndPerc = 100;
            ZalvarenSubDeviceId subDev = new ZalvarenSubDeviceId(context.DeviceTypeId);
            progressData.AddStep(1, 100, dictionary.Text("4754"));
            // Column 0 reads the field B variables and column 1 the field C variables. Each loader
            // keeps its own packet and counters.
            names = new texteLoader(commServer, 0, context);
            text = new texteLoader(commServer, 1, context);
            state = States.loadName;
            // Progress goes to 0.40 after setup and to 0.70 once the names list is finished.
            progress = progressData.GetProgressInfo(1, 0.40, jobType);
            break;
          case States.loadName:
            // A false return means the loader needs more polling, so the state stays at loadName
            // for the next call.
            if (names.doJob()) {
              progress = progressData.GetProgressInfo(1, 0.70, jobType);
              commStatus = names.CommStatus;
              // The status is read only after doJob has returned true, because the loader updates
              // CommStatus at several steps.
              if (names.CommStatus == 0) {
                state = States.loadText;
              } else {
                state = States.doneError;
              }
            }
            break;
          case States.loadText:
            if (text.doJob()) {
              commStatus = text.CommStatus;
              if (text.CommStatus == 0) {
                XmlElement el = (XmlElement)xmlDoc.SelectSingleNode("DeviceDetails");

                // # Store the text in the Xml-document
                // --------------------------------------------
                string[] cola = names.TextList;
                string[] colb = text.TextList;
                // The names list sets the row count. Extra text rows are dropped and missing ones
                // become empty: with 3 names and 2 texts, ColB2 is "".
                for (int i=0; i<cola.Length; i++) {
                  el.SetAttribute("ColA"+i.ToString(), cola[i]);
                  if (i < colb.Length)
                    el.SetAttribute("ColB"+i.ToString(), colb[i]);
                  else
                    el.SetAttribute("ColB"+i.ToString(), "");
                }
                state = States.doneOK;
              } else {
                state = States.doneError;
              }
            }
            break;
          // Reaching a done state takes one more doJob call before jobDone is set.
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

    // # ## ### #### ##### ###### ####### ######## ######### ##########
    // Getting the specific data of this job
    // The data is returned in string form as an XML-string.
    // # ## ### #### ##### ###### ####### ######## ######### ##########
    public override void GetSpecificData(ref CommServiceResult res) {
      // On success this yields XML such as <DeviceDetails ColA0="..." ColB0="..."/>. Otherwise the
      // status number is paired with lastError.
      if (commStatus == 0) {
        res.SpecificData = xmlDoc.InnerXml;
      } else {
        res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
      }
    }

    public override void Release() { }

    // # ## ### #### ##### ###### ####### ######## ######### ##########
    private class texteLoader {
      /// <summary>
      /// textPointer starts or restarts a pass, the two wait states poll the packets, and done does
      /// nothing.
      /// </summary>
      enum States {
        textPointer,
        waitTextPointer,
        loadText,
        waitingText,
        done
      }
      States state;
      NetCommWrapper commServer;
      int idxPointer;
      int idxText;
      /// <summary>
      /// Finished rows. It is created in textPointer, so TextList is only meaningful after doJob
      /// has returned true with status 0.
      /// </summary>
      ArrayList textList;
      /// <summary>
      /// Number of the next chunk expected from the device. It is compared with the reply's "no"
      /// byte to catch out-of-order data.
      /// </summary>
      int textNo;
      int rowNo;
      string textRow;
      /// <summary>
      /// Never reset, so it counts restarts across the whole load, not per pass.
      /// </summary>
      int retryCnt;
      TimeoutCheck timeout;

      CommPacket comm = null;
      int packageCount;
      int packageCountFailed;
      /// <summary>
      /// A status of 0 is what the outer job accepts as success.
      /// </summary>
      public int CommStatus;

      /// <summary>
      /// Any column value other than 0 selects the field C variables.
      /// </summary>
      public texteLoader(NetCommWrapper commServer, int column, DtmContext context) {
        state = States.textPointer;
        this.commServer = commServer;
        if (column == 0) {
          idxPointer = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.in_dev_txt_field_B_no, context.DeviceTypeId);
          idxText = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.in_dev_txt_field_B, context.DeviceTypeId);
        } else {
          idxPointer = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.in_dev_txt_field_C_no, context.DeviceTypeId);
          idxText = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.in_dev_txt_field_C, context.DeviceTypeId);
        }
        retryCnt = 0;
        packageCount = 0;
        packageCountFailed = 0;
        timeout = new TimeoutCheck(10); // X second / 100
      }

      /// <summary>
      /// Returns true once when the loader has finished, with CommStatus describing the result.
      /// After that, calls in state done return false.
      /// </summary>
      public bool doJob() {
        CommPacket.VvoStructElement[] structElement;
        bool ct_loop = false;

        switch (state) {
          case States.textPointer:
            // # Is NOT Supported in GDV, end the load-job immediately.
            // -------------------------------------------------------------
            if ((idxPointer == 0) || (idxText == 0)) {
              // A pointer or text index of 0 ends the loader at once, before any packet is sent
              // and before textList is created.
              CommStatus = (int)CommErrors.MessageIdxError;
              state = States.done;
              return true;
            }

            // Every pass, including a restart after a sequence mismatch, discards partial results
            // and starts again from chunk 0.
            textList = new ArrayList();
            textNo = 0;
            rowNo = 0;
            textRow = "";
            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
            structElement = new CommPacket.VvoStructElement[1];
            // The download packet carries a single UBYTE field with value 0 for the pointer
            // variable.
            structElement[0] = new CommPacket.VvoStructElement("ptr", "UBYTE", (byte)0);
            comm.AddParameterG3(1, idxPointer);     // Variable-number-1
            comm.SetDataStructG3(1, ref structElement);
            state = States.waitTextPointer;
            break;

          case States.waitTextPointer:
            if (comm.PollAsync()) {
              CommStatus = comm.GetCommStatus();
              if ( CommStatus == (int)NetCommWrapper.VVOCommState.OK) {
                // The retry time of the first text read counts from the pointer write, not from
                // the loader's construction.
                timeout = new TimeoutCheck(10);
                state = States.loadText;
              } else {
                // Returns true with the failing status but leaves the state unchanged. The outer
                // job stops polling because the status is nonzero.
                ct_loop = true;
              }
            }
            break;

          case States.loadText:
            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
            comm.AddParameterG3(1, idxText);     // Variable-number-1
            state = States.waitingText;
            break;

          case States.waitingText:
            // PollAsync returns false while the reply is pending, so this state repeats across
            // calls.
            if (comm.PollAsync()) {
              CommStatus = comm.GetCommStatus();
              if ( CommStatus == (int)NetCommWrapper.VVOCommState.OK) {
                packageCount++;
                // The timer restarts after every good reply, so empty-buffer or timeout retries
                // are allowed only within 10 ticks of the last good reply or pointer write.
                timeout = new TimeoutCheck(10); // X second / 100

                structElement = new CommPacket.VvoStructElement[2];
                structElement[0] = new CommPacket.VvoStructElement("no", "UBYTE");
                structElement[1] = new CommPacket.VvoStructElement("text", "BYTEARRAY", "", 19);
                comm.GetDataStructG3(1, ref structElement, false);
                // textstat codes: 1 = list ended, 2 = row complete, 3 = row continues, 4 = out of
                // sequence. The initial 9 stays when the chunk is not 19 bytes and is treated as a
                // data error.
                int textstat = 9;
                byte[] tempA = (structElement[1].Data as byte[]);
                if (tempA.Length == 19) {
                  if (structElement[0].GetDataByte == textNo) {
                    if (tempA.Length == 19) {
                      // A leading 0 or 255 marks an empty entry. It ends the list if no row is
                      // pending; otherwise it closes the pending row.
                      if ((tempA[0] == 0) || (tempA[0] == 255)) {
                        if ( textRow == "")
                          textstat = 1;
                        else
                          textstat = 2;
                      } else {
                        // A zero in byte 17 ends the row. Example: chunk 0 has byte 17 nonzero
                        // (code 3, appended), then chunk 1 has byte 17 = 0 (code 2), so one row is
                        // stored and textNo is 2.
                        if (tempA[17] == 0)
                          textstat = 2;
                        else
                          textstat = 3;
                      }
                    }
                  } else {
                    // With the wrong chunk number, an end marker with no pending row still ends
                    // the list normally. Anything else forces a restart.
                    if ((textRow == "") && ((tempA[0] == 0) || (tempA[0] == 255))) {
                      textstat = 1;
                    } else {
                      textstat = 4;
                    }
                  }
                }

                if (textstat == 1) {
                  state = States.done;
                  ct_loop = true;
                } else if (textstat == 2) {
                  string tempA2 = ByteArray.ByteArrayToAscii(tempA);
                  textRow += tempA2;
                  textList.Add(textRow);
                  rowNo ++;
                  textRow = "";
                  state = States.loadText;
                  textNo++;
                } else if (textstat == 3) {
                  string tempA2 = ByteArray.ByteArrayToAscii(tempA);
                  textRow += tempA2;
                  state = States.loadText;
                  textNo++;
                } else if (textstat == 4) {
                  state = States.textPointer;
                  retryCnt ++;
                  // Four restarts are allowed. The fifth mismatch makes retryCnt 5 and fails with
                  // DataIsError.
                  if (retryCnt > 4) {
                    ct_loop = true;
                    CommStatus = (int)CommErrors.DataIsError;
                    state = States.done;
                  }
                } else {
                  ct_loop = true;
                  CommStatus = (int)CommErrors.DataIsError;
                  state = States.done;
                }

              } else {
                packageCountFailed++;
                // An empty buffer or a timeout re-requests the same chunk, since textNo is
                // unchanged, as long as the timer has not run out. Any other failure ends with
                // DataIsError.
                if ( ((comm.GetParameterStatus(1) == (int)CommErrors.EmptyBuffer) ||
                  (comm.GetParameterStatus(1) == (int)CommErrors.TimeOut)) && !timeout.TimeOver) {
                  state = States.loadText;
                } else {
                  CommStatus = (int)CommErrors.DataIsError;
                  state = States.done;
                  ct_loop = true;
                }
              }
              // After 101 good replies the load stops and keeps the rows collected so far.
              // CommStatus stays as set above.
              if (packageCount > 100) {
                ct_loop = true;
                state = States.done;
              }
            }
            break;

          case States.done:
            break;
        }
        return ct_loop;
      }

      /// <summary>
      /// Returns a string array copied from the ArrayList.
      /// </summary>
      public string[] TextList {
        get {
          string[] res = new string[textList.Count];
          textList.CopyTo(res);
          return res;
        }
      }

    }
  }
}
