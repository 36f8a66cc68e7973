/*
 * Runs a step-by-step job that moves one application's linearisation table ("Level" or another
 * application) between the device and the instance variables in devData. The caller invokes DoJob
 * repeatedly, and each call runs one state. Send states build a packet and wait states poll it
 * until it finishes. An upload clears the local rows, reads usedPoints rows and marks them loaded.
 * A download first reads the device's point count and its X, Y and process temp values, then
 * writes the local rows sorted by X, writes the count, and then writes calibration dates. A point
 * found unchanged on the device keeps its stored date, and any other point gets the current time.
 * Any failed packet ends the job through setError.
 */
using System;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime;
using static ZALVAREN.EddDtmSuite.Runtime.CommJob;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	/// <summary>
	/// Class for special communication function Tab Upload and Download with ProTrac.
	/// </summary>
	public class SpecialCommFunctionLintableProTrac : SpecialCommFunctions
	{
		/// <summary>
		/// Source of every table and setting this job reads; the five table references below are
		/// looked up from it once, in the constructor.
		/// </summary>
		private InstanceVariables devData;
		private int tableLength;
		private double endValue;
		private string app;
		private int appUnit;
		/// <summary>
		/// Local point count, read once from "&lt;app&gt;CalibrationPoints" in the constructor; it
		/// bounds every loop over local rows, in both upload and download.
		/// </summary>
		private int usedPoints;
		/// <summary>
		/// Point count reported by the device in the download path; it sizes the devTable arrays
		/// and bounds the comparison in checkLinPoints.
		/// </summary>
		private int devUsedPoints;
		/// <summary>
		/// 0 for "Level" and 1 for any other application; it is the first element of every index
		/// string built for table values.
		/// </summary>
		private int appIdx;
		/// <summary>
		/// True only for a non-"Level" application whose OptTempcomp is nonzero; it decides whether
		/// process temp values are read, written and compared.
		/// </summary>
		private bool densityTempLoad;
		/// <summary>
		/// One flag per local row, set in checkLinPoints: true when the row equals some point the
		/// device held before the download. The flag decides whether the stored date is kept.
		/// </summary>
		private bool[] checkPoints;
		/// <summary>
		/// The device's table as it was before the download, kept as float.ToString() text so it
		/// can be compared with the local values' ValueStr.
		/// </summary>
		private string[] devTableX;
		private string[] devTableY;
		private string[] devTableProcessTemp;
		/// <summary>
		/// Current step of DoJob; the order of execution comes from the transitions in DoJob, not
		/// from the enum values.
		/// </summary>
		private States state;
		private InstanceVariableArray tableX;
		private InstanceVariableArray tableY;
		private InstanceVariableArray tableProcessTemp;
		private InstanceVariableArray tableCalDate;
		private InstanceVariableArray tableActive;
		private InstanceVariable varX;
		private InstanceVariable varY;
		private InstanceVariable varTemp;
		private ProTracFunctions ptFunc = new ProTracFunctions();
		
		/// <summary>
		/// Constructor for SpecialCommFunctionLintable
		/// </summary>
		/// <param name="commServer">CommWrapper object</param>
		/// <param name="context">DtmContext object</param>
		/// <param name="operation">operation to identify upload or download</param>
		/// <param name="application">application name</param>
		/// <param name="devData">InstanceVariables</param>
		public SpecialCommFunctionLintableProTrac(NetCommWrapper commServer, DtmContext context, CommFunctionOperations operation, string application, InstanceVariables devData) : base(commServer, context, operation)
		{
			this.devData = devData;
			this.app = application;
			this.tableX = (InstanceVariableArray)devData.Variables[this.app + "CalibrationPointX"];
			this.tableY = (InstanceVariableArray)devData.Variables[this.app + "CalibrationPointY"];
			this.tableProcessTemp = (InstanceVariableArray)devData.Variables[this.app + "CalibrationProcessTemp"];
			this.tableCalDate = (InstanceVariableArray)devData.Variables[this.app + "CalibrationDate"];
			this.tableActive = (InstanceVariableArray)devData.Variables[this.app + "CalibrationPointActive"];
			this.appUnit = devData.GetVariable(app + "AdjustUnit").ValueInt;
			this.usedPoints = devData.GetVariable(this.app + "CalibrationPoints").ValueInt;
			this.tableLength = this.tableX.Variables.Count;

			// An upload starts by clearing and reading rows; every other operation takes the
			// download path, which begins by reading the device's point count.
			if(operation == CommFunctionOperations.upload)
				this.state = States.uploadStep1;
			else
				this.state = States.uploadUsedPointsDn;

			densityTempLoad = false;
			// The tables were already resolved above, so this only picks the device index and
			// whether process temp takes part.
			if (this.app == "Level") appIdx = 0;
			else
			{
				appIdx = 1;
				if (devData.GetVariable("OptTempcomp").ValueInt != 0) densityTempLoad = true;
			}
		}
		
		/// <summary>
		/// Set or get the end value
		/// </summary>
		public double EndValue
		{
			get { return endValue; }
			set { endValue = value; }
		}
		/// <summary>
		/// Set or get the application name
		/// </summary>
		public string App
		{
			// Setting App after construction does not re-resolve the tables found in the
			// constructor; it changes only the later "Level" checks and the counter name used in
			// UpDnloadRequired.
			get { return app; }
			set { app = value; }
		}

		/// <summary>
		/// Do the JOb
		/// </summary>
		public override void DoJob()
		{
			// Each call handles exactly one state, so a wait state returns at once until PollAsync
			// reports that the packet is finished.
			switch (this.state)
			{
				case States.uploadStep1:
				{
					// The first 32 rows are reset to "0" with invalidModified status, so rows
					// beyond usedPoints stay in that state after the upload.
					for (int idx = 0; idx < 32; idx++)
					{
						InstanceVariable var = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, idx));
						var.ValueStr = "0";
						var.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
						var = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, idx));
						var.ValueStr = "0";
						var.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
						if (densityTempLoad)
						{
							var = tableProcessTemp.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableProcessTemp.ID, idx));
							var.ValueStr = "0";
							var.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
						}
						var = tableCalDate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCalDate.ID, idx));
						var.ValueStr = "0";
						var.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
						var = tableActive.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableActive.ID, idx));
						var.ValueStr = "0";
						var.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
					}

					// Each point owns a block of ten parameter IDs, idx*10 + slot. For example,
					// row 3 uses 31 for X, 32 for Y, 33 for temp, 34 for the date and 35 for the
					// active flag. The wait state reads the results back by these same IDs.
					this.comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

					for (int idx = 0; idx < usedPoints; idx++)
					{
						// Index strings start with appIdx and the row, then a per-value number,
						// then a unit code: a fixed one for X, appUnit for Y and TempCompUnit for
						// process temp.
						comm.AddParameter( (idx * 10)  + 1, 187, true, IndexBytes(appIdx.ToString() + "," 
							+ idx.ToString() + ",0,240") );				//Calibration Point X

						comm.AddParameter( (idx * 10) + 2, 187, true, IndexBytes(appIdx.ToString() + ","
							+ idx.ToString() + ",1,"						//Calibration Point Y
							+ appUnit.ToString()) );		
						if (densityTempLoad)
							comm.AddParameter( (idx * 10) + 3, 187, true, IndexBytes(appIdx.ToString() + "," 
								+ idx.ToString() + ",2,"					//Calibration Point Process Temp
								+ devData.GetVariable("TempCompUnit").ValueInt.ToString()) );		

						comm.AddParameter( (idx * 10) + 4, 188, true, IndexBytes(appIdx.ToString() + ","
							+ idx.ToString()) );							//Calibration Date
						// The active flag uses a single numeric index, row + 109 for "Level" and
						// row + 141 otherwise; for example, row 2 of "Level" gives 111.
						int index = idx;
						if (app == "Level")
							index += 109; //Calibration Point Active
						else
							index += 141;
						if (ptFunc.IsCompatibleVersion("C", devData))
							comm.AddParameter( (idx * 10) + 5, 181, true, IndexBytes(index.ToString()) );
					}
					this.state = States.uploadStep1Wait;
					break;
				}
				case States.uploadStep1Wait:
				{
					// PollAsync returning true means the packet has finished; a commStatus of 0 is
					// treated as success, and any other value goes to setError.
					if (comm.PollAsync())
					{
						this.commStatus = comm.GetCommStatus();
						if(this.commStatus == 0)
						{
							for (int idx = 0; idx < usedPoints; idx++)
							{
								InstanceVariable var = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, idx));
								var.ValueStr = comm.GetDataFloat((idx * 10) + 1).ToString();
								var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
								var = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, idx));
								var.ValueStr = comm.GetDataFloat((idx * 10) + 2).ToString();
								var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
								if (densityTempLoad)
								{
									var = tableProcessTemp.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableProcessTemp.ID, idx));
									var.ValueStr = comm.GetDataFloat((idx * 10) + 3).ToString();
									var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
								}
								var = tableCalDate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCalDate.ID, idx));
								// The date arrives as six bytes: year minus 2000, month, day,
								// hour, minute and second.
								byte[] calBytes = comm.GetDataArray((idx * 10) + 4);
								DateTime calDate;
								try
								{
									// Any exception, such as out-of-range fields or too few bytes,
									// replaces the date with the current local time.
									calDate = new DateTime(2000 + calBytes[0], calBytes[1], calBytes[2], calBytes[3], calBytes[4], calBytes[5]);
								}
								catch
								{
									calDate = DateTime.Now;
								}
								// The device time is shifted by ActualTimeDifference seconds,
								// converted to UTC and stored as an OLE Automation date;
								// downloadCalibrationTime applies the reverse.
								var.ValueDbl = calDate.AddSeconds(devData.GetVariable("ActualTimeDifference").ValueDbl).ToUniversalTime().ToOADate();
								var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
								if (ptFunc.IsCompatibleVersion("C", devData))
								{
									var = tableActive.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableActive.ID, idx));
									var.ValueStr = comm.GetDataInt((idx * 10) + 5).ToString();
									var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
								}
							}
							// Whole tables are marked loaded even though rows from usedPoints up
							// to 31 still hold the cleared "0" values.
							tableX.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
							tableY.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
							if (densityTempLoad)
								tableProcessTemp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
							tableCalDate.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
							if (ptFunc.IsCompatibleVersion("C", devData))
								tableActive.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
							this.state = States.done;
						}
						else
						{
							// On failure the job ends here; none of the tables is marked loaded.
							setError();
						}
					}
					break;
				}
				// The device's current count is read before anything is written, so its old points
				// can be compared afterwards; the index is "14,0" for "Level" and "13,0"
				// otherwise.
				case States.uploadUsedPointsDn:
				{
					this.comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
					if (this.app == "Level")
						comm.AddParameter(1, 181, true, IndexBytes("14,0")); //CalibrationPoints
					else
						comm.AddParameter(1, 181, true, IndexBytes("13,0"));
					
					this.state = States.uploadUsedPointsDnWait;
					break;
				}					
				case States.uploadUsedPointsDnWait:
				{
					if(this.comm.PollAsync())
					{
						this.commStatus = this.comm.GetCommStatus();
						if(this.commStatus == 0)
						{
							// The devTable arrays are sized by the device count, while checkPoints
							// is sized by the local count because it holds one flag per local row.
							devUsedPoints = this.comm.GetDataInt(1);
							devTableX = new string[devUsedPoints];
							devTableY = new string[devUsedPoints];
							devTableProcessTemp = new string[devUsedPoints];
							checkPoints = new bool[usedPoints];
							this.state = States.uploadLinPointsDn;
						}
						else
						{
							setError();
						}
					}
					break;
				}					
				case States.uploadLinPointsDn:
				{
					this.comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

					// Only X, Y and process temp are read, since these are the only values
					// checkLinPoints compares.
					for (int idx = 0; idx < devUsedPoints; idx++)
					{
						comm.AddParameter( (idx * 10) + 1, 187, true, IndexBytes(appIdx.ToString() + "," 
							+ idx.ToString() + ",0,240") );				//Calibration Point X
						comm.AddParameter( (idx * 10) + 2, 187, true, IndexBytes(appIdx.ToString() + ","
							+ idx.ToString() + ",1,"						//Calibration Point Y
							+ appUnit.ToString()) );		
						if (densityTempLoad)
							comm.AddParameter( (idx * 10) + 3, 187, true, IndexBytes(appIdx.ToString() + "," 
							+ idx.ToString() + ",2,"					//Calibration Point Process Temp
							+ devData.GetVariable("TempCompUnit").ValueInt.ToString()) );		
					}
					this.state = States.uploadLinPointsDnWait;
					break;
				}
				case States.uploadLinPointsDnWait:
				{
					if(this.comm.PollAsync())
					{
						this.commStatus = this.comm.GetCommStatus();
						if(this.commStatus == 0)
						{
							for (int idx = 0; idx < devUsedPoints; idx++)
							{
								// The values are stored as float.ToString() text, the same form
								// the upload writes into ValueStr, so the comparison is done on
								// strings.
								devTableX[idx] = this.comm.GetDataFloat((idx * 10) + 1).ToString();
								devTableY[idx] = this.comm.GetDataFloat((idx * 10) + 2).ToString();
								if (densityTempLoad)
									devTableProcessTemp[idx] = this.comm.GetDataFloat((idx * 10) + 3).ToString();
							}
							this.state = States.download;
						}
						else
						{
							setError();
						}
					}
					break;
				}
				case States.download:
				{
					this.comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
					// Each local row is gathered into a LinearisationValues object so that all of
					// its values move together when the rows are sorted.
					LinearisationValues[] valueArray = new LinearisationValues[usedPoints];

					for (int idx = 0; idx < usedPoints; idx++)
					{
						valueArray[idx] = new LinearisationValues();
						// X keeps its fractional part for the sort and the value written back.
						valueArray[idx].SortedXVal = (tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, idx)).ValueDbl);
						valueArray[idx].SortedYVal = (tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, idx)).ValueDbl);
						if (densityTempLoad)
							valueArray[idx].SortedTempVal = (tableProcessTemp.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableProcessTemp.ID, idx)).ValueDbl);
						if (ptFunc.IsCompatibleVersion("C", devData))
							valueArray[idx].SortedActive = tableActive.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableActive.ID, idx)).ValueInt;
						valueArray[idx].SortedCalDate = (tableCalDate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCalDate.ID, idx)).ValueDbl);
					}
					// Sorts ascending by X through CompareTo. For example, X values 5, 2, 9 become
					// 2, 5, 9, and each Y, temp, active flag and date travels with its X.
					// Array.Sort is not stable, so rows with equal X may come out in either order.
					Array.Sort(valueArray);

					for (int idx = 0; idx < usedPoints; idx++)
					{
						// Sorted row idx is written back into instance row idx, which reorders the
						// local table too; the ValueStr produced after setting ValueDbl is the
						// text sent to the device.
						InstanceVariable var = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, idx));

						comm.AddParameter( (idx * 10) + 1, 187, true, IndexBytes(appIdx.ToString() + "," 
							+ idx.ToString() + ",0,240") );				//Calibration Point X
						var.ValueDbl = valueArray[idx].SortedXVal;
						comm.SetData((idx * 10) + 1, var.ValueStr);

						var = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, idx));

						comm.AddParameter( (idx * 10) + 2, 187, true, IndexBytes(appIdx.ToString() + ","
							+ idx.ToString() + ",1,"						//Calibration Point Y
							+ appUnit.ToString()) );		
						var.ValueDbl = valueArray[idx].SortedYVal;
						comm.SetData((idx * 10) + 2, var.ValueStr);
						if (densityTempLoad)
						{
							var = tableProcessTemp.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableProcessTemp.ID, idx));

							comm.AddParameter( (idx * 10) + 3, 187, true, IndexBytes(appIdx.ToString() + "," 
								+ idx.ToString() + ",2,"					//Calibration Point Process Temp
								+ devData.GetVariable("TempCompUnit").ValueInt.ToString()) );		
							var.ValueDbl = valueArray[idx].SortedTempVal;
							comm.SetData((idx * 10) + 3, var.ValueStr);
						}
						if (ptFunc.IsCompatibleVersion("C", devData))
						{
							int index = idx;
							if (app == "Level")
								index += 109; //Calibration Point Active
							else
								index += 141;
							var = tableActive.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableActive.ID, idx));
							// In this packet the active flag uses slot 4, because dates are not
							// sent until downloadCalibrationTime.
							comm.AddParameter( (idx * 10) + 4, 181, true, IndexBytes(index.ToString()) );
							var.ValueDbl = valueArray[idx].SortedActive;
							comm.SetData((idx * 10) + 4, var.ValueStr);
						}
						// The date is only stored locally here, in sorted order; it is sent in
						// downloadCalibrationTime, after checkLinPoints has run.
						var = tableCalDate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCalDate.ID, idx));
						var = tableCalDate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCalDate.ID, idx));
						var.ValueDbl = (valueArray[idx].SortedCalDate);
					}

					this.state = States.downloadWait;
					break;
				}
				case States.downloadWait:
				{
					// Progress is refreshed on every call, including calls where the packet has
					// not finished.
					this.progress = this.comm.GetProgress();
					if(this.comm.PollAsync())
					{
						this.commStatus = this.comm.GetCommStatus();
						if(this.commStatus == 0)
						{
							for (int idx = 0; idx < usedPoints; idx++)
							{
								InstanceVariable var = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, idx));
								var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
								var = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, idx));
								var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
								if (densityTempLoad)
								{
									var = tableProcessTemp.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableProcessTemp.ID, idx));
									var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
								}
								if (ptFunc.IsCompatibleVersion("C", devData))
								{
									var = tableActive.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableActive.ID, idx));
									var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
								}
							}
							// tableCalDate is not marked here; it is marked only after the dates
							// have been written successfully.
							tableX.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
							tableY.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
							if (densityTempLoad)
								tableProcessTemp.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
							if (ptFunc.IsCompatibleVersion("C", devData))
								tableActive.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
							this.state = States.downloadUsedPoints;
						}
						else
						{
							setError();
						}
					}
					break;
				}
				// The count is written after the points, so it is sent only when the point
				// download has succeeded.
				case States.downloadUsedPoints:
				{
					this.comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

					if (this.app == "Level")
						comm.AddParameter(1, 181, true, IndexBytes("14,0")); //CalibrationPoints
					else
						comm.AddParameter(1, 181, true, IndexBytes("13,0")); //CalibrationPoints
					comm.SetData(1, usedPoints);
					this.state = States.downloadUsedPointsWait;
					break;
				}					
				case States.downloadUsedPointsWait:
				{
					this.progress = this.comm.GetProgress();
					if(this.comm.PollAsync())
					{
						this.commStatus = this.comm.GetCommStatus();
						if(this.commStatus == 0)
							this.state = States.checkLinPoints;
						else
							setError();
					}
					break;
				}
				case States.checkLinPoints:
				{
					// A row is flagged true when its X and Y strings, and temp when loaded, equal
					// those of any device row. Each inner pass resets the flag, and the first
					// match breaks out of the loop. For example, a local row (2, 7) matching
					// device row 4 stays true. If devUsedPoints is 0, the inner loop never runs
					// and every flag stays false.
					for (int idx = 0; idx < usedPoints; idx++)
					{
						varX = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, idx));
						varY = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, idx));
						if (densityTempLoad)
							varTemp = tableProcessTemp.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableProcessTemp.ID, idx));
						for (int idx1 = 0; idx1 < devUsedPoints; idx1++)
						{
							checkPoints[idx] = true;
							if (varX.ValueStr != devTableX[idx1] || varY.ValueStr != devTableY[idx1])
								checkPoints[idx] = false;
							if (densityTempLoad)
							{
								if (varTemp.ValueStr != devTableProcessTemp[idx1])
									checkPoints[idx] = false;
							}
							if (checkPoints[idx] == true) break;
						}
					}						
					this.state = States.downloadCalibrationTime;
					break;
				}
				case States.downloadCalibrationTime:
				{
					this.comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
					DateTime dt;
					for (int idx = 0; idx < usedPoints; idx++)
					{
						// FromOADate yields an unspecified Kind, which ToLocalTime treats as UTC,
						// so this reverses the shift and UTC conversion done on upload.
						InstanceVariable var = tableCalDate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCalDate.ID, idx));
						// A date of 0.0 means no date was set, and a changed point needs a new
						// date, so in both cases the current local time is written instead.
						if(var.ValueDbl != 0.0 && checkPoints[idx])
							dt = DateTime.FromOADate(var.ValueDbl).AddSeconds(-devData.GetVariable("ActualTimeDifference").ValueDbl).ToLocalTime();
						else
							dt = DateTime.Now;
							
						comm.AddParameter( (idx * 10) + 4, 188, true, IndexBytes(appIdx.ToString() + ","
							+ idx.ToString()) );							//Calibration Date

						// Same six-byte layout as on upload; the year minus 2000 must lie between
						// 0 and 255 to fit in its byte.
						byte[] byteTime = { (byte)(dt.Year - 2000), (byte)dt.Month, (byte)dt.Day, (byte)dt.Hour, (byte)dt.Minute, (byte)dt.Second };
						comm.SetDataArray((idx * 10) + 4, byteTime);
					}

					this.state = States.downloadCalibrationTimeWait;
					break;
				}
				case States.downloadCalibrationTimeWait:
				{
					this.progress = this.comm.GetProgress();
					if(this.comm.PollAsync())
					{
						this.commStatus = this.comm.GetCommStatus();
						if(this.commStatus == 0)
						{
							// Dates are marked loaded only when the date packet succeeds, and this
							// completes the download path.
							for (int idx = 0; idx < usedPoints; idx++)
							{
								InstanceVariable var = tableCalDate.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableCalDate.ID, idx));
								var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
							}
							tableCalDate.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
							this.state = States.done;
						}
						else
						{
							setError();
						}
					}
					break;
				}
				case States.done:
				{
					// Reached only after a successful path, because setError sets success and
					// commFunctionState itself.
					this.success = true;
					this.commFunctionState = JobStates.done;
					break;
				}
			}
		}		

		/// <summary>
		/// Sets the Error state and stops the communication
		/// </summary>
		private void setError()
		{
			this.state = States.done;
			// The message is "E", the status and a newline, then the packet's error text; for
			// example, status 5 gives "E5" on its first line.
			this.errorMessage = "E" + this.comm.GetCommStatus().ToString() + "\n" + this.comm.GetErrorText();
			this.success = false;
			this.commFunctionState = JobStates.done;
		}

		/// <summary>
		/// Returns the tableX from the ParamTable 
		/// </summary>
		/// <returns>The tableX Field in the ParamTable</returns>
		public InstanceVariableArray GetTableX()
		{
			return this.tableX;
		}

		/// <summary>
		/// Returns the tableY from the ParamTable 
		/// </summary>
		/// <returns>The tableY Field in the ParamTable</returns>
		public InstanceVariableArray GetTableY()
		{
			return this.tableY;
		}
		public override void Cancel()
		{
			// Releases the packet in flight, if any packet has been created; the state is left
			// unchanged.
			if(this.comm != null)
				this.comm.Release();
		}
		/// <summary>
		/// Returns true when the ChangeCounterLinData counter for this application exists and
		/// differs, or when the X or Y table is not marked allDataLoaded. A missing counter alone
		/// does not force a transfer.
		/// </summary>
		public bool UpDnloadRequired(ArrayList changeCounters)
		{
			bool ret = false;

			string linInsTab = "ChangeCounterLinData" + app;
			// ArrayList.IndexOf matches by Equals, so the lookup depends on how ChangeCounter
			// compares a new instance built from the name alone.
			int idx = changeCounters.IndexOf(new ChangeCounter(linInsTab));
			if(! (idx < 0))
			{
				if(! ((ChangeCounter)changeCounters[idx]).IsEqual())
				{
					ret = true;
				}
			}
			if(! (tableX.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
			{
				ret = true;
			}
			if(! (tableY.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
			{
				ret = true;
			}
			return ret;
		}

		#region internal class
		/// <summary>
		/// One table row held during the download sort; ordering uses only X.
		/// </summary>
		private class LinearisationValues : IComparable
		{
			private double sortedXVal;
			private double sortedYVal;
			private double sortedTempVal;
			private double sortedCalDate;
			private int sortedActive;

			public LinearisationValues()
			{}

			public double SortedXVal
			{
				set { sortedXVal = value; }
				get { return sortedXVal; }
			}

			public double SortedYVal
			{
				set { sortedYVal = value; }
				get { return sortedYVal; }
			}

			public double SortedTempVal
			{
				set { sortedTempVal = value; }
				get { return sortedTempVal; }
			}

			public double SortedCalDate
			{
				set { sortedCalDate = value; }
				get { return sortedCalDate; }
			}

			public int SortedActive
			{
				set { sortedActive = value; }
				get { return sortedActive; }
			}

			public int CompareTo(Object obj)
			{
				// Ascending order by sortedXVal: returns -1 when the other object's X is larger.
				// Any object that is not a LinearisationValues compares as equal.
				if (obj is LinearisationValues)
				{
					double tempVal = (obj as LinearisationValues).sortedXVal;
					if (tempVal > sortedXVal) return -1;
					else if (tempVal == sortedXVal) return 0;
					else return 1;
				}
				else return 0;
			}
		}
		#endregion
		
		/// <summary>
		/// uploadStep2 to uploadStep3Wait are not handled in DoJob; if the state were set to one of
		/// them, DoJob would do nothing on each call.
		/// </summary>
		private enum States
		{
			uploadStep1 = 0,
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
	}
}
