/*
 * Reads one trend block from a device and writes its points to a trend file in the temp folder; a
 * second path instead downloads an action value for the enabled block and stops. doJob is called
 * again and again. Each step method sends one comm packet on its first call, while
 * StateInitialized is false, then polls that packet on later calls and returns true once the reply
 * is handled. doJob then moves to the next state and clears StateInitialized. The read runs in
 * rounds: deviceTime, setRange, requestRange, waitRequestRange, packetInfo, curveData and
 * checkComplete, looping back to deviceTime until CheckComplete reports the range covered.
 * endTimeLoaded, endTimeLoadedDevice, lastPt and the point arrays carry over between rounds, and
 * GetSpecificData hands back the file path once the job is done.
 */
using System;
using System.Xml;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Job reading the trend data of a MET6xx device.
	/// </summary>
	public class CommJobDeviceTrendMET6xx : CommJob
	{
// --------- variables for easier access ------------------
		/// <summary>
		/// The state of the job.
		/// </summary>
		private States state;
		/// <summary>
		/// The com status.
		/// </summary>
		private int commStatus;
		/// <summary>
		/// The com packet.
		/// </summary>
		private CommPacket comm;
		/// <summary>
		/// The init data.
		/// </summary>
		private JobRequestData initData;
		/// <summary>
		/// The DTM context.
		/// </summary>
		private DtmContext context;	
		/// <summary>
		/// The parameter list.
		/// </summary>
		private DeviceDescription.Parameters parList;
		/// <summary>
		/// The transactions list.
		/// </summary>
		private DeviceDescription.Transactions transactionsList;
		/// <summary>
		/// The device instance variables.
		/// </summary>
		private Variables.InstanceVariables devData;
		/// <summary>
		/// Flag for indicating first call of run thread.
		/// </summary>
		private bool StateInitialized = false;
// ---------------
		private int trendAction = 0;
		private int trendCount = 0;
		/// <summary>
		/// Bit positions in the reversed status string that HexToCurve builds for each record;
		/// index 0 is the lowest bit of the status byte.
		/// </summary>
		private int statRestart = 3;
		private int statTime = 4;
		private int statResume = 5;
		/// <summary>
		/// Requested range in seconds, taken from STARTTIME and ENDTIME; both start at 0 when no
		/// request XML is given.
		/// </summary>
		private long startTimeReq = 0;
		private long endTimeReq = 0;
		/// <summary>
		/// Device clock in seconds since baseTime, read by DeviceTime; it stays 0 for device types
		/// that skip that state, so SetRange then sends times that are not shifted.
		/// </summary>
		private long metTime = 0;
		/// <summary>
		/// Last point time reached in converted time (endTimeLoaded) and the same time back on the
		/// device clock (endTimeLoadedDevice); SetRange starts the next round from the device
		/// value.
		/// </summary>
		private long endTimeLoaded;
		private long endTimeLoadedDevice;
		/// <summary>
		/// Block index sent in the packet indexes; both start at the number parsed from the enabled
		/// element, and knr also gives TrendCurveNr as knr + 1.
		/// </summary>
		private int blockNr = 0;
		private int knr = 0;
		/// <summary>
		/// Seconds re-requested before the last loaded time in each round; HexToCurve drops the
		/// repeated points again because it keeps only times later than endTimeLoaded.
		/// </summary>
		private int timeOverlapping = 10;
		/// <summary>
		/// Third index element of the range, packet-info and curve-data requests.
		/// </summary>
		private int compression = 0;
		/// <summary>
		/// Record counts from PacketInfo, kept per round (anzahlDatenGesamt, anzahlDatenBereit) and
		/// over all rounds (anzahlDatenTotalToLoad, anzahlDatenTotalLoaded); they drive progress
		/// and the completion check.
		/// </summary>
		private long anzahlDatenGesamt=0;
		private long anzahlDatenBereit=0;
		private long anzahlDatenTotalToLoad = 0;
		private long anzahlDatenTotalLoaded = 0;
		/// <summary>
		/// anzahlPack is the number of packets to fetch this round; firstPack and lastPack bound
		/// the batch that CurveData is reading now.
		/// </summary>
		private int anzahlPack = 0;
		private int lastPack = 0;
		private int firstPack = 0;
		private long gTStartReq = 0;
		private long gTEndReq = 0;
		/// <summary>
		/// Stored range bounds from PacketInfo, made absolute by adding metTime; CheckComplete
		/// compares them with endTimeLoadedDevice.
		/// </summary>
		private long endTimeExist = 0;
		private long startTimeExist = 0;
		/// <summary>
		/// Parallel point arrays filled from index 0 to lastPt - 1: the time in seconds, the value
		/// in row 0, and the reversed status bits.
		/// </summary>
		private int[] xAchse;
		private float[,] yAchse;
		private string[] stat;

		/// <summary>
		/// Value from the STATUS element; 0 or 1 selects the download-only path, and -1 (no STATUS
		/// found) selects the trend read.
		/// </summary>
		private int dnAction = -1;
		/// <summary>
		/// Counts SetRange calls; 1 marks the first round, in which the total to load is taken and
		/// HexToCurve keeps every value point.
		/// </summary>
		private int gtLoop = 0;

		private TrendSensorInfo trendDeviceInfo;

		/// <summary>
		/// Copy of the request XML, kept while a STATUS element is found so DnTrendAction can read
		/// the enabled elements again.
		/// </summary>
		private string dnXml = "";
		/// <summary>
		/// Hex text of every packet in the round, joined in packet order; PacketInfo clears it
		/// whenever the round has packets.
		/// </summary>
		private string hexData = "";
		/// <summary>
		/// Count of points stored so far over all rounds; 0 means the arrays are not yet allocated.
		/// </summary>
		private long lastPt = 0;

		private DeviceTrendV1 devTrendV1;
		private DeviceTrendInfo deviceTrendInfo;
		private ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId subDeviceId;

		/// <summary>
		/// Zero point for the second counts used by OemTimeToMetTime and metTimeToOemTime.
		/// </summary>
		private DateTime baseTime;
		private XmlDocument xmlDoc;

// ---------------

		/// <summary>
		/// States the Job can be in
		/// </summary>
		private enum States
		{
			/// <summary>
			/// Not started yet.
			/// </summary>
			notStarted = 0,
			/// <summary>
			/// Load data from Device.
			/// </summary>
			trendAction = 1,
			/// <summary>
			/// Load data from Device.
			/// </summary>
			trendCount = 2,
			dnTrendAction = 3,
			checkTrendAction = 4,
			trendAttributes = 5, 
			deviceTime = 6, 
			setRange = 7, 
			requestRange = 8, 
			waitRequestRange = 9, 
			packetInfo = 10, 
			curveData = 11, 
			checkComplete = 12, 
			/// <summary>
			/// Done, no error.
			/// </summary>
			doneOk = 13, 
			/// <summary>
			/// Done, with Error.
			/// </summary>
			doneError = 14
		}

		/// <summary>
		/// Initializes the trend read job.
		/// </summary>
		/// <param name="initData">
		/// The init data.
		/// </param>
		/// <param name="commServer">
		/// The com server.
		/// </param>
		/// <param name="devData">
		/// The dev data.
		/// </param>
		/// <param name="context">
		/// The context.
		/// </param>
		/// <param name="parList">
		/// The par list.
		/// </param>
		/// <param name="transactionsList">
		/// The transactions list.
		/// </param>
		/// <param name="dictionary">
		/// The text provider.
		/// </param>
		public CommJobDeviceTrendMET6xx(JobRequestData initData, NetCommWrapper commServer, Variables.InstanceVariables devData, DtmContext context, DeviceDescription.Parameters parList, DeviceDescription.Transactions transactionsList, Text.TextProvider dictionary)
			: base(initData, commServer, dictionary)
		{
			this.initData = initData;
			this.context = context;
			this.devData = devData;
			this.parList = parList;
			this.transactionsList = transactionsList;
			this.JobType = CommJob.JobTypes.deviceTrend;

			deviceTrendInfo = new DeviceTrendInfo();
			trendDeviceInfo = new TrendSensorInfo();
			// metTime, metTimeToOemTime and OemTimeToMetTime all count seconds from this value.
			baseTime = new DateTime(1970, 1, 1);
		}

		/// <summary>
		/// The do job.
		/// </summary>
		protected override void doJob()
		{
			// A cancel request ends the job on the next call whatever the state, leaving it in
			// doneError, which has no case below.
			if (this.releaseRequest == true)
			{
				this.state = States.doneError;
				this.lastError = "Canceled";
				this.Success = false;
				this.jobDone = true;
				return;
			}

			switch (this.state)
			{
				// Start
				case States.notStarted:
					// Progress has two weighted steps, 5 and 95, keyed by state number; the later
					// trendAttributes and curveData states report fractions of them.
					progressData.StartPerc = 0;
					progressData.EndPerc = 100;
					progressData.AddStep((int)States.trendAttributes, 5, dictionary.Text("welsalio_sId_103"));
					progressData.AddStep((int)States.curveData, 95, dictionary.Text("welsalio_sId_104"));

					// Kept for the trendAttributes state, whose device type decides whether the
					// device clock is read.
					subDeviceId = new ZalvarenSubDeviceId(this.devData.Variables["SubDeviceType"].ValueStr);

					this.Success = true;

					SetTrendDeviceInfo();

					// Check the DN string enabled
					if (initData.SpecificData!= null)
					{
						xmlDoc = new XmlDocument();
						xmlDoc.XmlResolver = null;
						// An XML parse error here is not caught and leaves doJob by an exception.
						xmlDoc.LoadXml(initData.SpecificData);

						// Each enabled child sets the fields below, so with several enabled
						// children the last one wins.
						foreach (XmlElement xmlNodeKv in xmlDoc.SelectNodes("TBAction/*"))
						{
							if (xmlNodeKv.GetAttribute("enabled").Equals("1"))
							{
								// The last three characters of the element name give the block; a
								// name ending in 012 gives 12, and a non-digit ending makes
								// int.Parse throw.
								blockNr = int.Parse(xmlNodeKv.Name.Substring(xmlNodeKv.Name.Length - 3));
								knr = blockNr;
								XmlElement xmlElement = (XmlElement)xmlNodeKv.SelectSingleNode("STATUS");
								if (xmlElement != null)
								{
									dnXml = initData.SpecificData;
									dnAction = int.Parse(xmlElement.GetAttribute("valueStr"));
								}
								xmlElement = (XmlElement)xmlNodeKv.SelectSingleNode("STARTTIME");
								if (xmlElement != null)
									startTimeReq = long.Parse(xmlElement.GetAttribute("valueStr"));
								else
									startTimeReq = -1000000;

								// Both loaded times start at the requested start, so the first
								// SetRange begins timeOverlapping seconds before it.
								endTimeLoaded = startTimeReq;
								endTimeLoadedDevice = startTimeReq;
								xmlElement = (XmlElement)xmlNodeKv.SelectSingleNode("ENDTIME");
								if (xmlElement != null)
									endTimeReq = long.Parse(xmlElement.GetAttribute("valueStr"));
								else
									endTimeReq = 0;
							}
						}
						// Only a STATUS of 0 or 1 takes the download path; any other value, or no
						// STATUS element at all (dnAction stays -1), reads the trend.
						switch (dnAction)
						{
							case 0:
							case 1:
								state = States.dnTrendAction;
								break;
							default:
								state = States.trendAttributes;
								break;
						}
					}
					else
						state = States.trendAttributes;
					StateInitialized = false;
					break;

				case States.trendAction:
					// Nothing in doJob sets trendAction or trendCount as the state; the step
					// methods still use the same send-then-poll pattern.
					if (TrendAction())
					{
						if (trendAction != 3)
							state = States.trendCount;
						else
							state = States.doneOk;
					}
					break;

				case States.trendCount:
					if (TrendCount())
					{
						state = States.doneOk;
					}
					break;

				case States.dnTrendAction:
					if (DnTrendAction())
					{
						state = States.checkTrendAction;
					}
					break;

				case States.checkTrendAction:
					if (CheckTrendAction())
					{
						state = States.doneOk;
					}
					break;

				case States.trendAttributes:
					// Reports half of the attribute step while waiting, and the whole step once
					// the reply is in.
					progress = progressData.GetProgressInfo((int)state, 0.5, jobType);
					if (TrendAttributes())
					{
						progress = progressData.GetProgressInfo((int)state, 1, jobType);
						// Only Met6xx devices read their clock first; the others go straight to
						// setRange with metTime still 0.
						if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Met6xx)
							state = States.deviceTime;
						else
							state = States.setRange;
						StateInitialized = false;
					}
					break;

				case States.deviceTime:
					if (DeviceTime())
					{
						state = States.setRange;
						StateInitialized = false;
					}
					break;

				case States.setRange:
					if (SetRange())
					{
						state = States.requestRange;
						StateInitialized = false;
					}
					break;

				case States.requestRange:
					if (RequestRange())
					{
						state = States.waitRequestRange;
						StateInitialized = false;
					}
					break;

				case States.waitRequestRange:
					if (WaitRequestRange())
					{
						state = States.packetInfo;
						StateInitialized = false;
					}
					break;

				case States.packetInfo:
					if (PacketInfo())
					{
						state = States.curveData;
						StateInitialized = false;
					}
					break;

				case States.curveData:
					// Fraction of the whole load: packets done this round as a share of the ready
					// records, plus records from earlier rounds, over the first round's total.
					// With lastPack 9, anzahlPack 20, 400 ready, 0 loaded and 800 to load, the
					// result is (0.5 × 400) / 800 = 0.25. lastPack still holds the previous batch
					// here, since CurveData runs only after this line.
					double perc = (((lastPack + 1) / (double)anzahlPack) * anzahlDatenBereit + anzahlDatenTotalLoaded) / anzahlDatenTotalToLoad;
					progress = progressData.GetProgressInfo((int)state, perc, jobType);
					if (CurveData())
					{
						state = States.checkComplete;
					}
					break;

				case States.checkComplete:
					// Not yet complete sends the job back to deviceTime, so the clock is read
					// again before the next range; this also holds for device types that skipped
					// deviceTime the first time.
					if (CheckComplete()== true)
						state = States.doneOk;
					else
						state = States.deviceTime;
					StateInitialized = false;
					break;				

				case States.doneOk:
					{
						this.progress = new Runtime.ProgressInfo(this.jobType, "", 100, false);
						this.Success = true;
						this.jobDone = true;
					}
					break;
			}
		}
		private bool TrendAction()
		{
// request device info
			if (!StateInitialized)
			{
				// First call: build and send the packet, then return false so the next doJob call
				// polls it. A reply with status other than OK marks the job failed and done
				// through SetErrorStat.
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);	
				comm.AddParameter(1, 135, true, CommJob.IndexBytes("0,0"));
				StateInitialized = true;
				// here the state data will be returned from the job request
				return false;
			}
