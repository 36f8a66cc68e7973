/*
 * Records a device's measured values into a trend file and manages that file through dialogs.
 * NewFile asks the device's function set for a list of measured values and builds parallel column,
 * menu and range lists, either grouped by blocks or flat. ServiceCallback is the data path: it
 * parses each serialized result, finds values by name in its XML, and appends one timestamped
 * sample per callback while recording is on. Each stored sample, and each new layout, is passed to
 * NewTrendData subscribers. SetEnv reacts to connection-state changes by switching recording on,
 * or by appending a closing sample when communication ends. The shared flags bRecordOn, bNewTrend,
 * bLoadUnits, bEmptyFile and bFileSaved decide whether values are stored, whether unit data is
 * refreshed, and whether the user is asked to save before a file is replaced.
 */
namespace ZALVAREN.EddDtmSuite.Runtime
{
	using System;
	using System.IO;
	using System.Collections;
	using System.Diagnostics;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Xml;

	using Documentation.Contracts;

	using ZALVAREN.EddDtmSuite.Runtime.Variables;
	using ZALVAREN.EddDtmSuite.Runtime.GUI;
	using ZALVAREN.EddDtmSuite.Runtime.Text;
	using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
	using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

#region DtmTrendManager
	/// <summary>
	/// DtmTrendManager.<br/>
	/// </summary>
	public class DtmTrendManager : TrendManagerBase
	{
		/// <summary>
		/// When true, ServiceCallback fills and stores a sample per callback; when false, the value
		/// lists stay empty, so their count check fails and nothing is stored.
		/// </summary>
		protected bool bRecordOn;
		/// <summary>
		/// Set through the write-only Host property. NewFile and ServiceCallback read online device
		/// data from it, and RecordOn sends actions to it, so it must be set before any of them
		/// runs.
		/// </summary>
		protected IHostInterface host;
		/// <summary>
		/// Built by NewFile, and rebuilt by ServiceCallback in the P3/conductive paths. A non-null
		/// Blocks collection selects the grouped layout; otherwise only Items is used.
		/// </summary>
		protected MvItemInfoList mwList;
		/// <summary>
		/// Set by NewFile and by switching recording on, cleared by OpenFile. Read through
		/// IsRecordFile to decide whether non-dynamic callbacks refresh units.
		/// </summary>
		protected bool bRecordFile;
		/// <summary>
		/// True until the first NewFile. While true, ServiceCallback processes results even when
		/// not recording, and OnParameterChanged starts a file.
		/// </summary>
		protected bool bFirstUpload;
		/// <summary>
		/// True after a new layout until the first stored sample. That first sample also clears
		/// bFileSaved, so the user is asked to save before the file is replaced.
		/// </summary>
		protected bool bEmptyFile;
		/// <summary>
		/// Forces unit and format data to be taken from the next processed dynamic-values callback.
		/// That callback then raises NewTrendData once and clears the flag.
		/// </summary>
		protected bool bLoadUnits;
		protected bool bServiceRecordActive;
		/// <summary>
		/// Connection state seen by the previous SetEnv call with a context, used to act only on
		/// transitions.
		/// </summary>
		protected DtmContext.ConnectionStates lastState;
		/// <summary>
		/// Connection state at the end of the previous ServiceCallback. The P3/conductive path
		/// stores a sample whenever the state differs from this, even if not all statuses are good.
		/// </summary>
		protected DtmContext.ConnectionStates lastServiceRecordState;
		/// <summary>
		/// Item count of the flat list when it was last taken. A different count in the
		/// P3/conductive paths starts a new file, because the column layout no longer fits.
		/// </summary>
		protected int iNrOfMeasValues;
		/// <summary>
		/// Allows recording to switch on at connection in SetEnv, and allows the temp-file save
		/// when service recording ends. SetEnv sets it back to true on each call with a context.
		/// </summary>
		protected bool bAutoLoggingAvailable = true;

		/// <summary>
		/// Constructor
		/// </summary>
		public DtmTrendManager()
		{
			// Later code casts trendFile to DtmTrendV1 to write headers and append data, so it
			// relies on this concrete type.
			this.trendFile = new DtmTrendV1();
			this.bNewTrend = false;
			this.bRecordFile = false;
			this.bFirstUpload = true;
			this.bRecordOn = false;
			this.bEmptyFile = true;
			this.bLoadUnits = true;
			this.lastState = DtmContext.ConnectionStates.noCommSet;
			this.lastServiceRecordState = DtmContext.ConnectionStates.noCommSet;
			iNrOfMeasValues = 0;
			// Runs the property setter. Its temp-file branch needs a previous value of true, so
			// here it only clears the flag, before devData exists.
			ServiceRecordActive = false;
		}
		#region Event NewTrendData
		/// <summary>
		/// Raised with a new layout, with a freshly loaded file, and after each stored sample.
		/// NewFile and ServiceCallback raise it without checking for subscribers, so a handler is
		/// expected to be attached first.
		/// </summary>
		public event NewTrendDataEvent NewTrendData;
		#endregion

		#region Event SetCursor
		/// <summary>
		/// OpenFile raises it to show the wait cursor while a chosen file loads, and to restore the
		/// default cursor afterwards.
		/// </summary>
		public event SetCursorEvent SetCursor;
		#endregion

		#region Event MaximumFileSizeReached
		/// <summary>
		/// Raised during service recording when the file grows past the configured size, or when
		/// NewFile is called on a non-empty file. With a subscriber attached, NewFile then returns
		/// an empty string without starting a file.
		/// </summary>
		public event MaximumFileSizeReachedEvent MaximumFileSizeReached;
		#endregion

		public IHostInterface Host
		{
			set { this.host = value; }
		}

#region SetEnv
		/// <summary>
		/// Set environment.
		/// </summary>
		/// <param name="devData">Device data</param>
		/// <param name="parList"></param>
		/// <param name="context"></param>
		/// <param name="dictionary"></param>
		public override void SetEnv(InstanceVariables devData, Parameters parList, DtmContext context, TextProvider dictionary)
		{
			// A null context only passes through the base call; lastState and
			// bAutoLoggingAvailable are left unchanged.
			base.SetEnv(devData, parList, context, dictionary);

			if (context != null)
			{
				#region Activation of trend recording at establishing connection
				// Only a change of connection state acts. Repeated calls with the same state
				// neither restart recording nor append a stop sample.
				if (context.ConnectionState != this.lastState)
				{
					// start
					if (context.ConnectionState != DtmContext.ConnectionStates.noCommSet)
					{
						// Any state other than noCommSet reached by a transition switches
						// recording on when the autostart option or AutoLoggingAvailable is set.
						// Through the RecordOn setter, this also asks the host to update dynamic
						// variables.
						if (context.SpecificFunctionContext.StartOptions.TrendAutostart || this.AutoLoggingAvailable)
						{
							RecordOn = true;
						}
					}
					// stop -> repeat last value one second later
					if (context.ConnectionState == DtmContext.ConnectionStates.noCommSet)
					{
						TrendData resultData;
						// GetTrendCurve only passes through to the base class. A null result or an
						// empty curve skips the extra sample.
						this.GetTrendCurve(out resultData);
						if (resultData != null)
						{
							int iCurveCount = resultData.GetCurveCount();	// Anzahl Kurven (Spalten)
							// Index of the last sample; it is -1 for an empty curve, and the guard
							// below skips that case.
							int iPosStop = resultData.GetLength() - 1;
							if (iPosStop >= 0)
							{
								double[] dAdd = new double[iCurveCount];
								for (int i = 0; i < iCurveCount; i++)
								{
									dAdd[i] = resultData.GetCurveVal(i, iPosStop);
								}
								// Repeats the last values one second later. Example: a last sample
								// at 10:00:05 with values [2.5, 40] adds [2.5, 40] at 10:00:06,
								// passing 1000 as the third argument, as the RecordOn stop sample
								// also does.
								resultData.AddData(resultData.GetXVal(iPosStop).AddSeconds(1), dAdd, 1000);
							}
						}
					}
				}
				// Stored on every call with a context, so the next call compares against the
				// latest state.
				this.lastState = context.ConnectionState;
				this.bAutoLoggingAvailable = true;
				#endregion
			}
		}
#endregion

		/// <summary>
		/// nach dem Speichern der Messwerte Aufruf von NewFile
		/// </summary>
		/// <param name="sFilepathWithoutExt"></param>
		/// <returns></returns>
		public override string NewFile(string sFilepathWithoutExt)
		{
			// Marking the file saved before calling NewFile() suppresses the save prompt, because
			// the caller has already stored the measured values.
			this.bFileSaved = true;
			this.NewFile();

			// Splits the path into directory and extensionless name. The freshly built temp trend
			// is then saved under the caller's name.
			this.trendFile.SaveFileAs(Path.GetDirectoryName(sFilepathWithoutExt), Path.GetFileName(sFilepathWithoutExt));
			this.bNewTrend = true;
			this.bEmptyFile = false;
			// The name comes from the base class after the save, so it reflects the path just
			// written.
			return this.GetFilename();
		}

