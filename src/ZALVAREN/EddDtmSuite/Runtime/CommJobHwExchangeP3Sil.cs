/*
 * Hardware exchange for a field device, run as a state machine that the CommJob base class drives
 * with repeated doJob calls, each call running one state. In read mode it identifies the device,
 * uploads its electronics variant, selects a matching device node in a service XML and uploads
 * every listed Parameter value into that XML. In write mode it parses a parameter table from the
 * request and walks its Parameter, OrderText and Sequence items one per call. Write mode then
 * clears a spare flag in the device and re-reads its identity. Sequence items run as nested
 * sequence state machines. Requests are built in one state and polled with PollAsync in the next,
 * until it returns true. parameterDoc is shared by both paths and is handed back in
 * GetSpecificData.
 */
using System;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.GUI.HwExchange;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;


namespace ZALVAREN.EddDtmSuite.Runtime
{
  /// <summary>
  /// A caller must keep calling doJob until jobDone is set. A state that is waiting on a packet
  /// returns with its state unchanged, so the same step runs again on the next call.
  /// </summary>
  public class CommJobHwExchangeP3Sil : CommJob
  {
    /// <summary>
    /// Values are cast to int and used as progress step ids in AddStep and GetProgressInfo, so the
    /// step registered for a state is the one reported while that state runs.
    /// </summary>
    enum States 
    {
      notStarted,
      baseDataResp,
      baseDataResp2,
      checkType,
      readElectronicsVariantResp,
      readStandardParameterReq,
      readStandardParameterResp,
      writeStandardParameterReq,
      writeStandardParameterResp,
      sequence,
      writeSpareElReq,
      writeSpareElResp,
      reconnectReq,
      reconnectResp,
      changeAddressResp,
      reloadIdent,
      doneOk,
      doneError
    };

    /// <summary>
    /// The constructor chooses uploadTable only when SpecificData is exactly "read". Any other
    /// string selects downloadTable and must be XML.
    /// </summary>
    enum Modes {uploadTable, downloadTable};

    States state;
    Modes mode;
    /// <summary>
    /// Holds the status stored by the last response state that saved it. GetSpecificData treats 0
    /// or 1 as success. The spare-flag, reconnect and address states poll packets without updating
    /// it.
    /// </summary>
    int commStatus;
    /// <summary>
    /// The packet currently in flight. Each request state replaces it, and Release frees whichever
    /// one is held last.
    /// </summary>
    CommPacket comm;

    /// <summary>
    /// In upload mode this is filled in readStandardParameterReq, with one comm slot per Parameter.
    /// In download mode it is filled in checkType with every writable item, each using slot 1.
    /// </summary>
    System.Collections.ArrayList items;
    InstanceVariables devData;
    DeviceDescription.Parameters parList;
    DeviceDescription.Transactions transactionsList;
    DtmContext context;
    CommJobDeviceIdent identJob;
    OnlineDeviceTypeInfo deviceInfo;
    System.Collections.ArrayList changedParameterList;
    /// <summary>
    /// Loaded from the service XML in upload mode or from the request in download mode.
    /// SelectServiceDtm3DeviceNode then narrows it to one device, upload writes value and source
    /// attributes into it, and GetSpecificData returns its OuterXml.
    /// </summary>
    XmlDocument parameterDoc;
    /// <summary>
    /// Filled in two steps: the measuring type comes from the ident job, and the fieldbus, serial,
    /// bus type and electronics variant data come from the upload in readElectronicsVariantResp.
    /// Sequences receive this same object.
    /// </summary>
    CsrHwExchange.DeviceIdentData deviceIdent;
    /// <summary>
    /// Position in items during the write loop. It starts at -1, so the increment at the top of
    /// writeStandardParameterReq selects item 0 first.
    /// </summary>
    int itemNo;
    /// <summary>
    /// The sequence being stepped in the sequence state. It is null until a Sequence item creates
    /// one.
    /// </summary>
    sequence seq;
    /// <summary>
    /// Attribute name used for display texts: textDE when the context language id is "1031", textEN
    /// for any other id.
    /// </summary>
    string textAttr;
    /// <summary>
    /// Passed to SelectServiceDtm3DeviceNode so that device node selection takes the electronics
    /// variant into account. It is set true for BAR, DIF and FLEX and false for PULS and FMCW.
    /// </summary>
    bool filterElectronicsVariant;

    /// <summary>
    /// In download mode the request text is parsed here, so a malformed table throws XmlException
    /// from the constructor rather than failing later in doJob.
    /// </summary>
    public CommJobHwExchangeP3Sil(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, DeviceDescription.Parameters parList, DeviceDescription.Transactions transactionsList, DtmContext context, Text.TextProvider dictionary)
      : base(initData, commServer, dictionary)
    {
      jobType = JobTypes.hardwareExchangeP3Sil;
      state = States.notStarted;
      deviceIdent = new CsrHwExchange.DeviceIdentData();
      this.items = new System.Collections.ArrayList();
      this.devData = devData;
      this.parList = parList;
      this.transactionsList = transactionsList;
      this.context = context;
      changedParameterList = new System.Collections.ArrayList();
      parameterDoc = new XmlDocument();
      seq = null;

      if (initData.SpecificData == "read")
        mode = Modes.uploadTable;
      else
      {
        mode = Modes.downloadTable;
        parameterDoc.LoadXml(initData.SpecificData);
      }

      textAttr = "textEN";
      if (context.LanguageId == "1031")
        textAttr = "textDE";
    }