// check the status of the response
			if (comm.PollAsync())
			{
				commStatus = comm.GetCommStatus();
				switch (commStatus)
				{
					case (int)NetCommWrapper.VVOCommState.OK:
						// A value of 3 ends the job in doJob; any other value goes on to
						// trendCount.
						trendAction = comm.GetDataInt(1);
						return true;

					default:
						SetErrorStat();
						return false;
				}
			}
			return false;	// waiting for pollAsync
		}
		private bool TrendCount()
		{
// request device info
			if (!StateInitialized)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
				// Reads index 3 of parameter 134 for the block; TrendAttributes reads the same
				// index into TrendAktAnzahl.
				comm.AddParameter(1, 134, true, CommJob.IndexBytes("1," + blockNr.ToString() + ",3"));
				StateInitialized = true;
				// here the state data will be returned from the job request
				return false;
			}
// check the status of the response
			if (comm.PollAsync())
			{
				commStatus = comm.GetCommStatus();
				switch (commStatus)
				{
					case (int)NetCommWrapper.VVOCommState.OK:
						trendCount = comm.GetDataInt(1);
						return true;

					default:
						SetErrorStat();
						return false;
				}
			}
			return false;	// waiting for pollAsync
		}
		private bool DnTrendAction()
		{
// request device info
			if (!StateInitialized)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
					
				xmlDoc = new XmlDocument();
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(dnXml);

				int dnParam = 1;
				// One parameter is written for each enabled element that has a STATUS child,
				// numbered from 1, and each carries the same dnAction taken in notStarted.
				foreach (XmlElement xmlNodeKv in xmlDoc.SelectNodes("TBAction/*"))
				{
					if (xmlNodeKv.GetAttribute("enabled").Equals("1"))
					{
						blockNr = int.Parse(xmlNodeKv.Name.Substring(xmlNodeKv.Name.Length - 3));
						knr = blockNr;
						XmlElement xmlElement = (XmlElement)xmlNodeKv.SelectSingleNode("STATUS");
						if (xmlElement != null)
						{
							comm.AddParameter(dnParam, 135, true, CommJob.IndexBytes(blockNr.ToString() + ",0"));
							comm.SetData(dnParam, dnAction.ToString());
							dnParam++;
						}
					}
				}
				StateInitialized = true;
				// here the state data will be returned from the job request
				return false;
			}
