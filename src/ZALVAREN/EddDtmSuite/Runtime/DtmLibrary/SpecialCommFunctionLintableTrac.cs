/*
 * Reads or writes a device's linearisation (calibration) table for one application prefix, as a
 * state machine the base class drives by calling DoJob repeatedly. The constructor binds the table
 * columns from devData by that prefix and picks the start state from the operation. An upload
 * reads usedPoints rows into the tables. A download first reads the device's row count and rows,
 * then sorts the local rows by X, writes them and the row count, and compares the local rows with
 * the rows read earlier. Each request step builds a packet in the shared comm field and the
 * following Wait step polls it; any non-zero comm status goes through setError, which ends the
 * job.
 */
using System;
using System.Collections;

using ZALVAREN.EddDtmSuite.Runtime;
using static ZALVAREN.EddDtmSuite.Runtime.CommPacket;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
  /// <summary>
  /// Keeps all job progress in fields between DoJob calls, so one instance serves one upload or
  /// download; comm, commStatus, progress, success, errorMessage and commFunctionState come from
  /// the base class.
  /// </summary>
  public class SpecialCommFunctionLintableTrac: SpecialCommFunctions
  {
    //Current job status
    private States state;
    /// <summary>
    /// Prefix of the variable names in devData. "Level" selects 4-field rows and parameters from
    /// 4602; any other value selects structElements 5 and parameters from 4955, while only
    /// "Density" reads or writes the Temperature field and the process-temperature column.
    /// </summary>
    private string app;
    /// <summary>
    /// usedPoints is the local row count from "&lt;app&gt;CalibrationPoints", read once in the
    /// constructor; devUsedPoints is the count the device reported during a download and sizes the
    /// dev arrays.
    /// </summary>
    private int usedPoints, devUsedPoints;
    /// <summary>
    /// Row buffer for the download steps, replaced before each SetDataStructG3 call.
    /// </summary>
    private VvoStructElement[] requestData;
    private int structElements;
    /// <summary>
    /// Scratch value for converting between device seconds since 1970 and the OLE date kept in
    /// tableCalDate.
    /// </summary>
    private DateTime calDate;
    /// <summary>
    /// Column arrays resolved once in the constructor; a row is found by the name
    /// GetLinTableItemName builds from the array ID and the row index.
    /// </summary>
    private InstanceVariableArray tableX, tableY, tableProcessTemp, tableCalDate, tableActive;
    /// <summary>
    /// Scratch rows for the comparison in checkLinPoints.
    /// </summary>
    private InstanceVariable varX, varY, varTemp;
    /// <summary>
    /// One flag per local row, true when checkLinPoints found a device row with the same X, Y and,
    /// for Density, temperature text.
    /// </summary>
    private bool[] checkPoints;
    /// <summary>
    /// Device rows as text from float ToString(), captured in uploadLinPointsDnWait before anything
    /// is written, so checkLinPoints compares against the device's earlier contents.
    /// </summary>
    private string[] devTableX, devTableY, devTableProcessTemp;

    /// <summary>
    /// Source of the columns, the point count and "ActualTimeDifference", which the upload adds to
    /// and the download subtracts from each calibration date.
    /// </summary>
    private InstanceVariables devData;
    /// <summary>
    /// Used only to look up the device's row-count parameter by name in uploadUsedPointsDn.
    /// </summary>
    protected Transactions transactionsList;


    /// <summary>
    /// This class creates an object of a special communication function to read 
    /// and write the calibration values for a lintable sensor.
    /// </summary>
    /// <param name="commServer">Instance of the NetCommWrapper</param>
    /// <param name="context">Current instance of the Context</param>
    /// <param name="operation">The communication type full upload or download</param>
    public SpecialCommFunctionLintableTrac(NetCommWrapper commServer, DtmContext context, DeviceDescription.Transactions transactionsList, CommFunctionOperations operation,
                                           string application, InstanceVariables devData):base(commServer, context, operation)
    {
      this.devData = devData;
      this.transactionsList = transactionsList;
      app = application;
      // An explicit cast throws if the variable found under this name is not an
      // InstanceVariableArray.
      tableX = (InstanceVariableArray)devData.Variables[app + "CalibrationPointX"];
      tableY = (InstanceVariableArray)devData.Variables[app + "CalibrationPointY"];
      tableProcessTemp = (InstanceVariableArray)devData.Variables[app + "CalibrationProcessTemp"];
      tableCalDate = (InstanceVariableArray)devData.Variables[app + "CalibrationDate"];
      tableActive = (InstanceVariableArray)devData.Variables[app + "CalibrationPointActive"];
      // Fixed for the life of the job; a later change to the point count in devData does not reach
      // it.
      usedPoints = devData.GetVariable(app + "CalibrationPoints").ValueInt;

      // An upload starts at uploadStep1; every other operation value takes the download path,
      // which begins by reading the device's current rows.
      if (operation == CommFunctionOperations.upload)
      {
        state = States.uploadStep1;
      }
      else //(operation == CommFunctionOperations.download)
      {
        state = States.uploadUsedPointsDn;
      }

      // Level rows carry no fifth field.
      if (app == "Level")
        structElements = 4;
      else
        structElements = 5;
    }

    /// <summary>
    /// Setting App after construction changes the app checks and the change-counter name, but not
    /// the columns or structElements, which the constructor already resolved.
    /// </summary>
    public string App
    {
      get { return app; }
      set { app = value; }
    }

    /// <summary>
    /// is called continuously by the base class as long as the job progress is not done.
    /// each DataManagement function shall have its own state machine to fulfill its task.
    /// </summary>
    public override void DoJob()
    {
      // Reused for each row lookup in the steps below.
      InstanceVariable var;

      // Each call runs one step: request steps build comm and move to their Wait step, and Wait
      // steps leave the state unchanged until PollAsync returns true.
      switch (state)
      {
        case States.uploadStep1:     //Upload the linearisation values from the device... read the Process data as Data structure...

          //Clear the variables (necessary when uploading a second time because transmitted values can be less than in the device
          //                     because values were deleted in the device.
          for (int i = 0; i < 32; i++)
          {
            // All 32 rows are reset whatever usedPoints is, so rows beyond the count read below
            // keep "0" and defaultData status.
            var = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, i));
            var.ValueStr = "0";
            var.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
            var = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, i));
            var.ValueStr = "0";
            var.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
            if (app == "Density")
            {
              var = tableProcessTemp.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableProcessTemp.ID, i));
              var.ValueStr = "0";
              var.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
            }
            var = tableCalDate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCalDate.ID, i));
            var.ValueStr = "0";
            var.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
            var = tableActive.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableActive.ID, i));
            var.ValueStr = "0";
            var.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
          }

          // One parameter per local row, packet index i mapped to device parameter 4602 + i for
          // Level or 4955 + i otherwise; row 3 of a Level table is parameter 4605.
          comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
          for (int i = 0; i < usedPoints; i++)
          {
            if (app == "Level")
              comm.AddParameterG3(i, 4602 + i);
            else
              comm.AddParameterG3(i, 4955 + i);
          }

          state = States.uploadStep1Wait;
          break;

        case States.uploadStep1Wait:
          // A false result returns with the state unchanged, so the next DoJob call polls again.
          if (comm.PollAsync())
          {
            commStatus = comm.GetCommStatus();
            if (commStatus == 0)
            {
              for (int i = 0; i < usedPoints; i++)
              {
                // The same field layout and order is used when rows are written in the download
                // step.
                VvoStructElement[] data = new VvoStructElement[structElements];
                data[0] = new VvoStructElement("InValue", "FLOAT");
                data[1] = new VvoStructElement("OutValue", "FLOAT");
                data[2] = new VvoStructElement("Mode", "UBYTE");
                data[3] = new VvoStructElement("SecondsSince_1_1_1970", "ULONG");
                if (app == "Density") data[4] = new VvoStructElement("Temperature", "FLOAT");

                comm.GetDataStructG3(i, ref data);

                var = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, i));
                var.ValueStr = data[0].GetDataFloat.ToString();
                var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                var = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, i));
                var.ValueStr = data[1].GetDataFloat.ToString();
                var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                var = tableActive.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableActive.ID, i));
                var.ValueStr = data[2].GetDataByte.ToString();
                var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                var = tableCalDate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCalDate.ID, i));
                // Worked example: 86400 stored seconds give 2 Jan 1970 00:00; with
                // ActualTimeDifference 3600 that becomes 01:00, which ToUniversalTime treats as
                // local time because the value has no kind set, before it is stored as an OLE
                // date.
                calDate = new DateTime(1970, 1, 1).AddSeconds(data[3].GetDataUInt32);
                var.ValueDbl = calDate.AddSeconds(devData.GetVariable("ActualTimeDifference").ValueDbl).ToUniversalTime().ToOADate();
                var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                if (app == "Density")
                {
                  var = tableProcessTemp.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableProcessTemp.ID, i));
                  var.ValueStr = data[4].GetDataFloat.ToString();
                  var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                }
              }
              // Whole-array status is set only after every row; UpDnloadRequired checks it for X
              // and Y.
              tableX.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              tableY.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              if (app == "Density") tableProcessTemp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              tableCalDate.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              tableActive.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              // The upload path ends here with no download step.
              state = States.done;
            }
            else
            {
              setError();
            }
          }
          break;

        //------------------------------------------Download -------------------
        case States.uploadUsedPointsDn:
          // Reads the device's row count by its name in transactionsList, at packet index 1.
          comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
          if (app == "Level")
            comm.AddParameterG3(1, "Level_LinearizationTableNumberOfRows", transactionsList, 1);
          else
            comm.AddParameterG3(1, "Density_LinearizationTableNumberOfRows", transactionsList, 1);
          state = States.uploadUsedPointsDnWait;
          break;

        case States.uploadUsedPointsDnWait:
          if (comm.PollAsync())
          {
            commStatus = comm.GetCommStatus();
            if (commStatus == 0)
            {
              VvoStructElement[] data = new VvoStructElement[1];
              data[0] = new VvoStructElement("NumberOfRows", "UBYTE");
              comm.GetDataStructG3(1, ref data);

              // The count is one byte, so 0 to 255; the dev arrays follow the device's count while
              // checkPoints follows the local one, and devTableProcessTemp is allocated for Level
              // too.
              devUsedPoints = data[0].GetDataByte;
              devTableX = new string[devUsedPoints];
              devTableY = new string[devUsedPoints];
              devTableProcessTemp = new string[devUsedPoints];
              checkPoints = new bool[usedPoints];
              state = States.uploadLinPointsDn;
            }
            else
            {
              setError();
            }
          }
          break;
        //------------------------------------------Download -------------------

        //Download the used linearisation points from the device...
        case States.uploadLinPointsDn:
          // Reads every device row by the device's count, not usedPoints, so checkLinPoints can
          // search all of them.
          comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
          for (int i = 0; i < devUsedPoints; i++)
          {
            if (app == "Level")
              comm.AddParameterG3(i, 4602 + i);
            else
              comm.AddParameterG3(i, 4955 + i);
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
                VvoStructElement[] data = new VvoStructElement[structElements];
                data[0] = new VvoStructElement("InValue", "FLOAT");
                data[1] = new VvoStructElement("OutValue", "FLOAT");
                data[2] = new VvoStructElement("Mode", "UBYTE");
                data[3] = new VvoStructElement("SecondsSince_1_1_1970", "ULONG");
                if (app == "Density") data[4] = new VvoStructElement("Temperature", "FLOAT");

                comm.GetDataStructG3(i, ref data);

                // Only X, Y and temperature are kept; Mode and the date are read but not stored.
                devTableX[i] = data[0].GetDataFloat.ToString();
                devTableY[i] = data[1].GetDataFloat.ToString();
                if (app == "Density") devTableProcessTemp[i] = data[4].GetDataFloat.ToString();
              }
              state = States.download;
            }
            else
            {
              setError();
            }
          }
          break;

        case States.download:    //Download the linearisation values to the device...
          //fill the table values into class... (otherwise it is not sortable...)
          LinearisationValues[] sortedValues = new LinearisationValues[usedPoints];
          // Each local row becomes one object so that sorting moves all its columns together.
          for (int i = 0; i < usedPoints; i++)
          {
            sortedValues[i] = new LinearisationValues();
            // The sort key is the full X value, fractional part included.
            // Array.Sort is not stable, so rows with equal keys may come out in any order.
            sortedValues[i].SortedXVal = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, i)).ValueDbl;
            sortedValues[i].SortedYVal = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, i)).ValueDbl;
            if (app == "Density") sortedValues[i].SortedTempVal = tableProcessTemp.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableProcessTemp.ID, i)).ValueDbl;
            sortedValues[i].SortedActive = tableActive.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableActive.ID, i)).ValueInt;
            sortedValues[i].SortedCalDate = tableCalDate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCalDate.ID, i)).ValueDbl;
          }
          //Sort the given linearization values!!! It must be done without mistakes!!!
          Array.Sort(sortedValues);

          // Sorted rows go to packet indices 0 to usedPoints-1, so the device gets ascending X
          // while the local tables keep their own order.
          comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
          for (int i = 0; i < usedPoints; i++)
          {
            if (app == "Level")
              comm.AddParameterG3(i, 4602 + i);
            else
              comm.AddParameterG3(i, 4955 + i);

            requestData = new VvoStructElement[this.structElements];
            requestData[0] = new VvoStructElement("InValue", "FLOAT", sortedValues[i].SortedXVal);
            requestData[1] = new VvoStructElement("OutValue", "FLOAT", sortedValues[i].SortedYVal);
            requestData[2] = new VvoStructElement("Mode", "UBYTE", sortedValues[i].SortedActive);
            // A row whose date is 0 gets the current time; otherwise the upload conversion is
            // reversed by subtracting ActualTimeDifference and calling ToLocalTime.
            if (sortedValues[i].SortedCalDate == 0) calDate = DateTime.Now;
            else
            {
              calDate = DateTime.FromOADate(sortedValues[i].SortedCalDate).AddSeconds(-devData.GetVariable("ActualTimeDifference").ValueDbl).ToLocalTime();
            }
            System.TimeSpan span = calDate.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
            // The cast drops fractional seconds, so 86400.7 is sent as 86400.
            long secondsSince_1_1_1970 = (long)span.TotalSeconds;
            requestData[3] = new VvoStructElement("SecondsSince_1_1_1970", "ULONG", secondsSince_1_1_1970);

            if (app == "Density") requestData[4] = new VvoStructElement("Temperature", "FLOAT", sortedValues[i].SortedTempVal);

            comm.SetDataStructG3(i, ref requestData);
          }
          state = States.downloadWait;
          break;

        case States.downloadWait:
          // Progress is refreshed on every call while the packet is pending.
          progress = comm.GetProgress();

          if (comm.PollAsync())
          {
            commStatus = comm.GetCommStatus();
            if (commStatus == 0)
            {
              // Row and array statuses are set for X, Y, temperature and active; the date column's
              // statuses are left as they were.
              for (int i = 0; i < usedPoints; i++)
              {
                var = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, i));
                var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                var = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, i));
                var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                if (app == "Density")
                {
                  var = tableProcessTemp.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableProcessTemp.ID, i));
                  var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                }
                var = tableActive.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableActive.ID, i));
                var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              }
              tableX.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              tableY.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              if (app == "Density") tableProcessTemp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
              tableActive.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

              state = States.downloadUsedPoints;
            }
            else
              setError();
          }
          break;

        case States.downloadUsedPoints:
          // The count is written after the rows, to the parameter just below the first row: 4601
          // before 4602, 4954 before 4955.
          comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
          if (app == "Level")
            comm.AddParameterG3(1, 4601); //Number of calibration points
          else
            comm.AddParameterG3(1, 4954); //Number of calibration points
          this.requestData = new VvoStructElement[1];
          // usedPoints is sent as a UBYTE.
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
              setError();
          }
          break;

        //------------------------------------------------------------------
        //check weather linearization points are correct downloaded and uploaded
        case States.checkLinPoints:
          // For each local row the device rows are scanned and the scan stops at the first row
          // whose texts all match, leaving the flag true. Without a match the flag keeps the
          // result of the last row, false; with devUsedPoints 0 the inner loop never runs and the
          // flag stays false.
          for (int i = 0; i < usedPoints; i++)
          {
            varX = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, i));
            varY = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, i));
            if (app == "Density")
              varTemp = tableProcessTemp.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableProcessTemp.ID, i));
            for (int y = 0; y < devUsedPoints; y++)
            {
              checkPoints[i] = true;
              if (varX.ValueStr != devTableX[y])
                checkPoints[i] = false;
              if (varY.ValueStr != devTableY[y])
                checkPoints[i] = false;
              if (app == "Density")
              {
                if (varTemp.ValueStr != devTableProcessTemp[y])
                  checkPoints[i] = false;
              }
              if (checkPoints[i] == true)
                break;
            }
          }
          // The flags do not affect success; the job ends as successful either way.
          state = States.done;
          break;

        case States.done:
          // Sets the result the base class reads once the job state is done.
          success = true;
          commFunctionState = CommJob.JobStates.done;
          break;
      }
    }


    /// <summary>
    /// Ends the job at once with success false; a status of 5 gives a message starting "E5"
    /// followed by a newline and the packet's error text.
    /// </summary>
    private void setError()
    {
      state = States.done;
      errorMessage = "E" + comm.GetCommStatus().ToString() + "\n" +
                     comm.GetErrorText();
      success = false;
      commFunctionState = CommJob.JobStates.done;
    }

    /// <summary>
    /// Return the arrays resolved in the constructor.
    /// </summary>
    public InstanceVariableArray GetTableX()
    {
      return tableX;
    }
    public InstanceVariableArray GetTableY()
    {
      return tableY;
    }

    /// <summary>
    /// Releases the current packet if one was created; the state is left unchanged.
    /// </summary>
    public override void Cancel()
    {
      if (comm != null) comm.Release();
    }

    /// <summary>
    /// Returns true when the named change counter reports a difference, or when the X or Y array is
    /// not fully loaded; with no matching counter only the two statuses decide.
    /// </summary>
    public bool UpDnloadRequired(System.Collections.ArrayList changeCounters)
    {
      bool updnRequired = false;
      string cName = "ChangeCounterLinData" + app;

      //Download only if there are values which were changed by the user...
      int i = changeCounters.IndexOf(new ChangeCounter(cName));
      if (i >= 0)
      {
        if (!(changeCounters[i] as ChangeCounter).IsEqual())
        {
          updnRequired = true;
        }
      }
      // An incomplete X or Y table forces a transfer even when no change is counted.
      if (tableX.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
      {
        updnRequired = true;
      }
      if (tableY.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
      {
        updnRequired = true;
      }
      return updnRequired;
    }

    /// <summary>
    /// The upload path runs uploadStep1, uploadStep1Wait, done; the download path runs
    /// uploadUsedPointsDn through checkLinPoints, then done, with downloadUsedPoints after
    /// downloadWait.
    /// </summary>
    private enum States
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

    private P3TracFunctions ptFunc = new P3TracFunctions();
 
    /// <summary>
    /// One table row, so Array.Sort keeps X, Y, temperature, mode and date together.
    /// </summary>
    private class LinearisationValues : IComparable
    {
        private double sortedXVal;
        private double sortedYVal;
        private double sortedTempVal;
        private double sortedCalDate;
        private int sortedActive;
        public LinearisationValues() { }

        public double SortedXVal
        {
            get { return sortedXVal; }
            set { sortedXVal = value; }
        }
        public double SortedYVal
        {
            get { return sortedYVal; }
            set { sortedYVal = value; }
        }
        public double SortedTempVal
        {
            get { return sortedTempVal; }
            set { sortedTempVal = value; }
        }
        public double SortedCalDate
        {
          get { return sortedCalDate; }
          set { sortedCalDate = value; }
        }
        public int SortedActive
        {
            get { return sortedActive; }
            set { sortedActive = value; }
        }

        /// <summary>
        /// Orders rows by ascending X. Any object that is not a LinearisationValues
        /// compares as equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is LinearisationValues)
            {
                double i = (obj as LinearisationValues).sortedXVal;
                if (i > sortedXVal)
                    return -1;
                else if (i == sortedXVal)
                    return 0;
                else
                    return 1;
            }
            else
                return 0;
        }
    }   
  }
}
