/*
 * Reads a weigh calibration table from the device into seven per-point instance variable arrays,
 * or writes the local table back to the device. DoJob is a state machine called repeatedly: one
 * state builds a comm packet and the next one polls it until it finishes. Upload is one read step.
 * Download first reads the device's point count and its current points. It then sorts the local
 * rows by count rate and writes them, writes the new point count, and compares the new rows with
 * the old device rows. Finally it writes calibration dates, keeping the old date only for rows the
 * device already held. The state field, the current packet, the device snapshots and the match
 * flags carry data between calls.
 */
using System;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Holds the table handles, unit codes and point counts read once at construction, plus the
    /// progress state of the running job.
    /// </summary>
    public class SpecialCommFunctionLintableProTracWeigh : SpecialCommFunctions
    {
        /// <summary>
        /// Upload runs uploadStep1, uploadStep1Wait, done. Download runs uploadUsedPointsDn through
        /// downloadWait, then downloadUsedPoints, checkLinPoints and downloadCalibrationTime, then
        /// done, so the order listed here is not the order of execution.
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
        /// <summary>
        /// The device variable set that every table, unit code and point count is taken from; arg
        /// wraps the same set for the ptFunc checks.
        /// </summary>
        private InstanceVariables devData;
        /// <summary>
        /// Entry count of the count-rate table, taken at construction.
        /// </summary>
        private int tableLength;
        private double endValue;
        private String app;
        /// <summary>
        /// Value of WeighAdjustUnit, sent as the unit code in the flow column's index string.
        /// </summary>
        private int appUnit;
        /// <summary>
        /// Unit code for the weight column: equal to appUnit when that is 247 or 248, otherwise
        /// WeighCalibrationUnit.
        /// </summary>
        private int calUnit;
        /// <summary>
        /// Local point count from WeighCalibrationPoints, read once in the constructor; later
        /// changes to that variable are not seen by a running job. It bounds the read, sort, write
        /// and date loops.
        /// </summary>
        private int usedPoints;
        /// <summary>
        /// Point count the device reported at index 107,0 at the start of a download, before the
        /// new table was written.
        /// </summary>
        private int devUsedPoints;
        /// <summary>
        /// One flag per local point, true when that row equals one of the device's previous rows in
        /// count rate, weight, period and speed; it decides whether the row keeps its stored date.
        /// </summary>
        private bool[] checkPoints;
        /// <summary>
        /// Text snapshots of the device's previous rows, taken before the download overwrites them,
        /// kept as strings so they compare directly with the local variables' ValueStr.
        /// </summary>
        private string[] devTableCountRate;
        private string[] devTableFlow;
        private string[] devTableWeight;
        private string[] devTablePeriod;
        private string[] devTableSpeed;
        private string[] devTableActive;
        /// <summary>
        /// Current step of DoJob; only DoJob and setError change it after construction.
        /// </summary>
        States state;
        /// <summary>
        /// Seven parallel tables indexed by point number; row i of each is found with
        /// GetLinTableItemName(table.ID, i).
        /// </summary>
        private InstanceVariableArray tableCountRate;
        private InstanceVariableArray tableFlow;
        private InstanceVariableArray tableWeight;
        private InstanceVariableArray tablePeriod;
        private InstanceVariableArray tableSpeed;
        private InstanceVariableArray tableCalDate;
        private InstanceVariableArray tableActive;
        /// <summary>
        /// Row references used only inside checkLinPoints.
        /// </summary>
        private InstanceVariable varCountRate;
        private InstanceVariable varWeight;
        private InstanceVariable varPeriod;
        private InstanceVariable varSpeed;
        private InstanceVariable varActive;
        /// <summary>
        /// Supplies the column visibility checks, the mass unit mapping and the
        /// application-dependent offset for the active flag index.
        /// </summary>
        private ProTracFunctions ptFunc = new ProTracFunctions();
        DtmMethodArgument arg;

        /// <summary>
        /// One table row holding all columns, so sorting by count rate moves each row's weight,
        /// period, speed, date, active flag and flow together.
        /// </summary>
        class LinearisationValues : IComparable
        {
            private double sortedCountRate;

            public double SortedCountRate
            {
                get { return sortedCountRate; }
                set { sortedCountRate = value; }
            }
            private double sortedWeight;

            public double SortedWeight
            {
                get { return sortedWeight; }
                set { sortedWeight = value; }
            }
            private int sortedPeriod;

            public int SortedPeriod
            {
                get { return sortedPeriod; }
                set { sortedPeriod = value; }
            }
            private double sortedSpeed;

            public double SortedSpeed
            {
                get { return sortedSpeed; }
                set { sortedSpeed = value; }
            }
            private double sortedCalDate;

            public double SortedCalDate
            {
                get { return sortedCalDate; }
                set { sortedCalDate = value; }
            }
            private int sortedActive;

            public int SortedActive
            {
                get { return sortedActive; }
                set { sortedActive = value; }
            }
            private double sortedFlow;

            public double SortedFlow
            {
                get { return sortedFlow; }
                set { sortedFlow = value; }
            }

            public LinearisationValues ()
            {
               
            }

            #region IComparable Members

            /// <summary>
            /// Orders rows by ascending count rate. For example, this row 5 against another row 3
            /// returns 1, so this row sorts after it. Equal rates and objects of another type
            /// return 0, and Array.Sort is not stable, so rows with equal rates may swap places.
            /// </summary>
            public int CompareTo (object obj)
            {
                if (obj is LinearisationValues)
                {
                    double otherVal = (obj as LinearisationValues).sortedCountRate;
                    if (otherVal > sortedCountRate)
                        return -1;
                    else if (otherVal == sortedCountRate)
                        return 0;
                    else
                        return 1;
                }
                return 0;
            }

            #endregion
        }

       


        /// <summary>
        /// Constructor of a special comm function
        /// </summary>
        /// <param name="operation"> the member of the CommFunctionOperations</param>
        public SpecialCommFunctionLintableProTracWeigh ( NetCommWrapper commServer, DtmContext context, CommFunctionOperations operation, String application, InstanceVariables devData)
            : base(commServer ,context, operation)
        {
            // Table handles, units and the point count are fixed here for the lifetime of this
            // job.
            this.devData = devData;
            app = application;
            // Each lookup is cast to InstanceVariableArray, so the named variable must be an array
            // variable.
            tableCountRate = (InstanceVariableArray)devData.Variables["WeighCalibrationPointCountRate"];
            tableFlow = (InstanceVariableArray)devData.Variables["WeighCalibrationPointFlow"];
            tableWeight = (InstanceVariableArray)devData.Variables["WeighCalibrationPointMass"];
            tablePeriod = (InstanceVariableArray)devData.Variables["WeighCalibrationPointPeriod"];
            tableSpeed = (InstanceVariableArray)devData.Variables["WeighCalibrationPointSpeed"];
            tableCalDate = (InstanceVariableArray)devData.Variables["WeighCalibrationPointDate"];
            tableActive = (InstanceVariableArray)devData.Variables["WeighCalibrationPointActive"];
            appUnit = devData.GetVariable("WeighAdjustUnit").ValueInt;
            arg = new DtmMethodArgument(devData);

            // For adjust unit codes 247 and 248 the weight column uses the adjust unit itself; any
            // other code takes the separate calibration unit.
            if (appUnit == 247 || appUnit == 248)
                calUnit = devData.GetVariable("WeighAdjustUnit").ValueInt;
            else
                calUnit = devData.GetVariable("WeighCalibrationUnit").ValueInt;

            usedPoints = devData.GetVariable("WeighCalibrationPoints").ValueInt;
            tableLength = tableCountRate.Variables.Count;

            // Upload reads the table directly. Anything else is treated as a download, which
            // starts by reading the device's current table so that calibration dates can be kept
            // later for unchanged rows.
            if (operation == CommFunctionOperations.upload)
            {
                state = States.uploadStep1;// Transfere Table with Count Rates 
            }
            else
            { // download
                state = States.uploadUsedPointsDn;
            }
        }

        public double EndValue
        {
            get { return endValue; }
            set { endValue = value; }
        }

        public String App
        {
            get { return app; }
            set { app = value; }
        }

        /// <summary>
        /// Performs at most one step per call. A build state queues a packet and moves to its Wait
        /// state, and a Wait state returns with no change until PollAsync reports completion. The
        /// caller must keep calling until commFunctionState becomes done.
        /// </summary>
        public override void DoJob ()
        {
            switch (state)
            {
                case States.uploadStep1:
                    // The first 16 rows of all seven tables are reset to "0" with defaultData
                    // status, so rows beyond usedPoints don't keep values from an earlier read.
                    for (int i=0; i < 16; i++)
                    {
                        InstanceVariable variable = tableCountRate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCountRate.ID, i));
                        variable.ValueStr = "0";
                        variable.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                        variable = tableFlow.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableFlow.ID, i));
                        variable.ValueStr = "0";
                        variable.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                        variable = tableWeight.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableWeight.ID, i));
                        variable.ValueStr = "0";
                        variable.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                        variable = tablePeriod.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tablePeriod.ID, i));
                        variable.ValueStr = "0";
                        variable.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                        variable = tableSpeed.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableSpeed.ID, i));
                        variable.ValueStr = "0";
                        variable.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                        variable = tableCalDate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCalDate.ID, i));
                        variable.ValueStr = "0";
                        variable.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                        variable = tableActive.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableActive.ID, i));
                        variable.ValueStr = "0";
                        variable.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                    }
                   
                    comm = commServer.NewCommPacket (NetCommWrapper.Command.upload);
                    // Each point uses keys i*10+1 to i*10+7 for its columns, so point 2 uses 21 to
                    // 27. Device indexes are base plus i: count rate 82, flow 92, weight 114,
                    // period 98, speed 146, date 109. Each index string carries a unit code where
                    // one is needed.
                    for (int i = 0; i < usedPoints; i++)
                    {
                        int addr = 82 + i;
                        comm.AddParameter(i * 10 + 1, 177, true, CommJob.IndexBytes(addr + ",1,240"));
                        addr = 92 + i;
                        comm.AddParameter(i * 10 + 2, 176, true, CommJob.IndexBytes(addr + ",16," + appUnit));
                        addr = 114 + i;
                        // The two weight conditions are checked separately; when both hold, key
                        // i*10+3 is added a second time, with the unit from MassLayerUnit.
                        if (ptFunc.WeightColVisible (arg))
                            comm.AddParameter(i * 10 + 3, 177, true, CommJob.IndexBytes(addr + ",1," + calUnit));

                        if (ptFunc.MassColVisible (arg) || !ptFunc.WeighAdjustUnitMassFlow (arg))
                        {
                            int unit = ptFunc.MassLayerUnit(arg.Variables.GetVariable("WeighCalibrationUnit").ValueInt);
                            comm.AddParameter(i * 10 + 3, 177, true, CommJob.IndexBytes(addr + ",1," + unit));
                        }
                        addr = 98 + i;
                        comm.AddParameter(i * 10 + 4, 177, true, CommJob.IndexBytes(addr + ",1,51"));
                        addr = 146 + i;
                        comm.AddParameter(i * 10 + 5, 177, true, CommJob.IndexBytes(addr + ",1," + devData.GetVariable("ProcessSpeedUnit").ValueInt));
                        // Table Time
                        addr = 109 + i;
                        comm.AddParameter(i * 10 + 6, 203, true, CommJob.IndexBytes(addr + ",0"));
                        // The active flag index is the point number plus an offset chosen by
                        // ApplicationTypeSel, so with offset N point 0 reads index N.
                        int idx=i;
                        idx += ptFunc.GetLinActivIdx ((ProTracFunctions.Applications)devData.GetVariable ("ApplicationTypeSel").ValueInt);
                        comm.AddParameter (i * 10 + 7, 181, true, CommJob.IndexBytes (idx.ToString ()));
                    }
                    state = States.uploadStep1Wait;
                    break;
                case States.uploadStep1Wait:
                    // Until PollAsync returns true the state is unchanged, and the next DoJob call
                    // polls again.
                    if (comm.PollAsync ())
                    {
                        commStatus = comm.GetCommStatus ();
                        if (commStatus == 0)
                        {
                            // Only the first usedPoints rows are filled and marked allDataLoaded;
                            // the remaining rows keep the zeros from the reset.
                            for (int i = 0; i < usedPoints; i++)
                            {
                                InstanceVariable variable = tableCountRate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCountRate.ID, i));
                                variable.ValueStr = comm.GetDataFloat (i * 10 + 1).ToString ();
                                variable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                variable = tableFlow.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableFlow.ID, i));
                                variable.ValueStr = comm.GetDataFloat (i * 10 + 2).ToString ();
                                variable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                variable = tableWeight.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableWeight.ID, i));
                                variable.ValueStr = comm.GetDataFloat (i * 10 + 3).ToString ();
                                variable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                variable = tablePeriod.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tablePeriod.ID, i));
                                variable.ValueStr = comm.GetDataFloat (i * 10 + 4).ToString ();
                                variable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                variable = tableSpeed.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableSpeed.ID, i));
                                variable.ValueStr = comm.GetDataFloat (i * 10 + 5).ToString ();
                                variable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                variable = tableCalDate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCalDate.ID, i));
                                // The date arrives as six bytes: the year counted from 2000, then
                                // month, day, hour, minute and second. It is stored as an OLE
                                // Automation date in ValueDbl.
                                byte[] array = comm.GetDataArray (i * 10 + 6);
                                DateTime calTime;
                                try
                                {
                                    // An impossible combination, such as month 0, makes the
                                    // DateTime constructor throw, and a short array throws on
                                    // indexing. The catch takes the current time in both cases.
                                    calTime = new DateTime (2000 + array[0], array[1], array[2], array[3], array[4], array[5]);
                                }
                                catch
                                {
                                    calTime = System.DateTime.Now;//default date, if invalid
                                }
                                variable.ValueDbl = calTime.ToOADate ();
                                variable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                variable = tableActive.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableActive.ID, i));
                                variable.ValueStr = comm.GetDataInt (i * 10 + 7).ToString ();
                                variable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            }
                            // Array statuses are set only after every row has been stored, so a
                            // failed read leaves them as they were.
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
                            setError ();
                        }
                    }
                    break;
                // Reads the device's current point count from index 107,0; downloadUsedPoints
                // later writes the new count to the same index.
                case States.uploadUsedPointsDn: ////Read Linearization Description 
                    comm = commServer.NewCommPacket (NetCommWrapper.Command.upload);
                    comm.AddParameter(1, 181, true, CommJob.IndexBytes("107,0"));
                    state = States.uploadUsedPointsDnWait;
                    break;
                case States.uploadUsedPointsDnWait:
                    if (comm.PollAsync ())
                    {
                        commStatus = comm.GetCommStatus ();
                        if (commStatus == 0)
                        {
                            // The snapshot arrays are sized by the device's count, while
                            // checkPoints is sized by the local count because it flags local rows.
                            devUsedPoints = comm.GetDataInt (1);
                            devTableCountRate = new string[devUsedPoints]; ;
                            devTableFlow = new string[devUsedPoints]; ;
                            devTableWeight = new string[devUsedPoints];
                            devTablePeriod = new string[devUsedPoints];
                            devTableSpeed = new string[devUsedPoints];
                            devTableActive = new string[devUsedPoints];
                            checkPoints = new bool[usedPoints];
                            state = States.uploadLinPointsDn;
                        }
                        else
                        {
                            setError ();
                        }
                    }
                    break;
                case States.uploadLinPointsDn: // Read the calibration points stored in the device
                    comm = commServer.NewCommPacket (NetCommWrapper.Command.upload);

                    // Same key and index layout as the upload read, except that weight always uses
                    // calUnit and the date at slot 6 is not requested.
                    for (int i = 0; i < devUsedPoints; i++)
                    {
                        int addr = 82 + i;
                        comm.AddParameter(i * 10 + 1, 177, true, CommJob.IndexBytes(addr + ",1,240"));
                        addr = 92 + i;
                        comm.AddParameter(i * 10 + 2, 176, true, CommJob.IndexBytes(addr + ",16," + appUnit));
                        addr = 114 + i;
                        comm.AddParameter(i * 10 + 3, 177, true, CommJob.IndexBytes(addr + ",1," + calUnit));
                        addr = 98 + i;
                        comm.AddParameter(i * 10 + 4, 177, true, CommJob.IndexBytes(addr + ",1,51"));
                        addr = 146 + i;
                        comm.AddParameter(i * 10 + 5, 177, true, CommJob.IndexBytes(addr + ",1," + devData.GetVariable("ProcessSpeedUnit").ValueInt));
                        int idx = i;
                        idx += ptFunc.GetLinActivIdx ((ProTracFunctions.Applications)devData.GetVariable ("ApplicationTypeSel").ValueInt);
                        comm.AddParameter (i * 10 + 7, 181, true, CommJob.IndexBytes (idx.ToString ()));
                    }
                    state = States.uploadLinPointsDnWait;
                    break;
                case States.uploadLinPointsDnWait:
                    if (comm.PollAsync ())
                    {
                        commStatus = comm.GetCommStatus ();
                        if (commStatus == 0)
                        {
                            for (int i = 0; i < devUsedPoints; i++)
                            {
                                // Values are turned into text with ToString, so checkLinPoints
                                // compares them as text against ValueStr; a match needs both sides
                                // to format the same number identically.
                                devTableCountRate[i] = comm.GetDataFloat (i * 10 + 1).ToString ();
                                devTableFlow[i] = comm.GetDataFloat (i * 10 + 2).ToString ();
                                devTableWeight[i] = comm.GetDataFloat (i * 10 + 3).ToString ();
                                devTablePeriod[i] = comm.GetDataFloat (i * 10 + 4).ToString ();
                                devTableSpeed[i] = comm.GetDataFloat (i * 10 + 5).ToString ();
                                devTableActive[i] = comm.GetDataFloat (i * 10 + 7).ToString ();
                            }
                            state = States.download;
                        }
                        else
                        {
                            setError ();
                        }
                    }
                    break;
                // Copies the local rows into LinearisationValues, sorts them by count rate and
                // writes them back into the same rows while queuing them in the packet. For
                // example, local count rates 30, 10, 20 become 10, 20, 30, and row 0 then holds
                // the weight, period, speed, date and flag that belonged to 10.
                case States.download:
                    comm = commServer.NewCommPacket (NetCommWrapper.Command.download);
                    LinearisationValues[] values = new LinearisationValues[usedPoints];
                    for (int i = 0; i < usedPoints; i++)
                    {
                        values[i] = new LinearisationValues ();
                        values[i].SortedCountRate = tableCountRate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCountRate.ID, i)).ValueDbl;
                        // The weight and flow copy conditions match the ones in the write-back
                        // loop, so the zero defaults of fields that were not copied are never
                        // written back into the tables.
                        if (ptFunc.WeightColVisible (arg))
                        {
                            values[i].SortedWeight = tableWeight.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableWeight.ID, i)).ValueDbl;
                        }
                        if (ptFunc.MassColVisible (arg) || !ptFunc.WeighAdjustUnitMassFlow (arg))
                        {
                            values[i].SortedWeight = tableWeight.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableWeight.ID, i)).ValueDbl;
                        }
                        values[i].SortedPeriod = tablePeriod.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tablePeriod.ID, i)).ValueInt;
                        values[i].SortedSpeed = tableSpeed.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableSpeed.ID, i)).ValueDbl;
                        values[i].SortedActive = tableActive.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableActive.ID, i)).ValueInt;
                        values[i].SortedCalDate =  tableCalDate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCalDate.ID, i)).ValueDbl;
                        if (ptFunc.WeighAdjustUnitMassFlow (arg))
                            values[i].SortedFlow = tableFlow.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableFlow.ID, i)).ValueDbl;
                    }
                    // Uses LinearisationValues.CompareTo, so the rows end up in ascending
                    // count-rate order.
                    System.Array.Sort (values);
                    for (int i = 0; i < usedPoints; i++)
                    {
                        // Each variable is set first and its ValueStr is sent next, so the device
                        // gets the same text the local table shows.
                        InstanceVariable variable = tableCountRate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCountRate.ID, i));
                        int addr = 82 + i;
                        comm.AddParameter(i * 10 + 1, 177, true, CommJob.IndexBytes(addr + ",1,240"));
                        variable.ValueDbl = values[i].SortedCountRate;
                        comm.SetData(i * 10 + 1, variable.ValueStr);

                        addr = 114 + i;
                        if (ptFunc.WeightColVisible (arg) )
                        {
                            variable = tableWeight.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableWeight.ID, i));
                            comm.AddParameter(i * 10 + 3, 177, true, CommJob.IndexBytes(addr + ",1," + calUnit));
                            variable.ValueDbl = values[i].SortedWeight;
                            comm.SetData(i * 10 + 3, variable.ValueStr);
                        }

                        if (ptFunc.MassColVisible (arg) || !ptFunc.WeighAdjustUnitMassFlow (arg))
                        {
                            int unit = ptFunc.MassLayerUnit(arg.Variables.GetVariable("WeighCalibrationUnit").ValueInt);

                            variable = tableWeight.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableWeight.ID, i));
                            comm.AddParameter(i * 10 + 3, 177, true, CommJob.IndexBytes(addr + ",1," + unit));
                            variable.ValueDbl = values[i].SortedWeight;
                            comm.SetData(i * 10 + 3, variable.ValueStr);
                        }

                        // Flow is only written back locally. No parameter is queued for it, so the
                        // device's flow index 92+i is not written in this packet.
                        if (ptFunc.WeighAdjustUnitMassFlow (arg))
                        {
                            variable = tableFlow.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableFlow.ID, i));
                            variable.ValueDbl = values[i].SortedFlow;
                        }

                        variable = tablePeriod.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tablePeriod.ID, i));
                        addr = 98 + i;
                        comm.AddParameter(i * 10 + 4, 177, true, CommJob.IndexBytes(addr + ",1,51"));
                        variable.ValueInt = values[i].SortedPeriod;
                        comm.SetData(i * 10 + 4, variable.ValueStr);

                        variable = tableSpeed.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableSpeed.ID, i));
                        addr = 146 + i;
                        comm.AddParameter(i * 10 + 5, 177, true, CommJob.IndexBytes(addr + ",1," + devData.GetVariable("ProcessSpeedUnit").ValueInt));
                        variable.ValueDbl = values[i].SortedSpeed;
                        comm.SetData(i * 10 + 5, variable.ValueStr);

                        variable = tableActive.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableActive.ID, i));
                        // Uses the same application offset as the reads, so the sorted active flag
                        // for row i goes to index i plus the offset.
                        int idx = i;
                        idx += ptFunc.GetLinActivIdx ((ProTracFunctions.Applications)devData.GetVariable ("ApplicationTypeSel").ValueInt);
                        comm.AddParameter (i * 10 + 7, 181, true, CommJob.IndexBytes (idx.ToString ()));
                        variable.ValueDbl = values[i].SortedActive;
                        comm.SetData(i * 10 + 7, variable.ValueStr);

                        // The date is only reordered locally here; the device's dates are written
                        // later, in downloadCalibrationTime.
                        variable = tableCalDate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCalDate.ID, i));
                        variable = tableCalDate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCalDate.ID, i));
                        variable.ValueDbl = values[i].SortedCalDate;
                    }
                    state = States.downloadWait;
                    break;
                case States.downloadWait:
                    // Progress is refreshed on every poll, so it moves while the write is still
                    // running.
                    progress = comm.GetProgress ();
                    if (comm.PollAsync ())
                    {
                        commStatus = comm.GetCommStatus ();
                        if (commStatus == 0)
                        {
                            // Row statuses for count rate, weight, period, speed and active are
                            // set, and then all seven array statuses.
                            for (int i = 0; i < usedPoints; i++)
                            {
                                InstanceVariable variable = tableCountRate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCountRate.ID, i));
                                variable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                variable = tableWeight.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableWeight.ID, i));
                                variable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                variable = tablePeriod.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tablePeriod.ID, i));
                                variable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                variable = tableSpeed.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableSpeed.ID, i));
                                variable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                variable = tableActive.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableActive.ID, i));
                                variable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            }
                            tableCountRate.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            tableFlow.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            tableWeight.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            tablePeriod.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            tableSpeed.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            tableCalDate.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            tableActive.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            state = States.downloadUsedPoints;
                        }
                        else
                        {
                            setError ();
                        }
                    }
                    break;
                // Writes usedPoints to 107,0 so the device's point count matches the table just
                // written.
                case States.downloadUsedPoints:
                    comm = commServer.NewCommPacket (NetCommWrapper.Command.download);
                    comm.AddParameter(1, 181, true, CommJob.IndexBytes("107,0"));
                    comm.SetData(1, usedPoints);
                    state = States.downloadUsedPointsWait;
                    break;
                case States.downloadUsedPointsWait:
                    progress = comm.GetProgress ();
                    if (comm.PollAsync ())
                    {
                        commStatus = comm.GetCommStatus ();
                        if (commStatus == 0)
                            state = States.checkLinPoints;
                        else
                            setError ();
                    }
                    break;
                // For each local row, scans the device's previous rows for one with the same count
                // rate, weight, period and speed text. The first match ends the scan with the flag
                // true; if nothing matches, the last comparison leaves it false. When
                // devUsedPoints is 0 the inner loop does not run and every flag stays false.
                case States.checkLinPoints:
                    for (int i = 0; i < usedPoints; i++)
                    {
                        varCountRate = tableCountRate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCountRate.ID, i));
                        varWeight = tableWeight.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableWeight.ID, i));
                        varPeriod = tablePeriod.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tablePeriod.ID, i));
                        varSpeed = tableSpeed.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableSpeed.ID, i));
                        varActive = tableActive.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableActive.ID, i));

                        // The comparison uses the snapshots taken before the download, so a row
                        // counts as unchanged only if the device already held it before this job,
                        // at any position.
                        for (int j = 0; j < devUsedPoints; j++)
                        {
                            checkPoints[i] = true;
                            if (varCountRate.ValueStr != devTableCountRate[j] ||
                                varWeight.ValueStr != devTableWeight[j] ||
                                varPeriod.ValueStr != devTablePeriod[j] ||
                                varSpeed.ValueStr != devTableSpeed[j])
                                checkPoints[i] = false;

                            if (checkPoints[i])
                                break;
                        }
                    }
                    state = States.downloadCalibrationTime; 
                    break;
                // Sends one six-byte date per point to index 109+i under key i*10+4. Each packet
                // is new, so the keys don't clash with the earlier table write.
                case States.downloadCalibrationTime:
                    comm = commServer.NewCommPacket (NetCommWrapper.Command.download);
                    for (int i = 0; i < usedPoints; i++)
                    {
                        InstanceVariable variable = tableCalDate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCalDate.ID, i));
                        DateTime cTime;
                        // A date of 0 means no date was set, and a changed point needs a new
                        // date. The current time is used in both cases.
                        if (variable.ValueDbl != 0 && checkPoints[i])
                            cTime = DateTime.FromOADate (variable.ValueDbl);
                        else
                            cTime = System.DateTime.Now;
                        // Same byte order as the decoding in uploadStep1Wait: the year as an
                        // offset from 2000, then month, day, hour, minute and second.
                        byte[] array = {
                                           (byte)(cTime.Year - 2000), (byte)(cTime.Month), (byte)(cTime.Day),
                                           (byte)(cTime.Hour), (byte)(cTime.Minute), (byte)(cTime.Second)
                                       };
                        int addr = 109 + i;
                        comm.AddParameter (i * 10 + 4, 203, true, CommJob.IndexBytes (addr + ",0"));
                        comm.SetDataArray (i * 10 + 4, array);
                    }
                    state = States.downloadCalibrationTimeWait;
                    break;
                case States.downloadCalibrationTimeWait:
                    progress = comm.GetProgress ();
                    if (comm.PollAsync ())
                    {
                        commStatus = comm.GetCommStatus ();
                        if (commStatus == 0)
                        {
                            // Only the date rows and the date array are marked here; the other
                            // tables were marked in downloadWait.
                            for (int i = 0; i < usedPoints; i++)
                            {
                                InstanceVariable variable = tableCalDate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCalDate.ID, i));
                                variable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            }
                            tableCalDate.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            state = States.done;
                        }
                        else
                        {
                            setError ();
                        }
                    }
                    break;
                // The final state of both paths; it marks the job finished with success.
                case States.done:
                    success = true;
                    commFunctionState = CommJob.JobStates.done;
                    break;
            }
        }

        /// <summary>
        /// Ends the job as failed. The message is "E", the packet's status code, a newline and the
        /// packet's error text; status 5 gives "E5" on the first line. It sets state to done and
        /// commFunctionState to done in the same call.
        /// </summary>
        private void setError ()
        {
            state = States.done;
            errorMessage = "E" + comm.GetCommStatus ().ToString () + "\n" + comm.GetErrorText ();
            success = false;
            commFunctionState = CommJob.JobStates.done;
        }

        #region PublicFunctions (incl. Utillities functions)
        /// <summary>
        /// Returns the table instance itself, so changes made through it affect the tables this job
        /// reads and writes.
        /// </summary>
        public InstanceVariableArray GetTableCountRate ()
        {
            return tableCountRate;
        }

        public InstanceVariableArray GetTableFlow ()
        {
            return tableFlow;
        }

        /// <summary>
        /// comm is null until the first packet is built, so a cancel before any step releases
        /// nothing.
        /// </summary>
        public override void Cancel ()
        {
            if (comm != null)
                comm.Release ();
        }

        /// <summary>
        /// Returns true when the belt-scale change counter is in the list and IsEqual reports
        /// false, or when any of the count-rate, flow, weight, period or speed arrays is not
        /// allDataLoaded.
        /// </summary>
        public bool UpDnloadRequired (ArrayList changeCounters)
        {
            bool ret = false;

            // read linearisation change counter
            string varName = "ChangeCounterBeltScale";
            // The counter is found with IndexOf and a new ChangeCounter built from the name; if it
            // is not in the list, only the table statuses decide the result.
            int idx = changeCounters.IndexOf (new ChangeCounter (varName));
            if (idx >= 0)
            {
                if ((changeCounters[idx] as ChangeCounter).IsEqual () == false)
                {
                    ret = true; // upload required
                }
            }

            if (tableCountRate.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
            {
                ret = true; //upload required
            }
            if (tableFlow.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
            {
                ret = true; //upload required
            }
            if (tableWeight.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
            {
                ret = true; //upload required
            } 
            if (tablePeriod.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
            {
                ret = true; //upload required
            }
            if (tableSpeed.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
            {
                ret = true; //upload required
            }

            return ret;
        }
        #endregion
    }
}