// check the status of the response
			if (comm.PollAsync())
			{
				commStatus = comm.GetCommStatus();
				switch (commStatus)
				{
					case (int)NetCommWrapper.VVOCommState.OK:
						return true;

					default:
						SetErrorStat();
						return false;
				}
			}
			return false;	// waiting for pollAsync
		}
		private bool CheckTrendAction()
		{
			// Always true, so the download path ends in doneOk right after the download succeeds.
			return true;
		}
		private bool TrendAttributes()
		{
// request device info
			if (!StateInitialized)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
				// Fifteen values of the block are read, as parameters 1 to 4 and 6 to 16; the
				// reply is read below by the same numbers.
				comm.AddParameter(1, 134, true, CommJob.IndexBytes("1," + knr.ToString() + ",0"));
				comm.AddParameter(2, 134, true, CommJob.IndexBytes("1," + knr.ToString() + ",1"));
				comm.AddParameter(3, 134, true, CommJob.IndexBytes("1," + knr.ToString() + ",4"));
				comm.AddParameter(4, 132, true, CommJob.IndexBytes("1," + knr.ToString() + ",1"));
				comm.AddParameter(6, 132, true, CommJob.IndexBytes("1," + knr.ToString() + ",3"));
				comm.AddParameter(7, 132, true, CommJob.IndexBytes("1," + knr.ToString() + ",4"));
				comm.AddParameter(8, 133, true, CommJob.IndexBytes("1," + knr.ToString() + ",0"));
				comm.AddParameter(9, 133, true, CommJob.IndexBytes("1," + knr.ToString() + ",1"));
				comm.AddParameter(10, 133, true, CommJob.IndexBytes("1," + knr.ToString() + ",2"));
				comm.AddParameter(11, 133, true, CommJob.IndexBytes("1," + knr.ToString() + ",3"));
				comm.AddParameter(12, 131, true, CommJob.IndexBytes("1," + knr.ToString() + ",2"));
				comm.AddParameter(13, 131, true, CommJob.IndexBytes("1," + knr.ToString() + ",0"));
				comm.AddParameter(14, 131, true, CommJob.IndexBytes("1," + knr.ToString() + ",1"));
				comm.AddParameter(15, 132, true, CommJob.IndexBytes("1," + knr.ToString() + ",5"));
				comm.AddParameter(16, 134, true, CommJob.IndexBytes("1," + knr.ToString() + ",3"));
				StateInitialized = true;
				// here the state data will be returned from the job request
				return false;
			}
