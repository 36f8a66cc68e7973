/*
 * Reads and writes a belt-scale weigh calibration table of up to 16 points, moving data between
 * the device and seven instance-variable arrays. It works as a state machine that advances one
 * step per DoJob call. Upload requests count rate, period, mass, speed, mode, flow and date for
 * each used point in one packet and, once the poll completes, writes the values into the table
 * variables. Download first reads the device's row count and rows, then sends the local rows
 * sorted by ascending count rate, then the row count, and finally flags which local rows match a
 * row the device held before. Packets travel in the inherited comm field, and a failed status in
 * any wait state ends the job through setError.
 */
using System;
using System.Collections;
using static ZALVAREN.EddDtmSuite.Runtime.CommJob;
using static ZALVAREN.EddDtmSuite.Runtime.CommPacket;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
  /// <summary>
  /// Each packet-building state moves to its wait state, and the wait state returns until PollAsync
  /// reports completion, so DoJob must be called repeatedly until commFunctionState becomes done.
  /// </summary>
  public class SpecialCommFunctionLintableTracWeigh : SpecialCommFunctions
  {
    /// <summary>
    /// Source of the table arrays and unit settings; it is also wrapped in arg for the column and
    /// unit checks in the download step.
    /// </summary>
    private InstanceVariables devData;
    private P3TracFunctions ptFunc = new P3TracFunctions();

    /// <summary>
    /// Number of entries in the count-rate array, taken once in the constructor.
    /// </summary>
    private int tableLength;
    private double endValue;
    String app;
    /// <summary>
    /// Load unit code; it picks which unit variable calUnit is read from.
    /// </summary>
    int appUnit;
    int calUnit;
    /// <summary>
    /// Number of rows the local table uses. It bounds every upload, download and compare loop over
    /// local rows, and it is the count written back to the device.
    /// </summary>
    int usedPoints;
    /// <summary>
    /// Row count read from the device before a download; it sizes the devTable arrays.
    /// </summary>
    int devUsedPoints;
    /// <summary>
    /// Scratch value for converting between device seconds and OLE Automation dates.
    /// </summary>
    DateTime calDate;

    /// <summary>
    /// One flag per local row, set in checkLinPoints to true when some row read from the device had
    /// the same count rate, mass, period and speed text.
    /// </summary>
    bool[] checkPoints;
    /// <summary>
    /// Device rows as text, filled before the download so the check after it can compare against
    /// what the device held; devTableFlow and devTableActive are filled but not part of that
    /// comparison.
    /// </summary>
    String[] devTableCountRate;
    String[] devTableFlow;
    String[] devTableWeight;
    String[] devTablePeriod;
    String[] devTableSpeed;
    String[] devTableActive;

    /// <summary>
    /// Download runs uploadUsedPointsDn, uploadLinPointsDn, download, downloadUsedPoints,
    /// checkLinPoints and done, with each packet-building state followed by its wait state; upload
    /// runs uploadStep1, its wait state and done.
    /// </summary>
    enum States
    {
      uploadStep1,
      uploadStep1Wait,
      uploadStep2,
      uploadStep2Wait,
      uploadStep3,
      uploadStep3Wait,
      uploadUsedPointsDn,
      uploadUsedPointsDnWait,
      uploadLinPointsDn,
      uploadLinPointsDnWait,
      download,
      downloadWait,
      checkLinPoints,
      downloadCalibrationTime,
      downloadCalibrationTimeWait,
      downloadUsedPoints,
      downloadUsedPointsWait,
      done
    }

    States state;
    /// <summary>
    /// Handles to the seven per-point arrays; row i of each is found through GetLinTableItemName
    /// with the array ID and i.
    /// </summary>
    InstanceVariableArray tableCountRate;
    InstanceVariableArray tableFlow;
    InstanceVariableArray tableWeight;
    InstanceVariableArray tablePeriod;
    InstanceVariableArray tableSpeed;
    InstanceVariableArray tableCalDate;
    InstanceVariableArray tableActive;
    /// <summary>
    /// Per-row variables reused by checkLinPoints for the row being compared.
    /// </summary>
    InstanceVariable varCountRate;
    InstanceVariable varWeight;
    InstanceVariable varPeriod;
    InstanceVariable varSpeed;
    InstanceVariable varActive;
    /// <summary>
    /// Wraps devData for the P3TracFunctions checks that decide whether weight and flow are read
    /// and sent.
    /// </summary>
    DtmMethodArgument arg;
    /// <summary>
    /// Reused buffer for the structures written into download packets.
    /// </summary>
    VvoStructElement[] requestData;
    #region private class definitions
    /// <summary>
    /// One calibration row gathered from the table, so Array.Sort moves all its columns together
    /// when rows are reordered by count rate.
    /// </summary>
    private class LinearisationValues : IComparable
    {
      private double sortedCountRate = 0;
      private double sortedWeight = 0;
      private int sortedPeriod = 0;
      private double sortedSpeed = 0;
      private double sortedCalDate = 0;
      private int sortedActive = 0;
      private double sortedFlow = 0;


      public LinearisationValues()
      {
      }

      public double SortedCountRate
      {
        get
        {
          return sortedCountRate;
        }
        set
        {
          sortedCountRate = value;
        }
      }

      public double SortedWeight
      {
        get
        {
          return sortedWeight;
        }
        set
        {
          sortedWeight = value;
        }
      }

      public int SortedPeriod
      {
        get
        {
          return sortedPeriod;
        }
        set
        {
          sortedPeriod = value;
        }
      }

      public double SortedSpeed
      {
        get
        {
          return sortedSpeed;
        }
        set
        {
          sortedSpeed = value;
        }
      }

      public double SortedCalDate
      {
        get
        {
          return sortedCalDate;
        }
        set
        {
          sortedCalDate = value;
        }
      }

      public int SortedActive
      {
        get
        {
          return sortedActive;
        }
        set
        {
          sortedActive = value;
        }
      }

      public double SortedFlow
      {
        get
        {
          return sortedFlow;
        }
        set
        {
          sortedFlow = value;
        }
      }

      /// <summary>
      /// Orders rows by ascending count rate: with rates 3, 1 and 2, Array.Sort yields 1, 2, 3. An
      /// argument of any other type compares as equal and returns 0.
      /// </summary>
      public int CompareTo(object obj)
      {
        if (obj is LinearisationValues)
        {

          double temp = ((LinearisationValues)obj).sortedCountRate;
          if (temp > sortedCountRate)
            return -1;
          if (temp == sortedCountRate)
            return 0;
          else
            return 1;
        }
        else
          return 0;
      }
    }
    #endregion

    /// <summary>
    /// Caches table handles, unit codes and the used-point count, then picks the start state.
    /// Upload starts at uploadStep1; any other operation starts the download path by reading the
    /// device's row count.
    /// </summary>
    public SpecialCommFunctionLintableTracWeigh(NetCommWrapper commServer, DtmContext context, CommFunctionOperations operation, String application, InstanceVariables devData)
      : base(commServer, context, operation)
    {
      this.devData = devData;
      app = application;

      // The casts throw InvalidCastException if a named variable is not an InstanceVariableArray.
      tableCountRate = (InstanceVariableArray)devData.Variables["WeighCalibrationPointCountRate"];
      tableFlow = (InstanceVariableArray)devData.Variables["WeighCalibrationPointFlow"];
      tableWeight = (InstanceVariableArray)devData.Variables["WeighCalibrationPointMass"];
      tablePeriod = (InstanceVariableArray)devData.Variables["WeighCalibrationPointPeriod"];
      tableSpeed = (InstanceVariableArray)devData.Variables["WeighCalibrationPointSpeed"];
      tableCalDate = (InstanceVariableArray)devData.Variables["WeighCalibrationPointDate"];
      tableActive = (InstanceVariableArray)devData.Variables["WeighCalibrationPointActive"];

      appUnit = devData.GetVariable("Units_LoadUnit_Unit").ValueInt;
      arg = new DtmMethodArgument(devData);

      // With either of these two load-unit codes the calibration unit comes from the mass-flow
      // unit variable; otherwise it comes from the mass unit variable.
      if (appUnit == 247 || appUnit == 248) // Units_MassFlow_Unit
        calUnit = devData.GetVariable("Units_MassFlowUnit_Unit").ValueInt;
      else
        calUnit = devData.GetVariable("Units_MassUnit_Unit").ValueInt;

      // Read once here, so a change to the point count after construction is not seen by this job.
      usedPoints = devData.GetVariable("WeighCalibrationPoints").ValueInt;

      tableLength = tableCountRate.Variables.Count;

      if (operation == CommFunctionOperations.upload)
      {
        state = States.uploadStep1;
      }
      else
      {
        state = States.uploadUsedPointsDn;
      }
    }

    public double EndValue
    {
      get
      {
        return endValue;
      }
      set
      {
        endValue = value;
      }
    }

    public String App
    {
      get
      {
        return app;
      }
      set
      {
        app = value;
      }
    }

    public override void DoJob()
    {

      switch (state)
      {
        #region Upload 1
        // Sets all 16 rows of every column to "0" and marks them loaded first, so rows at or
        // beyond usedPoints show zero after the upload.
        case States.uploadStep1:
          for (int i = 0; i < 16; i++) // 16 is the maximum table length
          {
            InstanceVariable varTemp = tableCountRate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCountRate.ID, i));
            varTemp.ValueStr = "0";
            varTemp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            varTemp = tableFlow.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableFlow.ID, i));
            varTemp.ValueStr = "0";
            varTemp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            varTemp = tableWeight.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableWeight.ID, i));
            varTemp.ValueStr = "0";
            varTemp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            varTemp = tablePeriod.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tablePeriod.ID, i));
            varTemp.ValueStr = "0";
            varTemp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            varTemp = tableSpeed.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableSpeed.ID, i));
            varTemp.ValueStr = "0";
            varTemp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            varTemp = tableCalDate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCalDate.ID, i));
            varTemp.ValueStr = "0";
            varTemp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            varTemp = tableActive.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableActive.ID, i));
            varTemp.ValueStr = "0";
            varTemp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
          }

          // One packet carries three parameters per point, under local handles i, i+100 and i+200;
          // the offsets keep the groups apart only while usedPoints stays below 100.
          comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

          for (int i = 0; i < usedPoints; i++)
          {
            comm.AddParameterG3(i, 5110 + i);// G3_WEIGH_CALIBRATION_POINT
            comm.AddParameterG3(i + 100, 5203 + i); // G3_CAL_POINT_FLOW
            comm.AddParameterG3(i + 200, 5126 + i); // G3_CAL_DATE
          }
          state = States.uploadStep1Wait;
          break;
        // Returns without change until PollAsync reports the packet finished. Status 0 means
        // success; any other status ends the job through setError.
        case States.uploadStep1Wait:
          if (comm.PollAsync())
          {
            commStatus = comm.GetCommStatus();
            if (commStatus == 0)
            {
              for (int i = 0; i < usedPoints; i++)
              {
                // Field order decides which column each returned value goes to: CountRate, Period,
                // Mass, AvgSpeed and Mode fill count rate, period, weight, speed and active.
                VvoStructElement[] returnData = new VvoStructElement[5];
                returnData[0] = new VvoStructElement("CountRate", "FLOAT");
                returnData[1] = new VvoStructElement("Period", "FLOAT");
                returnData[2] = new VvoStructElement("Mass", "FLOAT");
                returnData[3] = new VvoStructElement("AvgSpeed", "FLOAT");
                returnData[4] = new VvoStructElement("Mode", "UBYTE");
                comm.GetDataStructG3(i, ref returnData, false);

                InstanceVariable varTemp = tableCountRate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCountRate.ID, i));
                // Values are stored as the float's ToString text, the same form the download check
                // compares against.
                varTemp.ValueStr = returnData[0].GetDataFloat.ToString();
                varTemp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                varTemp = tablePeriod.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tablePeriod.ID, i));
                varTemp.ValueStr = returnData[1].GetDataFloat.ToString();
                varTemp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                varTemp = tableWeight.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableWeight.ID, i));
                varTemp.ValueStr = returnData[2].GetDataFloat.ToString();
                varTemp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                varTemp = tableSpeed.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableSpeed.ID, i));
                varTemp.ValueStr = returnData[3].GetDataFloat.ToString();
                varTemp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                varTemp = tableActive.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableActive.ID, i));
                varTemp.ValueStr = returnData[4].GetDataByte.ToString();
                varTemp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                returnData = new VvoStructElement[1];
                returnData[0] = new VvoStructElement("Value", "FLOAT");
                comm.GetDataStructG3(i + 100, ref returnData, false);

                varTemp = tableFlow.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableFlow.ID, i));
                varTemp.ValueStr = returnData[0].GetDataFloat.ToString();
                varTemp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                returnData = new VvoStructElement[1];
                returnData[0] = new VvoStructElement("SecondsSince_1_1_1970", "ULONG");
                comm.GetDataStructG3(i + 200, ref returnData, false);
                varTemp = tableCalDate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCalDate.ID, i));
                // The device counts seconds from 1 January 1970. The epoch DateTime has Kind
                // Unspecified, so ToUniversalTime treats it as local time. Example: 86400 seconds
                // gives 2 January 1970 00:00, stored as 1 January 23:00 UTC in a UTC+1 zone, and
                // the download step's ToLocalTime turns it back into 86400.
                calDate = new DateTime(1970, 1, 1).AddSeconds(returnData[0].GetDataUInt32);
                varTemp.ValueDbl = calDate.ToUniversalTime().ToOADate();
                varTemp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              }
              // Array-level status is set after all rows are filled; UpDnloadRequired checks this
              // status for five of these arrays.
              tableCountRate.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              tableFlow.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              tableWeight.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              tablePeriod.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              tableSpeed.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              tableCalDate.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              tableActive.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              state = States.done;
            }
            else
            {
              setError();
            }
          }
          break;
        #endregion

        #region upload check Points
        // The download path starts by reading what the device holds now, so the later check can
        // compare the new table with the old one.
        case States.uploadUsedPointsDn:
          comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
          comm.AddParameterG3(1, 5109, 1); // G3_WEIGH_CALIBRATION_POINTS
          state = States.uploadUsedPointsDnWait;
          break;

        case States.uploadUsedPointsDnWait:
          if (comm.PollAsync())
          {
            commStatus = comm.GetCommStatus();
            if (commStatus == 0)
            {
              VvoStructElement[] returnData = new VvoStructElement[1];
              returnData[0] = new VvoStructElement("NumberOfRows", "UBYTE");
              comm.GetDataStructG3(1, ref returnData, false);
              // The device row count sizes the text arrays, while checkPoints is sized by the
              // local usedPoints because the check flags local rows.
              devUsedPoints = returnData[0].GetDataByte;
              devTableCountRate = new string[devUsedPoints];
              devTableFlow = new string[devUsedPoints];
              devTableWeight = new string[devUsedPoints];
              devTablePeriod = new string[devUsedPoints];
              devTableSpeed = new string[devUsedPoints];
              devTableActive = new string[devUsedPoints];
              checkPoints = new bool[usedPoints];
              state = States.uploadLinPointsDn;
            }
            else
              this.setError();
          }
          break;

        // Requests the device's current rows with the same three parameters per row and the same
        // handle offsets as the upload; date values are requested but not read back in the wait
        // step.
        case States.uploadLinPointsDn:
          comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
          for (int i = 0; i < devUsedPoints; i++)
          {
            comm.AddParameterG3(i, 5110 + i);// G3_WEIGH_CALIBRATION_POINT
            comm.AddParameterG3(i + 100, 5203 + i); // G3_CAL_POINT_FLOW
            comm.AddParameterG3(i + 200, 5126 + i); // G3_CAL_DATE
          }
          state = States.uploadLinPointsDnWait;
          break;

        case States.uploadLinPointsDnWait:
          if (comm.PollAsync())
          {
            commStatus = comm.GetCommStatus();
            if (commStatus == 0)
            {
              for (int i = 0; i < devUsedPoints; i++)
              {
                VvoStructElement[] returnData = new VvoStructElement[5];
                returnData[0] = new VvoStructElement("CountRate", "FLOAT");
                returnData[1] = new VvoStructElement("Period", "FLOAT");
                returnData[2] = new VvoStructElement("Mass", "FLOAT");
                returnData[3] = new VvoStructElement("AvgSpeed", "FLOAT");
                returnData[4] = new VvoStructElement("Mode", "UBYTE");
                comm.GetDataStructG3(i, ref returnData, false);
                // Stored as text so checkLinPoints can compare them with the table variables'
                // ValueStr.
                devTableCountRate[i] = returnData[0].GetDataFloat.ToString();
                devTablePeriod[i] = returnData[1].GetDataFloat.ToString();
                devTableWeight[i] = returnData[2].GetDataFloat.ToString();
                devTableSpeed[i] = returnData[3].GetDataFloat.ToString();
                devTableActive[i] = returnData[4].GetDataByte.ToString();

                returnData = new VvoStructElement[1];
                returnData[0] = new VvoStructElement("Value", "FLOAT");
                comm.GetDataStructG3(i + 100, ref returnData, false);
                devTableFlow[i] = returnData[0].GetDataFloat.ToString();
              }
              state = States.download;
            }
            else
              this.setError();
          }
          break;
        #endregion

        #region download
        // Copies the first usedPoints table rows into row objects, sorts them by count rate and
        // writes them out as rows 0 onward, so the device receives an ascending table whatever
        // order the rows had locally. The local table itself is not reordered.
        case States.download:
          comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

          LinearisationValues[] tempValues;

          tempValues = new LinearisationValues[usedPoints];

          for (int i = 0; i < usedPoints; i++)
          {
            tempValues[i] = new LinearisationValues();
            tempValues[i].SortedCountRate = tableCountRate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCountRate.ID, i)).ValueDbl;
            // Weight is taken when the weight column or mass column is shown, or when the unit is
            // not mass flow; otherwise Mass goes out as 0.
            if (ptFunc.WeightColVisible(arg))
            {
              tempValues[i].SortedWeight = tableWeight.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableWeight.ID, i)).ValueDbl;
            }
            if (ptFunc.MassColVisible(arg) || !ptFunc.WeighAdjustUnitMassFlow(arg))
            {
              tempValues[i].SortedWeight = tableWeight.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableWeight.ID, i)).ValueDbl;
            }
            // Period is read through ValueInt into an int field, so it is sent as a whole number
            // even though the device field is FLOAT.
            tempValues[i].SortedPeriod = tablePeriod.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tablePeriod.ID, i)).ValueInt;
            tempValues[i].SortedSpeed = tableSpeed.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableSpeed.ID, i)).ValueDbl;
            tempValues[i].SortedActive = tableActive.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableActive.ID, i)).ValueInt;
            tempValues[i].SortedCalDate = tableCalDate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCalDate.ID, i)).ValueDbl;

            // Flow is read only for mass-flow units; otherwise it stays 0 and is not placed in
            // the download packet.
            if (ptFunc.WeighAdjustUnitMassFlow(arg))
            {
              tempValues[i].SortedFlow = tableFlow.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableFlow.ID, i)).ValueDbl;
            }
          }
          // Array.Sort uses LinearisationValues.CompareTo, which orders by count rate only, so
          // rows with equal rates may end in any order.
          Array.Sort(tempValues);

          for (int i = 0; i < usedPoints; i++)
          {
            comm.AddParameterG3(i, 5110 + i); // G3_WEIGH_CALIBRATION_POINT

            requestData = new VvoStructElement[5];
            requestData[0] = new VvoStructElement("CountRate", "FLOAT", tempValues[i].SortedCountRate);
            requestData[1] = new VvoStructElement("Period", "FLOAT", tempValues[i].SortedPeriod);
            requestData[2] = new VvoStructElement("Mass", "FLOAT", tempValues[i].SortedWeight);
            requestData[3] = new VvoStructElement("AvgSpeed", "FLOAT", tempValues[i].SortedSpeed);
            requestData[4] = new VvoStructElement("Mode", "UBYTE", tempValues[i].SortedActive);
            comm.SetDataStructG3(i, ref requestData);

            if (ptFunc.WeighAdjustUnitMassFlow(arg))
            {
              comm.AddParameterG3(i + 100, 5203 + i); // G3_CAL_POINT_FLOW
              requestData = new VvoStructElement[1];
              requestData[0] = new VvoStructElement("Value", "FLOAT", tempValues[i].SortedFlow);
              comm.SetDataStructG3(i + 100, ref requestData);
            }

            comm.AddParameterG3(i + 200, 5126 + i); // G3_CAL_POINTS_DATE

            // A date of 0 means the row has no date yet, so the current time is sent. Otherwise
            // the stored UTC OLE date is turned back into local time, undoing the upload's
            // conversion.
            if (tempValues[i].SortedCalDate == 0)
              calDate = DateTime.Now;
            else
              calDate = DateTime.FromOADate(tempValues[i].SortedCalDate).ToLocalTime();
            // Seconds since the epoch; the cast to long drops the fractional part, so 90.7 seconds
            // become 90.
            TimeSpan span = calDate.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
            long seconds = (long)span.TotalSeconds;
            requestData = new VvoStructElement[1];
            requestData[0] = new VvoStructElement("SecondsSince_1_1_1970", "ULONG", seconds);
            comm.SetDataStructG3(i + 200, ref requestData);
          }
          state = States.downloadWait;
          break;

        case States.downloadWait:
          // Progress is refreshed on every call while waiting, before the poll.
          progress = comm.GetProgress();
          if (comm.PollAsync())
          {
            commStatus = comm.GetCommStatus();
            if (commStatus == 0)
            {
              // Marks the row variables of count rate, weight, period, speed and active as loaded.
              // Flow and date rows keep their status, but all seven arrays are marked loaded.
              for (int i = 0; i < usedPoints; i++)
              {
                InstanceVariable varTemp = tableCountRate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCountRate.ID, i));
                varTemp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                varTemp = tableWeight.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableWeight.ID, i));
                varTemp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                varTemp = tablePeriod.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tablePeriod.ID, i));
                varTemp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                varTemp = tableSpeed.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableSpeed.ID, i));
                varTemp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                varTemp = tableActive.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableActive.ID, i));
                varTemp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              }

              tableCountRate.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              tableFlow.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              tableWeight.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              tablePeriod.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              tableSpeed.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              tableCalDate.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              tableActive.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              // The row count is written in a separate packet, and only after the rows succeeded.
              state = States.downloadUsedPoints;
            }
            else
            {
              setError();
            }
          }
          break;

        // Sends usedPoints as the device's number of rows.
        case States.downloadUsedPoints:
          comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
          comm.AddParameterG3(1, 5109);// G3_WEIGH_CALIBRATION_POINTS
          requestData = new VvoStructElement[1];
          requestData[0] = new VvoStructElement("NumberOfRows", "UBYTE", usedPoints);
          comm.SetDataStructG3(1, ref requestData);
          state = States.downloadUsedPointsWait;
          break;

        case States.downloadUsedPointsWait:
          progress = comm.GetProgress();
          if (comm.PollAsync())
          {
            commStatus = comm.GetCommStatus();
            if (commStatus == 0)
              state = States.checkLinPoints;
            else
              this.setError();
          }
          break;

        // For each local row, scans the rows read from the device before the download and stops at
        // the first one whose count rate, weight, period and speed text all match. The flag stays
        // true on a match and is false otherwise. With zero device rows the inner loop does not
        // run and every flag keeps its default false.
        case States.checkLinPoints:
          for (int i = 0; i < usedPoints; i++)
          {
            varCountRate = tableCountRate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCountRate.ID, i));
            varWeight = tableWeight.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableWeight.ID, i));
            varPeriod = tablePeriod.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tablePeriod.ID, i));
            varSpeed = tableSpeed.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableSpeed.ID, i));
            varActive = tableActive.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableActive.ID, i));

            for (int j = 0; j < devUsedPoints; j++)
            {

              checkPoints[i] = true;

              // The comparison is by string, so the same number in another text form, such as
              // "12.50" against "12.5", counts as a mismatch; flow and active are not compared.
              if ((varCountRate.ValueStr != devTableCountRate[j]) ||
                (varWeight.ValueStr != devTableWeight[j]) ||
                (varPeriod.ValueStr != devTablePeriod[j]) ||
                (varSpeed.ValueStr != devTableSpeed[j])
                )
                checkPoints[i] = false;

              if (checkPoints[i] == true)
              {
                break;
              }
            }
          }
          state = States.done;
          break;

        // Moves to its wait state without building a packet; the wait state reads progress from
        // the packet held in comm and finishes the job.
        case States.downloadCalibrationTime:
          state = States.downloadCalibrationTimeWait;
          break;

        case States.downloadCalibrationTimeWait:
          progress = comm.GetProgress();
          state = States.done;
          break;

        // Final state: reports success and ends the job. setError also jumps here, with success
        // false.
        case States.done:
          success = true;
          commFunctionState = JobStates.done;
          break;
        #endregion
      }
    }

    /// <summary>
    /// Ends the job with success false and a message made of "E", the packet's status, a newline
    /// and its error text; for status 5 the message starts with "E5".
    /// </summary>
    private void setError()
    {
      state = States.done;
      errorMessage = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
      success = false;
      commFunctionState = JobStates.done;
    }

    public InstanceVariableArray GetTableCountRate()
    {
      return tableCountRate;
    }

    public InstanceVariableArray GetTableFlow()
    {
      return tableFlow;
    }

    /// <summary>
    /// Releases the packet in progress, if any; the state machine's state is left as it was.
    /// </summary>
    public override void Cancel()
    {
      if (comm != null)
        comm.Release();
    }

    /// <summary>
    /// Returns true when the belt-scale change counter is in the list and not equal, or when any of
    /// the count-rate, flow, weight, period or speed arrays is not fully loaded; the date and
    /// active arrays are not checked.
    /// </summary>
    public Boolean UpDnloadRequired(ArrayList changeCounters)
    {
      Boolean DnLoadRequired = false;
      string changeCountersTag = "ChangeCounterBeltScale";
      // ArrayList.IndexOf matches with Equals, so the lookup depends on how ChangeCounter equality
      // treats a new instance holding only the tag. A result of -1 means no such counter, which on
      // its own does not require a transfer.
      int index = changeCounters.IndexOf(new ChangeCounter(changeCountersTag));
      if (index >= 0)
      {
        if (!(changeCounters[index] as ChangeCounter).IsEqual())
        {
          DnLoadRequired = true;
        }
      }

      if (tableCountRate.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
      {
        DnLoadRequired = true;
      }
      if (tableFlow.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
      {
        DnLoadRequired = true;
      }
      if (tableWeight.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
      {
        DnLoadRequired = true;
      }
      if (tablePeriod.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
      {
        DnLoadRequired = true;
      }
      if (tableSpeed.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
      {
        DnLoadRequired = true;
      }
      return DnLoadRequired;
    }
  }
}
