/*
 * Runs a device DC measurement as a polled state machine in which each doJob call advances at most
 * one state. It first downloads the level value together with a "1" written to index 11. It then
 * re-reads index 11 by repeated uploads until the device reports "0" (finished) or "2" to "4"
 * (failed). On "0" it uploads a float from index "0,0". The result goes into DcValue and DcState
 * attributes on a DcMeasurement XML element, which GetSpecificData hands out when the last
 * transfer status was zero. comm is replaced by a new packet for each request, and Release acts
 * only on the current one.
 */
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
  public class CommJobDcMeasPlics : CommJob
  {
    /// <summary>
    /// The waiting states double as progress step keys through their int values, so
    /// progressData.AddStep and GetProgressInfo must use the same cast.
    /// </summary>
    private enum States
    {
      notStarted,
      waitingStep1,
      waitingStep2,
      reloadDcValue,
      waitingReloadDcValue,
      doneOK,
      doneError
    }

    private States state = States.notStarted;
    /// <summary>
    /// Status of the most recent finished packet. It stays 0 if the job is cancelled before any
    /// packet completes, in which case GetSpecificData still returns the XML.
    /// </summary>
    private int commStatus;
    private InstanceVariables devData;
    private Parameters parList;
    private Transactions transactionsList;
    private DtmContext context;
    private CommPacket comm;
    private double calcDcValue;
    private string LevelValue;
    private string idx2;
    private XmlDocument xmlDoc;

    public CommJobDcMeasPlics(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary)
        : base(initData, commServer, dictionary)
    {

      this.jobType = JobTypes.dcMeasurement;
      this.devData = devData;
      this.parList = parList;
      this.transactionsList = transactionsList;
      this.context = context;

      // The request XML is read only for its root attributes DcLevel and DcI2, then xmlDoc is
      // replaced by a fresh result document that doJob fills in.
      xmlDoc = new XmlDocument();
      xmlDoc.LoadXml(initData.SpecificData);
      this.LevelValue = xmlDoc.DocumentElement.GetAttribute("DcLevel");
      this.idx2 = xmlDoc.DocumentElement.GetAttribute("DcI2");
      xmlDoc = new XmlDocument();
      xmlDoc.LoadXml("<DcMeasurement/>");

    }

    protected override void doJob()
    {
      // Cancellation is checked before any state work, so a pending packet is no longer polled and
      // the job ends failed with "Canceled".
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
        case States.notStarted:
          Success = true;
          progressData.StartPerc = 0;
          progressData.EndPerc = 100;
          // The two progress steps share 20 and 80 percent of the bar and are tied to waitingStep1
          // and waitingReloadDcValue.
          progressData.AddStep((int)States.waitingStep1, 20, "Berechnen");
          progressData.AddStep((int)States.waitingReloadDcValue, 80, "Upload");
          comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
          // Both parameters travel in one download packet. The first index joins "11", idx2 and
          // the device unit text, so idx2 "3" with unit "2" gives "11,3,2".
          comm.AddParameter(1, (int)DeviceDataTypes.ICM_INTEGER8, true, CommJob.IndexBytes("11," + idx2 + "," + devData.GetVariable("DeviceUnit").ValueStr));
          comm.SetData(1, LevelValue);
          comm.AddParameter(2, (int)DeviceDataTypes.ICM_UNSIGNED8, true, CommJob.IndexBytes("11"));
          comm.SetData(2, "1");
          state = States.waitingStep1;
          break;

        case States.waitingStep1:
          progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
          if (comm.PollAsync())
          {
            commStatus = comm.GetCommStatus();
            if (commStatus == 0)
            {
              comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
              comm.AddParameter(1, (int)DeviceDataTypes.ICM_UNSIGNED8, true, CommJob.IndexBytes("11"));
              state = States.waitingStep2;

            }
            else
            {
              lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
              state = States.doneError;
            }
          }
          break;

        case States.waitingStep2:
          progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
          if (comm.PollAsync())
          {
            commStatus = comm.GetCommStatus();
            if (commStatus == 0)
            {
              // The device answer picks the next state. "1" means still calculating, so a fresh
              // upload of index 11 is built and the state stays waitingStep2, repeating until a
              // different value comes back.
              switch (comm.GetDataString(1))
              {
                case "0": // Spitzenwert berechnet
                  state = States.reloadDcValue;
                  break;

                case "1": // berechnen...
                  comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                  comm.AddParameter(1, (int)DeviceDataTypes.ICM_UNSIGNED8, true, CommJob.IndexBytes("11"));
                  state = States.waitingStep2;
                  break;
                case "2": // Messmodus ungültg oder ausgeschaltet
                case "3": // unzulässiger Wert
                case "4": // Zeitüberschreitung oder Abbruch
                  // Here the transfer itself succeeded, so commStatus stays 0 and the caller
                  // receives the XML with DcValue "0" and DcState holding the device code, not
                  // error info.
                  XmlElement root;
                  root = (XmlElement)xmlDoc.SelectSingleNode("DcMeasurement");
                  root.SetAttribute("DcValue", "0");
                  root.SetAttribute("DcState", comm.GetDataString(1));
                  state = States.doneError;
                  break;
              }
            }
            else
            {
              lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
              state = States.doneError;
            }
          }
          break;

        // The final upload is only built in this step, and it is first polled on the next doJob
        // call.
        case States.reloadDcValue:
          comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
          comm.AddParameter(1, (int)DeviceDataTypes.ICM_FLOAT, true, CommJob.IndexBytes("0,0"));
          state = States.waitingReloadDcValue;
          break;

        case States.waitingReloadDcValue:
          progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
          if (comm.PollAsync())
          {
            commStatus = comm.GetCommStatus();
            if (commStatus == 0)
            {
              calcDcValue = comm.GetDataFloat(1);
              XmlElement root;
              root = (XmlElement)xmlDoc.SelectSingleNode("DcMeasurement");
              // The double is formatted with the current culture, so the decimal separator in
              // DcValue follows the machine settings.
              root.SetAttribute("DcValue", calcDcValue.ToString());
              root.SetAttribute("DcState", "0");

              state = States.doneOK;
            }
            else
            {
              // A transfer failure on the final read writes DcState "4" into the XML. Because
              // commStatus is nonzero, GetSpecificData returns the error info instead of that XML.
              lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
              XmlElement root;
              root = (XmlElement)xmlDoc.SelectSingleNode("DcMeasurement");
              root.SetAttribute("DcValue", "0");
              root.SetAttribute("DcState", "4");
              state = States.doneError;
            }
          }
          break;

        // Only the done states set jobDone, and both report full progress.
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

    public override void Release()
    {
      if (comm != null)
        comm.Release();
    }

    public override void GetSpecificData(ref CommServiceResult res)
    {
      // The last packet status decides between the result XML and an error entry built from that
      // status and lastError.
      if (commStatus == 0)
        res.SpecificData = xmlDoc.InnerXml;
      else
      {
        res.SpecificData = "";
        res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
      }

    }

    public override InstanceVariables GetVariables()
    {
      return devData;
    }

    /// <summary>
    /// This job always reports its variables as changed.
    /// </summary>
    public override bool VariablesChanged
    {
      get { return true; }
    }
  }//class

}//EOF