// check the status of the response
			if (comm.PollAsync())
			{
				commStatus = comm.GetCommStatus();
				switch (commStatus)
				{
					case (int)NetCommWrapper.VVOCommState.OK:
						deviceTrendInfo.TrendMerkmalStart = comm.GetDataInt(1);
						deviceTrendInfo.TrendMerkmalStop = comm.GetDataInt(2);
						deviceTrendInfo.TrendMerkmalMeh = comm.GetDataInt(3);
						deviceTrendInfo.TrendOptionModus = comm.GetDataInt(4);
						deviceTrendInfo.TrendOptionStart = comm.GetDataInt(6);
						deviceTrendInfo.TrendOptionStop = comm.GetDataInt(7);
						deviceTrendInfo.TrendMerkmalRaster = comm.GetDataInt(8);
						deviceTrendInfo.TrendMerkmalDifferenz = comm.GetDataFloat(9);
						deviceTrendInfo.TrendMerkmalStartVal = comm.GetDataFloat(10);
						deviceTrendInfo.TrendMerkmalStopVal = comm.GetDataFloat(11);
						deviceTrendInfo.TrendMesswertAuswahl = comm.GetDataInt(12);
						deviceTrendInfo.TrendMesswertNr = comm.GetDataInt(13);
						deviceTrendInfo.TrendMesswertSelect = comm.GetDataInt(14);
						deviceTrendInfo.TrendOptionStopAuto = comm.GetDataInt(15);
						// TrendAktAnzahl is used by HexToCurve as the starting array size.
						deviceTrendInfo.TrendAktAnzahl = comm.GetDataInt(16);
						deviceTrendInfo.DtmVersion = context.DtmVersion;
						deviceTrendInfo.TrendCurveNr = knr + 1;
						DtmLibrary.MetScanPrMethods methods = new DtmLibrary.MetScanPrMethods();
						// Selection 3 takes the scaling format; every other selection formats by
						// the unit in TrendMerkmalMeh.
						if (deviceTrendInfo.TrendMesswertAuswahl == 3)
							deviceTrendInfo.TrendValueFormat = methods.FormatInfoScaling(new DtmLibrary.DtmMethodArgument(devData, context, dictionary, deviceTrendInfo.TrendMesswertNr));
						else
							deviceTrendInfo.TrendValueFormat = methods.FormatInfo(new DtmLibrary.DtmMethodArgument(devData, context, dictionary, deviceTrendInfo.TrendMesswertNr), deviceTrendInfo.TrendMerkmalMeh);

						// The source block number of this trend block points to an FB block, and
						// that block's tag is used only when the number is above 0.
						Variables.InstanceVariable var = devData.GetVariable("TrendSourceBlock", "TB", knr);
						if (var != null)
						{
							int tbnr = var.ValueInt;
							var = devData.GetVariable("FbTag", "FB", tbnr);
							if (var != null)
							{
								if (tbnr > 0)
									deviceTrendInfo.TrendMesswertTag = var.ValueStr;
							}
						}

						return true;

					default:
						SetErrorStat();
						return false;
				}
			}
			return false;	// waiting for pollAsync
		}
		public bool DeviceTime()
		{
// request device info
			if (!StateInitialized)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
				// Six fields with indexes 0 to 5, read in order as year, month, day, hour, minute
				// and second; an out-of-range field makes the DateTime constructor throw.
				comm.AddParameter(1, 68, true, CommJob.IndexBytes("0,0,1,0"));
				comm.AddParameter(2, 68, true, CommJob.IndexBytes("0,1,1,0"));
				comm.AddParameter(3, 68, true, CommJob.IndexBytes("0,2,1,0"));
				comm.AddParameter(4, 68, true, CommJob.IndexBytes("0,3,1,0"));
				comm.AddParameter(5, 68, true, CommJob.IndexBytes("0,4,1,0"));
				comm.AddParameter(6, 68, true, CommJob.IndexBytes("0,5,1,0"));
				StateInitialized = true;
				// here the state data will be returned from the job request
				return false;
			}
