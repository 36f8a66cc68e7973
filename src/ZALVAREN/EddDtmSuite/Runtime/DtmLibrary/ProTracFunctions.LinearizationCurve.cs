/*
 * Supplies selection lists, visibility flags and table data for trend, event list and device test
 * views, and builds a calibration curve from stored calibration points. The event table
 * deserializes the EventHistory variable, filters it by ErrorOverviewFilterSelection, formats
 * status and parameter entries into six text columns and sorts them newest first. A sibling check
 * compares the highest stored event ids with the device's current counters to tell whether newer
 * events exist. The curve class reads the application type and picks the point, activation and
 * count variables and a regression formula to match. It splits points into active and deactivated
 * lists and keeps the fitted curve, correlation status and axis ranges; until LoadCurve runs, only
 * the constructor's defaults are set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	#region Functions

	public partial class ProTracFunctions:PlicsMethods
	{
		#region Enum

		/// <summary>
		/// Members take implicit values from 0 (undefined) to 19 (weighScaleSumMaster), and
		/// ApplicationTypeSel is cast straight to this enum, so inserting or reordering a member
		/// shifts every later value.
		/// </summary>
		public enum Applications
		{
			undefined,
			level,
			density,
			pointLevel,
			massFlow,
			weighScale,
			summationSlave,
			xRayAlarm,
			stdSlave,
			vaporCompensation,
			weighScaleSumSlave,
			normCompensation,
			densityAbsCoefficient,
			densityCalibration,
			pointLevelNAMUR,
			levelSumSlave,
			volFlow,
			normalFlow,
			summationMaster,
			weighScaleSumMaster
		}

		/// <summary>
		/// calDynamic is 0 and calStatic is 1 by position.
		/// </summary>
		public enum CalibrationMode
		{
			calDynamic,
			calStatic
		}

		/// <summary>
		/// Values start at 10001, so ValueUnitTagGraph is 10002, ValueRelayState 10003 and Values2
		/// 10004.
		/// </summary>
		public enum DisplayViewSelection
		{
			ValueUnitTag = 10001,
			ValueUnitTagGraph,
			ValueRelayState,
			Values2
		}

		public enum FlowInputMode
		{
			none,
			current,
			frequency
		}

		/// <summary>
		/// Explicit values mix with implicit ones: autoStandardize follows summation as 2, xRay is
		/// set to 3, and vapor, temperature, flow and processSpeed continue as 4 to 7. moist is set
		/// to 8, so norm, autoNullrate, xRaySuppression and density are 9 to 12.
		/// </summary>
		public enum InputTypes
		{
			summation = 1,          // Summation
			autoStandardize,        // Auto-Standardize    
			xRay = 3,               // X-Ray
			vapor,                  // Dampfdruck -> PTP
			temperature,            // Temperatursonde -> PTP
			flow,                   // Flow Control Mode
			processSpeed,			// Prozessgeschwindigkeit -> PTC
			moist = 8,              // Dampfdruck -> PTA
			norm,                   // Norm -> PTA
			autoNullrate,           // Auto Null Rate -> PTP,PTA
			xRaySuppression,        // X-Ray Suppression -> PTP,PTA
			density
		}

		public enum ProcessSpeedInputMode
		{
			none,
			current,
			frequency,
			lineDownContact
		}

		//Device classes
		public enum ProtracDeviceClass
		{
			/// <summary>
			/// Positional values: undefined 0, soliAndFiber 1, mini 2, weigh 3.
			/// </summary>
			undefined,
			soliAndFiber,		// PTP (SOLI, FibreControl), PTP-AE, ProTrac-AE
			mini,				// ProTrac-Mini, ProTrac-MiniAE
			weigh				// ProWeigh
		}

		public enum enAnalogInput
		{
			/// <summary>
			/// Numbering starts at 1, so inpAnalogFlow is 4; the enEDigInput members below likewise
			/// run from 1 to 5.
			/// </summary>
			inpAnalogBS = 1,
			inpAnalogTC,
			inpAnalogMoist,
			inpAnalogFlow
		}

		public enum enDigInput
		{
			inpDigXRay = 1,
			inpDigBS,
			inpDigAS,
			inpDigFlow,
			inpDigAutoNullRate
		}

		public enum enEBType
		{
			/// <summary>
			/// Sixteen positional members run from ebTypNull 0 to ebTypBsStop 15.
			/// </summary>
			ebTypNull,
			ebTypCounts,
			ebTypGaugeTemp,
			ebTypSumSlave,
			ebTypAutoStdDig,
			ebTypAutoStd,
			ebTypVC,
			ebTypXrayDig,
			ebTypXray,
			ebTypTC,
			ebTypFlowDig,
			ebTypFlow,
			ebTypBsConst,
			ebTypBsAnalog,
			ebTypBsDig,
			ebTypBsStop

		}

		/// <summary>
		/// trgCounts is 0 and trgProcessValue 1; trgCurrent jumps to 5, so the following members
		/// are 6 to 10 and the values 2 to 4 have no member.
		/// </summary>
		public enum enTrgType
		{
			trgCounts,
			trgProcessValue,
			trgCurrent = 5,
			trgFb1value,
			trgFb2value,
			trgFb3value,
			trgPMValue,
			trgGaugeTemp
		}

		// Values of DampingFilterType, XRayAdjustMode (0: only the minimum count
		// rate is set, the maximum follows) and DataCollectMode.
		public enum DampingFilter { Auto = 1 }
		public enum XRayAlarmMode { XRayAdjustCountMin = 0, XRayAdjustCountMaxMin = 1 }
		public enum DataCollectionMode { collectionModeManually = 0, collectionModeAutomatic = 1 }
		public enum GeneralYesNo { Yes = 1 }
		// Slave output setting (SsSlaveOutput, XRaySlaveOutput, VaporSlaveOutput, ...): 1 outputs the measured value.
		public enum enOutput { scan = 1 }
		// Codes of RelayValueSel (0 count rate, 1 signal quality, 5 X-ray alarm) and of DisplayValueSel (15 temperature).
		public enum XRayValue { Countrate = 0, Signalqualitaet = 1, XRayRelay = 5, XRayOberflaechentemperatur = 15 }

		#endregion Enum

		#region LinearizationTableFunctions - HostToDTM

		/// <summary>
		/// Offers the two trend trigger comparisons as codes "0" for less-than and "1" for
		/// greater-than, the same codes TriggerCondition turns back into symbols.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		public SelectionList TrendStartStopCondition()
		{
			SelectionList lst = new SelectionList();

			lst.Items.Add(new SelctionListItem("0", "<"));
			lst.Items.Add(new SelctionListItem("1", ">"));

			return lst;
		}

		/// <summary>
		/// Builds the trend recording mode list with codes "0" to "2"; only the display texts come
		/// from the language dictionary, so the codes stay fixed whatever language is active.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		public SelectionList TrendRecordMode(DtmMethodArgument arg)
		{
			SelectionList lst = new SelectionList();

			lst.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("6263")));					// 6263 "konstanter Takt"
			lst.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("6262")));					// 6262 "alarmgesteuert"
			lst.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("userA_sId_466")));		// userA_sId_466 "externer Trigger"

			return lst;
		}

		/// <summary>
		/// Writes the code returned by TrendTriggerUnitCode into the TrendTriggerUnit variable,
		/// overwriting whatever unit it held.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("TrendTriggerUnit")]
		[UsedFunctions("TrendTriggerUnitCode")]
		public void SetTrendTriggerUnitCode(DtmMethodArgument arg)
		{
			// Aktuelle Einheitencodierung und Variablenbezeichner sind identisch
			arg.Variables.GetVariable("TrendTriggerUnit").ValueInt = TrendTriggerUnitCode(arg);
		}

		#endregion LinearizationTableFunctions - HostToDTM


		#region Trend

		/// <summary>
		/// Always true, so the trend is shown as a P3 trend whatever the device state.
		/// </summary>
		[DtmFunction("Trend / Messwertspeicher wird als P3-Trend angezeigt")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override bool ShowAsP3Trend()
		{
			return true;
		}

		/// <summary>
		/// Condition 0 gives "&lt;"; every other value, including negative or unknown ones, gives
		/// "&gt;".
		/// </summary>
		[DtmFunction("Größer / Kleiner als für Trigger Werte")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override string TriggerCondition(int iCondition)
		{
			if (iCondition == 0)
				return "<";
			else
				return ">";
		}

		#endregion Trend


		#region Ereignisliste

		/// <summary>
		/// Always returns false, so the branch that needs SIL Verify and Lock is never taken.
		/// </summary>
		[DtmFunction("Verzweigung SIL Verify&Lock")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool BranchActionSilVerifyAndLock(DtmMethodArgument arg)
		{
			bool blIsRequired = false;
			return blIsRequired;
		}

		/// <summary>
		/// Hands the DeviceState variable to the shared error info helper, with a selector that
		/// picks the reason texts of the status entry.
		/// </summary>
		[DtmFunction("Gerätestatus mit Fehlertext ausgeben")]
		[UsedVariables("DeviceStatusAscii_DeviceStatusAscii,ZalvarenState")]
		[UsedFunctions("")]
		public string ErrorReasonValueFunction(DtmMethodArgument arg)
		{
			return ErrorInfoTextValueFunction("DeviceState", arg, c => c.ReasonTexte);
		}

		/// <summary>
		/// Same path as ErrorReasonValueFunction, but the selector picks the removal texts instead
		/// of the reason texts.
		/// </summary>
		[DtmFunction("Gerätestatus mit Fehlertext ausgeben")]
		[UsedVariables("DeviceStatusAscii_DeviceStatusAscii,ZalvarenState")]
		[UsedFunctions("")]
		public string ErrorRemovalValueFunction(DtmMethodArgument arg)
		{
			return ErrorInfoTextValueFunction("DeviceState", arg, c => c.RemovalTexte);
		}

		#endregion Ereignisliste

		#region Funktion

		/// <summary>
		/// The device test can only be created while the device is online.
		/// </summary>
		[DtmFunction("Funktion: Gerätetest erstellen")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override bool DeviceTestFunctionAvailable(DtmMethodArgument arg)
		{
			return (IsOnline(arg));
		}

		/// <summary>
		/// Hidden until the device test has finished. After that, results are read and the entry
		/// shows when the current test result holds a value, whether that value is pass or fail; a
		/// result that was never set keeps it hidden.
		/// </summary>
		[DtmFunction("Prüfung Stromausgang?")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override bool TestCurrentOutputVisible(DtmMethodArgument arg)
		{
			if (IsDeviceTestFinished(arg))
			{
				GetMetrologyTestResults(arg);
				return _metrologyTestResults.IsCurrentTestSuccessfull.HasValue;
			}
			return false;
			
		}
		#endregion Funktion

		#region Histories functions

		/// <summary>
		/// Builds the event overview table from the stored history. Each status or parameter entry
		/// that passes the filter becomes a six-column text record keyed by its event date. The
		/// records are sorted newest first and then copied cell by cell into a table that the user
		/// may re-sort.
		/// </summary>
		[DtmFunction("Tabellen-Daten für Event-Liste")]
		[UsedVariables("EventHistory")]
		[UsedFunctions("")]
		public TableValues GetErrorOverviewTableGridValues(DtmMethodArgument arg)
		{
			ProTracFunctions functions = (ProTracFunctions)GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
			UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);

			EventHistory eventHistory = new EventHistory();
			eventHistory.Deserialize(arg.Variables.GetVariable("EventHistory").ValueStr);

			EventListLabels eventListLabels = arg.Context.EventListLabels.GetData() as EventListLabels;
			SelectionLists eventListEnums = arg.Context.EventListEnums.GetData() as SelectionLists;
			Transactions transactions = arg.Context.TransactionsList.GetData() as Transactions;

			// Bit 1 of the filter selects status events and bit 2 parameter changes. A stored 0 is
			// widened to 0xFF so both kinds show; for example, 2 shows only parameter changes and
			// 3 shows both.
			int iFilterSelection = arg.Variables.GetVariable("ErrorOverviewFilterSelection").ValueInt;
			if (iFilterSelection == 0)
				iFilterSelection = 0xFF;		// alles anzeigen

			int iColumns = 6;
			int iOutputRow = 0;
			List<KeyValuePair<long, string[]>> eventCollection = new List<KeyValuePair<long, string[]>>();

			// An entry that is neither a status item nor a parameter item adds no row, so the row
			// count can be below eventHistory.Count.
			for (int i = 0; i < eventHistory.Count; i++)
			{
                if (eventHistory[i] is EventHistoryStatusItem && ((iFilterSelection & 1) != 0))
				{
					EventHistoryStatusItem eventStatusItem = eventHistory[i] as EventHistoryStatusItem;
                    string[] eventRecord = new string[iColumns];
                    // Status columns in order: NAMUR icon path, local time, event type, status id,
                    // status text and service code.
                    eventRecord[0] = DeviceStatusNamurNoIcon(eventStatusItem.DeviceNamur);
					eventRecord[1] = eventStatusItem.EventDateTime.ToLocalTime().ToString();  // convert UTC time to local time
					eventRecord[2] = eventStatusItem.EventTypeString(arg);
					string statusId = functions.GetStatusId(arg, eventStatusItem.EventZalvarenCode, eventStatusItem.EventNamur);
					string NamurStatusText = functions.NamurStatusText(arg, eventStatusItem.EventNamur.ToString());
					// When a NAMUR text exists it is appended in parentheses, so status id X with
					// NAMUR text T shows as "X (T)"; an empty NAMUR text leaves the id alone.
					if (NamurStatusText!="")statusId += " ("+NamurStatusText+")";
					eventRecord[3] = statusId;
					eventRecord[4] = functions.GetStatusText(arg, eventStatusItem.EventZalvarenCode);
					eventRecord[5] = eventStatusItem.EventZalvarenService.ToString();
					// The raw EventDate is kept as the sort key, because the formatted local-time
					// string in column 1 would not sort chronologically.
					eventCollection.Add(new KeyValuePair<long, string[]>(eventStatusItem.EventDate, eventRecord));
					iOutputRow++;
				}
				if (eventHistory[i] is EventHistoryParameterItem && ((iFilterSelection & 2) != 0))
				{
					EventHistoryParameterItem eventParameterItem = eventHistory[i] as EventHistoryParameterItem;
					string[] eventRecord = new string[iColumns];
					// Parameter changes get a fixed pencil bitmap instead of a NAMUR icon; column
					// 3 holds who changed the value, column 4 the parameter label and column 5 the
					// formatted value.
					eventRecord[0] = Path.Combine("misc", "stift-klein.bmp");
					eventRecord[1] = eventParameterItem.EventDateTime.ToLocalTime().ToString();  // convert UTC time to local time
					eventRecord[2] = arg.Dictionary.Text("userA_sId_487");		// Parameterwert geändert
					eventRecord[3] = eventParameterItem.EventItemChangedBy(arg);
					eventRecord[4] = functions.GetEventListParameterLabel(arg, eventParameterItem.Index, eventParameterItem.Vvo2Index, transactions, eventListLabels);
					eventRecord[5] = functions.GetEventListParameterValue(
						arg, 
						eventParameterItem, 
						transactions, 
						eventListLabels, 
						eventListEnums, 
						unitList);
					eventCollection.Add(new KeyValuePair<long, string[]>(eventParameterItem.EventDate, eventRecord));
					iOutputRow++;
				}
			}

			//sort events from last to first
			eventCollection.Sort(delegate(KeyValuePair<long, string[]> x, KeyValuePair<long, string[]> y)
			{
				// sort the descending by date
				int chk = x.Key.CompareTo(y.Key);
				// The comparison is inverted so that later dates come first: for dates 5 and 9 the
				// comparer returns 1, which puts 9 ahead. List.Sort is not stable, so entries with
				// equal dates can appear in any order.
				if (chk == 0) return 0;
				else if (chk == 1) return -1;
				else return 1;
			}
			);

			iOutputRow = 0;
			//Datenübergabe an Tabelle
			TableValues eventTable = new TableValues(iColumns, eventCollection.Count);
			// Rows are filled in the sorted order; AllowSort only lets the view re-sort them
			// afterwards.
			eventTable.AllowSort = true;
			foreach (KeyValuePair<long, string[]> evt in eventCollection)
			{
				eventTable.TableCols[0].TableRows[iOutputRow] = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCell() { Text = evt.Value[0] };
				eventTable.TableCols[1].TableRows[iOutputRow] = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCell() { Text = evt.Value[1] };
				eventTable.TableCols[2].TableRows[iOutputRow] = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCell() { Text = evt.Value[2] };
				eventTable.TableCols[3].TableRows[iOutputRow] = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCell() { Text = evt.Value[3] };
				eventTable.TableCols[4].TableRows[iOutputRow] = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCell() { Text = evt.Value[4] };
				eventTable.TableCols[5].TableRows[iOutputRow] = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCell() { Text = evt.Value[5] };
				iOutputRow++;
			}

			return eventTable;
		}

		/// <summary>
		/// Detect, if new events have occurred in the device.
		/// </summary>
		/// <param name="arg"></param>
        /// <returns></returns>
		public bool ErrorOverviewTableNewValuesAvailable(DtmMethodArgument arg)
		{
			// Both maxima start at 0, so with an empty history any positive device counter counts
			// as new events.
			uint iLastEventListId = 0;
			uint iLastParameterListId = 0;

			EventHistory eventHistory = new EventHistory();
			eventHistory.Deserialize(arg.Variables.GetVariable("EventHistory").ValueStr);

			// Status and parameter entries are tracked separately because the device keeps a
			// separate counter for each list.
			for (int i = 0; i < eventHistory.Count; i++)
			{
				EventHistoryStatusItem eventStatusItem = eventHistory[i] as EventHistoryStatusItem;
				if (eventStatusItem != null)
				{
					if (eventStatusItem.EventId > iLastEventListId)
					{
						iLastEventListId = eventStatusItem.EventId;
					}
				}
				EventHistoryParameterItem eventParameterItem = eventHistory[i] as EventHistoryParameterItem;
				if (eventParameterItem != null)
				{
					if (eventParameterItem.EventId > iLastParameterListId)
					{
						iLastParameterListId = eventParameterItem.EventId;
					}
				}
			}

			// New events exist when either device counter is past the highest id in the stored
			// history. For example, stored status ids up to 41 and a current event id of 43 return
			// true.
			if (arg.Variables.GetVariable("EventStorageStatus_CurrentEventId").ValueInt > iLastEventListId)
			{
                return true;
			}
			else if (arg.Variables.GetVariable("ParamModifStorageStatus_CurrentParameterModificationId").ValueInt > iLastParameterListId)
			{
                return true;
			}

			//no new events
			return false;
		}

		/// <summary>
		/// Shows the new values hint only when online and newer events exist; together with the
		/// method below, at most one of the two is true, and both are false while offline.
		/// </summary>
		public bool ErrorOverviewTableNewValuesVisible(DtmMethodArgument arg)
		{
			return IsOnline(arg) && ErrorOverviewTableNewValuesAvailable(arg);
		}

		public bool ErrorOverviewTableNoNewValuesVisible(DtmMethodArgument arg)
		{
			return IsOnline(arg) && !ErrorOverviewTableNewValuesAvailable(arg);
		}

		#endregion Histories functions

		#region DTM Events

		/// <summary>
		/// Always true, whatever sub device type is passed.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override bool DtmEventsAvailable(string subDeviceTypeId)
		{
			return true;
		}

		#endregion
		
		#region Helper

		/// <summary>
		/// Maps NAMUR status 0 to 4 (ok, under test, maintenance required, off specification,
		/// failure) to icon paths under "misc"; any other byte gives an empty string, which leaves
		/// the icon cell empty.
		/// </summary>
		internal static string DeviceStatusNamurNoIcon(byte no)
		{
			switch (no)
			{
				case 0: return Path.Combine("misc", "device ok.ico");
				case 1: return Path.Combine("misc", "device under test.ico");
				case 2: return Path.Combine("misc", "device maintenance required.ico");
				case 3: return Path.Combine("misc", "device off specification.ico");
				case 4: return Path.Combine("misc", "device failure.ico");
				default:
					return "";
			}
		}

		#endregion Helper

	}
	#endregion Functions
	
	#region Class LinearizationCurve

	/// <summary>
	/// Holds one calibration curve: the active and deactivated points, the fitted regression curve,
	/// axis texts and ranges, and the correlation status with its texts. The constructor only sets
	/// defaults; LoadCurve fills the data from the instance variables of arg.
	/// </summary>
	public class ProTracLinCurve
	{
		#region Membervariables

		protected DtmMethodArgument	arg;

		protected string TextAxieXValue;
		protected string TextAxieYValue;
		protected string ErrorTextValue;
		protected string WarningTextValue;

		protected double MinXValue;
		protected double MaxXValue;
		protected double MinYValue;
		protected double MaxYValue;

		/// <summary>
		/// Stays notset until LoadCurve has run a regression on a valid pair of point arrays.
		/// </summary>
		protected ProTracLinRegressionFormularBase.CorrelationStatusEnum CorrelationStatusValue = ProTracLinRegressionFormularBase.CorrelationStatusEnum.notset;

		/// <summary>
		/// Kept as untyped ArrayLists that hold only LinearizationPoint items; the array properties
		/// below rely on that when they copy them.
		/// </summary>
		protected ArrayList LinearizationPointsList = new ArrayList();
		protected ArrayList DeactivatedLinearizationPointsList = new ArrayList();
		protected ArrayList RegressionCurveValues = new ArrayList();

		#endregion Membervariables

		#region Constructor

		/// <summary>
		/// Keeps arg for later calls and sets the axis texts, default ranges and empty lists
		/// through AddInit.
		/// </summary>
		public ProTracLinCurve(DtmMethodArgument arg)
		{
			this.arg = arg;
			AddInit(arg);
		}

		#endregion Constructor

		#region Membervariables access

		/// <summary>
		/// The Y axis text is the unit text for the table's unit code, looked up in unit list 2.
		/// The default ranges are 0 to 1000 on X and 0 to 100 on Y; they last until a regression
		/// supplies a valid range. Both status texts share the same second line and differ only in
		/// their first line.
		/// </summary>
		protected void AddInit(DtmMethodArgument arg)
		{
			UnitList unitList = new UnitList(2);
			ProTracFunctions Functions = new ProTracFunctions();
			int UnitCode = Functions.GetLinTableUnit(arg);
			string unit = unitList.Unit(UnitCode);

			TextAxieXValue = arg.Dictionary.Text("7692");
			TextAxieYValue = unit;
			WarningTextValue = arg.Dictionary.Text("userB_sId_200")+":\n"+arg.Dictionary.Text("userC_sId_345");
			ErrorTextValue = arg.Dictionary.Text("8028")+":\n"+arg.Dictionary.Text("userC_sId_345");
			MinXValue = 0;
			MaxXValue = 1000;
			MinYValue = 0;
			MaxYValue = 100;

			// The lists are replaced rather than cleared, so arrays that callers already received
			// from the properties stay as they were.
			RegressionCurveValues = new ArrayList();
			LinearizationPointsList = new ArrayList();
			DeactivatedLinearizationPointsList = new ArrayList();

			CorrelationStatusValue = ProTracLinRegressionFormularBase.CorrelationStatusEnum.notset;
		}


		public string TextAxieX
		{
			get { return TextAxieXValue; }
		}
		public string TextAxieY
		{
			get { return TextAxieYValue; }
		}
		/// <summary>
		/// Warning and error each map to their own text; notset and every other status give an
		/// empty string.
		/// </summary>
		public string CorrelationStatusText
		{
			get
			{
				switch (CorrelationStatus)
				{
					case ProTracLinRegressionFormularBase.CorrelationStatusEnum.warning: return WarningTextValue;
					case ProTracLinRegressionFormularBase.CorrelationStatusEnum.error:   return ErrorTextValue;
				}
				return "";
			}
		}
		public double MinX
		{
			get { return MinXValue; }
		}
		public double MaxX
		{
			get { return MaxXValue; }
		}
		public double MinY
		{
			get { return MinYValue; }
		}
		public double MaxY
		{
			get { return MaxYValue; }
		}
		/// <summary>
		/// Holds the configured point count, active and deactivated together, as set by LoadCurve;
		/// it is 0 until then.
		/// </summary>
		public int PointsCount
		{
			get;
			internal set;
		}
		public ProTracLinRegressionFormularBase.CorrelationStatusEnum CorrelationStatus
		{
			get { return CorrelationStatusValue; }
		}
 		/// <summary>
 		/// Each call returns a new array copied from the list, so resizing or replacing items in it
 		/// does not change the curve's list.
 		/// </summary>
 		public LinearizationPoint[] LinearizationPoints
		{
			get
			{
				LinearizationPoint[] linPoints = new LinearizationPoint[this.LinearizationPointsList.Count];
				LinearizationPointsList.CopyTo(linPoints);
				return linPoints;
			}
		}
		public LinearizationPoint[] DeactivatedLinearizationPoints
		{
			get
			{
				LinearizationPoint[] linPoints = new LinearizationPoint[this.DeactivatedLinearizationPointsList.Count];
				DeactivatedLinearizationPointsList.CopyTo(linPoints);
				return linPoints;
			}
		}
		public LinearizationPoint[] RegressionCurve
		{
			get
			{
				LinearizationPoint[] linPoints = new LinearizationPoint[this.RegressionCurveValues.Count];
				RegressionCurveValues.CopyTo(linPoints);
				return linPoints;
			}
		}

		/// <summary>
		/// Gibt an, welche Art von Regression angewendet wird.
		/// Muss im Detail jedem Anwender überlassen werden
		/// </summary>
		public string RegressionType
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the used variables.
		/// </summary>
		/// <param name="arg">The arg.</param>
		/// <returns></returns>
		public static string[] GetUsedVariables(DtmMethodArgument arg)
		{
			// Builds a throwaway curve only to read the variable list; the constructor already
			// reads the table unit through arg.
			ProTracLinCurve curve = new ProTracLinCurve(arg);
			return curve.GetUsedVariables();
		}

		/// <summary>
		/// Gets the used variables.
		/// </summary>
		/// <returns></returns>
		public string[] GetUsedVariables()
		{
			// ApplicationTypeSel is always listed, because the rest of the list depends on it.
			ArrayList variables = new ArrayList();
			variables.Add("ApplicationTypeSel");
			ProTracFunctions functions = new ProTracFunctions();
			ProTracFunctions.Applications application = (ProTracFunctions.Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
			// Level and summationSlave add nothing more. The weigh scale cases list either the
			// flow or the mass point variable, chosen by the same WeighAdjustUnitMassFlow check
			// that LoadCurve uses. Every other application lists the density and absorption
			// inputs.
			switch (application)
			{
				case ProTracFunctions.Applications.level:
				case ProTracFunctions.Applications.summationSlave:
					break;
				case ProTracFunctions.Applications.weighScale:
				case ProTracFunctions.Applications.weighScaleSumSlave:
					variables.Add("WeighCalibrationPointCountRate");
					if (functions.WeighAdjustUnitMassFlow(arg))
						variables.Add("WeighCalibrationPointFlow");
					else
						variables.Add("WeighCalibrationPointMass");
					variables.Add("WeighCalibrationPointActive");
					variables.Add("WeighCalibrationPoints");	//Anzahl
					variables.Add("WeighCalibrationNullRate");
					break;
				default:
					variables.Add("AdjDensityAbsCoeff");
					variables.Add("SourceTypeSel");
					variables.Add("AbsorptionCoeffizientCO60");
					variables.Add("AbsorptionCoeffizientCS137");
					variables.Add("DensityPipeDiameter");
					variables.Add("DensityPipeDiameterUnit");
					break;
			}
			return (string[])variables.ToArray(typeof(string));
		}

		#endregion Membervariables access
		#region LinearizationPoints

		/// <summary>
		/// Rebuilds the curve from the current variables: it clears the three lists, picks the
		/// point arrays and a regression formula for the application type, and splits the points
		/// into active and deactivated. It then fits the curve to the active points only and takes
		/// the status and any valid axis ranges from the regression.
		/// </summary>
		public void LoadCurve()
		{
			LinearizationPointsList.Clear();
			DeactivatedLinearizationPointsList.Clear();
			RegressionCurveValues.Clear();

			ProTracFunctions functions = new ProTracFunctions();

			InstanceVariableArray vArrayX = null;
			InstanceVariableArray vArrayY = null;
			InstanceVariableArray vArrayActivated = null;

			int pointCnt;
			UnitList unitList = new UnitList(2);
			int unit = functions.GetLinTableUnit(arg);
			string unitText = unitList.Unit(unit);

			// Density and thickness start as NaN and stay NaN if they cannot be read, so the
			// density formulas receive NaN rather than an exception.
			ProTracLinRegressionFormularBase regressionObject = null;
			double density = double.NaN, thickness = double.NaN, density1 = double.NaN, density2 = double.NaN;
			ProTracFunctions.Applications application = (ProTracFunctions.Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
			switch (application)
			{
				case ProTracFunctions.Applications.level:
				case ProTracFunctions.Applications.summationSlave:
					vArrayX = arg.Variables.GetVariable("LevelCalibrationPointX") as InstanceVariableArray;
					vArrayY = arg.Variables.GetVariable("LevelCalibrationPointY") as InstanceVariableArray;
					vArrayActivated = arg.Variables.GetVariable("LevelCalibrationPointActive") as InstanceVariableArray;
					RegressionType = "linear";
					pointCnt = arg.Variables.GetVariable("LevelCalibrationPoints").ValueInt;
					regressionObject = new ProTracLinRegressionFormularLinear();		// Level ist immer linear
					break;
				case ProTracFunctions.Applications.weighScale:
				case ProTracFunctions.Applications.weighScaleSumSlave:
					vArrayX = arg.Variables.GetVariable("WeighCalibrationPointCountRate") as InstanceVariableArray;
					if (functions.WeighAdjustUnitMassFlow(arg))
						vArrayY = arg.Variables.GetVariable("WeighCalibrationPointFlow") as InstanceVariableArray;
					else
						vArrayY = arg.Variables.GetVariable("WeighCalibrationPointMass") as InstanceVariableArray;
					vArrayActivated = arg.Variables.GetVariable("WeighCalibrationPointActive") as InstanceVariableArray;
					// Unlike the other branches, the weigh branch also passes the null count rate
					// to its formula.
					pointCnt = (int)(uint)(arg.Variables.GetVariable("WeighCalibrationPoints").ValueInt);
					double weighNull = (double)arg.Variables.GetVariable("WeighCalibrationNullRate").ValueDbl;
					RegressionType = "weightrac";                                      
					regressionObject = new	ProTracLinRegressionFormularWeightrac(weighNull);		// Weightrac benötigt Verarbeitung vom Nullwert 
					break;
				default:
					try
					{
						// An adjusted density coefficient that the user has entered wins.
						// Otherwise SourceTypeSel 2 picks the CO60 coefficient, and every other
						// source value picks the CS137 one.
						if (arg.Variables.GetVariable("AdjDensityAbsCoeff").Status != ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.defaultData) // Abgleichdichte
						{
							density = arg.Variables.GetVariable("AdjDensityAbsCoeff").ValueDbl;
						}
						else
						{
							// Absorptionskoeffizient je nach Strahlungsquelle
							if (arg.Variables.GetVariable("SourceTypeSel").ValueInt == 2)
								density = arg.Variables.GetVariable("AbsorptionCoeffizientCO60").ValueDbl;
							else
								density = arg.Variables.GetVariable("AbsorptionCoeffizientCS137").ValueDbl;
						}
						// Thickness is converted to unit code 45 before use. Any exception while
						// reading these variables is swallowed, leaving the affected value NaN.
						if (arg.Variables.GetVariable("DensityPipeDiameter") != null)
						{
							thickness = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityPipeDiameter").ValueDbl, arg.Variables.GetVariable("DensityPipeDiameterUnit").ValueInt, 45, null);
						}
					}
					catch{}
					// The table's unit code picks the formula: 101 to 106, 246 and 249 each have
					// their own, and any other unit code falls back to the exponential formula.
					// Only the weight percent, volume percent, PPA and KgA cases also convert the
					// carrier and product densities.
					switch (unit)
					{
						case 101:			// Grad Brix: 
							RegressionType = "degBrix";
							regressionObject = new ProTracLinRegressionFormularDegBrix(thickness, density);
							break;
						case 103:			// Grad Baume leichte Flüssigkeiten
							RegressionType = "degBaumeLt";
							regressionObject = new ProTracLinRegressionFormularDegBaumeLt(thickness, density);
							break;
						case 102:		// Grade Baume schwere Flüssigkeiten
							RegressionType = "degBaumeHt";
							regressionObject = new ProTracLinRegressionFormularDegBaumeHt(thickness, density);
							break;
						case 105:			// Prozent Feststoffgehalt Gewichtsanteil
							density1 = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityConcentrationCarrier").ValueDbl, arg.Variables.GetVariable("DensityConcentrationUnit").ValueInt, 96, null);
							density2 = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityConcentrationProduct").ValueDbl, arg.Variables.GetVariable("DensityConcentrationUnit").ValueInt, 96, null);
							RegressionType = "percentSolWt";
							regressionObject = new ProTracLinRegressionFormularPercentSolWt(thickness, density, density1, density2);
							break;
						case 106:			// Prozent Feststoffgehalt Volumenanteil
							density1 = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityConcentrationCarrier").ValueDbl, arg.Variables.GetVariable("DensityConcentrationUnit").ValueInt, 96, null);
							density2 = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityConcentrationProduct").ValueDbl, arg.Variables.GetVariable("DensityConcentrationUnit").ValueInt, 96, null);
							RegressionType = "percentSolVol";
							regressionObject = new ProTracLinRegressionFormularPercentSolVol(thickness, density, density1, density2);
							break;
						case 104:			// API
							RegressionType = "API";
							regressionObject = new ProTracLinRegressionFormularApi(thickness, density);
							break;
						case 246:			// PPA
							RegressionType = "PPA";
							density1 = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityConcentrationCarrier").ValueDbl, arg.Variables.GetVariable("DensityConcentrationUnit").ValueInt, 93, null);
							density2 = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityConcentrationProduct").ValueDbl, arg.Variables.GetVariable("DensityConcentrationUnit").ValueInt, 93, null);
							regressionObject = new ProTracLinRegressionFormularPpa(thickness, density, density1, density2);
							break;
						case 249:			// KgA
							RegressionType = "KgA";
							density1 = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityConcentrationCarrier").ValueDbl, arg.Variables.GetVariable("DensityConcentrationUnit").ValueInt, 96, null);
							density2 = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityConcentrationProduct").ValueDbl, arg.Variables.GetVariable("DensityConcentrationUnit").ValueInt, 96, null);
							regressionObject = new ProTracLinRegressionFormularKga(thickness, density, density1, density2);
							break;
						default:
							RegressionType = "exponentiell";
							regressionObject = new ProTracLinRegressionFormularExponentiell(thickness, density);
							break;
					}
					// Density applications read their point arrays after choosing the formula; the
					// formula itself does not depend on these arrays.
					vArrayX = arg.Variables.GetVariable("DensityCalibrationPointX") as InstanceVariableArray;
					vArrayY = arg.Variables.GetVariable("DensityCalibrationPointY") as InstanceVariableArray;
					vArrayActivated = arg.Variables.GetVariable("DensityCalibrationPointActive") as InstanceVariableArray;
					pointCnt = arg.Variables.GetVariable("DensityCalibrationPoints").ValueInt;
					break;
			}

			// Points are read only when both X and Y variables are arrays whose type name ends in
			// InstanceVariableArray. Otherwise the lists stay empty and the correlation status
			// keeps its earlier value.
			if (vArrayY.GetType().ToString().EndsWith("InstanceVariableArray") && vArrayX.GetType().ToString().EndsWith("InstanceVariableArray"))
			{
				bool isActivatedArray = false;
				if (vArrayActivated != null)
				{
					if (vArrayActivated.GetType().ToString().EndsWith("InstanceVariableArray"))
					{
						isActivatedArray = true;
					}
				}

				// Linearisierungspunkte zusammenstellen
				for (int cnt = 0; cnt < pointCnt; cnt++)
				{
					// A point counts as active unless an activation array exists and its entry is
					// 0; without an activation array every point is active. Indexes run up to
					// pointCnt, so the arrays need at least that many entries.
					bool isActivated = true;
					if (isActivatedArray)
					{
						if (vArrayActivated.Variables[cnt].ValueInt == 0)
						{
							isActivated = false;
						}
					}
					if (isActivated)
					{
						// For example, three points with activation flags 1, 0, 1 give two active
						// points and one deactivated point, and PointsCount becomes 3.
						LinearizationPointsList.Add(new LinearizationPoint(vArrayX.Variables[cnt].ValueDbl, vArrayY.Variables[cnt].ValueDbl, true));
					}
					else
					{
						DeactivatedLinearizationPointsList.Add(new LinearizationPoint(vArrayX.Variables[cnt].ValueDbl, vArrayY.Variables[cnt].ValueDbl, false));
					}
				}

				// Only active points go into the regression; deactivated points are kept
				// separately for display and do not affect the fit or the correlation status.
				RegressionCurveValues.AddRange(regressionObject.GetRegressionCurve(LinearizationPoints));
				CorrelationStatusValue = regressionObject.CorrelationStatus;
			}
			// A range is taken over only when its minimum is below its maximum. Otherwise the
			// earlier range stays, which is the constructor default or the range from a previous
			// LoadCurve call, because this method does not reset the ranges.
			if (regressionObject.MinXGraphic < regressionObject.MaxXGraphic)
			{
				MinXValue		= regressionObject.MinXGraphic;
				MaxXValue		= regressionObject.MaxXGraphic;
			}
			if (regressionObject.MinYGraphic < regressionObject.MaxYGraphic)
			{
				MinYValue		= regressionObject.MinYGraphic;
				MaxYValue		= regressionObject.MaxYGraphic;
			}
			// Stores the configured count, not the number of active points.
			PointsCount = pointCnt;
		}
		#endregion LinearizationPoints
	}
	#endregion Class LinearizationCurve
}