		public override string NewFile()
		{
			// Cleared first, so OnParameterChanged does not start another file after this one.
			bFirstUpload = false;
			// During service recording, a file that already holds data is not replaced when a
			// MaximumFileSizeReached handler exists. Without a handler, the method continues and
			// replaces it.
			if (ServiceRecordActive)
			{
				if (trendFile.FileLength > 0)
				{
					if (MaximumFileSizeReached != null)
					{
						MaximumFileSizeReached(this);
						return string.Empty;
					}
				}
			}
			#region check FileSaved
			// An unsaved file triggers a Yes/No/Cancel question. Yes opens SaveFileAs, and an
			// empty path from it calls this method again so the question reappears. No discards
			// the data, and Cancel returns an empty string. Without a context, no question is
			// asked.
			if (!bFileSaved)
			{
				if (context != null)
				{
					string sFilepath = "";
					DialogResult result = context.SpecificFunctionContext.FdtMessageBox(
						dictionary.Text("dev_a_sId_117"), dictionary.Text("35"), MessageBoxButtons.YesNoCancel,
						MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
					if (result == DialogResult.Yes)
					{
						sFilepath = SaveFileAs();
						if (sFilepath == "")
							return NewFile();		// Recall because after saving i could have selected cancel -> so view the Dialog again
					}
					else if (result == DialogResult.Cancel)
					{
						return "";	// stop
					}
				}
			}
			#endregion

			// The new file starts out as saved, so replacing it again before any sample is stored
			// asks nothing.
			bFileSaved = true;
			bRecordFile = true;
			// Closed before the temp file is deleted and recreated under the same name.
			trendFile.CloseFile();

			// Temp-Datei loeschen
			string sTempFilename = Path.Combine(Path.GetTempPath(), devData.GetVariable("Serialnumber").ValueStr
				+ "_Trend" + TrendFileBase.DtmTrendExt);
			// Delete failures, such as a file still in use, are ignored, and the method goes on to
			// create the file.
			try
			{
				if (File.Exists(sTempFilename))
					File.Delete(sTempFilename);
			}
			catch
			{
			}
			trendFile.NewFile();
			{
				TrendData trendData;
				// Fetches the data object of the file just created. The cast assumes DtmTrendData,
				// and any exception in the block below is caught at its end.
				this.trendFile.GetValue(out trendData);
				DtmTrendData data = trendData as DtmTrendData;
				// Kopfdaten
				try
				{
					data.deviceTrendInfo.DtmVersion = GetFormatedDtmVersion(context.DtmVersion);
					data.trendSensorInfo.DeviceName = this.devData.GetVariable("DeviceName").ValueStr;
					data.trendSensorInfo.DeviceTypeNo = this.devData.GetVariable("SubDeviceType").ValueStr;
					data.trendSensorInfo.SerialNumber = this.devData.GetVariable("Serialnumber").ValueStr;
					// The function set is chosen by the context's namespace. It answers the ASCII
					// serial number question and supplies the MeasValueTrendList function used
					// next.
					DtmMethodsBase methods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
					if (methods.SerialnumberAsciiAvailable())
						data.trendSensorInfo.SerialNumberAscii = devData.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr;
					data.trendSensorInfo.Tag = this.devData.GetVariable("DeviceTag").ValueStr;
					data.trendSensorInfo.UnitTableSelection = this.context.TypeData.UnitTableSelection;

					// Menueaufbau
					InstanceVariables onlineDevData = host.GetOnlineDeviceData();
					// The list is built from the host's online data rather than devData. The last
					// argument is the default that InvokeFunction receives.
					mwList = (MvItemInfoList)methods.InvokeFunction("MeasValueTrendList",
						new DtmMethodArgument(onlineDevData, context, dictionary, 0, this.parList), new MvItemInfoList());

					// Without a list, no layout or header is made and the flags stay as they are.
					// ServiceCallback calls NewFile again while mwList is null.
					if (this.mwList == null)
					{
						return "";
					}

					// MST im Trend file
					if (mwList.Blocks != null)
					{
#region Einträge mit MST als Parent
						ArrayList currentList = new ArrayList();
						ArrayList formatList = new ArrayList();
						ArrayList posParentNameNrList = new ArrayList();
						ArrayList parentNameNrList = new ArrayList();
						double dMin, dMax;
						string unitValue = "";
						// iValueNr is the 1-based column id, iIndexOfCol the 0-based column index,
						// and iPosMst the menu row of the most recent MST parent (-1 before any).
						int iValueNr = 1;
						int iPosMst = -1;
						int iMstNr = 0;
						int iIndexOfCol = 0;

						foreach (MvItemInfoList mwList1 in mwList.Blocks)
						{
							// Matched case-insensitively here, while ServiceCallback tests "MST"
							// and "AB" case-sensitively.
							if (mwList1.Name.ToLower().StartsWith("mst"))
							{
								unitValue = mwList1.Label;
								// The number is read from the fifth character on. For a name such
								// as "MST_2", "2" becomes iMstNr, which indexes the FB variables
								// and fills the block-number fields.
								iMstNr = DtmMethodsBase.IntParse(mwList1.Name.Substring(4));
								// Mst Eintrag
								data.MenuEntry.alIsParent.Add(true);
								// ArrayList.Add returns the new index. That index serves as this
								// parent's row because every MenuEntry list receives one entry per
								// row, and child rows store it as their parent position.
								iPosMst = data.MenuEntry.alParentPosition.Add(-1);
								data.MenuEntry.alValueId.Add("");
								data.MenuEntry.alStatusId.Add("");
								data.MenuEntry.alText.Add("");
								data.MenuEntry.alTextId.Add("6123");
								data.MenuEntry.alMstNr.Add("0");
								data.MenuEntry.alTypeNr.Add(iMstNr.ToString());
								data.MenuEntry.alIndexOfCol.Add(-1);
								data.MenuEntry.alUserVisibility.Add(true);

								// Items whose names end in "status" get no column. ServiceCallback
								// copies their values into the status of the block's value
								// columns.
								for (int iCntMw = 0; iCntMw < mwList1.Items.Count; iCntMw++)
								{
									MvItemInfo mwListMw = mwList1.Items[iCntMw];
									if (!mwListMw.Name.ToLower().EndsWith("status"))
									{
										string sTagSpecs = "";
										string sUnit = "";
										string mwListMwName = mwListMw.Name;
										bool userVisibility = true;
										// Default range is 0..1 unless the case below, or a
										// present device variable, supplies one. A missing
										// variable keeps the default.
										dMin = 0.0;
										dMax = 1.0;
										#region MW_phys
										switch (mwListMwName)
										{
											case "MW_phys":
												if (devData.GetVariable("FbAdjustMinPhysical", "FB", iMstNr) != null)
													dMin = devData.GetVariable("FbAdjustMinPhysical", "FB", iMstNr).ValueDbl;
												if (devData.GetVariable("FbAdjustMaxPhysical", "FB", iMstNr) != null)
													dMax = devData.GetVariable("FbAdjustMaxPhysical", "FB", iMstNr).ValueDbl;
												sTagSpecs = "3804";	// Level (distance)
												break;
											case "MW_skal":
												if (devData.GetVariable("FbScalingMin", "FB", iMstNr) != null)
													dMin = devData.GetVariable("FbScalingMin", "FB", iMstNr).ValueDbl;
												if (devData.GetVariable("FbScalingMax", "FB", iMstNr) != null)
													dMax = devData.GetVariable("FbScalingMax", "FB", iMstNr).ValueDbl;
												sTagSpecs = "10";	// General scaling
												break;
											// Percent ranges start at 0..100 and are replaced only
											// by the percent adjustment variables that exist.
											case "MW_proz":
												dMin = 0;
												dMax = 100;
												if (devData.GetVariable("FbAdjustMinPercent", "FB", iMstNr) != null)
													dMin = devData.GetVariable("FbAdjustMinPercent", "FB", iMstNr).ValueDbl;
												if (devData.GetVariable("FbAdjustMaxPercent", "FB", iMstNr) != null)
													dMax = devData.GetVariable("FbAdjustMaxPercent", "FB", iMstNr).ValueDbl;
												sTagSpecs = "9";	// Proportional volume
												break;
											case "MW_linproz":
												dMin = 0;
												dMax = 100;
												if (devData.GetVariable("FbAdjustMinPercent", "FB", iMstNr) != null)
													dMin = devData.GetVariable("FbAdjustMinPercent", "FB", iMstNr).ValueDbl;
												if (devData.GetVariable("FbAdjustMaxPercent", "FB", iMstNr) != null)
													dMax = devData.GetVariable("FbAdjustMaxPercent", "FB", iMstNr).ValueDbl;
												sTagSpecs = "11";	// Linearized
												break;
											case "MW_schalt":
												dMin = 0;
												dMax = 1;
												sUnit = "1100";
												sTagSpecs = "7315";	// Status Switching element
												break;
											// Unknown names try the percent variables but keep
											// 0..1 when they are absent, and get no text id unless
											// the label translates.
											default:
												if (devData.GetVariable("FbAdjustMinPercent", "FB", iMstNr) != null)
													dMin = devData.GetVariable("FbAdjustMinPercent", "FB", iMstNr).ValueDbl;
												if (devData.GetVariable("FbAdjustMaxPercent", "FB", iMstNr) != null)
													dMax = devData.GetVariable("FbAdjustMaxPercent", "FB", iMstNr).ValueDbl;
												sTagSpecs = "";
												break;
										}
										#endregion
										// A non-empty label found in the dictionary replaces the
										// fixed text id with the key of the first match. Key
										// "2703" is mapped to another text id, as in every label
										// search of this class.
										if (mwListMw.Label != "")
										{
											// Translation search for label in Dictionary
											ArrayList searchResults = dictionary.Search(mwListMw.Label, true, true);
											if (searchResults.Count > 0)
											{
												sTagSpecs = ((DictionaryEntry)searchResults[0]).Key.ToString();
												if (sTagSpecs == "2703")
												{
													sTagSpecs = "dev_b_sId_120105_151012";
												}
											}
										}

										#region Add Entry Data
										// An inverted range is swapped. Example: min 5 and max 0.5
										// store 0.5 and 5. The scale strings below reuse these
										// stored values, not the raw ones.
										data.alMinValue.Add(dMin <= dMax ? dMin : dMax);
										data.alMaxValue.Add(dMin <= dMax ? dMax : dMin);
										data.alValueName.Add(sTagSpecs);
										data.alValueNameNr.Add("");
										data.alParentName.Add("6123");
										data.alParentNameNr.Add(iMstNr.ToString());
										data.alValueUnits.Add(sUnit);
										data.alValueUnitStrings.Add("");
										// The column name is block name + item name, for example
										// "MST_2MW_phys". ServiceCallback finds value and status
										// columns by exactly this concatenation.
										data.alName.Add(mwList1.Name + mwListMw.Name);
										data.alFormat.Add(3);
										data.alUserVisibility.Add(userVisibility);
										data.ColEntry.alId.Add(iValueNr.ToString());
										data.ColEntry.alColType.Add("skal");
										data.ColEntry.alFbNr.Add(iMstNr.ToString());
										data.ColEntry.alMmessGr.Add("");
										data.ColEntry.alVisibleUnit.Add(sUnit);
										data.ColEntry.alStorageUnit.Add(sUnit);
										data.ColEntry.alUnitString.Add("");
										data.ColEntry.alFormatDzp.Add("2");
										data.ColEntry.alScaleMin.Add(data.alMinValue[data.alMinValue.Count - 1].ToString());
										data.ColEntry.alScaleMax.Add(data.alMaxValue[data.alMaxValue.Count - 1].ToString());
										data.ColEntry.alBlockNr.Add("");
										data.ColEntry.alTypeId.Add("");
										data.ColEntry.alTypeIdNr.Add("");
										// MST eintrag
										data.MenuEntry.alIndexOfCol.Add(iIndexOfCol++);
										data.MenuEntry.alIsParent.Add(false);
										data.MenuEntry.alParentPosition.Add(iPosMst);
										data.MenuEntry.alValueId.Add(iValueNr.ToString());
										data.MenuEntry.alText.Add("");
										data.MenuEntry.alTextId.Add(sTagSpecs);
										data.MenuEntry.alMstNr.Add(iMstNr.ToString());
										data.MenuEntry.alTypeNr.Add("");
										data.MenuEntry.alUserVisibility.Add(userVisibility);
										iValueNr++;
										#endregion
									}
								}
							}
							else if (mwList1.Name.ToLower().StartsWith("ab"))
							{
								if (mwList1.Items.Count > 0)
								{
									string sTagSpecs = "";
									string sUnit = "";
									string sUnitString = "";
									// Current outputs get 0..20 with unit code "39" and string
									// "mA", relay outputs 0..1 with unit "1100", and any other
									// type 0..100 with no unit or text id.
									switch (mwList1.ContentType)
									{
										case "Current":
											dMin = 0;
											dMax = 20;
											sTagSpecs = "18"; // Current
											sUnit = "39";
											sUnitString = "mA";
											break;
										case "Relais":
											dMin = 0;
											dMax = 1;
											sTagSpecs = "6075";	// Relay
											sUnit = "1100";
											break;
										default:
											dMin = 0;
											dMax = 100;
											break;
									}
									bool noIndex = false;
									if (mwList1.Label != "")
									{
										// Translation search for label in Dictionary
										ArrayList searchResults = dictionary.Search(mwList1.Label, true, true);
										if (searchResults.Count > 0)
										{
											sTagSpecs = ((DictionaryEntry)searchResults[0]).Key.ToString();
											if (sTagSpecs == "2703")
											{
												sTagSpecs = "dev_b_sId_120105_151012";
											}
											// When the label already ends with the item number,
											// the number is not stored again. Example: a label
											// "Relay 2" with ItemNo 2 stores an empty number,
											// while "Relay" stores "2".
											noIndex = mwList1.Label.EndsWith(mwList1.ItemNo.ToString());
										}
									}

									#region Add Entry Data
									data.alMinValue.Add(dMin <= dMax ? dMin : dMax);
									data.alMaxValue.Add(dMin <= dMax ? dMax : dMin);
									data.alValueName.Add(sTagSpecs);
									if (noIndex)
										data.alValueNameNr.Add("");
									else
										data.alValueNameNr.Add(mwList1.ItemNo.ToString());
									data.alParentName.Add("6123");
									// iMstNr and iPosMst carry over from the last MST block before
									// this one. If none came first, they are 0 and -1.
									data.alParentNameNr.Add(iMstNr.ToString());
									data.alValueUnits.Add(sUnit);
									data.alValueUnitStrings.Add(sUnitString);
									// Uses the first item's name, which is the name
									// ServiceCallback looks up for this block.
									data.alName.Add(mwList1.Name + mwList1.Items[0].Name);
									data.alFormat.Add(3);

									data.ColEntry.alId.Add(iValueNr.ToString());
									data.ColEntry.alColType.Add("skal");
									data.ColEntry.alFbNr.Add(iMstNr.ToString());
									data.ColEntry.alMmessGr.Add("");
									data.ColEntry.alVisibleUnit.Add(sUnit);
									data.ColEntry.alStorageUnit.Add(sUnit);
									data.ColEntry.alUnitString.Add(sUnitString);
									data.ColEntry.alFormatDzp.Add("2");
									data.ColEntry.alScaleMin.Add(data.alMinValue[data.alMinValue.Count - 1].ToString());
									data.ColEntry.alScaleMax.Add(data.alMaxValue[data.alMaxValue.Count - 1].ToString());
									data.ColEntry.alBlockNr.Add("");
									data.ColEntry.alTypeId.Add("");
									data.ColEntry.alTypeIdNr.Add("");

									data.MenuEntry.alIsParent.Add(false);
									data.MenuEntry.alParentPosition.Add(iPosMst);
									data.MenuEntry.alValueId.Add(iValueNr.ToString());
									data.MenuEntry.alText.Add("");
									data.MenuEntry.alTextId.Add(sTagSpecs);
									data.MenuEntry.alMstNr.Add(iMstNr.ToString());
									data.MenuEntry.alTypeNr.Add(mwList1.ItemNo.ToString());
									data.MenuEntry.alIndexOfCol.Add(iIndexOfCol++);
									data.MenuEntry.alUserVisibility.Add(true);
									iValueNr++;
									#endregion
								}
							}
						}
						#endregion
					}
					else
					{
						#region physikalischen Grenzen des Messbereichs suchen
						int iValueNr = 1;
						int iIndexOfCol = 0;
						ArrayList currentList = new ArrayList();
						ArrayList formatList = new ArrayList();
						ArrayList posParentNameNrList = new ArrayList();

						// The flat layout has one column per item with no parent rows. Items whose
						// content type is "status" in any letter case are skipped, while a null
						// content type is kept.
						for (int iCntMw = 0; iCntMw < mwList.Items.Count; iCntMw++)
						{
							if (mwList.Items[iCntMw].ContentType == null ||
									mwList.Items[iCntMw].ContentType.ToLower() != "status")
							{
								string sTagSpecs = "";
								string sUnit = "";
								string sMwListItemName = mwList.Items[iCntMw].Name;
								posParentNameNrList.Add(-1);
								double dMin = 0;
								double dMax = 1;
								bool userVisibility = true;
								// In this layout sUnit is the column type ("skal", "phys",
								// "relais"), not a unit. Cases that never set it leave the type
								// empty.
								switch (sMwListItemName)
								{
									#region Min. / Max.
									case "Current":
									case "MainCurrentValue_Value":
									case "SecondCurrent_Value_Value":
										dMin = 0;
										dMax = 20;
										sUnit = "skal";
										break;
									case "Distance":
									case "Level":
										if (devData.GetVariable("AdjustMinPhysical") != null)
											dMin = devData.GetVariable("AdjustMinPhysical").ValueDbl;
										if (devData.GetVariable("AdjustMaxPhysical") != null)
											dMax = devData.GetVariable("AdjustMaxPhysical").ValueDbl;
										sUnit = "phys";
										break;
									case "Level_PhysicalDistanceAndHeightValues_Value1":
									case "Level_PhysicalDistanceAndHeightValues_Value2":
										if (devData.GetVariable("Level_AdjustmentData_MinPhysicalValue") != null)
											dMin = devData.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl;
										if (devData.GetVariable("Level_AdjustmentData_MaxPhysicalValue") != null)
											dMax = devData.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl;
										sUnit = "phys";
										break;
									case "Interface_PhysicalDistanceAndHeightValues_Value1":
									case "Interface_PhysicalDistanceAndHeightValues_Value2":
										if (devData.GetVariable("Interface_AdjustmentData_MinPhysicalValue") != null)
											dMin = devData.GetVariable("Interface_AdjustmentData_MinPhysicalValue").ValueDbl;
										if (devData.GetVariable("Interface_AdjustmentData_MaxPhysicalValue") != null)
											dMax = devData.GetVariable("Interface_AdjustmentData_MaxPhysicalValue").ValueDbl;
										sUnit = "phys";
										break;
									case "PhysicalPressureAndHeightValues_Value1":
									case "PhysicalPressureAndHeightValues_Value2":
										if (devData.GetVariable("AdjustmentData_MinPhysicalValue") != null)
											dMin = devData.GetVariable("AdjustmentData_MinPhysicalValue").ValueDbl;
										if (devData.GetVariable("AdjustmentData_MaxPhysicalValue") != null)
											dMax = devData.GetVariable("AdjustmentData_MaxPhysicalValue").ValueDbl;
										sUnit = "phys";
										break;
									// ScalingMin/ScalingMax are read first, and
									// MinScaledValue/MaxScaledValue then override them when
									// present.
									case "Scaled":
										if (devData.GetVariable("ScalingMin") != null)
											dMin = devData.GetVariable("ScalingMin").ValueDbl;
										if (devData.GetVariable("ScalingMax") != null)
											dMax = devData.GetVariable("ScalingMax").ValueDbl;
										if (devData.GetVariable("MinScaledValue") != null)	//s2d
											dMin = devData.GetVariable("MinScaledValue").ValueDbl;
										if (devData.GetVariable("MaxScaledValue") != null)
											dMax = devData.GetVariable("MaxScaledValue").ValueDbl;
										sUnit = "skal";
										break;
									case "Level_ScaledValue_Value":
										if (devData.GetVariable("Level_Scaling_MinScaledValue") != null)
											dMin = devData.GetVariable("Level_Scaling_MinScaledValue").ValueDbl;
										if (devData.GetVariable("Level_Scaling_MaxScaledValue") != null)
											dMax = devData.GetVariable("Level_Scaling_MaxScaledValue").ValueDbl;
										break;
									case "Interface_ScaledValue_Value":
										if (devData.GetVariable("Interface_Scaling_MinScaledValue") != null)
											dMin = devData.GetVariable("Interface_Scaling_MinScaledValue").ValueDbl;
										if (devData.GetVariable("Interface_Scaling_MaxScaledValue") != null)
											dMax = devData.GetVariable("Interface_Scaling_MaxScaledValue").ValueDbl;
										break;
									case "ScaledValue_Value":
										if (devData.GetVariable("Scaling_MinScaledValue") != null)
											dMin = devData.GetVariable("Scaling_MinScaledValue").ValueDbl;
										if (devData.GetVariable("Scaling_MaxScaledValue") != null)
											dMax = devData.GetVariable("Scaling_MaxScaledValue").ValueDbl;
										break;
									case "Percent":
									case "LinPercent":
									case "Level_ProportionalValueAndLinValues_Value1":
									case "Level_ProportionalValueAndLinValues_Value2":
									case "Interface_ProportionalValueAndLinValues_Value1":
									case "Interface_ProportionalValueAndLinValues_Value2":
									case "ProportionalValueAndLinValues_Value1":
									case "ProportionalValueAndLinValues_Value2":
										dMin = 0;
										dMax = 100;
										sUnit = "skal";
										break;
									case "RelayOut":
									case "SwitchingState1_Value":
									case "SwitchingState2_Value":
										dMin = 0;
										dMax = 1;
										sUnit = "relais";
										break;
									// Stored but hidden from the user, with the default range
									// 0..1.
									case "CountRateUnfiltered":		// z.B. DTI4
										sUnit = "skal";
										userVisibility = false;
										break;
									case "FlowValue_Value":
										if (devData.GetVariable("FlowElementCharacteristic_FlowValueMin") != null)
											dMin = devData.GetVariable("FlowElementCharacteristic_FlowValueMin").ValueDbl;
										if (devData.GetVariable("FlowElementCharacteristic_FlowValueMax") != null)
											dMax = devData.GetVariable("FlowElementCharacteristic_FlowValueMax").ValueDbl;
										break;
									case "PmtVoltageActual":
										dMin = 400;
										dMax = 1000;
										break;
									default:
										sUnit = "skal";
										break;
									#endregion
								}
								// Translation search for label in Dictionary
								ArrayList searchResults = dictionary.Search(mwList.Items[iCntMw].Label, true, true);
								if (searchResults.Count > 0)
								{
									sTagSpecs = ((DictionaryEntry)searchResults[0]).Key.ToString();
									if (sTagSpecs == "2703")
									{
										sTagSpecs = "dev_b_sId_120105_151012";
									}
								}
								else
									sTagSpecs = mwList.Items[iCntMw].Label;

								#region Add Entry Data
								data.alMinValue.Add(dMin <= dMax ? dMin : dMax);
								data.alMaxValue.Add(dMin <= dMax ? dMax : dMin);
								data.alValueName.Add(sTagSpecs);
								data.alValueNameNr.Add("");
								data.alParentName.Add("");
								data.alParentNameNr.Add("");
								// Units and format stay empty until ServiceCallback fills them
								// from the first values it receives.
								data.alValueUnits.Add("");
								data.alName.Add(mwList.Items[iCntMw].Name);
								data.alFormat.Add(3);
								data.alUserVisibility.Add(userVisibility);
								data.ColEntry.alId.Add(iValueNr.ToString());
								data.ColEntry.alColType.Add(sUnit);
								data.ColEntry.alFbNr.Add("1");
								data.ColEntry.alMmessGr.Add("");
								data.ColEntry.alVisibleUnit.Add("");
								data.ColEntry.alStorageUnit.Add("");
								data.ColEntry.alUnitString.Add("");
								data.ColEntry.alFormatDzp.Add("3");
								data.ColEntry.alScaleMin.Add(data.alMinValue[data.alMinValue.Count - 1].ToString());
								data.ColEntry.alScaleMax.Add(data.alMaxValue[data.alMaxValue.Count - 1].ToString());
								data.ColEntry.alBlockNr.Add("");
								data.ColEntry.alTypeId.Add("");
								data.ColEntry.alTypeIdNr.Add("");

								data.MenuEntry.alIsParent.Add(false);
								data.MenuEntry.alParentPosition.Add(-1);
								data.MenuEntry.alValueId.Add(iValueNr.ToString());
								data.MenuEntry.alText.Add("");
								data.MenuEntry.alTextId.Add(sTagSpecs);
								data.MenuEntry.alMstNr.Add("");
								data.MenuEntry.alTypeNr.Add("");
								data.MenuEntry.alIndexOfCol.Add(iIndexOfCol++);
								data.MenuEntry.alUserVisibility.Add(userVisibility);
								iValueNr++;
								#endregion
							}
						}
						// Counts every item, status items included, because ServiceCallback
						// compares it with the full mwList.Items.Count.
						iNrOfMeasValues = mwList.Items.Count;
						#endregion
					}
					// bEmptyFile is set again so the first sample marks the file unsaved.
					// Subscribers receive the empty layout before the header is written.
					bNewTrend = true;
					bEmptyFile = true;
					NewTrendData(this, data);

					// Save Header
					trendFile.Filename = devData.GetVariable("Serialnumber").ValueStr + "_Trend";
					trendFile.Filepath = Path.GetTempPath();
					(trendFile as DtmTrendV1).CreateFileHeader();
					bLoadUnits = true;
				}
				catch (Exception e)
				{
					// Any failure while building the layout ends here. The entries added so far
					// stay, and the method still returns the current file name.
					string sError = e.Message;
				}
			}

			// Returns the file name with the trend extension, or an empty string when the file has
			// no name.
			string sName = trendFile.Filename;
			if (sName != "")
				sName += TrendFileBase.DtmTrendExt;
			return sName;
		}

		public override string OpenFile()
		{
			#region PrivateDialog enabled?
			// With both context and dictionary present, disabled private dialogs show a warning
			// and return an empty string. With either one null, the check is skipped.
			if (context != null && dictionary != null)
			{
				if (!context.PrivateDialogEnabled)
				{
					context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("26"));
					return "";
				}
			}
			#endregion
			#region check FileSaved
			// Same save question as in NewFile. An empty path from SaveFileAs repeats the
			// question, and Cancel aborts.
			if (!bFileSaved)
			{
				if (context != null)
				{
					string sFilepath = "";
					DialogResult result = context.SpecificFunctionContext.FdtMessageBox(
						dictionary.Text("dev_a_sId_117"), dictionary.Text("35"), MessageBoxButtons.YesNoCancel,
						MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
					if (result == DialogResult.Yes)
					{
						sFilepath = SaveFileAs();
						if (sFilepath == "")
							return OpenFile();		// Recall because after saving i could have selected cancel -> so view the Dialog again
					}
					else if (result == DialogResult.Cancel)
						return "";	// stop
				}
			}
			#endregion
			string name = "";
			// Set before the dialog, so even a cancelled dialog makes the next callback reload
			// unit data.
			bNewTrend = true;

			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = string.Format("TrendFiles (*{0}) | *{0}", TrendFileBase.DtmTrendExt);
			// A missing file is not blocked by the dialog itself.
			openFileDialog.CheckFileExists = false;		// Just give warning no blocking
			openFileDialog.FileOk += new CancelEventHandler(openFileDialog_FileOk);

			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				if (SetCursor != null)
					SetCursor(this, Cursors.WaitCursor);
				name = openFileDialog.FileName;
				// FileCheck
				if (Path.GetExtension(name) != TrendFileBase.DtmTrendExt)
				{
					if (SetCursor != null)
						SetCursor(this, Cursors.Default);
					context.SpecificFunctionContext.FdtInfoBox(
						dictionary.Text("111", Path.GetFileName(name)) + "\n" + dictionary.Text("5302"));
					name = "";
					return "";
				}

				string sFileName = Path.GetFileNameWithoutExtension(name);
				// Adds a trailing backslash because NewDataSet receives directory and name
				// separately.
				string sFilePath = Path.GetDirectoryName(name) + "\\";

				// NewDataSet may clear bFileSaved, but it is set to true right after. bRecordFile
				// false marks the trend as opened for viewing, so non-dynamic callbacks do not
				// refresh its units.
				bool noerror = NewDataSet(sFilePath, sFileName);
				bFileSaved = true;
				bRecordFile = false;
				if (!noerror)
				{
					// A failed read returns an empty name, though the flags above are already
					// changed.
					name = "";
				}
				if (SetCursor != null)
					SetCursor(this, Cursors.Default);
			}

			return name;
		}