// check the status of the response
			if (comm.PollAsync())
			{
				commStatus = comm.GetCommStatus();
				switch (commStatus)
				{
					case (int)NetCommWrapper.VVOCommState.OK:
						DateTime oemTime = new DateTime(comm.GetDataInt(1), comm.GetDataInt(2), comm.GetDataInt(3), comm.GetDataInt(4), comm.GetDataInt(5), comm.GetDataInt(6));
						// Whole seconds since baseTime; see OemTimeToMetTime.
						metTime = OemTimeToMetTime(oemTime);
						return true;

					default:
						SetErrorStat();
						return false;
				}
			}
			return false;	// waiting for pollAsync
		}
		public bool SetRange()
		{
// request device info
			if (!StateInitialized)
			{
// set start
				comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
				comm.AddParameter(1, 142, true, CommJob.IndexBytes("9," + knr.ToString() + ",0,51"));
				// Start and stop are sent relative to the device clock. With endTimeLoadedDevice
				// 1000 and metTime 1500 the start is (1000 - 10) - 1500 = -510, and an ENDTIME of
				// 0 gives a stop of -1500.
				long startWert = (endTimeLoadedDevice - timeOverlapping) - metTime;
				comm.SetData(1, startWert.ToString());
// set stop
				comm.AddParameter(2, 142, true, CommJob.IndexBytes("9," + knr.ToString() + ",1,51"));
				long endWert = endTimeReq - metTime;
				comm.SetData(2, endWert.ToString());

				DateTime dt = DateTime.Now;
				dt = dt.AddSeconds(startWert);
				string sdt = dt.ToLongTimeString();
				dt = DateTime.Now;
				dt = dt.AddSeconds(endWert);
				string edt = dt.ToLongTimeString();
				
				// Same values as startWert and endWert, kept in fields.
				gTStartReq = (endTimeLoadedDevice - timeOverlapping) - metTime;
				gTEndReq = endTimeReq - metTime;
				// The first call makes gtLoop 1, which PacketInfo and HexToCurve treat as the
				// first round.
				gtLoop++;
				StateInitialized = true;
				// here the state data will be returned from the job request
				return false;
			}
// check the status of the response
			if (comm.PollAsync())
			{
				commStatus = comm.GetCommStatus();
				switch (commStatus)
				{
					case (int)NetCommWrapper.VVOCommState.OK:
						return true;

					default:
						SetErrorStat();
						return false;
				}
			}
			return false;	// waiting for pollAsync
		}
		public bool RequestRange()
		{
// request device info
			if (!StateInitialized)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
				comm.AddParameter(1, 141, true, CommJob.IndexBytes("9," + knr.ToString() + "," + compression.ToString()));
				// Writing 1 to this index starts the range request; WaitRequestRange then polls
				// the same index.
				comm.SetData(1,"1");
				StateInitialized = true;
				// here the state data will be returned from the job request
				return false;
			}
// check the status of the response
			if (comm.PollAsync())
			{
				commStatus = comm.GetCommStatus();
				switch (commStatus)
				{
					case (int)NetCommWrapper.VVOCommState.OK:
						return true;

					default:
						SetErrorStat();
						return false;
				}
			}
			return false;	// waiting for pollAsync
		}
		public bool WaitRequestRange()
		{
// request device info
			if (!StateInitialized)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
				comm.AddParameter(1, 141, true, CommJob.IndexBytes("9," + knr.ToString() + "," + compression.ToString()));
				StateInitialized = true;
				// here the state data will be returned from the job request
				return false;
			}
// check the status of the response
			if (comm.PollAsync())
			{
				commStatus = comm.GetCommStatus();
				switch (commStatus)
				{
					case (int)NetCommWrapper.VVOCommState.OK:
						// Reply 0 means ready. Reply 1 clears StateInitialized, so the next call
						// sends the upload again and keeps polling until the device finishes.
						// Reply 2 or any other value fails the job.
						if (comm.GetDataInt(1) == 0)
							return true;
						else if (comm.GetDataInt(1) == 1)
						{
							StateInitialized = false;
							return false;
						}
						else if (comm.GetDataInt(1) == 2)
						{
							SetErrorStat();
							return false;
						}
						else
						{
							SetErrorStat();
							return false;
						}
						
					default:
						SetErrorStat();
						return false;
				}
			}
			return false;	// waiting for pollAsync
		}
		public bool PacketInfo()
		{
// request device info
			if (!StateInitialized)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
				comm.AddParameter(1, 143, true, CommJob.IndexBytes("9," + knr.ToString() + "," + compression.ToString()));
				comm.AddParameter(2, 142, true, CommJob.IndexBytes("9," + knr.ToString() + ",8,251"));
				comm.AddParameter(3, 142, true, CommJob.IndexBytes("9," + knr.ToString() + ",9,251"));
				comm.AddParameter(4, 142, true, CommJob.IndexBytes("9," + knr.ToString() + ",0,51"));
				comm.AddParameter(5, 142, true, CommJob.IndexBytes("9," + knr.ToString() + ",1,51"));
				StateInitialized = true;
				// here the state data will be returned from the job request
				return false;
			}
