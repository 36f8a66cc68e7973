/*
 * Reads two sets of text lines from the device, set 0 and set 1, and stores line n of each as
 * attribute ColA<n> or ColB<n> on a DeviceDetails XML element. Each line is uploaded in string
 * blocks addressed by "txtNr,txtTyp,blockNr". loadNextDetail builds one upload, waitingDetail
 * polls it and decides whether to fetch another block, start the next line or end the set, and
 * checkOK moves from set 0 to set 1 or finishes. GetSpecificData returns the XML when the last
 * transfer status was zero.
 */
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
  public class CommJobDeviceDetails : CommJob
  {
    private enum States
    {
      notStarted,
      loadNextDetail,
      waitingDetail,
      checkOK,
      doneOK,
      doneError
    }

    private States state = States.notStarted;
    private int commStatus;
    private CommPacket comm;
    private XmlDocument xmlDoc;
    private DtmContext context;
    /// <summary>
    /// txtNr is the line, txtTyp the set (0 for ColA, 1 for ColB) and blockNr the block within the
    /// line. Together they form the upload index.
    /// </summary>
    private int txtNr = 0;
    private int txtTyp = 0;
    private int blockNr = 0;
    private string txtZeile = "";
    /// <summary>
    /// Replaced in the constructor by parsing its string argument; int.Parse throws on non-numeric
    /// text.
    /// </summary>
    private int maxTextNr = 20;



    public CommJobDeviceDetails(JobRequestData initData, NetCommWrapper commServer, TextProvider dictionary, string maxTextNr, DtmContext context)
        : base(initData, commServer, dictionary)
    {

      this.context = context;
      this.maxTextNr = int.Parse(maxTextNr);
      this.jobType = JobTypes.deviceDetails;
      state = States.notStarted;
      xmlDoc = new XmlDocument();
      xmlDoc.LoadXml("<DeviceDetails/>");

    }

    protected override void doJob()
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
        case States.notStarted:
          {
            Success = true;
            progressData.StartPerc = 0;
            progressData.EndPerc = 100;
            // Only the progress label depends on the measuring type taken from the device type id.
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(context.DeviceTypeId);
            if (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel || id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barAbs || id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
            {
              progressData.AddStep((int)States.waitingDetail, 100, dictionary.Text("6109"));
            }
            else
              progressData.AddStep((int)States.waitingDetail, 100, dictionary.Text("4754"));
            state = States.loadNextDetail;
          }
          break;

        case States.loadNextDetail:
          {
            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
            comm.AddParameter(1, (int)DeviceDataTypes.ICM_STRING, true, CommJob.IndexBytes(txtNr.ToString() + "," + txtTyp.ToString() + "," + blockNr.ToString()));
            state = States.waitingDetail;
          }
          break;

        case States.waitingDetail:
          double prog = ((double)txtNr) / 19 * 0.5 + txtTyp * 0.5;
          progress = progressData.GetProgressInfo((int)state, prog, jobType);
          if (comm.PollAsync())
          {
            commStatus = comm.GetCommStatus();
            if (commStatus == 0)
            {
              bool settext = false;
              string text = comm.GetDataString(1);
              txtZeile = txtZeile + text;
              // A block shorter than 16 characters ends the line. Since & binds tighter than ||,
              // the set ends on an empty first block or when the line just read is maxTextNr-1.
              if (text.Length < 16)
              {
                if (text == "" & blockNr == 0 || txtNr == maxTextNr-1)
                {
                  state = States.checkOK;
                  settext = true;
                }
                else
                {
                  state = States.loadNextDetail;
                  settext = true;
                }
              }
              else
              {
                // A full block requests the next block of the same line. After four full blocks
                // the line is stored as it stands and the next line begins.
                blockNr = blockNr + 1;
                if (blockNr == 4)
                {
                  settext = true;
                }
                state = States.loadNextDetail;
              }
              if (settext)
              {
                XmlElement root;
                root = (XmlElement)xmlDoc.SelectSingleNode("DeviceDetails");
                // Lines are stored even when empty, so an empty first block still writes an empty
                // attribute before the set ends.
                if (txtTyp==0)
                  root.SetAttribute("ColA" + txtNr.ToString(), txtZeile);
                else
                  root.SetAttribute("ColB" + txtNr.ToString(), txtZeile);

                txtZeile = "";
                blockNr = 0;
                txtNr = txtNr + 1;
              }
            }
            else
            {
              // A failed transfer ends the job, and GetSpecificData then reports the status code.
              state = States.doneError;
            }
          }
          break;

        case States.checkOK:
          // After set 0 the line counter restarts at 0 for set 1, and after set 1 the job
          // completes.
          if (txtTyp == 0)
          {
            txtTyp = 1;
            txtNr = 0;
            state = States.loadNextDetail;
          }
          else
            state = States.doneOK;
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
    public override void Release()
    {
      if (comm != null)
        comm.Release();
    }

    public override void GetSpecificData(ref CommServiceResult res)
    {
      // On failure SpecificData is left as it was and only ErrInfo is set.
      if (commStatus == 0)
        res.SpecificData = xmlDoc.InnerXml;
      else
      {
        res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
      }

    }

  }//class

}//EOF