    /// <summary>
    /// Runs one state per call. A state that starts a request moves on at once, and a state that
    /// waits on a packet moves on only when PollAsync reports completion.
    /// </summary>
    protected override void doJob()
    {
      int commIdx = 0;

      // Cancellation is checked before the switch and ends the job at once in any state. It sets
      // the result fields directly, so doneError never runs and progress is not set to 100.
      if (releaseRequest)
      {
        state = States.doneError;
        lastError = "Canceled";
        base.Success = false;
        jobDone = true;
        return;
      }

      switch (state) 
      {
        // Registers the progress steps for the chosen mode and, in upload mode, loads the service
        // XML before any device traffic. If loading fails, the next call finishes through
        // doneError.
        case States.notStarted:
          progressData.StartPerc = 10;
          progressData.AddStep((int)States.baseDataResp, 10.0, dictionary.Text("4214"));
          if (mode == Modes.uploadTable)
          {
            if (!loadServiceXml())
            {
              lastError = dictionary.Text("3341");
              state = States.doneError;
              return;
            }

            progressData.AddStep((int)States.readStandardParameterResp, 40.0, dictionary.Text("103"));            
          }
          else
          {
            progressData.AddStep((int)States.writeStandardParameterReq, 30.0, dictionary.Text("authorA_sId_69"));
          }

          changedParameterList.Add("*");

          // A fresh identification job with empty request data. It is stepped one call at a time
          // in baseDataResp rather than run to completion here.
          JobRequestData initData = new JobRequestData();
          identJob = new CommJobDeviceIdent(initData, commServer, context, dictionary, context.DeviceTypeId );          
          state = States.baseDataResp;
          break;

        // Steps the ident job until it reports done. It then builds one upload packet: slot 1
        // always holds index 1 subindex 1, and slot 2 holds a type-specific index with subindex 2.
        // readElectronicsVariantResp reads both slots.
        case States.baseDataResp:
          progress = progressData.GetProgressInfo((int)state, 1, jobType);


          identJob.DoJob();

          if (identJob.JobState == CommJob.JobStates.done)
          {
            if (identJob.Success)
            {
              deviceInfo = identJob.GetOnlineInfoResult();
              ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(deviceInfo.SubDeviceType);
              // hardwareExchangeMeasType reads deviceInfo, so it must run after
              // GetOnlineInfoResult has set it.
              deviceIdent.measTypeId = hardwareExchangeMeasType();
              comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
              comm.AddParameterG3(1, 1);
              // SON and CAL set doneError here; only the other types add the second parameter
              // to comm.
              switch (deviceIdent.measTypeId)
              {
                case "PULS":
                  comm.AddParameterG3(2, 233, 2);
                  filterElectronicsVariant = false;
                  context.FunctionNameSpace = "P3"; // "P3"
                  break;
                case "FMCW":
                  comm.AddParameterG3(2, 212, 2);
                  filterElectronicsVariant = false;
                  context.FunctionNameSpace = "P3FMCW";
                  break;
                case "SON":
                  state = States.doneError;
                  break;
                case "BAR":
                  comm.AddParameterG3(2, 128, 2);
                  // BAR and DIF share index 128 and the P3Bar namespace. FLEX shares index 212
                  // with FMCW but keeps the P3 namespace and the variant filter.
                  filterElectronicsVariant = true;
                  context.FunctionNameSpace = "P3Bar"; // "P3Bar"
                  break;
                case "DIF":
                  comm.AddParameterG3(2, 128, 2);
                  filterElectronicsVariant = true;
                  context.FunctionNameSpace = "P3Bar"; // "P3Bar"
                  break;
                case "FLEX":
                  comm.AddParameterG3(2, 212, 2);
                  filterElectronicsVariant = true;
                  context.FunctionNameSpace = "P3";
                  break;
                case "CAL":
                  state = States.doneError;
                  break;
              }
              // This runs only when no doneError was set above.
              if (state != States.doneError)
                state = States.readElectronicsVariantResp;
            }
            else
            {
              lastError = identJob.GetLastError();
              state = States.doneError;
            }
          }
          break;

        // wait for response from read electronics variant job
        case States.readElectronicsVariantResp:
          // The state is set to checkType before the status is examined. A failed status
          // overwrites it with doneError below.
          if (comm.PollAsync())
          {
            state = States.checkType;
            commStatus = comm.GetCommStatus();
            if (commStatus == 0)
            {
              // Element order and types must match the device struct in slot 1. GetDataStructG3
              // fills each element's Data in this order, and the indexes below depend on it.
              var dvTechParas = new CommPacket.VvoStructElement[6];
              dvTechParas[0] = new CommPacket.VvoStructElement("man", "ULONG");
              dvTechParas[1] = new CommPacket.VvoStructElement("typ", "ULONG");
              dvTechParas[2] = new CommPacket.VvoStructElement("bustyp", "UBYTE");
              dvTechParas[3] = new CommPacket.VvoStructElement("messpr", "UBYTE");
              dvTechParas[4] = new CommPacket.VvoStructElement("snr", "ULONG");
              dvTechParas[5] = new CommPacket.VvoStructElement("id", "ULONG");
              comm.GetDataStructG3(1, ref dvTechParas);
              // Manufacturer id and device type are turned into text and parsed again as ints,
              // while the other fields use the typed getters.
              deviceIdent.fieldBusManufacturerId = DtmMethodsBase.IntParse(dvTechParas[0].Data.ToString());
              deviceIdent.fieldBusDeviceType = DtmMethodsBase.IntParse(dvTechParas[1].Data.ToString());
              deviceIdent.serialnumber = dvTechParas[4].GetDataUInt32;
              deviceIdent.measTypeNo = dvTechParas[3].GetDataByte;
              deviceIdent.busType = dvTechParas[2].GetDataByte;
              deviceIdent.subDeviceTypeId = dvTechParas[5].Data.ToString();

              // Bus type 1 selects the HART unit table and any other value selects PB. The same
              // busType value later lets UdItem mark the PB address parameter when it is 2.
              if (deviceIdent.busType == 1)
                context.TypeData.UnitTableSelection = "HART";
              else
                context.TypeData.UnitTableSelection = "PB";

              // Only the types that put slot 2 into the packet read it back. For an unmapped type,
              // electronicsVariant keeps its default of 0.
              switch (deviceIdent.measTypeId)
              {
                case "BAR":
                case "FLEX":
                case "PULS":
                case "FMCW":
                case "DIF":
                  var baseParas = new CommPacket.VvoStructElement[1];
                  baseParas[0] = new CommPacket.VvoStructElement("data", "UWORD");
                  comm.GetDataStructG3(2, ref baseParas);
                  deviceIdent.electronicsVariant = baseParas[0].GetDataUInt16;
                  break;
                case "SON":
                  break;
                case "CAL":
                  break;
              }
            }
            else
            {
              // Error text format: "E", the comm status, a newline, then the comm error text. For
              // example, status 3 gives "E3" followed by the text on its own line.
              lastError = "E" + comm.GetCommStatus() + "\n" + comm.GetErrorText();
              state = States.doneError;
            }
          }
          break;

        case States.checkType:
          
          
          // The functions object registered for the namespace chosen in baseDataResp must be a
          // P3Functions, or this cast throws.
          P3Functions f = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);


          // Selects the device node in parameterDoc from the measuring type, bus type, electronics
          // variant, variant filter and firmware version. A false result ends the job.
          if (!f.SelectServiceDtm3DeviceNode(deviceIdent.measTypeId, deviceIdent.busType, deviceIdent.electronicsVariant, filterElectronicsVariant, parameterDoc, deviceInfo.FirmwareVersion, context, dictionary))
          {
            state = States.doneError;
            return;
          }

          
          // The selection call above is expected to leave a single Device element at this path.
          XmlElement deviceElem = parameterDoc.SelectSingleNode("ServiceDTM3/Devices/Device") as XmlElement;

          if (mode == Modes.uploadTable)
          {
            state = States.readStandardParameterReq;

            // Add fieldbus type attribute
            if (deviceElem.Attributes.GetNamedItem("fieldbusType") == null)
            {
              deviceElem.SetAttribute("fieldbusType", deviceIdent.busType.ToString());
            }

            // Add electronics variant attribute
            if (deviceElem.Attributes.GetNamedItem("electronicsVariant") == null)
            {
              deviceElem.SetAttribute("electronicsVariant", deviceIdent.electronicsVariant.ToString());
            }
          }
          else
          {
            // Only element children of the device node are visited, and only Parameter, OrderText
            // and Sequence ones become items. Each item uses slot 1 because every write packet
            // carries a single item.
            state = States.writeStandardParameterReq;
            XmlNodeList serviceDTMParameterList = parameterDoc.SelectNodes("ServiceDTM3/Devices/Device/*");
            foreach (XmlElement node in serviceDTMParameterList)
            {  
              if (node.Name == "Parameter"
                || node.Name == "OrderText"
                || node.Name == "Sequence")
              {
                UdItem udItem = new UdItem(1, node, textAttr, deviceIdent.busType);
                if (udItem.ItemType != ItemTypes.undefined)
                {
                  items.Add(udItem);
                }
              }
            }

            // Resets the write cursor so that writeStandardParameterReq begins at the first item.
            itemNo = -1;
          }

          break;

        // Only Parameter elements are read back. commIdx counts from 0, so every element gets its
        // own slot even when hidden. With three parameters of which the second is hidden, slots 0
        // and 2 are requested.
        case States.readStandardParameterReq:
          foreach (XmlElement xe in parameterDoc.SelectNodes("ServiceDTM3/Devices/Device/Parameter"))          
          {
            UdItem udItem = new UdItem(commIdx++, xe, textAttr, deviceIdent.busType);
            items.Add(udItem);
          }

          comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

          for (int g = 0; g < items.Count; g++) 
          {
            UdItem udItem = items[g] as UdItem;
            if (!udItem.Hidden)
            {
              // A SubIndex of 0 means no subindex is sent. UdItem also leaves it at 0 when the XML
              // value is 256 or more.
              if (udItem.SubIndex > 0)
                comm.AddParameterG3(udItem.CommIdx, udItem.Index, udItem.SubIndex);
              else
                comm.AddParameterG3(udItem.CommIdx, udItem.Index);
            }
          }


          state = States.readStandardParameterResp;
          break;

        // Progress within this step comes from the packet's own progress while it is in flight.
        case States.readStandardParameterResp:
          progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

          if (comm.PollAsync())
          {
            commStatus = comm.GetCommStatus();

            // Status 1 is treated as partial success. Each visible item is then checked on its
            // own, and only parameters with status 0 get new attributes, so failed ones keep their
            // value from the service XML.
            if (commStatus == 0 || commStatus == 1)
            {
              for (int g = 0; g < items.Count; g++)
              {
                UdItem udItem = items[g] as UdItem;
                if (!udItem.Hidden)
                {
                  if (comm.GetParameterStatus(udItem.CommIdx) == 0)
                  {
                    // The value text comes from UdItem.ReadData, and the source attribute marks it
                    // as read from the device.
                    udItem.ParNode.SetAttribute("value", udItem.ReadData(comm));
                    udItem.ParNode.SetAttribute("source", "device");
                  }
                }
              }
              // Upload ends here. The spare flag write and ident reload belong to the download
              // path only.
              state = States.doneOk;
            }
            else
            {
              lastError = "E" + comm.GetCommStatus() + "\n" + comm.GetErrorText();
              state = States.doneError;
            }
          }
          break;

        // Handles one item per call. An item that needs no device traffic, such as a read-only or
        // hidden parameter or a skipped sequence, leaves the state unchanged, so the next call
        // goes on to the next item.
        case States.writeStandardParameterReq:
          itemNo++;
          if (itemNo < items.Count)
          {
            double perc = 0;
            string stepText = "";
            UdItem udItem = items[itemNo] as UdItem;

            // Fraction of items already started. For example, itemNo 2 of 8 items gives 0.25.
            perc = itemNo / (double)items.Count;

            if (udItem.ItemType == ItemTypes.parameter ||
                udItem.ItemType == ItemTypes.orderText)
            {
              stepText = udItem.Text;
              // Read-only and hidden parameters and order texts are skipped without any device
              // traffic.
              if (!udItem.ReadOnly && !udItem.Hidden)
              {
                comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
                udItem.AddParameter(comm);
                state = States.writeStandardParameterResp;

                // special PB handling
                if (udItem.SequenceType == SequenceTypes.changePbAddress)
                {
                  if (commServer.ConnectedViaPB())
                  {
                    devData.GetVariable("TargetAddress").ValueStr = udItem.ParNode.GetAttribute("value");
                    state = States.changeAddressResp;
                  }
                }
              }
            }
            else
            {
              // A Reconnect sequence acts only on a HART connection. On any other connection it
              // just sets the step text and the loop continues.
              if (udItem.SequenceType == SequenceTypes.reconnect)
              {
                stepText = udItem.Text;
                if (commServer.ConnectedViaHart())
                {
                  commServer.Reconnect();
                  state = States.reconnectReq;
                }
              }
              else
              { 
                // Create a sequence
                if (!udItem.Hidden)
                {
                  // Hidden sequences are skipped. NewSequence returns null for types it has no
                  // class for, and such items are also skipped.
                  seq = sequence.NewSequence(udItem.ParNode, udItem.SequenceType, commServer, new DtmMethodArgument(devData, context, dictionary), deviceIdent);
                  if (seq != null)
                  {
                    stepText = seq.Text;
                    state = States.sequence;
                  }
                  else
                  {
                    state = States.writeStandardParameterReq;
                  }
                }
              }
            }

            // The step text stays empty for items that were skipped without sequence or parameter
            // text.
            progress = progressData.GetProgressInfo((int)States.writeStandardParameterReq, perc, jobType, stepText);

          }
          else
          {
            // After the last item the job writes the spare flag, then reloads the identity.
            state = States.writeSpareElReq;
          }
          break;

        // Status 0 continues with the next item. Status 1 adds a note to lastError and still
        // continues, so the job can end in doneOk with lastError filled. Any other status ends the
        // job.
        case States.writeStandardParameterResp:
          if (comm.PollAsync())
          {
            UdItem udItem = items[itemNo] as UdItem;
            commStatus = comm.GetCommStatus();
            if (commStatus == 0) // OK
            {
              state = States.writeStandardParameterReq;
            }
            else if (commStatus == 1)  // some parameter responsed with errors
            {
              state = States.writeStandardParameterReq;
              // Appended note format: a newline, "E", the parameter status, " Par:", then the
              // index. For example, status 5 on index 300 appends "E5 Par:300" on a new line.
              lastError += "\nE" + comm.GetParameterStatus(udItem.CommIdx) + " Par:" + udItem.Index;
            }
            else
            {
              lastError = "E" + comm.GetCommStatus() + "\n" + comm.GetErrorText();
              state = States.doneError;
            }
          }
          break;

        case States.writeSpareElReq:
          // Writes a one-byte struct, with element isspare set to 0, to index 3 subindex 1.
          comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
          comm.AddParameterG3(1, 3, 1);
          var spareParas = new CommPacket.VvoStructElement[1];
          spareParas[0] = new CommPacket.VvoStructElement("isspare", "UBYTE", 0);
          comm.SetDataStructG3(1, ref spareParas);
          state = States.writeSpareElResp;
          break;

        case States.writeSpareElResp:
          // Any completed response, whatever its status, leads to the ident reload.
          if (comm.PollAsync())
          {
            // Reload device ident data
            JobRequestData identInitData = new JobRequestData();
            // A new ident job refreshes deviceInfo after the parameters have been written. It is
            // stepped in reloadIdent.
            identJob = new CommJobDeviceIdent(identInitData, commServer, context, dictionary, context.DeviceTypeId);           
            state = States.reloadIdent;
          }
          break;

        // After a Reconnect, one upload request is sent. Its completion, whatever its status,
        // returns to the item loop.
        case States.reconnectReq:
          comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
          comm.AddParameter(1, 93, false, CommJob.IndexBytes("0"));
          state = States.reconnectResp;
          break;

        case States.reconnectResp:
          if (comm.PollAsync())
          {
            state = States.writeStandardParameterReq;
          }
          break;

        // Once the address write completes, the connection is pointed at the TargetAddress stored
        // in devData and reconnected. It then goes through the same reconnect request as the HART
        // case.
        case States.changeAddressResp:
          if (comm.PollAsync())
          {
            commServer.SetAddress(devData);
            commServer.Reconnect();
            state = States.reconnectReq;
          }
          break;

        // The nested sequence advances one step per call. Once it reports ready, an empty
        // errorText resumes the item loop and any other text ends the job with that text.
        case States.sequence:
          seq.DoJob();
          if (seq.state == sequence.sqStates.ready)
          {
            if (seq.errorText == "")
            {
              state = States.writeStandardParameterReq;
            }
            else
            {
              lastError = seq.errorText;
              state = States.doneError;
            }
          }
          break;

        // A failed reload is not treated as an error. deviceInfo then keeps the value from the
        // first identification and the job still ends in doneOk.
        case States.reloadIdent:
          identJob.DoJob();

          if (identJob.JobState == JobStates.done)
          {
            if (identJob.Success)
            {
              deviceInfo = identJob.GetOnlineInfoResult();
            }

            // ====================
            //  Job done
            state = States.doneOk;

          }
          break;

        // Both end states report 100 percent and set jobDone. They differ only in Success.
        case States.doneOk:
          progress = new ProgressInfo(jobType, "", 100, false);
          base.Success = true;
          jobDone = true;
          break;

        case States.doneError:
          progress = new ProgressInfo(jobType, "", 100, false);
          base.Success = false;
          jobDone = true;
          break;
      }

    }