		public override string SaveFileAs()
		{
			#region PrivateDialog enabled?
			// Same private-dialog check as OpenFile: when dialogs are disabled, the empty result
			// makes NewFile and OpenFile ask their save question again.
			if (context != null && dictionary != null)
			{
				if (!context.PrivateDialogEnabled)
				{
					context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("26"));
					return "";
				}
			}
			#endregion
			string sFilePath = "";

			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.CheckPathExists = true;
			saveFileDialog.ValidateNames = true;
			// The built-in overwrite prompt is off, because saveFileDialog_FileOk asks its own
			// question for existing files.
			saveFileDialog.OverwritePrompt = false;		// just give warning - no blocking
			saveFileDialog.Filter = string.Format("TrendFiles (*{0}) | *{0}", TrendFileBase.DtmTrendExt);
			saveFileDialog.AddExtension = true;
			saveFileDialog.DefaultExt = TrendFileBase.DtmTrendExt;
			saveFileDialog.FileOk += new CancelEventHandler(saveFileDialog_FileOk);

			// Set Filename to serial number + Date + Time
			TrendData tmp;
			// Reads header data from the current trend, so a data object is expected to exist, as
			// one does after NewFile.
			trendFile.GetValue(out tmp);
			string sSeri = "";
			// The ASCII serial number is preferred when it is non-empty.
			if (tmp.trendSensorInfo.SerialNumberAscii != "")
				sSeri = tmp.trendSensorInfo.SerialNumberAscii;
			else
				sSeri = tmp.trendSensorInfo.SerialNumber;
			// The start time is stored as an OLE Automation date.
			DateTime start = DateTime.FromOADate((tmp as DtmTrendData).deviceTrendInfo.TrendStartTime);
			// The temp file from NewFile ends in "trend", so the dialog proposes serial + "_" +
			// start time as four-digit year, then month, day, hour, minute and second in two
			// digits each, without separators. Example: a start at 14:05:09 ends the name in
			// "140509". Other files keep their current name.
			if (trendFile.Filename.ToLower().EndsWith("trend"))
				saveFileDialog.FileName = sSeri + "_"
					+ start.Year.ToString("0000") + start.Month.ToString("00") + start.Day.ToString("00")
				+ start.Hour.ToString("00") + start.Minute.ToString("00") + start.Second.ToString("00") + trendFile.Fileext;
			else
				saveFileDialog.FileName = trendFile.Filename + trendFile.Fileext;

			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				sFilePath = saveFileDialog.FileName;
				string sFileNameShort = Path.GetFileNameWithoutExtension(sFilePath);
				string sFilePathOnly = Path.GetDirectoryName(sFilePath) + "\\";