// check the status of the response
			if (comm.PollAsync())
			{
				commStatus = comm.GetCommStatus();
				switch (commStatus)
				{
					case (int)NetCommWrapper.VVOCommState.OK:
						anzahlPack = comm.GetDataInt(1);
						anzahlDatenGesamt = comm.GetDataInt(2);
						anzahlDatenBereit = comm.GetDataInt(3);

						// The device reports stored bounds relative to its clock; adding metTime
						// makes them absolute, the way SetRange subtracted it.
						startTimeExist = comm.GetDataInt(4) + metTime;
						endTimeExist = comm.GetDataInt(5) + metTime;

						// The total to load is fixed from the first round only, so later rounds
						// add their ready counts to anzahlDatenTotalLoaded against that total.
						if (gtLoop == 1)
							anzahlDatenTotalToLoad = anzahlDatenGesamt;

						// With no packets the round is treated as reaching the requested end, so
						// CheckComplete sees the whole range loaded.
						if (anzahlPack == 0)
						{
							endTimeLoaded = endTimeReq;
							endTimeLoadedDevice = endTimeReq;
							state = States.curveData;
						}
						else
						{
							state = States.curveData;
							// A new round starts reading at packet 0 with no hex data collected
							// yet.
							firstPack = 0;
							lastPack = 0;
							hexData = "";
						}
						return true;

					default:
						SetErrorStat();
						return false;
				}
			}
			return false;	// waiting for pollAsync
		}
		public bool CurveData()
		{
// request device info
			if (!StateInitialized)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
				// Batches hold up to 11 packets, firstPack to firstPack + 10 inclusive; with 25
				// packets the batches are 0–10, 11–21 and 22–24. With 0 packets lastPack becomes
				// -1, no parameter is added, and the reply goes straight on to HexToCurve.
				lastPack = firstPack + 10;
				if (lastPack > (anzahlPack - 1))
					lastPack = (anzahlPack - 1);

				for (int Pack = firstPack; Pack <= lastPack; Pack++)
				{
					byte[] arr;
					arr = new byte[4];
					arr = DtmLibrary.ByteArray.LongToBytesVVO2(Pack.ToString());

					// Parameter numbers restart at 1 in each batch; the packet number goes into
					// the index as the first two bytes from LongToBytesVVO2.
					comm.AddParameter(Pack - firstPack + 1, 136, true, CommJob.IndexBytes("9," + knr.ToString() + "," + compression.ToString() + "," + arr[0].ToString() + "," + arr[1].ToString()));
				}
				StateInitialized = true;
				// here the state data will be returned from the job request
				return false;
			}