    /// <summary>
    /// Reads a DeviceDetails root whose attributes ColA0, ColB0, ColA1 and so on hold the rows, up
    /// to MaxOrderTextRows rows. It writes an order text pointer and table into parameterDoc
    /// through the functions for the current namespace.
    /// </summary>
    void addDeviceDetails (string detailsXml)
    {
      P3Functions f = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
      

      XmlDocument doc = new XmlDocument();
      doc.LoadXml(detailsXml);

      string[] colA = new string[f.MaxOrderTextRows];
      string[] colB = new string[f.MaxOrderTextRows];
      XmlElement res = (XmlElement)doc.SelectSingleNode("DeviceDetails");

      // A missing attribute becomes a single space, so every row has text in both columns.
      for (int g = 0; g < f.MaxOrderTextRows; g++)
      {
        XmlAttribute a = res.Attributes.GetNamedItem("ColA" + g.ToString()) as XmlAttribute;
        if (a != null)
        {
          colA[g] = a.Value;
        }
        else
          colA[g] = " ";

        a = res.Attributes.GetNamedItem("ColB" + g.ToString()) as XmlAttribute;
        if (a != null)
        {
          colB[g] = a.Value;
        }
        else
          colB[g] = " ";
      }

      f.AddOrderTextPointer(parameterDoc, context.DeviceTypeId);
      // Only an explicitly empty ColA0 becomes "Not available!". A missing ColA0 is already a
      // single space and stays so.
      if (colA[0] == "") colA[0] = "Not available!";
      f.AddOrderTextTable(parameterDoc, colA, colB, context.DeviceTypeId);
    }