				// bFileSaved reflects whether the copy succeeded. The chosen path is returned
				// either way, and a cancelled dialog returns an empty string.
				this.bFileSaved = trendFile.SaveFileAs(sFilePathOnly, sFileNameShort);
			}
			return sFilePath;
		}

		public override bool GetTrendCurve(out TrendData trendData)
		{
			return base.GetTrendCurve(out trendData);
		}

		/// <summary>
		/// DatenSatz aus einem File holen
		/// </summary>
		/// <param name="sFilePath"></param>
		/// <param name="sFileName"></param>
		/// <returns></returns>
		public override bool NewDataSet(string sFilePath, string sFileName)
		{
			bool bOpen = false;
			bool bRead = false;
			// The file is closed after reading whether or not the read succeeded. A failed open
			// returns false without reading.
			bOpen = this.trendFile.OpenFile(sFilePath, sFileName);
			if (bOpen)
			{
				bRead = trendFile.ReadFile();
				trendFile.CloseFile();
				if (bRead)
				{
					#region MW list
					// Only with subscribers is the data handed out and the trend marked new and
					// unsaved. A file without data raises no event.
					if (NewTrendData != null)
					{
						TrendData data;
						bool bFileContainsData = this.trendFile.GetValue(out data);
						if (bFileContainsData)
							NewTrendData(this, data);
						this.bNewTrend = true;
						this.bFileSaved = false;
					}
					#endregion
				}
			}
			return bRead;
		}

		/// <summary>
		/// callback, if data available from service-recording
		/// add trend information to new data-set
		/// </summary>
		/// <param name="messageType"></param>
		/// <param name="messageData"></param>
		public override void ServiceCallback(string messageType, object messageData)
		{
			// The message is cast to string, so any other object type throws an
			// InvalidCastException here.
			System.Diagnostics.Debug.WriteLine("ServiceCallback " + (string)messageData);
			CommServiceResult csr = CommServiceResult.DeSerialize((string)messageData);
			// Dynamic-values results are processed for recording. Every other job type goes to the
			// final branch, which only refreshes units of P3 or conductive record files.
			if (csr.JobType == CommJob.JobTypes.dynamicValues.ToString())
			{
				// Outside recording, results are still processed before the first file and while
				// units are pending, to fill in units and display texts.
				if (this.bRecordOn || this.bFirstUpload || this.bLoadUnits)
				{
					UnitList unitList = new UnitList(context.TypeData.UnitTableSelection);
					if (csr.SpecificData is CsrDynValues)
					{
						XmlElement dynValueRoot = (csr.SpecificData as CsrDynValues).GetDynValues();

						// MW-List for file
						if (mwList == null)
						{
							// timing issue -> all infos not already available -> restart initialization when data is coming
							NewFile();
						}
						TrendData td;
						bool hasdata = this.trendFile.GetValue(out td);
						DtmTrendData tdd = td as DtmTrendData;
						// Each sample is stamped with the local time at which the callback runs.
						DateTime resolute = DateTime.Now;

						bool unitChanged = false;
						if (mwList.Blocks != null)
						{
							#region MST/FB
							// Capacity alone adds no elements. The lists are filled only while
							// recording, so otherwise the count check below fails and no sample is
							// stored, although units and display texts are still updated.
							ArrayList valueList = new ArrayList(tdd.alName.Count);	// must also be 0, if update is stopped
							ArrayList statusList = new ArrayList(tdd.alName.Count);	// must also be 0, if update is stopped
							if (bRecordOn)
							{
								for (int i = 0; i < tdd.alName.Count; i++)
								{
									valueList.Add(0.0);
									// Statuses start at 8192. A status item overwrites only 8192
									// or 0, so the first non-zero status of a block wins. Example:
									// 4 and then 0 keeps 4, while 0 and then 4 gives 4.
									statusList.Add(8192);
								}
							}

							foreach (MvItemInfoList mwList1 in mwList.Blocks)
							{
								// Each block's values are read from the child element named after
								// the block; blocks without one are skipped.
								XmlElement dynValues = (XmlElement)dynValueRoot.SelectSingleNode(mwList1.Name);
								if (dynValues != null)
								{
									for (int iCntMw = 0; iCntMw < mwList1.Items.Count; iCntMw++)
									{
										MvItemInfo mwList2 = mwList1.Items[iCntMw];
										string sName = mwList2.Name;
										if (mwList1.Name.StartsWith("MST") || mwList1.Name.StartsWith("AB"))
										{
											XmlElement dynValue = (XmlElement)dynValues.SelectSingleNode(sName);
											if (dynValue != null)
											{
												// A block's status goes to its value columns: for
												// MST to MW_phys, MW_proz, MW_linproz and MW_skal,
												// and for AB to MW_schalt or else MW_phys. Only
												// columns that exist are touched.
												if (sName.ToLower().EndsWith("status"))
												{
													if (this.bRecordOn)
													{
														int iStatus = DtmMethodsBase.IntParse(dynValue.GetAttribute("valueStr"));
														if (mwList1.Name.StartsWith("MST"))
														{
															int iStatusIndex = tdd.alName.IndexOf(mwList1.Name + "MW_phys");
															if (iStatusIndex > -1)
																if ((int)statusList[iStatusIndex] == 8192 || (int)statusList[iStatusIndex] == 0)
																	statusList[iStatusIndex] = iStatus;
															iStatusIndex = tdd.alName.IndexOf(mwList1.Name + "MW_proz");
															if (iStatusIndex > -1)
																if ((int)statusList[iStatusIndex] == 8192 || (int)statusList[iStatusIndex] == 0)
																	statusList[iStatusIndex] = iStatus;
															iStatusIndex = tdd.alName.IndexOf(mwList1.Name + "MW_linproz");
															if (iStatusIndex > -1)
																if ((int)statusList[iStatusIndex] == 8192 || (int)statusList[iStatusIndex] == 0)
																	statusList[iStatusIndex] = iStatus;
															iStatusIndex = tdd.alName.IndexOf(mwList1.Name + "MW_skal");
															if (iStatusIndex > -1)
																if ((int)statusList[iStatusIndex] == 8192 || (int)statusList[iStatusIndex] == 0)
																	statusList[iStatusIndex] = iStatus;
														}
														else
														{
															int iStatusIndex = -1;
															iStatusIndex = tdd.alName.IndexOf(mwList1.Name + "MW_schalt");
															if (iStatusIndex == -1)
																iStatusIndex = tdd.alName.IndexOf(mwList1.Name + "MW_phys");
															if (iStatusIndex > -1)
																if ((int)statusList[iStatusIndex] == 8192 || (int)statusList[iStatusIndex] == 0)
																	statusList[iStatusIndex] = iStatus;
														}
													}
												}
												else
												{
													// Value items are matched to their column by block
													// name + item name, the name NewFile stored.
													int iIndex = tdd.alName.IndexOf(mwList1.Name + sName);
													if (iIndex > -1)
													{
														string sUnitStr = dynValue.GetAttribute("unitStr");
														string sOldUnitStr = tdd.ColEntry.alUnitString[iIndex].ToString();
														// A unit counts as changed only when a unit string
														// was already stored and differs, ignoring case; the
														// first unit never counts.
														if (sOldUnitStr != string.Empty && string.Compare(sOldUnitStr, sUnitStr, true) != 0)
														{
															unitChanged = true;
														}
														if (bRecordOn)
														{
															valueList[iIndex] = DtmMethodsBase.DoubleParse(
																dynValue.GetAttribute("valueStr"));
															string sStatus = dynValue.GetAttribute("status");
															if (sStatus != "")
																statusList[iIndex] = DtmMethodsBase.IntParse(dynValue.GetAttribute("status"));
														}

														#region UnitConversion
														// Units load only for a new trend or a pending load,
														// and only into columns whose unit is still empty.
														// Units that NewFile preset, such as "1100" or "39",
														// are kept.
														if (bNewTrend || bLoadUnits)
														{
															string sUnit = dynValue.GetAttribute("unitCode");
															int iUnitCode = DtmMethodsBase.IntParse(sUnit);
															// A unit code of 0 is looked up from the unit string
															// in the unit table chosen by the type data.
															if (iUnitCode == 0)
															{
																iUnitCode = unitList.UnitNo(sUnitStr);
															}
															if (tdd.alValueUnits[iIndex].ToString() == "")
															{
																if (iUnitCode != 0)
																	tdd.alValueUnits[iIndex] = iUnitCode.ToString();
																else
																	tdd.alValueUnits[iIndex] = dynValue.GetAttribute("unitStr");
																tdd.ColEntry.alVisibleUnit[iIndex] = iUnitCode.ToString();
																tdd.ColEntry.alStorageUnit[iIndex] = iUnitCode.ToString();
																tdd.ColEntry.alUnitString[iIndex] = dynValue.GetAttribute("unitStr");
																string sFormatInfo = dynValue.GetAttribute("formatInfo");
																tdd.ColEntry.alFormatDzp[iIndex] = sFormatInfo;
																tdd.alFormat[iIndex] = DtmMethodsBase.IntParse(sFormatInfo);
															}
														}
														#endregion
													}
												}
												// Display texts are updated for every found item,
												// status items included, whether or not recording is
												// on.
												mwList2.ValueText = dynValue.GetAttribute("valueStr");
												mwList2.UnitText = dynValue.GetAttribute("unitStr");
											}
											else
											{
												mwList2.ValueText = "";
												mwList2.UnitText = "";
												// A missing element clears this item's texts and
												// stops the rest of the block, whose items keep
												// their previous texts.
												break;
											}
										}
									}
								}
							}

							// During service recording, a unit change starts a new file and stores
							// nothing this round. Outside service recording, the else branch is
							// skipped, so no sample is stored either.
							if (unitChanged)
							{
								if (this.ServiceRecordActive)
								{
									this.NewFile();
									return;	// mwListOld not correct!
								}
							}
							else if (valueList.Count == statusList.Count
									&& valueList.Count == tdd.alValueName.Count)
							{
								if (this.bRecordOn)
								{
									// Drops the milliseconds. Example: 10:00:05.734 becomes
									// 10:00:05.000.
									resolute = resolute.AddMilliseconds(-resolute.Millisecond);
									tdd.AddData(resolute, (double[])valueList.ToArray(typeof(double)),
										(int[])statusList.ToArray(typeof(int)));
									tdd.addLastValueToMinMaxValue();
									// The first sample after a new layout marks the file unsaved.
									if (this.bEmptyFile)
										this.bFileSaved = false;
									this.bEmptyFile = false;
									NewTrendData(this, tdd);
									// Cleared after the first stored sample, so unit loading for
									// the new trend stops. The sample is then appended to the file
									// and its size checked.
									this.bNewTrend = false;
									(trendFile as DtmTrendV1).AddNewData();
									this.CheckMaxFileSize();
								}
							}
							#endregion
						}
						else
						{
							// The sub-device id decides the path: P3 platform, conductive devices
							// and family "DISG1" use per-value statuses and state strings, while
							// all others use one state word.
							ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId(this.context.DeviceTypeId);
							if (context.Plattform == "P3" || subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Conductive
								|| subId.FamilyName == "DISG1")
							{
								#region P3 and DIS4 Conductive
								#region Neuaufzeichnung, falls DynValue einer ausgeschalteten MW-Erkennung holt
								DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
								InstanceVariables onlineDevData = host.GetOnlineDeviceData();
								// The list is rebuilt from online data on every callback, so added
								// or changed measured values are noticed here.
								mwList = (MvItemInfoList)functions.InvokeFunction("MeasValueTrendList",
									new DtmMethodArgument(onlineDevData, context, dictionary, 0, this.parList), "");
								ArrayList valueList = new ArrayList(tdd.alName.Count);	// must also be 0, if update is stopped
								ArrayList statusList = new ArrayList(tdd.alName.Count);	// must also be 0, if update is stopped
								string sDeviceStateValue = "";
								string sNamurStateValue = "";
								string sDetailedStateValue = "";
								bool status3 = true;
								if (bRecordOn)
								{
									for (int i = 0; i < tdd.alName.Count; i++)
									{
										valueList.Add(0.0);
										// Statuses default to 1 while recording, and are replaced
										// by a referenced or own status below.
										statusList.Add(1); // OK
									}
								}

								#endregion
								#region Überprüfung, ob die Anzahl der Messwerte gleich geblieben ist, wenn nicht Neuaufzeichnung
								// A changed item count makes the stored columns invalid. Example:
								// 6 items before and 7 now store the new count, start a new file
								// and skip this result.
								if (iNrOfMeasValues != mwList.Items.Count)
								{
									iNrOfMeasValues = mwList.Items.Count;
									NewFile(true);
									return;
								}
								#endregion
								#region Daten in TrendFile speichern
								for (int iCntMw = 0; iCntMw < mwList.Items.Count; iCntMw++)
								{
									#region Status !!
									MvItemInfo mwList2 = mwList.Items[iCntMw];
									string sName = mwList2.Name;
									XmlElement dynValue = (XmlElement)dynValueRoot
										.SelectSingleNode("DynVal[@name=\"" + sName + "\"]");
									if (dynValue != null)
									{
										string sValueStr = dynValue.GetAttribute("valueStr");
										string sUnitStr = dynValue.GetAttribute("unitStr");
										string sStatus = dynValue.GetAttribute("status");
										// status3 stays true only while every found element
										// reports status "3". For DISG1, only status "128" clears
										// it. Example: DISG1 with "3" and "0" keeps it true, while
										// another device with "0" clears it.
										if (sStatus != "3")
										{
											if (subId.FamilyName != "DISG1" || sStatus == "128")
												status3 = false;
										}
										#region DeviceState
										// State items get no column. Their value strings go into
										// the sample as device, NAMUR and detailed state, and two
										// different suffixes both set the device state.
										if (sName.ToLower().EndsWith("devicestate"))
										{
											if (sValueStr != "")
												sDeviceStateValue = sValueStr;
											else
												sDeviceStateValue = "";
										}
										else if (sName.ToLower().EndsWith("vegastate"))
										{
											if (sValueStr != "")
												sDeviceStateValue = sValueStr;
											else
												sDeviceStateValue = "";
										}
										else if (sName.ToLower().EndsWith("detailedstate"))
										{
											if (sValueStr != "")
												sDetailedStateValue = sValueStr;
											else
												sDetailedStateValue = "";
										}
										else if (sName.ToLower().EndsWith("namurstate"))
										{
											if (sValueStr != "")
												sNamurStateValue = sValueStr;
											else
												sNamurStateValue = "";
										}
										else	// MW
										{
											int iIndex = tdd.alName.IndexOf(sName);
											if (iIndex > -1)
											{
												string sOldUnitStr = tdd.ColEntry.alUnitString[iIndex].ToString();
												if (sOldUnitStr != string.Empty && string.Compare(sOldUnitStr, sUnitStr, true) != 0)
												{
													unitChanged = true;
												}
												// The label's current text id is compared
												// case-sensitively with the one stored for the
												// column. A difference means the column's meaning
												// changed, so a new file starts.
												ArrayList searchResultsTrend = dictionary.Search(mwList.Items[iCntMw].Label, true, true);
												string sTextIdTrend = mwList.Items[iCntMw].Label;
												if (searchResultsTrend.Count > 0)
												{
													sTextIdTrend = ((DictionaryEntry)searchResultsTrend[0]).Key.ToString();
													if (sTextIdTrend == "2703")
													{
														sTextIdTrend = "dev_b_sId_120105_151012";
													}
												}
												string sTextId = (string)tdd.alValueName[iIndex];
												if (sTextId != sTextIdTrend)
												{
													NewFile(true);
													return;
												}
												if (bRecordOn)
												{
													valueList[iIndex] = DtmMethodsBase.DoubleParse(sValueStr);
													// With a status reference, the status is the
													// referenced element's value. For P3Functions it is
													// converted by bus type PB, PN or FF, and an empty
													// value gives 0x80000 when online but not checked,
													// otherwise 0x8000.
													string sStatusReference = dynValue.GetAttribute("statusReference");
													if (sStatusReference != "")
													{
														XmlElement statusXmlElement = (XmlElement)dynValueRoot
															.SelectSingleNode("DynVal[@name=\"" + sStatusReference + "\"]");
														if (statusXmlElement != null)
														{
															if (statusXmlElement.GetAttribute("valueStr") != "")
															{
																statusList[iIndex] = DtmMethodsBase.IntParse(statusXmlElement.GetAttribute("valueStr"));
																if (functions as P3Functions != null)
																{
																	if (statusXmlElement.GetAttribute("busType") == "PB")
																		statusList[iIndex] = DtmMethodsBase.IntParse(((P3Functions)functions).PaOutStatusToVvoStatus(statusXmlElement.GetAttribute("valueStr")));
																	if (statusXmlElement.GetAttribute("busType") == "PN")
																		statusList[iIndex] = DtmMethodsBase.IntParse(((P3Functions)functions).PnOutStatusToVvoStatus(statusXmlElement.GetAttribute("valueStr")));
																	if (statusXmlElement.GetAttribute("busType") == "FF")
																		statusList[iIndex] = DtmMethodsBase.IntParse(((P3Functions)functions).FfOutStatusToVvoStatus(statusXmlElement.GetAttribute("valueStr")));
																}
															}
															else
															{
																if (context.ConnectionState == DtmContext.ConnectionStates.onlineNotChecked)
																	statusList[iIndex] = 0x80000;
																else
																	statusList[iIndex] = 0x8000;
															}
														}
													}
													else
													{
														string sValueStatus = dynValue.GetAttribute("status");
														if (sValueStatus != "")
														{
															// An own status of 3 becomes 0, and any other value
															// becomes 0x80000 or 0x8000 as above. Without the
															// attribute, the default 1 stays.
															switch (DtmMethodsBase.IntParse(sValueStatus))
															{
																case 3:	// good
																	statusList[iIndex] = 0;
																	break;
																default:
																	if (context.ConnectionState == DtmContext.ConnectionStates.onlineNotChecked)
																		statusList[iIndex] = 0x80000;
																	else
																		statusList[iIndex] = 0x8000;
																	break;
															}
														}
														int iSimulation = DtmMethodsBase.IntParse(dynValue.GetAttribute("simulation"));
														if (iSimulation == 1)
														{
															// Simulation adds bit 0x0008 to the status. Example:
															// 0 becomes 8, and 0x8000 becomes 0x8008.
															statusList[iIndex] = ((0x0008 | (int)statusList[iIndex]));
														}
													}
												}
												#region UnitConversion
												{
													string sUnit = dynValue.GetAttribute("unitCode");
													int iUnitCode = DtmMethodsBase.IntParse(sUnit);
													if (iUnitCode == 0)
													{
														iUnitCode = unitList.UnitNo(sUnitStr);
													}
													tdd.ColEntry.alVisibleUnit[iIndex] = iUnitCode.ToString();
													tdd.ColEntry.alStorageUnit[iIndex] = iUnitCode.ToString();
													string sOldUnit = unitList.Unit(iUnitCode);
													// The unit code is stored when the unit table's text
													// for it equals the received string; otherwise the
													// raw string is stored.
													if (sUnitStr == sOldUnit)
														tdd.alValueUnits[iIndex] = iUnitCode.ToString();
													else
														tdd.alValueUnits[iIndex] = sUnitStr;
													tdd.ColEntry.alUnitString[iIndex] = sUnitStr;
													string sFormatInfo = dynValue.GetAttribute("formatInfo");
													// Without formatInfo, the decimals are counted after
													// the last '.' or ','. Example: "12.345" gives "3",
													// and "12" gives "0".
													if (sFormatInfo == "")
													{
														string[] splitstring = sValueStr.Split(new char[] { '.', ',' });
														if (splitstring.Length > 1)
															sFormatInfo = splitstring[splitstring.Length - 1].Length.ToString();
														else
															sFormatInfo = "0";
													}
													tdd.ColEntry.alFormatDzp[iIndex] = sFormatInfo;
													tdd.alFormat[iIndex] = DtmMethodsBase.IntParse(sFormatInfo);
												}
												#endregion
											}
											else
											{
												// A value without a matching column means the layout
												// is outdated, so a new file starts.
												NewFile(true);
												return;
											}
										}
										#endregion

										mwList2.ValueText = sValueStr;
										mwList2.UnitText = sUnitStr;
									}
									else
									{
										mwList2.ValueText = "";
										mwList2.UnitText = "";
									}
									#endregion
								}
								if (unitChanged)
								{
									if (this.ServiceRecordActive)
									{
										this.NewFile();
										return;	// mwListOld not correct!
									}
								}
								else if (status3
										|| lastServiceRecordState != context.ConnectionState)
								{
									if (valueList.Count == tdd.alValueName.Count)
									{
										resolute = resolute.AddMilliseconds(-resolute.Millisecond);
										// An AddData failure is swallowed, and the min/max update,
										// notification and append still run.
										try
										{
											tdd.AddData(resolute, (double[])valueList.ToArray(typeof(double)),
												(int[])statusList.ToArray(typeof(int)), sDeviceStateValue, sNamurStateValue, sDetailedStateValue);
										}
										catch (Exception ex)
										{
											string sError = ex.Message;
										}
										tdd.addLastValueToMinMaxValue();
										if (this.bEmptyFile)
											this.bFileSaved = false;
										this.bEmptyFile = false;
										NewTrendData(this, tdd);
										this.bNewTrend = false;
										(trendFile as DtmTrendV1).AddNewData();

										this.CheckMaxFileSize();
									}
								}
								#endregion
								#endregion
							}
							else
							{
								#region all others
								// This path stores one device-state word per sample instead of
								// per-value statuses.
								int stateWord = 0;
								ArrayList valueList = new ArrayList(tdd.alName.Count);	// must also be 0, if update is stopped
								if (bRecordOn)
								{
									for (int i = 0; i < tdd.alName.Count; i++)
									{
										valueList.Add(0.0);
									}
								}

								for (int iCntMw = 0; iCntMw < mwList.Items.Count; iCntMw++)
								{
									#region Status !!
									MvItemInfo mwList2 = mwList.Items[iCntMw];
									string sName = mwList2.Name;
									XmlElement dynValue = (XmlElement)dynValueRoot
										.SelectSingleNode("DynVal[@name=\"" + sName + "\"]");
									if (dynValue != null)
									{
										// The formatted value string is recorded, except for the
										// unit "ft", where the raw value string is used.
										string sValueStrFm = dynValue.GetAttribute("valueStrFm");
										string sUnitStr = dynValue.GetAttribute("unitStr");
										#region StateWord
										if (sName.ToLower().EndsWith("devicestate"))
										{
											if (bRecordOn)
											{
												string sValueStr = dynValue.GetAttribute("valueStr");
												if (sValueStr != "")
												{
													stateWord = DtmMethodsBase.IntParse(sValueStr);
												}
												else
												{
													// An empty device state gives 0x80 when online but
													// not checked, otherwise 0x8000.
													if (context.ConnectionState == DtmContext.ConnectionStates.onlineNotChecked)
														stateWord = 0x80;	// DeviceState
													else
														stateWord = 0x8000;	// DeviceState
												}
											}
										}
										#endregion
										#region MW
										else
										{
											int iIndex = tdd.alName.IndexOf(sName);
											if (iIndex > -1)
											{
												string sOldUnitStr = tdd.ColEntry.alUnitString[iIndex].ToString();
												if (sOldUnitStr != string.Empty && string.Compare(sOldUnitStr, sUnitStr, true) != 0)
												{
													unitChanged = true;
												}
												if (bRecordOn)
												{
													if (sUnitStr.ToLower() == "ft")
													{
														sValueStrFm = dynValue.GetAttribute("valueStr");
													}
													valueList[iIndex] = DtmMethodsBase.DoubleParse(sValueStrFm);
												}
												#region UnitConversion
												// Here unit data is overwritten whenever units load,
												// without first checking for an empty unit.
												if (bNewTrend || bLoadUnits)
												{
													string sUnit = dynValue.GetAttribute("unitCode");
													int iUnitCode = DtmMethodsBase.IntParse(sUnit);
													if (iUnitCode == 0)
													{
														iUnitCode = unitList.UnitNo(sUnitStr);
													}
													tdd.ColEntry.alVisibleUnit[iIndex] = iUnitCode.ToString();
													if (iUnitCode != 0)
														tdd.alValueUnits[iIndex] = iUnitCode.ToString();
													else
														tdd.alValueUnits[iIndex] = dynValue.GetAttribute("unitStr");
													tdd.ColEntry.alStorageUnit[iIndex] = iUnitCode.ToString();
													tdd.ColEntry.alUnitString[iIndex] = dynValue.GetAttribute("unitStr");
													string sFormatInfo = dynValue.GetAttribute("formatInfo");
													tdd.ColEntry.alFormatDzp[iIndex] = sFormatInfo;
													tdd.alFormat[iIndex] = DtmMethodsBase.IntParse(sFormatInfo);
												}
												#endregion
											}
										}
										#endregion
										mwList2.ValueText = sValueStrFm;
										mwList2.UnitText = sUnitStr;
									}
									else
									{
										mwList2.ValueText = "";
										mwList2.UnitText = "";
									}
									#endregion
								}
								if (unitChanged)
								{
									if (this.ServiceRecordActive)
									{
										this.NewFile();
										return;	// mwListOld not correct!
									}
								}
								else if (valueList.Count == tdd.alValueName.Count)
								{
									resolute = resolute.AddMilliseconds(-resolute.Millisecond);
									tdd.AddData(resolute, (double[])valueList.ToArray(typeof(double)), stateWord);
									tdd.addLastValueToMinMaxValue();
									if (this.bEmptyFile)
										this.bFileSaved = false;
									this.bEmptyFile = false;
									NewTrendData(this, tdd);
									this.bNewTrend = false;
									(trendFile as DtmTrendV1).AddNewData();

									this.CheckMaxFileSize();
								}
								#endregion
							}
						}
						// If no sample cleared bNewTrend this round, AddNewData is still called
						// for the new trend.
						if (this.bNewTrend)
						{
							(trendFile as DtmTrendV1).AddNewData();
						}
						// After units are loaded, subscribers get the data once, even if no sample
						// was stored.
						if (this.bLoadUnits)
						{
							this.NewTrendData(this, tdd);
						}
						this.bLoadUnits = false;
					}
				}
			}
			else
			{
				// For non-dynamic jobs, only P3 or conductive devices with a record file refresh
				// the list. Unlike the dynamic path, family "DISG1" alone does not qualify.
				ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId(this.context.DeviceTypeId);
				if (context.Plattform == "P3" || subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Conductive)
				{
					if (IsRecordFile)
					{
						DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
						InstanceVariables onlineDevData = host.GetOnlineDeviceData();
						mwList = (MvItemInfoList)functions.InvokeFunction("MeasValueTrendList",
							new DtmMethodArgument(onlineDevData, context, dictionary, 0, this.parList), "");

						#region Überprüfung, ob die Anzahl der Messwerte gleich geblieben ist, wenn nicht Neuaufzeichnung
						// A changed item count starts a new file, as in the dynamic path.
						if (iNrOfMeasValues != mwList.Items.Count)
						{
							iNrOfMeasValues = mwList.Items.Count;
							NewFile(true);
							return;
						}
						#endregion

						if (csr.SpecificData is CsrDynValues)
						{
							XmlElement dynValueRoot = (csr.SpecificData as CsrDynValues).GetDynValues();
							bool unitChanged = false;
							TrendData td;
							bool hasdata = this.trendFile.GetValue(out td);
							DtmTrendData tdd = td as DtmTrendData;
							MvItemInfo mwItm;
							XmlElement dynValue;
							string sName;
							UnitList unitList = new UnitList(context.TypeData.UnitTableSelection);
							for (int iCntMw = 0; iCntMw < mwList.Items.Count; iCntMw++)
							{
								mwItm = mwList.Items[iCntMw];
								sName = mwItm.Name;
								dynValue = (XmlElement)dynValueRoot
									.SelectSingleNode("DynVal[@name=\"" + sName + "\"]");
								if (dynValue != null)
								{
									string sUnitStr = dynValue.GetAttribute("unitStr");
									#region MW
									int iIndex = tdd.alName.IndexOf(sName);
									if (iIndex > -1)
									{
										#region UnitConversion
										ArrayList searchResults = dictionary.Search(mwItm.Label, true, true);
										string sTextId = mwItm.Label;
										if (searchResults.Count > 0)
										{
											sTextId = ((DictionaryEntry)searchResults[0]).Key.ToString();
											if (sTextId == "2703")
											{
												sTextId = "dev_b_sId_120105_151012";
											}
										}
										// Text ids are compared case-insensitively here, and a
										// mismatch starts a new file.
										if (string.Compare(tdd.alValueName[iIndex].ToString(), sTextId, true) != 0)
										{
											NewFile(true);
											return;
										}
										// A changed unit string rewrites that column's unit and
										// format data. Subscribers are notified once after the
										// loop, and no sample is stored.
										if (string.Compare(tdd.ColEntry.alUnitString[iIndex].ToString(), sUnitStr, true) != 0)
										{
											string sUnit = dynValue.GetAttribute("unitCode");
											int iUnitCode = DtmMethodsBase.IntParse(sUnit);
											if (iUnitCode == 0)
											{
												iUnitCode = unitList.UnitNo(sUnitStr);
											}
											tdd.ColEntry.alVisibleUnit[iIndex] = iUnitCode.ToString();
											tdd.ColEntry.alStorageUnit[iIndex] = iUnitCode.ToString();
											string sOldUnit = unitList.Unit(iUnitCode);
											if (sUnitStr == sOldUnit)
												tdd.alValueUnits[iIndex] = iUnitCode.ToString();
											else
												tdd.alValueUnits[iIndex] = sUnitStr;
											tdd.ColEntry.alUnitString[iIndex] = sUnitStr;
											string sFormatInfo = dynValue.GetAttribute("formatInfo");
											tdd.ColEntry.alFormatDzp[iIndex] = sFormatInfo;
											tdd.alFormat[iIndex] = DtmMethodsBase.IntParse(sFormatInfo);
											unitChanged = true;
										}
										#endregion
									}
									#endregion
								}
							}
							if (unitChanged)
							{
								NewTrendData(this, tdd);
							}
						}
					}
				}
			}
			// Store old value for checking changed serviceRecordState
			this.lastServiceRecordState = context.ConnectionState;
		}

		/// <summary>do logging?</summary>
		public bool RecordOn
		{
			get { return bRecordOn; }
			set
			{
				// Stored before the side effects, so it keeps the new value even if the code below
				// throws.
				this.bRecordOn = value;
				try
				{
					if (!this.bRecordOn)
					{
						TrendData tdd;
						bool hasdata = this.trendFile.GetValue(out tdd);
						// The stop sample goes one second after the last sample, or after now when
						// the trend is empty, with milliseconds dropped. Example: a last sample at
						// 10:00:05 gives all-zero values at 10:00:06 with status 1000.
						DateTime current = DateTime.Now;
						if (tdd != null)
							if (tdd.GetLength() > 0)
								current = tdd.GetXVal(tdd.GetLength() - 1);
						current = current.AddMilliseconds(-current.Millisecond);
						current = current.AddSeconds(1);
						// The stop sample is added only when the file reports data.
						if (hasdata)
							if (tdd != null) tdd.AddData(current, new double[tdd.alValueName.Count], 1000);
					}
					else
					{
						// Switching on marks the trend as a record file and asks the host to
						// update dynamic variables, so values start arriving.
						this.bRecordFile = true;	// for reset in logging-button
						this.host.DoActions("UpdateDynamicVariables", "");
					}
					// The host is told the new state as "True" or "False".
					this.host.DoActions("UpdateDtmTrendRecord", this.bRecordOn.ToString());
				}
				catch (Exception error)
				{
					// Failures are only written to trace and debug output.
					Trace.WriteLine("RecordOn set Error: " + error.Message, "DtmTrendManager");
					Debug.WriteLine("RecordOn set " + error.StackTrace, "DtmTrendManager");
				}
			}
		}

		public bool ServiceRecordActive
		{
			get { return bServiceRecordActive; }
			set {
				bool active = bServiceRecordActive;
				bServiceRecordActive = value;
				// Only a change from active to inactive, while auto logging is available, acts:
				// the temp file is replaced by the current trend and marked unsaved.
				if (active && !bServiceRecordActive && this.bAutoLoggingAvailable)
				{
					string sTempFilename = Path.Combine(Path.GetTempPath(), devData.GetVariable("Serialnumber").ValueStr
						+ "_Trend" + TrendFileBase.DtmTrendExt);
					try
					{
						if (File.Exists(sTempFilename))
							File.Delete(sTempFilename);
						this.trendFile.SaveFileAs(Path.GetDirectoryName(sTempFilename), Path.GetFileNameWithoutExtension(sTempFilename));
						this.bFileSaved = false;
						// Set directly rather than through RecordOn, so no stop sample is added
						// and no host action is sent.
						this.bRecordOn = true;
					}
					catch
					{
					}
				}
			}
		}

		public bool AutoLoggingAvailable
		{
			get { return bAutoLoggingAvailable; }
		}

		public bool IsRecordFile
		{
			get { return bRecordFile; }
		}

		public bool IsEmptyFile
		{
			get { return bEmptyFile; }
		}

		public void OnParameterChanged()
		{
			// The first parameter change starts a trend if no file was created yet.
			if (bFirstUpload)
			{
				bFirstUpload = false;
				NewFile();
			}
			// The header is rewritten only when the device tag differs from the one stored in the
			// trend.
			string sDeviceTag = this.devData.GetVariable("DeviceTag").ValueStr;
			if (trendFile is DtmTrendV1)
			{
				TrendData tdd;
				this.trendFile.GetValue(out tdd);
				// The cast assumes the data is DtmTrendData, which holds for DtmTrendV1 as NewFile
				// uses it.
				DtmTrendData data = tdd as DtmTrendData;
				if (data.trendSensorInfo.Tag != sDeviceTag)
				{
					data.trendSensorInfo.Tag = sDeviceTag;
					(this.trendFile as DtmTrendV1).RefreshFileHeader();
				}
			}
		}

		private void saveFileDialog_FileOk(object sender, CancelEventArgs e)
		{
			if (sender is SaveFileDialog)
			{
				SaveFileDialog saveFileDialog = sender as SaveFileDialog;
				string sFilePath = saveFileDialog.FileName;
				// An empty name keeps the dialog open. An existing file asks whether to overwrite
				// it, and No keeps the dialog open.
				if (sFilePath == "")
				{
					e.Cancel = true;
				}
				else
				{
					if (File.Exists(sFilePath))
					{
						DialogResult dr = context.SpecificFunctionContext.FdtQuestionBox(
							dictionary.Text("dev_a_sId_120", sFilePath), MessageBoxButtons.YesNo);
						if (dr == DialogResult.No)
						{
							e.Cancel = true;
						}
					}
				}
			}
		}

		private void CheckMaxFileSize()
		{
			// The cast applies to the option before the shift, and the shift binds tighter than
			// the comparison, so the limit is megabytes times 1048576. Example: 10 gives 10485760
			// bytes.
			if (trendFile.FileLength > (long)context.SpecificFunctionContext.StartOptions.MaxFileSizeMeasValues << 20)	// 2^20 -> MB
			{
				// Outside service recording, exceeding the limit stops recording, which adds a
				// stop sample, and shows an info box.
				if (!ServiceRecordActive)
				{
					RecordOn = false;
					context.SpecificFunctionContext.FdtInfoBox(dictionary.Text("dev_a_sId_150410_155449"));
				}
				else
				{
					// During service recording, subscribers decide what happens. Without one,
					// nothing is done and recording continues.
					if (MaximumFileSizeReached != null)
					{
						MaximumFileSizeReached(this);
						return;
					}
				}
			}
		}
	}
#endregion
}