// check the status of the response
			if (comm.PollAsync())
			{
				commStatus = comm.GetCommStatus();
				switch (commStatus)
				{
					case (int)NetCommWrapper.VVOCommState.OK:
						for (int Pack = firstPack; Pack <= lastPack; Pack++)
						{
							byte[] comData = new byte[16];
							// Reply data is read back by the same numbers, and the hex is appended
							// in packet order, so records split across packets join up again.
							comData =comm.GetDataArray(Pack - firstPack + 1);
							hexData += DtmLibrary.ByteArray.BytesToHex(comData);
						}

						// HexToCurve runs only once every packet of the round has arrived; until
						// then the next batch is sent on the next call.
						if (lastPack == (anzahlPack - 1))
						{
							if (HexToCurve())
							{
								return true;
							}
							else
							{
								SetErrorStat();
								return false;
							}
						}
						else
						{
							firstPack = lastPack + 1;
							StateInitialized = false;
							return false;
						}

					default:
						context.SpecificFunctionContext.FdtMessageBox(dictionary.Text("welsalio_sId_269"), dictionary.Text("2147"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
						SetErrorStat();
						return false;
				}
			}
			return false;	// waiting for pollAsync
		}
		private bool HexToCurve()
		{
			// Only the ready record count of this round is parsed; records go into the arrays from
			// lastPt onwards.
			long AnzahlPts = anzahlDatenBereit;

			if (lastPt == 0)
			{
				xAchse = new int[deviceTrendInfo.TrendAktAnzahl];
				yAchse = new float[1,deviceTrendInfo.TrendAktAnzahl];
				stat = new string[deviceTrendInfo.TrendAktAnzahl];
			}
			// Each record gives at most one point. A later round, or values recorded after the
			// count was read, can bring more points than that count, so the arrays grow to hold them.
			if (xAchse.Length < lastPt + AnzahlPts)
			{
				Array.Resize(ref xAchse, (int)(lastPt + AnzahlPts));
				Array.Resize(ref stat, xAchse.Length);
				float[,] yGrown = new float[1, xAchse.Length];
				Array.Copy(yAchse, yGrown, lastPt);
				yAchse = yGrown;
			}

			int Modus = 0;
			int Step = 0;
			// TrendOptionModus 0 gives records of 5 bytes (10 hex characters), with no time step
			// in them; any other value gives 7 bytes (14 characters), with a 2-byte time step at
			// the end.
			if (deviceTrendInfo.TrendOptionModus == 0)	Modus = 1; else Modus = 2;
			long raster = (long)deviceTrendInfo.TrendMerkmalRaster;
			long time = endTimeLoaded;
			long loadedStage = 0;
			long timeStep = 0;
			string hexdata;

			string stageLetter = "";
			string statBitSet = "";
			// Device-to-host time offset in seconds; it is added to each time record here and
			// taken off again when endTimeLoadedDevice is worked out.
			double TimeDifference = devData.GetVariable("ActualTimeDifference").ValueDbl;

			switch (Modus)
			{
				case 1:
					Step = 10;
					break;
				case 2:
					Step = 14;
					break;
			}
			if (AnzahlPts > 0)
			{
				for (int i = 0; i <= (AnzahlPts - 1); i++)
				{
					// A hex string too short for the next whole record ends the parse, so fewer
					// than AnzahlPts points can be stored.
					if (hexData.Length < ((i + 1) * Step))
						break;
					hexdata = hexData.Substring(i * Step, Step);
					if (hexdata != "")
					{
						byte[] arr = new byte[4];
						int tt = System.Convert.ToInt16(hexdata.Substring(8, 2), 16);
						// The status byte (characters 8–9) becomes an 8-character binary string
						// and is reversed so that index n is bit n. A status of 10 hex gives
						// 00010000, reversed to 00001000, so index 4 is 1 and the record is a time
						// record.
						statBitSet = DtmLibrary.ByteArray.ReverseString(System.Convert.ToString(System.Convert.ToInt16(hexdata.Substring(8, 2), 16), 2).PadLeft(8, '0'));
						if (statBitSet.Substring(statTime, 1) == "1")
						{
							// In a time record the first 4 bytes are a time in seconds, which
							// becomes the current time for the value records that follow.
							arr = DtmLibrary.ByteArray.HexToBytes(hexdata.Substring(0, 8));
							loadedStage = (int)DtmLibrary.ByteArray.BytesToLongVVO2(arr);
							DateTime baseTime = new DateTime(1970, 1, 1);
							DateTime gt = baseTime.AddSeconds(loadedStage);
							string ggtt = gt.ToLongTimeString();
							
							baseTime = new DateTime(1970, 1, 1);
							// The epoch DateTime has Kind Unspecified, so ToUniversalTime treats
							// it as local and subtracts the local UTC offset. With offset +1 h,
							// TimeDifference 0 and a stamp of 3600, the result is 0.
							baseTime = baseTime.AddSeconds(loadedStage + TimeDifference);

							gt = baseTime.ToUniversalTime();
							TimeSpan t = gt.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
							loadedStage = (int)t.TotalSeconds;

							switch (Modus)
							{
								case 1:
									if (stageLetter != "V")
									timeStep = 0;
									break;
								case 2:
									arr = DtmLibrary.ByteArray.HexToBytes(hexdata.Substring(10, 4));
									timeStep = (int)DtmLibrary.ByteArray.BytesToLongVVO2(arr);
									break;
							}
							time = loadedStage;

							// A time record with bit 3 or bit 5 set adds a point with value 0 at
							// that time, but only if it is later than what earlier rounds loaded.
							if (statBitSet.Substring(statRestart, 1) == "1" || statBitSet.Substring(statResume, 1) == "1")
							{
								if (time > endTimeLoaded)
								{
									yAchse[0,lastPt] = 0;
									stat[lastPt] = statBitSet;
									xAchse[lastPt] = (int)time;
									lastPt++;
								}
							}
							stageLetter = "T";
						}
						else
						{
							// In a value record the first 4 bytes are the float value, and its
							// time is the current time plus a step.
							arr = DtmLibrary.ByteArray.HexToBytes(hexdata.Substring(0, 8));
							float y = DtmLibrary.ByteArray.BytesToFloatVVO2(arr);

							switch (Modus)
							{
								case 1:
									// In mode 1 the first value after a time record takes the
									// record's own time, and later values step by the raster. A
									// time record at 1000 with raster 60 gives 1000, 1060, 1120.
									if (stageLetter == "T")
										timeStep = 0;
									else
										timeStep = raster;
									break;
								case 2:
									arr = DtmLibrary.ByteArray.HexToBytes(hexdata.Substring(10, 4));
									timeStep = (int)DtmLibrary.ByteArray.BytesToLongVVO2(arr);
									break;
							}
							time += timeStep;
							// The first round keeps every value; later rounds drop those not later
							// than endTimeLoaded, which removes the re-requested overlap.
							if (time > endTimeLoaded || gtLoop == 1)
							{
								xAchse[lastPt] = (int)time;
								yAchse[0, lastPt] = y;
								stat[lastPt] = statBitSet;
								lastPt++;
							}
							stageLetter = "V";
						}
					}
				}
				// The last parsed time, stored or not, becomes the loaded end. Subtracting
				// TimeDifference and calling ToLocalTime reverses the conversion above, so
				// endTimeLoadedDevice is again on the device clock for the next SetRange.
				endTimeLoaded = time;
				DateTime bt = new DateTime(1970, 1, 1);
				bt = bt.AddSeconds(time - (long)TimeDifference);
				DateTime ldt = bt.ToLocalTime();
				TimeSpan tspan = ldt.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
				endTimeLoadedDevice = (long)tspan.TotalSeconds;
				// The trend start is the first stored point, as an OLE Automation date.
				deviceTrendInfo.TrendStartTime = new DateTime(1970, 1, 1).AddSeconds(xAchse[0]).ToOADate();
				// TrendAktAnzahl is read as the array size on entry. On exit it is overwritten
				// with the number of stored points, which the trend file writes.
				deviceTrendInfo.TrendAktAnzahl = (int)lastPt;
			}

			return true;
		}
		private bool CheckComplete()
		{
			// Adds this round's ready records to the running total that the curveData progress
			// uses.
			anzahlDatenTotalLoaded += anzahlDatenBereit;

			DateTime dt = new DateTime(1970, 1, 1).AddSeconds(startTimeExist);
			string sdt = dt.ToLongTimeString();
			dt = new DateTime(1970, 1, 1).AddSeconds(endTimeExist);
			string edt = dt.ToLongTimeString();
			dt = new DateTime(1970, 1, 1).AddSeconds(endTimeLoadedDevice);
			string lldt = dt.ToLongTimeString();

			// Done when the device reports an empty range (start equal to end), when the loaded
			// end has reached the stored end, or when this round had every record ready; otherwise
			// doJob starts another round.
			if ((startTimeExist == endTimeExist || endTimeLoadedDevice >= endTimeExist)
			 || anzahlDatenBereit >= anzahlDatenGesamt)
			{
				devTrendV1 = new DeviceTrendV1();
				// The file is named by serial number plus "_trend" in the temp folder, the same
				// path that GetSpecificData returns.
				devTrendV1.Filename = devData.GetVariable("Serialnumber").ValueStr + "_trend";
				devTrendV1.Filepath = Path.GetTempPath();
				bool res = devTrendV1.OpenFile(devTrendV1.Filepath, devTrendV1.Filename);
				// Points from every round are written at once, with TrendAktAnzahl now holding the
				// point count.
				res = devTrendV1.SetValue(xAchse, yAchse, stat, deviceTrendInfo, trendDeviceInfo);
				res = devTrendV1.CloseFile();
				return true;
			}
			else
			{
				return false;
			}
		}
		private double TrendUnitConversionFakt()
		{
			// Factor for the trend unit: 1 unless the selection is 0 or 4 and the device and unit
			// codes match a case below. Those cases return ConvertUnit of 1 from reference unit 45
			// or 7 into the trend unit.
			double fakt = 1;
			int uEinheit = deviceTrendInfo.TrendMerkmalMeh;
			ZalvarenSubDeviceId subDeviceId;
			subDeviceId = new ZalvarenSubDeviceId(devData.GetVariable("SubDeviceType").ValueStr);
			switch (deviceTrendInfo.TrendMesswertAuswahl)
			{
				case 0:
				case 4:
					switch (subDeviceId.MeasType)
					{
						case ZalvarenSubDeviceId.MeasuringTypes.puls:
						case ZalvarenSubDeviceId.MeasuringTypes.son:
						case ZalvarenSubDeviceId.MeasuringTypes.flex:
						case ZalvarenSubDeviceId.MeasuringTypes.cap:
							if (uEinheit == 44)
								fakt = UnitConversionTable.ConvertUnit(1, 45, uEinheit);
							break;
						case ZalvarenSubDeviceId.MeasuringTypes.barRel:
						case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
							switch (uEinheit)
							{
								case 44:
								case 45:
								case 47:
								case 48:
								case 49:
									fakt = UnitConversionTable.ConvertUnit(1, 45, uEinheit);
									break;
								case 1:
								case 2:
								case 4:
								case 5:
								case 7:
								case 8:
								case 11:
								case 12:
								case 237:
									fakt = UnitConversionTable.ConvertUnit(1, 7, uEinheit);
									break;
							}
							break;
					}
					break;
			}
			return fakt;
		}
		private void SetTrendDeviceInfo()
		{
			// Device identity written with the trend data by CheckComplete.
			trendDeviceInfo.Tag = devData.GetVariable("DeviceTag").ValueStr;
			trendDeviceInfo.DeviceName = devData.GetVariable("DeviceName").ValueStr;
			trendDeviceInfo.SerialNumber = devData.GetVariable("Serialnumber").ValueStr;
			trendDeviceInfo.DeviceTypeNo = devData.GetVariable("SubDeviceType").ValueStr;
		}
		private long OemTimeToMetTime(DateTime oemTime)
		{
			// Fractions are cut off by the cast; a time one day and 30 seconds after baseTime
			// gives 86430.
			return (long)oemTime.Subtract(baseTime).TotalSeconds;
		}
		private DateTime metTimeToOemTime(long metTime)
		{
			// Inverse of OemTimeToMetTime for whole seconds.
			return baseTime.AddSeconds(metTime);

		}

		/// <summary>
		/// Called from the CommJobCollection thread, when job is done.
		/// </summary>
		/// <param name="res">
		/// The resulting data container.
		/// </param>
		public override void GetSpecificData(ref CommServiceResult res)
		{
			// Judged by the status of the last packet polled.
			if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
			{
				string devName = lastError;

				// A download-only run (dnAction 0 or 1) writes no file, so the result is an empty
				// string in place of the trend file path.
				if (dnAction != 0 && dnAction != 1)
				{
					res.SpecificData = System.IO.Path.Combine(System.IO.Path.GetTempPath(), devData.GetVariable("Serialnumber").ValueStr + "_trend");
				}
				else
				{
					res.SpecificData = "";
				}
			}
			else
			{
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
			}
		}
		/// <summary>
		/// Sets the release(CommPacket) flag to packageslist and this to true to release the object.
		/// </summary>
		public override void Release()
		{
			// Only the packet held last is released; earlier packets were replaced in comm as each
			// step sent a new one.
			if (comm != null)
			{
				comm.Release();
			}
		}
		/// <summary>
		/// Marks the job as failed and done.
		/// </summary>
		private void SetErrorStat()
		{
			// The state is left as it is; jobDone ends the job, and GetSpecificData reports
			// commStatus with lastError.
			this.Success = false;
			jobDone = true;
		}


	}
}