    /// <summary>
    /// Success requires commStatus 0 or 1 and an identified device. The result then carries
    /// parameterDoc, the mode, the identity data and a type check result stored in deviceInfo.
    /// Otherwise ErrInfo carries the status number as text together with lastError.
    /// </summary>
    public override void GetSpecificData(ref CommServiceResult res)
    {
      if (commStatus <= 1 && deviceInfo != null)
      {
        CsrHwExchange specificData = new CsrHwExchange();
        specificData.XmlRead = parameterDoc.OuterXml;
        specificData.Download = (mode == Modes.downloadTable);
        ZalvarenSubDeviceId subDevType = new ZalvarenSubDeviceId ( deviceInfo.SubDeviceType);
        // The type actually read from the device is compared with the device type id the context
        // expects.
        ZalvarenSubDeviceId expDevType = new ZalvarenSubDeviceId(context.DeviceTypeId);

        // Starts as checkedWrong. It becomes checkedOk only if the bus family matches and the measuring
        // type matches or the expected type is undefined.
        deviceInfo.TypeCheckState = OnlineDeviceTypeInfo.TypeCheckInfo.checkedWrong;

        // Check bus type
        if (subDevType.BusType == expDevType.BusType ||
            subDevType.IsHartDevice() == expDevType.IsHartDevice()
           )
        {
          // Check measuring type, ILHR also possible
          if (( subDevType.MeasType == expDevType.MeasType) || (expDevType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.undefined))
          {
            // Example: a HART device whose bus type value differs from the expected one still
            // passes the bus check, because both are HART. It then passes overall if the measuring
            // types match or no measuring type is expected.
            deviceInfo.TypeCheckState = OnlineDeviceTypeInfo.TypeCheckInfo.checkedOk;
          }
        }
        specificData.TypeInfo = deviceInfo;
        specificData.DeviceIdent = deviceIdent;
        res.SpecificData = specificData;
      }
      else
        res.ErrInfo = new CsrErrorInfo(this.commStatus.ToString(), lastError);
    }

    /// <summary>
    /// Releases the packet held in comm, if any.
    /// </summary>
    public override void Release ()
    {
      if (comm != null)
      {
        comm.Release();
      }
    }


    /// <summary>
    /// Returns devData, including the TargetAddress variable written during a PB address change.
    /// </summary>
    public override InstanceVariables GetVariables()
    {
      return devData;
    }

    public override bool VariablesChanged
    {
      get
      {
        return true;
      }
    }




    /// <summary>
    /// Loads the service XML from the xml folder under the DTM path. Any load exception, or a
    /// document without a root element, shows a message box with text 3341 and returns false.
    /// </summary>
    private bool loadServiceXml()
    {
      string serviceXmlPath = System.IO.Path.Combine(context.DtmPath, @"xml\servicedtm3.xml");
      try
      {
        parameterDoc.Load(serviceXmlPath);
      }
      catch (System.Exception ex)
      {
        context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("3341") + ": " + serviceXmlPath + "\n" + ex.Message);
        return false;
      }
      if (parameterDoc.DocumentElement == null)
      {
        context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("3341") + ": " + serviceXmlPath);
        return false;
      }
      else
        return true;
    }

    /// <summary>
    /// Maps the measuring type of the identified sub-device to the keys used in doJob. Relative and
    /// absolute pressure both map to "BAR", and any unlisted type gives "". deviceInfo must already
    /// be set.
    /// </summary>
    public string hardwareExchangeMeasType()
    {
      string measType = "";
      ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(deviceInfo.SubDeviceType);
      switch (subDevId.MeasType)
      {
        case ZalvarenSubDeviceId.MeasuringTypes.puls:
          measType = "PULS";
          break;
        case ZalvarenSubDeviceId.MeasuringTypes.fmcw:
          measType = "FMCW";
          break;
        case ZalvarenSubDeviceId.MeasuringTypes.son:
          measType = "SON";
          break;
        case ZalvarenSubDeviceId.MeasuringTypes.barRel:
        case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
          measType = "BAR";
          break;
        case ZalvarenSubDeviceId.MeasuringTypes.barDif:
          measType = "DIF";
          break;
        case ZalvarenSubDeviceId.MeasuringTypes.flex:
          measType = "FLEX";
          break;
        case ZalvarenSubDeviceId.MeasuringTypes.cap:
          measType = "CAL";
          break;
      }
      return measType;
    }

    #region helper class UdItem
    /// <summary>
    /// Binds one XML element to a comm slot. It reads addressing and type data from the element,
    /// adds the item to a write packet, and reads a value back from an upload packet.
    /// </summary>
    class UdItem
    {
      public ItemTypes ItemType;
      public SequenceTypes SequenceType;
      public int CommIdx;
      public int Index;
      public byte SubIndex;
      public XmlElement ParNode;
      public bool ReadOnly;
      public bool Hidden;
      public string Text;

      /// <summary>
      /// dataType defaults to UBYTE. arraylen is the length passed for VCHAR data and is 0
      /// otherwise, and textNo is the order text row number.
      /// </summary>
      string dataType;
      int arraylen;
      int textNo;

      public UdItem(int commIdx, XmlElement xe, string textAttr, int busId)
      { 
        ParNode = xe;
        CommIdx = commIdx;
        Text = "";
        dataType = "UBYTE";
        arraylen = 0;
        ItemType = ItemTypes.undefined;

        // Text stays empty when the element lacks the language attribute.
        if (xe.Attributes.GetNamedItem(textAttr) != null)
          Text = xe.GetAttribute(textAttr);

        if (xe.Name == "Parameter")
        {
          ItemType = ItemTypes.parameter;
          string id = xe.GetAttribute("id");
          Index = DtmMethodsBase.IntParse(xe.GetAttribute("index"));
          int subIndex = DtmMethodsBase.IntParse(xe.GetAttribute("subIndex"));
          dataType = xe.GetAttribute("dataType");

          // Any type starting with VCHAR takes its length from vcharLen, or 20 when that is
          // absent. A non-numeric vcharLen makes Int32.Parse throw here.
          if (dataType.StartsWith("VCHAR"))
          {
            if (xe.Attributes.GetNamedItem("vcharLen") != null)
              arraylen = Int32.Parse(xe.GetAttribute("vcharLen"));
            else
              arraylen = 20;
          }
          // Values of 256 and up do not fit a byte, so SubIndex stays 0 and the parameter is
          // addressed without one. For example, 300 leaves it at 0.
          if (subIndex < 256)
            SubIndex = (byte)subIndex;

          ReadOnly = false;

          if (xe.Attributes.GetNamedItem("readOnly") != null)
          {
            // Only the exact text "1" sets the flag. Any other value clears it.
            ReadOnly = (xe.GetAttribute("readOnly") == "1");
          }

          if (xe.Attributes.GetNamedItem("hidden") != null)
          {
            Hidden = (xe.GetAttribute("hidden") == "1");
          }

          // Special PB handling
          if (Index == 16418 && busId == 2)
          {
            // This routes the write through the address-change handling in
            // writeStandardParameterReq when the connection is PB.
            SequenceType = SequenceTypes.changePbAddress;
          }
          else
            SequenceType = SequenceTypes.none;
        }
        else if (xe.Name == "OrderText")
        {
          // Order texts are fixed-length VCHAR 19 rows, with number choosing the row. They are
          // never read-only or hidden.
          ItemType = ItemTypes.orderText;
          string id = xe.GetAttribute("id");
          Index = DtmMethodsBase.IntParse(xe.GetAttribute("index"));
          textNo = DtmMethodsBase.IntParse(xe.GetAttribute("number"));
          arraylen = 19;
          dataType = "VCHAR";
          ReadOnly = false;
          Hidden = false;
        }
        else if (xe.Name == "Sequence")
        {
          ItemType = ItemTypes.sequence;
          // An unlisted sequenceType leaves SequenceType at its default none, so NewSequence
          // returns null and the item is skipped.
          switch (xe.GetAttribute("sequenceType"))
          {
            case "FalseSignalCmdCreateExtend":
              SequenceType = SequenceTypes.sequenceFalseSignalCmdCreateExtend;
              break;
                case "Reconnect":
              SequenceType = SequenceTypes.reconnect;
              break;
            case "Reset":
              SequenceType = SequenceTypes.reset;
              break;
                case "Offset":
              SequenceType = SequenceTypes.offset;
              break;
            case "ProfileCalibrationAction":
              SequenceType = SequenceTypes.profileCalibrationAction;
              break;
            case "LockUnlock":
              SequenceType = SequenceTypes.lockUnlock;
              break;
          }

          // Sequences honour hidden, while ReadOnly stays false for them.
          if (xe.Attributes.GetNamedItem("hidden") != null)
          {
            Hidden = (xe.GetAttribute("hidden") == "1");
          }
        }
      }

      /// <summary>
      /// Must be called after the packet has completed. A parameter reads one data element, while
      /// an order text reads a row byte and then the text, returning only the text. A sequence item
      /// returns "".
      /// </summary>
      public string ReadData (CommPacket comm)
      {
        if (ItemType == ItemTypes.parameter)
        {
          var iParas = new CommPacket.VvoStructElement[1];
          iParas[0] = new CommPacket.VvoStructElement("data", CommPacket.VvoStructElement.Vvo2DatatypeName(dataType));
          comm.GetDataStructG3(CommIdx, ref iParas);
          return iParas[0].Data.ToString();
        }
        else if (ItemType == ItemTypes.orderText)
        {
          var iParas = new CommPacket.VvoStructElement[2];
          iParas[0] = new CommPacket.VvoStructElement("no", "UBYTE");
          iParas[1] = new CommPacket.VvoStructElement("data", CommPacket.VvoStructElement.Vvo2DatatypeName(dataType)); 
          comm.GetDataStructG3(CommIdx, ref iParas);
          return iParas[1].Data.ToString();
        }
        else
          return "";
      }

      /// <summary>
      /// Adds the item's slot and fills it from the element's value attribute, padded or limited by
      /// arraylen for VCHAR. Sequence items add nothing.
      /// </summary>
      public void AddParameter (CommPacket comm)
      {
        if (ItemType == ItemTypes.parameter)
        {
          if (SubIndex > 0)
          {
            comm.AddParameterG3(CommIdx, Index, SubIndex);
          }
          else
          {
            comm.AddParameterG3(CommIdx, Index);
          }
          var iParas = new CommPacket.VvoStructElement[1];
          iParas[0] = new CommPacket.VvoStructElement("data", CommPacket.VvoStructElement.Vvo2DatatypeName(dataType), ParNode.GetAttribute("value"), arraylen);
          comm.SetDataStructG3(CommIdx, ref iParas);
        }
        if (ItemType == ItemTypes.orderText)
        {
          comm.AddParameterG3(CommIdx, Index);
          var iParas = new CommPacket.VvoStructElement[2];
          // The row number goes first, so the device knows which order text row the text belongs
          // to.
          iParas[0] = new CommPacket.VvoStructElement("no", "UBYTE", textNo);
          iParas[1] = new CommPacket.VvoStructElement("data", CommPacket.VvoStructElement.Vvo2DatatypeName(dataType), ParNode.GetAttribute("value"), arraylen);
          comm.SetDataStructG3(CommIdx, ref iParas);
        }
      }
    }
    #endregion
    #region item types
    /// <summary>
    /// Built from the element name in UdItem: Parameter, OrderText or Sequence.
    /// </summary>
    enum ItemTypes
    {
      undefined,
      parameter,
      sequence,
      orderText
    }
    #endregion
    #region sequences

    /// <summary>
    /// NewSequence creates a class for five of these. Reconnect and changePbAddress are handled
    /// inside doJob, and the rest yield no sequence.
    /// </summary>
    enum SequenceTypes
    {
      none,
      reset,
      sequenceFalseSignalCmdCreateExtend,
      reconnect,
      offset,
      changePbAddress,
      resetFF,
      profileCalibrationAction,       // Profile Calibration Action (PlicsPlus)
      lockUnlock
    }

    /// <summary>
    /// Base sequence state machine. DoJob calls one handler per call. Each default handler just
    /// advances, so a subclass overrides only the steps it needs and the others pass through in one
    /// call each. setError jumps straight to ready.
    /// </summary>
    class sequence
    {
      public sqStates state;
      protected XmlElement seqNode;
      protected CommPacket comm;
      protected NetCommWrapper commServer;
      protected DtmMethodArgument arg;
      protected string textAttr;
      public string errorText;
      public string Text;

      /// <summary>
      /// Handlers advance with state++ and state += 2, so this order is the order the steps run in.
      /// Inserting or moving a member changes the flow of every sequence.
      /// </summary>
      public enum sqStates 
      {
        notStarted,
        getUnitReq,
        getUnitResp,
        getInput,
        dnActionReq,
        dnActionResp,
        checkReq,
        checkResp,
        ready
      };

      /// <summary>
      /// Maps a sequence type to its class. Reset, false signal create or extend, offset, profile
      /// calibration and lock or unlock are covered, and any other type returns null.
      /// </summary>
      public static sequence NewSequence(XmlElement xe, SequenceTypes t, NetCommWrapper commServer, DtmMethodArgument arg, CsrHwExchange.DeviceIdentData deviceIdent)
      {
        switch (t)
        {
          case SequenceTypes.reset:
            return new sequenceReset(xe, commServer, arg);
          case SequenceTypes.sequenceFalseSignalCmdCreateExtend:
            return new sequenceFalseSignalCmdCreateExtend(xe, commServer, arg, deviceIdent);
          case SequenceTypes.offset:
            return new sequenceOffset(xe, commServer, arg);
          case SequenceTypes.profileCalibrationAction:
            return new sequenceProfileCalibrationAction(xe, commServer, arg, deviceIdent);
          case SequenceTypes.lockUnlock:
            return new sequenceLockUnlock(xe, commServer, arg);
          default:
            return null;
        }
      }

      /// <summary>
      /// Uses the same language rule as the job to choose the attribute that holds the prompt text.
      /// </summary>
      public sequence(XmlElement xe, NetCommWrapper commServer, DtmMethodArgument arg)
      {
        this.arg = arg;
        seqNode = xe;
        this.commServer = commServer;
        state = sqStates.notStarted;
        textAttr = "textEN";
        if (arg.Context.LanguageId == "1031")
          textAttr = "textDE";

        errorText = "";
      }

      /// <summary>
      /// ready has no case, so once a sequence finishes, further calls change nothing.
      /// </summary>
      public bool DoJob()
      {
        switch (state)
        {
          case sqStates.notStarted:
            doStart();
            break;
          case sqStates.getUnitReq:
            doGetUnitReq();
            break;
          case sqStates.getUnitResp:
            doGetUnitResp();
            break;
          case sqStates.getInput:
            doGetInput();
            break;
          case sqStates.dnActionReq:
            doDnActionReq();
            break;
          case sqStates.dnActionResp:
            doDnActionResp();
            break;
          case sqStates.checkReq:
            doCheckReq();
            break;
          case sqStates.checkResp:
            doCheckResp();
            break;
        }
        return true;
      }

      /// <summary>
      /// Ends the sequence with a text. The job then aborts with that text as its last error.
      /// </summary>
      protected void setError(string txt)
      {
        errorText = txt;
        state = sqStates.ready;
      }

      /// <summary>
      /// Advances to getUnitReq. When the element has userMessage="1", a Yes/No box shows its text,
      /// and No ends the sequence with an empty errorText, which the job treats as success.
      /// </summary>
      protected virtual void doStart()
      {
        state++;
        if (seqNode != null)
        {
          if (seqNode.GetAttribute("userMessage") == "1")
          {
            System.Windows.Forms.DialogResult res = arg.Context.SpecificFunctionContext.FdtQuestionBox(seqNode.GetAttribute(textAttr), System.Windows.Forms.MessageBoxButtons.YesNo);
            if (res == System.Windows.Forms.DialogResult.No)
              state = sqStates.ready;
          }
        }
      }

      protected virtual void doGetUnitReq()
      {
        state++;
      }
      protected virtual void doGetUnitResp()
      {
        state++;
      }
      protected virtual void doGetInput()
      {
        state++;
      }
      protected virtual void doDnActionReq()
      {
        state++;
      }
      protected virtual void doDnActionResp()
      {
        state++;
      }
      protected virtual void doCheckReq()
      {
        state++;
      }
      protected virtual void doCheckResp()
      {
        state++;
      }
    }

    /// <summary>
    /// Writes a reset command byte to the reset index and waits at least ten seconds. It then polls
    /// that index until it reads 0. The unit and input steps pass through.
    /// </summary>
    class sequenceReset : sequence
    {
      int resetIdx;
      int resetWaitTime;
      int resetType;
      double waitTime;

      public sequenceReset(XmlElement xe, NetCommWrapper commServer, DtmMethodArgument arg)
        : base(xe, commServer, arg)
      {
        // Index, wait time and command byte come from the resetIndex, waitTime and command
        // attributes.
        resetIdx = DtmMethodsBase.IntParse(seqNode.GetAttribute("resetIndex"));
        resetWaitTime = DtmMethodsBase.IntParse(seqNode.GetAttribute("waitTime"));
        resetType = DtmMethodsBase.IntParse(seqNode.GetAttribute("command"));
        Text = arg.Dictionary.Text("3315");
      }
      /// <summary>
      /// Takes wait time, index and command directly instead of reading them from attributes.
      /// </summary>
      public sequenceReset(XmlElement xe, NetCommWrapper commServer, DtmMethodArgument arg, int waitTime, int resetIdx, int resetType ) 
        : base(xe, commServer, arg)
      {
          this.resetIdx = resetIdx;
          resetWaitTime = waitTime;
          this.resetType = resetType;
          Text = arg.Dictionary.Text("3315");
      }

      protected override void doDnActionReq()
      {
        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
        comm.AddParameterG3(1, resetIdx);
        var resetParas = new CommPacket.VvoStructElement[1];
        resetParas[0] = new CommPacket.VvoStructElement("reset", "UBYTE", resetType);
        comm.SetDataStructG3(1, ref resetParas);

        state++;

      }

      protected override void doDnActionResp()
      {
        if (comm.PollAsync())
        {
          if (comm.GetCommStatus() == 0) // OK
          {
            state = sqStates.checkReq;

            // The wait is never shorter than ten seconds: 3 gives 10 and 25 stays 25. The deadline
            // is kept as an OLE Automation date.
            int t = resetWaitTime;
            if (t < 10)
              t = 10;

            this.waitTime = DateTime.Now.AddSeconds(t).ToOADate();
            
          }
          else
          {
            setError(arg.Dictionary.Text("104"));
          }
        }
      }

      protected override void doCheckReq()
      {
        // No request is sent until the deadline has passed, so each call before then returns
        // without change.
        if (DateTime.Now.ToOADate() > waitTime )
        {
          comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
          comm.AddParameterG3(1, resetIdx);
          state++;
          // Zeroing the deadline means a later return to checkReq sends the next poll at once,
          // without waiting again.
          waitTime = 0.0;
        }
      }

      protected override void doCheckResp()
      {
        if (comm.PollAsync())
        {
          if (comm.GetCommStatus() == 0) // OK
          {
            // A non-zero parameter status counts as finished, not as an error.
            if (comm.GetParameterStatus(1) == 0)
            {
              var checkParas = new CommPacket.VvoStructElement[1];
              checkParas[0] = new CommPacket.VvoStructElement("reset", "UBYTE");
              comm.GetDataStructG3(1, ref checkParas);
              // A read-back of 0 completes the sequence, and any other value polls again.
              if (checkParas[0].GetDataByte == 0)
              {
                state++;
              }
              else
              {
                state = sqStates.checkReq;
              }
            }
            else
            {
              state++;
            }
          }
          else
          {
            setError(arg.Dictionary.Text("104"));
          }
        }
      }
    }


    /// <summary>
    /// Writes an action byte with a fixed PIN to an action index, optionally after reading a
    /// parametrization state. It then waits and polls like the reset sequence.
    /// </summary>
    class sequenceLockUnlock : sequence
    {
      int actionIdx;
      int actionWaitTime;
      int actionType = 0;
      string messprinzip;
      double waitTime;
      int parametrizationState;
      private int pin = 1959; // Pin is fixed and must be 1959
      bool skipDownload = false;

      public sequenceLockUnlock(XmlElement xe, NetCommWrapper commServer, DtmMethodArgument arg) : base(xe, commServer, arg)
      {
        // The resetIndex attribute is used first, and the index attribute only when that yields 0.
        actionIdx = DtmMethodsBase.IntParse(seqNode.GetAttribute("resetIndex")); // index
        if (actionIdx == 0)
          actionIdx = DtmMethodsBase.IntParse(seqNode.GetAttribute("index"));
        
        actionWaitTime = DtmMethodsBase.IntParse(seqNode.GetAttribute("waitTime"));
        actionType = DtmMethodsBase.IntParse(seqNode.GetAttribute("command"));
        Text = arg.Dictionary.Text("authorB_sId_4");
        // The parent element, the device node, supplies the measuring type that chooses the state
        // index in doGetUnitReq.
        messprinzip = (seqNode.ParentNode as XmlElement).GetAttribute("messprinzip");
      }

      protected override void doGetUnitReq()
      {
        // Only action 8 reads the parametrization state first, and only for FLEX, FMCW, BAR and
        // PULS. The two jumps below skip getUnitResp and land on getInput, whose base handler
        // passes on to dnActionReq.
        if (actionType == 8)
        {
          comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
          int idx = 0;
          switch (messprinzip)
          {
            case "FLEX":
            case "FMCW":
              idx = 147;
              break;
            case "BAR":
              idx = 138;
              break;
            case "PULS":
              idx = 195;
              break;
          }
          if (idx != 0)
          {
            comm.AddParameterG3(1, idx, 2);
            state++;
          }
          else
          {
            state += 2; // jump to reset
          }
        }
        else
        {
          state += 2; // jump to reset
        }
      }

      protected override void doGetUnitResp()
      {
        if (comm.PollAsync())
        {
          if (comm.GetCommStatus() == 0) // OK
          {
            var respParas = new CommPacket.VvoStructElement[1];
            respParas[0] = new CommPacket.VvoStructElement("state", "UBYTE");
            comm.GetDataStructG3(1, ref respParas);
            parametrizationState = respParas[0].GetDataByte;

            // These two states set skipDownload, and state 3 replaces the action with 6. Any other
            // state keeps the configured action.
            if (parametrizationState == 2 || parametrizationState == 0) // Locked & Unparametrized
            {
                skipDownload = true;
            }

            if (parametrizationState == 3)
            {
              actionType = 6; // Force unlocking
            }
            state++;
          }
          else
          {
            setError(arg.Dictionary.Text("104"));
          }
        }
      }

      protected override void doDnActionReq()
      {
        // With skipDownload set, no packet is built, but the state still advances. dnActionResp
        // then ends the sequence without touching comm.
        if (!skipDownload)
        {
            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
            comm.AddParameterG3(1, actionIdx);
            var resetParas = new CommPacket.VvoStructElement[2];
            resetParas[0] = new CommPacket.VvoStructElement("action", "UBYTE", actionType);
            resetParas[1] = new CommPacket.VvoStructElement("pin", "UWORD", pin);
            comm.SetDataStructG3(1, ref resetParas);            
        }
        state++;
      }
      
      protected override void doDnActionResp()
      {
        // Skipping ends the sequence without error text, so the job carries on with the next item.
        if (skipDownload)
        {
            state = sqStates.ready;
        }
        else
        {
            if (comm.PollAsync())
            {
                if (comm.GetCommStatus() == 0) // OK
                {
                    state = sqStates.checkReq;

                    // Same minimum ten-second wait as the reset sequence, for example 0 becomes
                    // 10.
                    int t = actionWaitTime;
                    if (t < 10)
                        t = 10;

                    this.waitTime = DateTime.Now.AddSeconds(t).ToOADate();

                }
                else if (comm.GetCommStatus() == 1)
                {
                    // Parameter error 136 on action 8 ends the sequence without an error text. Any
                    // other status 1 ends the sequence with an error.
                    if (comm.GetParameterStatus(1) == 136 && actionType == 8) { //Error: "device not authorized"
                        state = sqStates.ready;
                    }
                    else
                    {
                        setError(arg.Dictionary.Text("104"));
                    }
                }
                else
                {
                    setError(arg.Dictionary.Text("104"));
                }
            }
        }
      }

      /// <summary>
      /// Waits for the deadline, then requests the action index again. The deadline is cleared so
      /// that later polls follow at once.
      /// </summary>
      protected override void doCheckReq()
      {
        if (DateTime.Now.ToOADate() > waitTime)
        {
          comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
          comm.AddParameterG3(1, actionIdx);
          state++;
          waitTime = 0.0;
        }
      }

      protected override void doCheckResp()
      {
        if (comm.PollAsync())
        {
          if (comm.GetCommStatus() == 0) // OK
          {
            if (comm.GetParameterStatus(1) == 0)
            {
              var checkParas = new CommPacket.VvoStructElement[1];
              checkParas[0] = new CommPacket.VvoStructElement("action", "UBYTE");
              comm.GetDataStructG3(1, ref checkParas);
              // A read-back of 0 finishes the sequence, and any other value polls again.
              if (checkParas[0].GetDataByte == 0)
              {
                state++;
              }
              else
              {
                state = sqStates.checkReq;
              }
            }
            else
            {
              state++;
            }
          }
          else
          {
            setError(arg.Dictionary.Text("104"));
          }
        }
      }
    }


    /// <summary>
    /// Reads four offset-related values, asks the user for a distance, then writes a combined
    /// offset and clears the user offset. The check steps pass through.
    /// </summary>
    class sequenceOffset : sequence
    {
      protected float distance;
      protected float distanceEnteredByUser;
      protected float oldOffset;
      protected float userOffset;
      protected float electronicOffset;
      protected int distanceUnit;

      public sequenceOffset(XmlElement xe, NetCommWrapper commServer, DtmMethodArgument arg)
        : base(xe, commServer, arg)
      {
        Text = arg.Dictionary.Text("authorC_sId_2");
      }

      protected override void doGetUnitReq()
      {
        // One upload fills four slots: old offset in 1, electronic offset in 2, measured distance
        // with unit and status in 3, and user offset in 4. doGetUnitResp reads them by these slot
        // numbers.
        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
        comm.AddParameterG3(1, 156);
        comm.AddParameterG3(2, 157);
        comm.AddParameterG3(3, 130);
        comm.AddParameterG3(4, 137, 1);
        state++;
      }

      protected override void doGetUnitResp()
      {
        if (comm.PollAsync())
        {
          if (comm.GetCommStatus() == 0) // OK
          {
            var offPars = new CommPacket.VvoStructElement[1];
            offPars[0] = new CommPacket.VvoStructElement("offset", "FLOAT");
            comm.GetDataStructG3(1, ref offPars);
            oldOffset = offPars[0].GetDataFloat;

            offPars = new CommPacket.VvoStructElement[1];
            offPars[0] = new CommPacket.VvoStructElement("offset", "FLOAT");
            comm.GetDataStructG3(2, ref offPars);
            electronicOffset = offPars[0].GetDataFloat;

            offPars = new CommPacket.VvoStructElement[3];
            offPars[0] = new CommPacket.VvoStructElement("distance", "FLOAT");
            offPars[1] = new CommPacket.VvoStructElement("unit", "UWORD");
            offPars[2] = new CommPacket.VvoStructElement("status", "UBYTE");
            comm.GetDataStructG3(3, ref offPars);
            distance = offPars[0].GetDataFloat;
            distanceUnit = offPars[1].GetDataUInt16;
            byte distanceStatus = offPars[2].GetDataByte;
            // A non-zero distance status stops the sequence before the user offset is read.
            if (distanceStatus != 0)
            {
              setError(arg.Dictionary.Text("authorB_sId_353"));
              return;
            }

            offPars = new CommPacket.VvoStructElement[1];
            offPars[0] = new CommPacket.VvoStructElement("offset", "FLOAT");
            comm.GetDataStructG3(4, ref offPars);
            userOffset = offPars[0].GetDataFloat;
            state++;
            
          }
          else
          {
            setError(arg.Dictionary.Text("104"));
          }
        }
      }


      /// <summary>
      /// The dialog shows the device's distance unit. Because the source and target unit are the
      /// same, ConvertUnit is called with one unit on both sides.
      /// </summary>
      protected override void doGetInput()
      {
        UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
        DistanceInput di = new DistanceInput(arg.Context.SystemGuiLabel, arg.Dictionary.Text("8"), ul.Unit(distanceUnit));
        di.ShowDialog();
        distanceEnteredByUser = (float) ul.ConvertUnit(di.Distance,  distanceUnit, distanceUnit);
        state++;
      }

      protected override void doDnActionReq()
      {
        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
        // New offset = (entered − measured) + old + user. For example, 5.0 entered, 4.2 measured,
        // 0.3 old and 0.1 user give 1.2. If the new offset plus the electronic offset is above 0,
        // the new offset becomes minus the electronic offset, so with an electronic offset of 0.5
        // the value is −0.5.
        double nAofs = (distanceEnteredByUser - distance) + oldOffset + userOffset;
        if (nAofs + electronicOffset > 0.0)
        {
          nAofs = -electronicOffset;
        }

        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
        comm.AddParameterG3(1, 156);
        var offPars = new CommPacket.VvoStructElement[1];
        offPars[0] = new CommPacket.VvoStructElement("offset", "FLOAT", nAofs);
        comm.SetDataStructG3(1, ref offPars);

        // Writes 0 to the same index and subindex that supplied userOffset, because its value is
        // already folded into the new offset.
        comm.AddParameterG3(2, 137, 1);
        offPars = new CommPacket.VvoStructElement[1];
        offPars[0] = new CommPacket.VvoStructElement("offset", "FLOAT", 0);
        comm.SetDataStructG3(2, ref offPars);

        state++;
      }

      protected override void doDnActionResp()
      {
        if (comm.PollAsync())
        {
          if (comm.GetCommStatus() == 0) // OK
          {
            state++;
          }
          else
          {
            setError(arg.Dictionary.Text("104"));
          }
        }
      }
    }

    /// <summary>
    /// Writes a false-signal command byte and a distance, then polls the command index until its
    /// state byte is no longer 1.
    /// </summary>
    class sequenceFalseSignalCmdCreateExtend : sequence
    {
      protected float distance;
      protected int distanceUnit;  // distance unit from file
      protected int deviceUnit;    // unit of the device
      protected int command;       // 0 delete, 1 create, 2 extend

      CsrHwExchange.DeviceIdentData deviceIdent;

      public sequenceFalseSignalCmdCreateExtend(XmlElement xe, NetCommWrapper commServer, DtmMethodArgument arg, CsrHwExchange.DeviceIdentData deviceIdent)
        : base(xe, commServer, arg)
      {
        this.deviceIdent = deviceIdent;
        // The command is sent as a byte, so values above 255 fall back to 0.
        command = DtmMethodsBase.IntParse(xe.GetAttribute("command"));
        if (command > 255) command = 0;
        Text = arg.Dictionary.Text("178");
      }

      /// <summary>
      /// Reads the device units struct. Its first word is the distance unit that the input dialog
      /// uses.
      /// </summary>
      protected override void doGetUnitReq()
      {
        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
        comm.AddParameterG3(1, 131);
        state++;
      }

      protected override void doGetUnitResp()
      {
        if (comm.PollAsync())
        {
          if (comm.GetCommStatus() == 0) // OK
          {
            var respParas = new CommPacket.VvoStructElement[2];
            respParas[0] = new CommPacket.VvoStructElement("dist", "UWORD");
            respParas[1] = new CommPacket.VvoStructElement("temp", "UWORD");
            comm.GetDataStructG3(1, ref respParas);
            deviceUnit = respParas[0].GetDataUInt16;
            // The file unit is set to the device unit, so the conversion in doGetInput does not
            // change the value.
            distanceUnit = deviceUnit;
            state++;
          }
          else
          {
            setError(arg.Dictionary.Text("104"));
          }
        }
      }


      protected override void doGetInput()
      {
        UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
        DistanceInput di = new DistanceInput(arg.Context.SystemGuiLabel, arg.Dictionary.Text("authorB_sId_344"), ul.Unit(distanceUnit));
        di.ShowDialog();
        distance = (float)ul.ConvertUnit(di.Distance, distanceUnit, deviceUnit);
        state++;
      }

      protected override void doDnActionReq()
      {
        comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
        // The write index comes from P3Functions for the device's sub-type id rather than from the
        // XML.
        comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.falseSignalSetFixed, deviceIdent.subDeviceTypeId));                
        
        var resetParas = new CommPacket.VvoStructElement[2];
        resetParas[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte) command);
        resetParas[1] = new CommPacket.VvoStructElement("distance", "FLOAT", distance);
        comm.SetDataStructG3(1, ref resetParas);
        state++;

      }

      protected override void doDnActionResp()
      {
        if (comm.PollAsync())
        {
          if (comm.GetCommStatus() == 0) // OK
          {
            state++;
          }
          else
          {
            setError(arg.Dictionary.Text("104"));
          }
        }
      }

      /// <summary>
      /// Polls without a delay, issuing a new upload on each call.
      /// </summary>
      protected override void doCheckReq()
      {
        comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
        comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.FalseSignalCmdCreateExtend, deviceIdent.subDeviceTypeId));
        state++;
      }

      protected override void doCheckResp()
      {
        if (comm.PollAsync())
        {
          if (comm.GetCommStatus() == 0) // OK
          {
            var respParas = new CommPacket.VvoStructElement[3];
            respParas[0] = new CommPacket.VvoStructElement("state", "UBYTE");
            respParas[1] = new CommPacket.VvoStructElement("cmd", "UBYTE");
            respParas[2] = new CommPacket.VvoStructElement("error", "UBYTE");
            comm.GetDataStructG3(1, ref respParas);
            // Only the state byte decides the outcome: 1 polls again, and any other value ends the
            // sequence. The cmd and error bytes are read but not examined.
            if (respParas[0].GetDataByte == 1)
            {
              state = sqStates.checkReq;
            }
            else
            {
              state = sqStates.ready;
            }
          }
          else
          {
            setError(arg.Dictionary.Text("104"));
          }
        }
      }
    }


    /// <summary>
    /// Like the false-signal sequence, but the write and check index comes from the element's
    /// resetIndex attribute. The distance may come from the file instead of a dialog, and a
    /// rejected command only shows a message.
    /// </summary>
    class sequenceProfileCalibrationAction : sequence
    {
        protected float distance;
        protected int distanceUnit;  // distance unit from file
        protected int deviceUnit;    // unit of the device
        protected int command;       // 0 cancel, 3 capture, 4 create
        protected int vvo3Index;     // FALSE_SIG_SET, direct distance integration

        bool distanceInFileAvailable;
        CsrHwExchange.DeviceIdentData deviceIdent;

        public sequenceProfileCalibrationAction(XmlElement xe, NetCommWrapper commServer, DtmMethodArgument arg, CsrHwExchange.DeviceIdentData deviceIdent)
            : base(xe, commServer, arg)
        {
            this.deviceIdent = deviceIdent;
            distanceInFileAvailable = false;
            command = DtmMethodsBase.IntParse(xe.GetAttribute("command"));
            // This index is used both for the command write and for the status poll, and it also
            // chooses the analysis index in doCheckReq.
            vvo3Index = DtmMethodsBase.IntParse(xe.GetAttribute("resetIndex"));
            if (command > 255) command = 0;
            Text = arg.Dictionary.Text("178");
            // A distance attribute makes doGetInput skip the dialog. The value is taken as it
            // stands, without unit conversion.
            if (xe.Attributes.GetNamedItem("distance") != null)
            {
                distance = DtmMethodsBase.FloatParse(xe.GetAttribute("distance"));
                distanceInFileAvailable = true;
            }
        }

        protected override void doGetUnitReq()
        {
            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
            // The units index is looked up for the device's sub-type id, as in the false-signal
            // write.
            comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.DeviceUnits, deviceIdent.subDeviceTypeId));
            state++;
        }

        protected override void doGetUnitResp()
        {
            if (comm.PollAsync())
            {
                if (comm.GetCommStatus() == 0) // OK
                {
                    var respParas = new CommPacket.VvoStructElement[2];
                    respParas[0] = new CommPacket.VvoStructElement("dist", "UWORD");
                    respParas[1] = new CommPacket.VvoStructElement("temp", "UWORD");
                    comm.GetDataStructG3(1, ref respParas);
                    deviceUnit = respParas[0].GetDataUInt16;
                    distanceUnit = deviceUnit;
                    state++;
                }
                else
                {
                    setError(arg.Dictionary.Text("104"));
                }
            }
        }

        protected override void doGetInput()
        {            
            // Without a file distance, the user enters one in the device's unit. The conversion
            // between two equal units keeps the value.
            if (distanceInFileAvailable)
            {
                // no dialog, distance from file
            }
            else
            {
                UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
                DistanceInput di = new DistanceInput(arg.Context.SystemGuiLabel, arg.Dictionary.Text("authorB_sId_344"), ul.Unit(distanceUnit));
                di.ShowDialog();
                distance = (float)ul.ConvertUnit(di.Distance, distanceUnit, deviceUnit);
            }
            state++;
        }

        protected override void doDnActionReq()
        {
            comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
            comm.AddParameterG3(1, vvo3Index);

            var resetParas = new CommPacket.VvoStructElement[2];
            resetParas[0] = new CommPacket.VvoStructElement("cmd", "UBYTE", (byte)command);
            resetParas[1] = new CommPacket.VvoStructElement("distance", "FLOAT", distance);
            comm.SetDataStructG3(1, ref resetParas);
            state++;

        }

        protected override void doDnActionResp()
        {
            if (comm.PollAsync())
            {
                if (comm.GetCommStatus() == 0) // OK
                {
                    state++;
                }
                else if (comm.GetCommStatus() == 1)
                {
                    // Device was not able to create a false signal suppression. 
                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("authorB_sId_248") + ": " + arg.Dictionary.Text("authorD_sId_229"));
                    // Status 1 shows a message and still goes on to the status poll, without
                    // setting an error, so the job itself is not aborted.
                    state = sqStates.checkReq;
                }
                else
                {
                    setError(arg.Dictionary.Text("104"));
                }
            }
        }

        protected override void doCheckReq()
        {
            // Example: vvo3Index 529 polls index 133 in slot 2, and any other vvo3Index polls 717.
            int analysisIdx = vvo3Index == 529 ? 133 : 717; //no of Parameter class cmdStatus
            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
            comm.AddParameterG3(1, vvo3Index);
            comm.AddParameterG3(2, analysisIdx);
            state++;
        }

        protected override void doCheckResp()
        {
            if (comm.PollAsync())
            {
                if (comm.GetCommStatus() == 0) // OK
                {
                    var respParas = new CommPacket.VvoStructElement[3];
                    respParas[0] = new CommPacket.VvoStructElement("state", "UBYTE");
                    respParas[1] = new CommPacket.VvoStructElement("cmd", "UBYTE");
                    respParas[2] = new CommPacket.VvoStructElement("error", "UBYTE");
                    comm.GetDataStructG3(1, ref respParas);
                    // When the state byte is 0, the sequence ends and slot 2 is checked. A
                    // non-zero value there only shows a message, leaving errorText empty so the
                    // job continues. Any other state byte polls again.
                    if (respParas[0].GetDataByte == 0) // "ready for service"
                    {
                        state = sqStates.ready;
                        respParas = new CommPacket.VvoStructElement[1];
                        respParas[0] = new CommPacket.VvoStructElement("state", "UBYTE");
                        comm.GetDataStructG3(2, ref respParas); //parameter 2 = analysisIdx
                        if (respParas[0].GetDataByte != 0) // command was not accepted
                        {
                            // Device was not able to create a false signal suppression. 
                            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("authorB_sId_248") + ": " + arg.Dictionary.Text("authorD_sId_229"));
                        }
                    }
                    else
                    {
                        state = sqStates.checkReq;
                    }
                }
                else
                {
                    setError(arg.Dictionary.Text("104"));
                }
            }
        }
    }
    #endregion
  }
}
