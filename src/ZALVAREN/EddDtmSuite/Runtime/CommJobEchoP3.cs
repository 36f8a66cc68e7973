/*
 * Runs an echo-curve upload from a level device as a state machine that the base CommJob drives by
 * calling doJob again and again; each call runs every state that can finish without waiting and
 * returns while a device packet is still pending. The flow reads some base variables, then sends a
 * curve request whose bit mask depends on the device family and the caller's options. It polls the
 * device until the curve is ready, reads the level values, then fetches numbered packets tagged
 * with a random transfer id and appends their bytes to responseData. After the device is told the
 * transfer is finished, a false-echo loader may run, and one family-specific evaluator parses the
 * bytes into an EchoShot and writes curve strings into the device variables. GetSpecificData then
 * hands back either the raw bytes or the serialized EchoShot, depending on the request.
 */
using System;
using System.Collections;

using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

using ZALVAREN.EddDtmSuite.Runtime.CommJobs;
using ZALVAREN.EddDtmSuite.Runtime.EchoP3;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	
	public partial class CommJobEchoP3 : CommJob
	{

		/// <summary>
		/// Most steps come in pairs: a send state builds a packet and moves to its wait state in
		/// the same doJob call, and the wait state polls that packet and picks the next step.
		/// doneOk and doneError set jobDone and leave completeCommand false, so the loop ends
		/// there.
		/// </summary>
		enum States
		{
			notStarted,
			baseData,
			waitingBaseData,
			requestCurve,
			waitForRequest,
			checkReady,
			waitCheckReady,
			addData,
			waitAddData,
			packetCount,
			waitPacketCount,
			setPacketPointer,
			waitSetPacketPointer,
			uploadPacketData,
			waitUploadPacketData,
			terminate,
			waitTerminate,
			falseEchosUpload,
			falseEchosUploadFmcw,
			loadFalseSignalBlob,
			evalResultData,
			
			doneOk,
			doneError
		};
		/// <summary>
		/// Compared with the composite firmware version of Puls devices in the constructor; at or
		/// above it the false-echo curve change counter is read from the device variables and sent
		/// with the curve request.
		/// </summary>
		private const int VersionFalseEchoCurveChangeCounterSupported = 4009902;
		/// <summary>
		/// Same comparison for the overfilling detection data and its change counter; the
		/// constructor runs both checks only for Puls devices.
		/// </summary>
		private const int VersionOverfillingDetectionDataSupported = 4040000;
		
		/// <summary>
		/// Each id is a single bit of the request mask built in requestCurve, so several curve
		/// parts are asked for in one request by OR-ing the bits together.
		/// </summary>
		private  ushort	idRawEchoCurve = 0x0001;
		private  ushort	idPullUpFilteredCurve = 0x0002;
		private  ushort	idDetectionCurve = 0x0004;
		private  ushort	idEchos = 0x0008;
		private  ushort	idFalseSignalCurve = 0x0010;
		private  ushort	idAdditionalInformationEchoCurve = 0x0040;
		private  ushort	idOverfillingDetectionData = 0x0080;
		private  ushort idBaseline = 0x0100;
		private  ushort idDifferenceBaseline = 0x0200;
		private  ushort idDetectionCurveInfo = 0x0400;
		
		/// <summary>
		/// The two SIL bits are set only in the Fmcw branch of requestCurve and only when
		/// silFunctionTestSupported is true.
		/// </summary>
		private  ushort idSilFunctionTestCurve = 0x0800;
		private  ushort idSilFunctionTestData = 0x1000;
		
		/// <summary>
		/// Starts as notStarted, the enum default, because the constructor never assigns it.
		/// </summary>
		private States state;
		private	deviceFamilyTypes deviceFamily; 
		internal enum falseEchoesAction
		{
			None,
			Reset,
			Next
		};
		/// <summary>
		/// The same action has a different number per family: CreateFalseSignal is 2 here but 1 for
		/// Fmcw and Flex, and ExtendFalseSignal is 4 here but 2 for Fmcw, so the enum that matches
		/// deviceFamily must be used.
		/// </summary>
		internal enum falseSignalCmdsPuls
		{
			CreateFalseSignal = 2,
			DeleteFalseSignal = 3,
			ExtendFalseSignal = 4,
			DeleteRegion = 9,
			AddManualFalseEcho = 5,
			EditManualFalseEcho = 6,
			DeleteManualFalseEcho = 7,
			DeleteAllManualFalseEchos = 8,
			PrepareManualListTransmission = 13
		};
		internal enum falseSignalCmdsFmcw
		{
			CreateFalseSignal = 1,
			DeleteFalseSignal = 3,
			ExtendFalseSignal = 2,
			DeleteRegion = 8,
			AddManualFalseEcho = 5,
			EditManualFalseEcho = 6,
			DeleteManualFalseEcho = 7
		};
		/// <summary>
		/// Flex has only create and delete commands, plus two separate create commands for the
		/// uncovered and covered cases.
		/// </summary>
		internal enum falseSignalCmdsFlex
		{
			CreateFalseSignal = 1,
			DeleteFalseSignal = 3,
			CreateFalseSignalUncovered = 9,
			CreateFalseSignalCovered = 10
		};
		/// <summary>
		/// Chosen once in the constructor from the device type id; it then picks the base-data
		/// variables, the request bits, the false-echo loader and the evaluator.
		/// </summary>
		private enum deviceFamilyTypes
		{
			Puls = 0,
			Flex = 1,
			Fmcw = 2
		}
			
		/// <summary>
		/// Set from the firmware version on Puls devices and set true for all others; when true it
		/// adds the false-signal curve and additional-information bits to the request.
		/// </summary>
		private bool	falseEchoCurveChangeCounterSupported;
		/// <summary>
		/// Stays false unless the device is a Puls4x type that reports SIL and supports the
		/// function check curve.
		/// </summary>
		private bool  silFunctionTestSupported;
		
		private bool	overfillingDetectionDataSupported;
		
		
		/// <summary>
		/// Sent unchanged in every curve request, including the retries after a busy sensor.
		/// </summary>
		private ushort	changeCounter;
		
		private  ushort	overfillingDetectionChangeCounter;
		
		

		/// <summary>
		/// Holds the packet of the current step; each send state replaces it with a new packet and
		/// the following wait state polls that same one, so the two states must run in that order.
		/// </summary>
		private CommPacket			comm;
		private InstanceVariables	devData;
		private Parameters			parList;
		private Transactions		transactionsList;
		private DtmContext			context;
		/// <summary>
		/// Last communication status read by a wait state; GetSpecificData uses it to choose
		/// between returning data and returning an error.
		/// </summary>
		private int					commStatus;
		
		/// <summary>
		/// Its flags select the curve parts, the result format and whether false echoes are loaded
		/// after the transfer.
		/// </summary>
		private RequestEchoCurvesP3	initDataEchoCurveP3;
		/// <summary>
		/// Result object; the evaluators replace it and GetSpecificData serializes it.
		/// </summary>
		private EchoShot			es;
		private CurveDataP3			rawCurve;
		private CurveDataP3			filterCurve;
		private CurveDataP3			detectionCurve;
		private CurveDataP3			falseSignalCurve;
		private EchosDataP3			echoData;
		
		private EchoCurveStatus curveStatus;
		private PacketCount curvePacketCount;
		private EchoCurvePacketRead curveRead;
		/// <summary>
		/// Created in waitTerminate only when false signals are requested, one for Puls and one for
		/// Fmcw, and then driven by calling their DoJob.
		/// </summary>
		private CommJobFalseEchoLoaderP3 falseEchoUpload;
		private CommJobFalseEchoLoaderFmcw falseEchoUploadFmcw;

		/// <summary>
		/// Number of the next packet expected, counting from 0; it also goes into the seek request
		/// when the device's read pointer has to be reset.
		/// </summary>
		private ushort packetNo;
		private ushort guiId;

		/// <summary>
		/// Level values read in waitAddData for Puls and Fmcw; for Flex they keep the values set in
		/// the constructor.
		/// </summary>
		private float distance;
		private int distanceUnit;
		private float distanceStatus;
		private byte echoVisible;
		private ushort echoVisibleId;
		private float percent;
		/// <summary>
		/// Counts packet-number mismatches over the whole transfer; once it passes 3 the job fails.
		/// </summary>
		private int retryCount;
		/// <summary>
		/// Packet size sent in the curve request; notStarted replaces the default with the server's
		/// maximum response length less 14.
		/// </summary>
		private byte packetLen;
		
		/// <summary>
		/// Limits how long a curve request is retried while the sensor is busy.
		/// </summary>
		private TimeoutCheck timeout;
		
		private	JobRequestData			initData;
		/// <summary>
		/// Receives the packet bytes in the order the packets were accepted; the evaluators read it
		/// back as one byte array.
		/// </summary>
		private ArrayList responseData;

		
		/// <summary>
		/// Upload items built in baseData and read back in waitingBaseData; the same list must be
		/// kept between the two states so that each answer reaches its item.
		/// </summary>
		System.Collections.ArrayList items = new System.Collections.ArrayList();


		/// <summary>
		/// Reads the request options, picks the device family and checks firmware-dependent
		/// features; no device communication happens until doJob runs.
		/// </summary>
		public CommJobEchoP3(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, DtmContext context, Parameters parList, Transactions transactionsList, TextProvider dictionary):
			base(initData, commServer, dictionary)
		{
			this.initData = initData;
			// The request options arrive serialized as XML in the job's specific data.
			initDataEchoCurveP3 = RequestEchoCurvesP3.DeSerializeXml(initData.SpecificData);
			this.context = context;
			this.devData = devData;
			this.parList = parList;
			this.transactionsList = transactionsList;
			
			// A request flagged FalseSignal makes this a false-signal job; any other request makes
			// it a curve job.
			if (initDataEchoCurveP3.FalseSignal)
				this.JobType = JobTypes.falseSignal;
			else
				this.JobType = JobTypes.deviceCurves;
			
			// Any device type that is neither Flex nor Puls is handled as Fmcw.
			deviceFamily = deviceFamilyTypes.Fmcw;
			if (P3Functions.IsFlex(context.DeviceTypeId))
				deviceFamily = deviceFamilyTypes.Flex;
			else if (P3Functions.IsPuls(context.DeviceTypeId))
				deviceFamily = deviceFamilyTypes.Puls;
			
			
			// es starts empty, so a job that stops before evaluation while the last status was OK
			// returns an empty EchoShot from GetSpecificData.
			es = new EchoShot();
			rawCurve = new CurveDataP3();
			filterCurve = new CurveDataP3();
			detectionCurve = new CurveDataP3();
			echoData = new EchosDataP3();
			falseEchoUpload = null;
			falseEchoUploadFmcw = null;
			
			curveStatus = new EchoCurveStatus(context);
			responseData = new ArrayList();

			distance = 0;
			distanceStatus = 0;
			echoVisible = 0;
			echoVisibleId = 0;
			// 45 is the same unit code that EvalResultDataFlex converts the adjustment values
			// into; it stays in use unless waitAddData reads another one.
			distanceUnit = 45;
			percent = 0;
			retryCount = 0;
			packetLen = 200;
			
			// The random id tags this transfer in the request, the packet pointer and the finished
			// message; it is drawn from 1 to 65534, so it is never 0.
			Random rnd = new Random();
			guiId = (ushort)rnd.Next(1, 65535);
			
			// Started here but restarted once the base data has arrived, so only the curve request
			// phase is measured against it.
			timeout = new TimeoutCheck(60);
			if (P3Functions.IsPuls(context.DeviceTypeId))
			{
				// The firmware version string is parsed into a composite number that is compared
				// with the two version constants.
				DeviceVersionInfo info = new DeviceVersionInfo(devData.GetVariable("FirmwareVersion").ValueStr, true);
				
				falseEchoCurveChangeCounterSupported = info.Composite >= VersionFalseEchoCurveChangeCounterSupported;			
				// changeCounter is reset first, so a device without counter support sends 0.
				changeCounter = 0;
				// Counter values outside 0..65535 are ignored and the counter stays 0.
				if (falseEchoCurveChangeCounterSupported)
				{
					// get change counter from devugce variables
					int val = devData.GetVariable("FalseEchoCurveChangeCounter").ValueInt;
					if (val >= 0 && val <= ushort.MaxValue) {
						changeCounter = (ushort)val;
					} 
				}
				
				// Checked independently of the false-echo counter; a firmware can support one
				// feature and not the other.
				overfillingDetectionDataSupported = info.Composite >= VersionOverfillingDetectionDataSupported;
				if (overfillingDetectionDataSupported) {
					// get change counter from devugce variables
					int val = devData.GetVariable("OverfillingDetectionDataChangeCounter").ValueInt;
					if (val >= 0 && val <= ushort.MaxValue) {
						// If the stored value is out of range, overfillingDetectionChangeCounter
						// keeps its default of 0.
						overfillingDetectionChangeCounter = (ushort)val;
					} 
				}
			}
			else
			{
				// Non-Puls devices are treated as always supporting both change counters, without
				// checking the firmware.
				falseEchoCurveChangeCounterSupported = true;
				overfillingDetectionDataSupported = true;
			}
			
			
			// Only Puls4x types are checked for SIL, through the PulsP4Functions helpers that read
			// the device variables and context.
			if (P3Functions.IsPuls4x(context.DeviceTypeId))
			{
				PulsP4Functions p4 = new PulsP4Functions();
				DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
				
				if (p4.IsSIL(arg))
				{
					if (p4.SilFunctionCheckCurveSupported(arg))
					{
						silFunctionTestSupported = true;
					}
				}
			}
		}
		
		
		/// <summary>
		/// Called repeatedly by the job framework; it returns whenever a packet is still pending
		/// and sets jobDone once doneOk or doneError has run.
		/// </summary>
		protected override void doJob()
		{
			// request Loading
			bool completeCommand = false;

			// On cancel, a job that has not started or has already finished stops at once; during
			// the packet phase it jumps to terminate so the device still gets the
			// transfer-finished message.
			if (this.releaseRequest) {
				// doneOk is in this list, so a cancel that arrives after a success turns the
				// result into an error. Any state not named in either branch, such as
				// waitForRequest or waitCheckReady, runs on unchanged, and the cancel only takes
				// effect in waitTerminate if the flow gets there.
				if (state == States.notStarted || state == States.doneOk || state == States.doneError)
				{
					state = States.doneError;
					this.lastError = "Canceled";
					base.Success = false;
					jobDone = true;
					return;
				} 
				else if (state == States.packetCount || state == States.uploadPacketData || state == States.waitPacketCount || state == States.waitUploadPacketData)
				{
					state = States.terminate;
				}
			}

			// Runs states back to back while a step sets completeCommand; a wait state that is
			// still polling leaves it false, which returns control until the next doJob call.
			do {
				completeCommand = false;
				
				switch(state) {
				case States.notStarted:
					// Progress runs from 10 to 100 percent; the steps are keyed by their wait
					// states and weighted 10, 10, 10 and 70, which add up to 100.
					progressData.StartPerc = 10;
					progressData.EndPerc = 100;
					progressData.AddStep((int)States.waitingBaseData, 10.0, dictionary.Text("author_sId_109"));//"lesen der Basisdaten");
					progressData.AddStep((int)States.waitForRequest, 10.0, dictionary.Text("author_sId_109"));//"lesen der Basisdaten");
					progressData.AddStep((int)States.waitCheckReady, 10.0, dictionary.Text("author_sId_109"));//"lesen der Kurvenlänge");
					// States that are not in this list, such as waitAddData and waitPacketCount,
					// add no progress of their own.
					progressData.AddStep((int)States.waitUploadPacketData, 70.0, dictionary.Text("2844"));//"Transfer der Kurvendaten");
					
						//Packet len defined by communication server
					packetLen = (byte)(commServer.MaxDataLenResp - 14);
					
					state = States.baseData;
					
					// notStarted does not set completeCommand, so this call ends here and baseData
					// runs on the next call.
					break;
				case States.baseData:
					// This local array holds the variable names for the family; the list built
					// from them goes into the field this.items.
					string[] items = new string[]{""};
					switch(deviceFamily)
					{
						case deviceFamilyTypes.Puls:
							items = new string[]{"ChangeCounterFalseSignalAdministrator", "FalseSignal_GradientManualFalseEcho", "VesselHeight_MeasureEnd", "MeasurementEndSafety"};
							break;
							
						case deviceFamilyTypes.Flex:
							items = new string[]{"DeviceUnit"};
							break;

						case deviceFamilyTypes.Fmcw:
							items = new string[]{"ChangeCounterFalseSignalAdministrator", "DeviceUnits_PhysicalValueUnit"};
							break;
					}
					// Builds one upload item per named variable, each linked to the transaction
					// that carries it.
					this.items = upDownloadItemP3.GetUploadItemListP3(items, devData, context, parList, transactionsList);
					
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
					for (int i = 0; i < this.items.Count; i++)
					{
						upDownloadItemP3 item = this.items[i] as upDownloadItemP3;
						VvoG3Transaction t = item.LinkedTransaction;
						
						// Items with SubIndex 0 are requested by index alone; all others carry
						// their sub-index too.
						if (item.SubIndex == 0)
							comm.AddParameterG3(item.CommIndex, t.Index);
						else
							comm.AddParameterG3(item.CommIndex, t.Index, item.SubIndex);
					}
					// Again no completeCommand: the call returns and waitingBaseData starts
					// polling on the next call.
					state = States.waitingBaseData;
					break;
				case States.waitingBaseData:
					// Progress is reported on every call, before the poll, with this step counted
					// as complete.
					progress = progressData.GetProgressInfo((int)state, 1, jobType);
					if (comm.PollAsync())
					{
						commStatus = comm.GetCommStatus();
						// A wrong change-counter count is accepted here as well, so the base-data
						// values are still stored.
						if (commStatus == (int)NetCommWrapper.VVOCommState.OK || commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
						{
							// Each item takes its value from the answer and writes it into
							// devData.
							for (int i = 0; i < this.items.Count; i++)
							{
								upDownloadItemP3 item = this.items[i] as upDownloadItemP3;
								item.SetVariables(comm, devData, context, dictionary, parList, false);
							}
							// The 60 s timeout restarts here, so the time spent reading the base
							// data does not count against the curve request retries.
							timeout = new TimeoutCheck(60);

							
							state = States.requestCurve;

							completeCommand = true;
						}
						else
						{
							// lastError combines the letter E, the status code and the server's
							// error text.
							lastError = "E" + comm.GetCommStatus() + "\n" + comm.GetErrorText();
							state = States.doneError;
						}
					}
					break;
					
				case States.requestCurve:
					// The request is a download, so the host writes the request struct into the
					// device.
					comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
					
					ushort requestMask;

					// For a Puls device with EchoCurveUpload set and both counters supported the
					// mask becomes 0x0002 | 0x0010 | 0x0080 | 0x0040 = 0x00D2.
					requestMask = 0;
					if (deviceFamily == deviceFamilyTypes.Puls)
					{
						if (initDataEchoCurveP3.DetectionCurveUpload)
							requestMask |= idDetectionCurve;
						if (initDataEchoCurveP3.RawCurveUpload)
							requestMask |= idRawEchoCurve;
						if (initDataEchoCurveP3.EchosUpload)
							requestMask |= idEchos;
						if (initDataEchoCurveP3.EchoCurveUpload )
							requestMask |= idPullUpFilteredCurve;
						// The false-signal curve is also requested whenever the change counter is
						// supported, even if the caller did not ask for it.
						if (initDataEchoCurveP3.FalseSignalUpload || falseEchoCurveChangeCounterSupported)
							requestMask |= idFalseSignalCurve;
						if (overfillingDetectionDataSupported)
							requestMask |= idOverfillingDetectionData;
						if (falseEchoCurveChangeCounterSupported)
							requestMask |= idAdditionalInformationEchoCurve;
					} 
					if (deviceFamily == deviceFamilyTypes.Flex)
					{
						if (initDataEchoCurveP3.EchosUpload)
							requestMask |= idEchos;
						if (initDataEchoCurveP3.RawCurveUpload)
							requestMask |= idRawEchoCurve;
						if (initDataEchoCurveP3.BaselineUpload)
							requestMask |= idBaseline;
						if (initDataEchoCurveP3.DifferenceBaselineUpload)
							requestMask |= idDifferenceBaseline;
						if (initDataEchoCurveP3.DetectionCurveInfoUpload)
							requestMask |= idDetectionCurveInfo;
								
						if (falseEchoCurveChangeCounterSupported)
							requestMask |= idAdditionalInformationEchoCurve;
												
						// Flex devices always get the detection curve info, whatever the request
						// flags say.
						requestMask |= idDetectionCurveInfo; // always
					}
					if (deviceFamily == deviceFamilyTypes.Fmcw)
					{
						if (initDataEchoCurveP3.DetectionCurveUpload)
							requestMask |= idDetectionCurve;
						if (initDataEchoCurveP3.RawCurveUpload)
							requestMask |= idRawEchoCurve;
						if (initDataEchoCurveP3.EchosUpload)
							requestMask |= idEchos;
						if (initDataEchoCurveP3.EchoCurveUpload )
							requestMask |= idPullUpFilteredCurve;
						if (initDataEchoCurveP3.FalseSignalUpload || falseEchoCurveChangeCounterSupported)
							requestMask |= idFalseSignalCurve;
						// Fmcw needs both the request flag and firmware support for the
						// overfilling data, while Puls adds the bit on firmware support alone.
						if (initDataEchoCurveP3.OverfillingDetectionDataUpload && overfillingDetectionDataSupported)
							requestMask |= idOverfillingDetectionData;
						if (falseEchoCurveChangeCounterSupported)
							requestMask |= idAdditionalInformationEchoCurve;
							
						// SIL data is added only when the device supports the check curve and the
						// caller asked for the SIL data.
						if(silFunctionTestSupported && initDataEchoCurveP3.SilFunctionTestDataUpload)
						{
							requestMask |= idSilFunctionTestData;
							// The SIL test curve is requested only when no stored copy exists yet
							// or the stored one is flagged as device dependent.
							if(devData.GetVariable("SilFunctionTestCurve").ValueStr == ""
							   || devData.GetVariable("SilFunctionTestCurve").Status == InstanceVariables.InstanceDataStatusTypes.validModified)
							{
								requestMask |= idSilFunctionTestCurve;
							}
						}
					}
					
					// Both change counters go into the request, so the device can compare them
					// with the values it holds; they start from the stored device variables read
					// in the constructor.
					EchoCurveRequest echoCurveRequest = new EchoCurveRequest(requestMask, (byte)initDataEchoCurveP3.XResolution,
					                                                         packetLen, guiId, 60 /*timeout[s]*/, 
					                                                         falseEchoCurveChangeCounterSupported, changeCounter,
					                                                         overfillingDetectionDataSupported, overfillingDetectionChangeCounter, context);
					
					comm.AddParameterG3(echoCurveRequest.CommIndex, echoCurveRequest.StructIndex);
					
					// The EchoCurveRequest constructor fills the request struct, and this call
					// writes it as the packet's data.
					comm.SetDataStructG3(1, ref echoCurveRequest.RequestData);
					
					state = States.waitForRequest;
					// completeCommand lets the same call go on to waitForRequest and poll the new
					// packet at once.
					completeCommand = true;
					break;
				case States.waitForRequest:
					// Progress here and in waitCheckReady is updated only after the packet has
					// completed, at half of the step.
					if (comm.PollAsync())
					{
						progress = progressData.GetProgressInfo((int)state, .5, jobType);
						commStatus = comm.GetCommStatus();
						if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
						{
							state = States.checkReady;
						}
						else
						{
							
							// A failed request is retried from requestCurve while the sensor
							// reports busy and the 60 s timeout has not run out; any other failure
							// ends the job.
							if (waitForSensor(comm, 1)  && !timeout.TimeOver)
							{
								// A retry sends a fresh request with the same guiId, packet size
								// and change counters.
								state = States.requestCurve;
							}
							else
							{
								state = States.doneError;
							}
						}
						completeCommand = true;
					}
					break;
				case States.checkReady:
					// Each status check uses a new upload packet and a new status object, so no
					// answer from an earlier poll is reused.
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
					
					curveStatus = new EchoCurveStatus(context);
					comm.AddParameterG3(curveStatus.CommIndex, curveStatus.StructIndex);
					state = States.waitCheckReady;
					completeCommand = true;
					break;
				case States.waitCheckReady:
					if (comm.PollAsync())
					{
						progress = progressData.GetProgressInfo((int)state, .5, jobType);
						commStatus = comm.GetCommStatus();
						if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
						{
							// The answer is copied into the status struct before ReadData decodes
							// it.
							comm.GetDataStructG3(curveStatus.CommIndex, ref curveStatus.RequestData, false);
							
							curveStatus.ReadData();
							
							// The status values are checked one after another; 0 polls again, 1
							// goes on to the level data, 2 fails and 3 closes the transfer. Any
							// other value polls again like 0.
							state = States.checkReady;

							// The status loop has no counter of its own; it ends only on status 1,
							// 2 or 3 or on a failed packet.
							if (curveStatus.Status == 1)
							{
								state = States.addData;
							}

							if (curveStatus.Status == 2)
							{
								state = States.doneError;
							}
							
							if (curveStatus.Status == 3)
							{
								state = States.terminate;
							}
						}
						else
						{
							state = States.doneError;
						}
						
						completeCommand = true;
					}
					break;
				case States.addData:
					// Only Puls and Fmcw read the separate level values; Flex skips them and takes
					// them from the additional curve data in EvalResultDataFlex.
					if (deviceFamily == deviceFamilyTypes.Puls
						|| deviceFamily == deviceFamilyTypes.Fmcw)
					{
						comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
						// The three level structs are requested as parameters 1, 2 and 3, and
						// waitAddData reads them back under the same numbers.
						comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EchoCurveAdditionalDataEntireLevel, context.DeviceTypeId));
						comm.AddParameterG3(2, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EchoCurveAdditionalDataInterfaceLevel, context.DeviceTypeId));
						comm.AddParameterG3(3, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EchoCurveAdditionalDataInterfaceLevelPercent, context.DeviceTypeId));
						
						state = States.waitAddData;
					}
					else
					{
						state = States.packetCount;
					}
					completeCommand = true;
					break;
				case States.waitAddData:
					if (comm.PollAsync())
					{
						commStatus = comm.GetCommStatus();
						if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
						{
							// Each struct is described by its element names and types so that the
							// answer can be decoded; the element order must follow the struct as
							// the device sends it.
							CommPacket.VvoStructElement[] elements;
							elements = new CommPacket.VvoStructElement[3];
							elements[0] = new CommPacket.VvoStructElement("distance", "FLOAT");
							elements[1] = new CommPacket.VvoStructElement("unit", "UWORD");
							elements[2] = new CommPacket.VvoStructElement("status", "UBYTE");
							
							comm.GetDataStructG3(1, ref elements, false);
							
							distance = elements[0].GetDataFloat;
							// The unit read here replaces the constructor's default and is the
							// unit that the Puls and Fmcw evaluator converts from.
							distanceUnit = elements[1].GetDataUInt16;
							// The status byte is stored in a float field.
							distanceStatus = elements[2].GetDataByte;
							
							elements = new CommPacket.VvoStructElement[2];
							elements[0] = new CommPacket.VvoStructElement("visible", "UBYTE");
							elements[1] = new CommPacket.VvoStructElement("id", "UWORD");
							
							comm.GetDataStructG3(2, ref elements, false);
							
							echoVisible = elements[0].GetDataByte;
							echoVisibleId = elements[1].GetDataUInt16;
							
							elements = new CommPacket.VvoStructElement[1];
							elements[0] = new CommPacket.VvoStructElement("percent", "FLOAT");
							
							comm.GetDataStructG3(3, ref elements, false);
							
							percent = elements[0].GetDataFloat;
							
							state = States.packetCount;
						}
						else
						{
							state = States.doneError;
						}
						
						completeCommand = true;
					}
					break;
				case States.packetCount:
					// Asks the device how many packets the prepared curve data takes.
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
					
					curvePacketCount = new PacketCount(context);
					comm.AddParameterG3(curvePacketCount.CommIndex, curvePacketCount.StructIndex);
					
					state = States.waitPacketCount;
					completeCommand = true;
					break;
				case States.waitPacketCount:
					if (comm.PollAsync())
					{
						commStatus = comm.GetCommStatus();
						if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
						{
							comm.GetDataStructG3(curvePacketCount.CommIndex, ref curvePacketCount.RequestData, false);
							
							curvePacketCount.ReadData();
							
							// Packets are numbered from 0, and the first read follows directly
							// without a seek.
							packetNo = 0;
							state = States.uploadPacketData;
						}
						else
						{
							state = States.doneError;
						}
						
						completeCommand = true;
					}
					break;
				case States.setPacketPointer:
					// Reached only after a packet-number mismatch; it writes the transfer id and
					// the expected packet number so that the next read starts at that packet.
					comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
					
					comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.EchoCurveSeek, context.DeviceTypeId));
					
					CommPacket.VvoStructElement[] el;
					el = new CommPacket.VvoStructElement[2];
					el[0] = new CommPacket.VvoStructElement("guid_id", "UWORD", guiId);
					el[1] = new CommPacket.VvoStructElement("no", "UWORD", packetNo);
					
					
					comm.SetDataStructG3(1, ref el);
					
					state = States.waitSetPacketPointer;
					completeCommand = true;
					break;
				case States.waitSetPacketPointer:
					if (comm.PollAsync())
					{
						commStatus = comm.GetCommStatus();
						if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
						{
							state = States.uploadPacketData;
						}
						else
						{
							state = States.doneError;
						}
						
						completeCommand = true;
					}
					break;
				case States.uploadPacketData:
					// Each read uses a new packet and a new read struct.
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
					
					curveRead = new EchoCurvePacketRead(context);
					comm.AddParameterG3(curveRead.CommIndex, curveRead.StructIndex);
					
					state = States.waitUploadPacketData;
					completeCommand = true;
					break;
				case States.waitUploadPacketData:
					if (comm.PollAsync())
					{
						// Progress for the upload step is (packetNo+1)/(Count+1), so it never
						// reaches 1.0 inside this step; with 4 packets the last one reports 4/5.
						progress = progressData.GetProgressInfo((int)state, (packetNo + 1) / (double)(curvePacketCount.Count+1), jobType);
						commStatus = comm.GetCommStatus();
						if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
						{
							comm.GetDataStructG3(curveRead.CommIndex, ref curveRead.RequestData, false);
							
							curveRead.ReadData();
							
							// A packet whose number differs from the expected one is dropped and
							// the device's read pointer is reset to packetNo; after more than 3
							// such mismatches across the whole job the transfer fails.
							if (curveRead.PaketNumber == packetNo)
							{
								// Bytes are appended in packet order; a dropped packet adds
								// nothing, so responseData holds only accepted packets.
								for (int i = 0; i < curveRead.Data.Length; i++)
								{
									responseData.Add(curveRead.Data[i]);
								}

								// The transfer ends once packetNo+1 reaches Count; a Count of 0 or
								// 1 therefore ends after the first packet that has been read.
								if (packetNo + 1 >= curvePacketCount.Count)
								{
									// With Count 3, packets 0, 1 and 2 are read, and the check 2 +
									// 1 >= 3 ends the transfer.
									state = States.terminate;
								}
								else
								{
									packetNo++;
									state = States.uploadPacketData;
								}
							}
							else
							{
								// retryCount is never reset between packets, so the limit of 3
								// applies to the whole transfer, not to each packet.
								state = States.setPacketPointer;
								retryCount++;
								if (retryCount > 3)
								{
									state = States.doneError;
								}
							}
						}
						else
						{
							state = States.doneError;
						}
						
						completeCommand = true;
					}
					break;
				case States.terminate:
					// Tells the device that the transfer tagged with guiId is finished; this state
					// is reached after the last packet, on curve status 3 and on a cancel during
					// the packet phase.
					comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
					
					EchoCurveTransmissionFinished transferFinished = new EchoCurveTransmissionFinished(guiId, context);
									                                                         
					comm.AddParameterG3(transferFinished.CommIndex, transferFinished.StructIndex);
					// The struct is written under its CommIndex, the same number used for the
					// parameter above.
					comm.SetDataStructG3(transferFinished.CommIndex, ref transferFinished.RequestData);
					
					state = States.waitTerminate;
					completeCommand = true;
					break;
				case States.waitTerminate:
					if (comm.PollAsync())
					{
						// Cancellation is checked only after the terminate packet has completed,
						// so the device closes the transfer before the job reports "Canceled".
						if (this.releaseRequest) {
							state = States.doneError;
							this.lastError = "Canceled";
							base.Success = false;
							jobDone = true;
							return;
						}
						commStatus = comm.GetCommStatus();
						if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
						{
							// The false-echo loaders start only after the curve transfer has been
							// closed; Flex has no loader and goes straight to evaluation.
							if(initDataEchoCurveP3.FalseSignalUpload && deviceFamily == deviceFamilyTypes.Puls)
							{
								// The loader gets the same request data, server and variable
								// containers, so it works on the same device state and writes into
								// the same devData.
								falseEchoUpload = new CommJobFalseEchoLoaderP3(initData, commServer, devData, context, parList, transactionsList, dictionary);
								state = States.falseEchosUpload;
							}
							else if(initDataEchoCurveP3.FalseSignalUpload && deviceFamily == deviceFamilyTypes.Fmcw)
							{
								falseEchoUploadFmcw = new CommJobFalseEchoLoaderFmcw(initData, commServer, devData, context, parList, transactionsList, dictionary);
								state = States.falseEchosUploadFmcw;
							}
							else
								state = States.evalResultData;
						}
						else
						{
							state = States.doneError;
						}
						
						completeCommand = true;
					}
					break;
				case States.falseEchosUpload:
					// The loader runs in place until DoJob returns true; until then this state
					// returns each call without looping.
					if (falseEchoUpload.DoJob())
					{
						state = States.evalResultData;
						completeCommand = true;
					}
					break;
				case States.falseEchosUploadFmcw:
					// Same handling as for Puls, with the Fmcw loader.
					if (falseEchoUploadFmcw.DoJob())
					{
						state = States.evalResultData;
						completeCommand = true;
					}
					break;
				case States.evalResultData:
					// deviceFamily always holds one of the three values, so exactly one evaluator
					// runs.
					if (deviceFamily == deviceFamilyTypes.Puls)
						EvalResultDataPuls();
					if (deviceFamily == deviceFamilyTypes.Flex)
						EvalResultDataFlex();
					if (deviceFamily == deviceFamilyTypes.Fmcw)
						EvalResultDataFmcw();
					
					// Evaluation finishes within one doJob call and its result is not checked, so
					// the job always ends as doneOk from here.
					state = States.doneOk;
					completeCommand = true;
					break;
				case States.doneOk:
					// completeCommand stays false, so the loop ends after this state with 100
					// percent progress.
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

			} while (completeCommand);
		}
		
		/// <summary>
		/// Copies the job's result into the service reply once the job has ended.
		/// </summary>
		public override void GetSpecificData(ref CommServiceResult res)
		{
			// Result data is returned only when the last communication status was no error;
			// otherwise only the error code and text go back.
			if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
			{
				// With ReturnBytesInsteadOfEchoShot the raw packet bytes are returned as
				// collected, without the evaluation applied to them.
				if (initDataEchoCurveP3.ReturnBytesInsteadOfEchoShot)
				{
					res.SpecificData = responseData;
				}
				else
				{
					res.SpecificData = es.SerializeXml();
				}
				// Canceled is only reported together with data, because it sits inside the OK
				// branch.
				if (this.Canceled)
				{
					res.Canceled = 1;
				}
			}
			else
			{
				// The error code is the numeric status as text with lastError as the message;
				// lastError stays empty when a state failed without setting it, such as curve
				// status 2.
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(),lastError);
			}
		}
		
		/// <summary>
		/// Releases only the packet currently held in comm, that is the one from the last step that
		/// ran.
		/// </summary>
		public override void Release()
		{
			if (comm != null)
			{
				comm. Release();
			}
		}
		
		public override InstanceVariables GetSynchronizeData()
		{
			// The evaluators write their results into devData rather than into synchronizeData.
			return synchronizeData;
		}

		/// <summary>
		/// An upload is needed only when the false-signal administrator counter is in the list and
		/// differs; a missing counter means no upload.
		/// </summary>
		public override bool UploadRequired(ChangeCounterArrayList changeCounters)
		{
			bool ret = false;
			string name = "ChangeCounterFalseSignalAdministrator"; 
			// The lookup builds a ChangeCounter from the name alone and relies on the list's
			// IndexOf to find the matching entry.
			int i = changeCounters.IndexOf(new ChangeCounter(name));
			if (i >= 0)
			{
				if ((changeCounters[i] as ChangeCounter).IsEqual() == false)
				{
					ret = true;
				}
			}
			return ret;
		}
		
		/// <summary>
		/// Builds the EchoShot for Flex devices from the collected packet bytes: header values,
		/// curves, additional data and the echo list. The results are also stored in the device
		/// variables EchoCurveAddData, EchoCurve and EchoData.
		/// </summary>
		private void EvalResultDataFlex()
		{
			ZalvarenSubDeviceId subIds = new ZalvarenSubDeviceId(context.DeviceTypeId);
			int hartDistanceUnit = new UnitList(context.TypeData.UnitTableSelection).GetHartUnit(distanceUnit);
			
			
			UnitConversionTable unitCon = new UnitConversionTable();
			
			es = new EchoShot();
			#region header
			// The timestamp is the current UTC time as an OLE Automation date; it also heads the
			// EchoCurve and EchoData strings built below.
			es.DateValue = DateTime.Now.ToUniversalTime().ToOADate();
			
			// For Flex the level fields still hold their constructor values, all 0, since addData
			// skipped reading them; the additional-data part below replaces Distanz and the status
			// items when that data is present.
			double conversionValue = distance;
			es.Items[(int)EchoShot.EchoShotItems.Distanz] = new EchoShotItem(EchoShot.EchoShotItems.Distanz, conversionValue.ToString());
			es.Items[(int)EchoShot.EchoShotItems.Dist_Status] = new EchoShotItem(EchoShot.EchoShotItems.Dist_Status, distanceStatus.ToString());
			es.Items[(int)EchoShot.EchoShotItems.Percent] = new EchoShotItem(EchoShot.EchoShotItems.Percent, ((double)percent).ToString());
			es.Items[(int)EchoShot.EchoShotItems.Echo_vermessen] = new EchoShotItem(EchoShot.EchoShotItems.Echo_vermessen, echoVisible.ToString());
			es.Items[(int)EchoShot.EchoShotItems.Echos_vermessen_id] = new EchoShotItem(EchoShot.EchoShotItems.Echos_vermessen_id, echoVisibleId.ToString());
			
			#endregion
			
			#region data curve converting
			
			
			// All accepted packet bytes form one array, which the Flex reader parses into curves,
			// thresholds, additional data and an echo list; each part is checked for null before
			// use.
			byte[] echoShotData = (byte[])responseData.ToArray(typeof(byte));
			
			
			
			// x_umsch_2 ends as the X scale of the last curve handled and x_umsch_1 as that
			// curve's end; both start at 1 for the case of no curves at all.
			double x_umsch_1 = 1;
			double x_umsch_2 = 1;
			// yAbsolutMax keeps the largest curve end; a raw curve ending at 5.05 and a baseline
			// ending at 4.2 leave 5.05.
			double yAbsolutMax = 0;
			ResponseDataReaderFlex reader = new ResponseDataReaderFlex();
			reader.Read(echoShotData);
			
			// curve converting
			CurveDataP3 rawCurveNew = new CurveDataP3();
			CurveDataP3 baselineCurveNew = new CurveDataP3();
			CurveDataP3 baselineDiffCurveNew = new CurveDataP3();
			DetectionCurveDataFlexP3 detectionCurveNew = new DetectionCurveDataFlexP3();
				
			if (reader.RawEchoCurve != null)
			{
				// Each curve block turns the reader's curve into a version 3 curve whose range
				// runs from the negated X offset to the computed end.
				rawCurveNew = new CurveDataP3(CurveDataP3.CurveTypesP3.rohwert);
				rawCurveNew.Version = "3";
				conversionValue = reader.RawEchoCurve.XScale;
				rawCurveNew.XScale = conversionValue;
				conversionValue = reader.RawEchoCurve.XOffset;
				rawCurveNew.XOffset = conversionValue;
				// The device sends Y scale and offset multiplied by 1e6; dividing gives the real
				// factors, for example 2500000 becomes 2.5.
				rawCurveNew.YScale = reader.RawEchoCurve.YScale/1000000.0;
				rawCurveNew.YOffset = reader.RawEchoCurve.YOffset/1000000.0;

				x_umsch_2 = rawCurveNew.XScale;
				// The curve end is -XOffset + XScale*(points+1); with 100 points, scale 0.05 and
				// offset 0 it is 5.05. The largest end among the curves becomes Messbereich.
				x_umsch_1 = (-rawCurveNew.XOffset + (rawCurveNew.XScale * (reader.RawEchoCurve.Uncompressed.Length + 1)));
				
				rawCurveNew.CurveData = reader.RawEchoCurve.Uncompressed;
				rawCurveNew.Status = CurveDataP3.CurveStates.valid;
				rawCurveNew.BereichseingrenzungStart = -rawCurveNew.XOffset;
				rawCurveNew.BereichseingrenzungEnd = x_umsch_1;
				es.Items[(int)EchoShot.EchoShotItems.RawCurveP3Volt] = new EchoShotItem(EchoShot.EchoShotItems.RawCurveP3Volt, rawCurveNew.Serialize());
				
				if (yAbsolutMax < x_umsch_1) yAbsolutMax = x_umsch_1;
			}
			
			// Baseline and difference baseline follow the same steps as the raw curve, each with
			// its own curve type and EchoShot item.
			if (reader.BaselineCurve != null)
			{
				baselineCurveNew = new CurveDataP3(CurveDataP3.CurveTypesP3.baseline);
				baselineCurveNew.Version = "3";
				conversionValue = reader.BaselineCurve.XScale;
				baselineCurveNew.XScale = conversionValue;
				conversionValue = reader.BaselineCurve.XOffset;
				baselineCurveNew.XOffset = conversionValue;
				baselineCurveNew.YScale = reader.BaselineCurve.YScale/1000000.0;
				baselineCurveNew.YOffset = reader.BaselineCurve.YOffset/1000000.0;

				x_umsch_2 = baselineCurveNew.XScale;
				x_umsch_1 = (-baselineCurveNew.XOffset + (baselineCurveNew.XScale * (reader.BaselineCurve.Uncompressed.Length + 1)));
					
				baselineCurveNew.CurveData = reader.BaselineCurve.Uncompressed;
				baselineCurveNew.Status = CurveDataP3.CurveStates.valid;
				baselineCurveNew.BereichseingrenzungStart = -baselineCurveNew.XOffset;
				baselineCurveNew.BereichseingrenzungEnd = x_umsch_1;
				es.Items[(int)EchoShot.EchoShotItems.BaselineCurveP3Volt] = new EchoShotItem(EchoShot.EchoShotItems.BaselineCurveP3Volt, baselineCurveNew.Serialize());
				
				if (yAbsolutMax < x_umsch_1) yAbsolutMax = x_umsch_1;
			}
			
			if (reader.DifferenceBaselineCurve != null)
			{
				baselineDiffCurveNew = new CurveDataP3(CurveDataP3.CurveTypesP3.differenceBaseline);
				baselineDiffCurveNew.Version = "3";
				conversionValue = reader.DifferenceBaselineCurve.XScale;
				baselineDiffCurveNew.XScale = conversionValue;
				conversionValue = reader.DifferenceBaselineCurve.XOffset;
				baselineDiffCurveNew.XOffset = conversionValue;
				baselineDiffCurveNew.YScale = reader.DifferenceBaselineCurve.YScale/1000000.0;
				baselineDiffCurveNew.YOffset = reader.DifferenceBaselineCurve.YOffset/1000000.0;

				x_umsch_2 = baselineDiffCurveNew.XScale;
				x_umsch_1 = (-baselineDiffCurveNew.XOffset + (baselineDiffCurveNew.XScale * (reader.DifferenceBaselineCurve.Uncompressed.Length + 1)));
					
				baselineDiffCurveNew.CurveData = reader.DifferenceBaselineCurve.Uncompressed;
				baselineDiffCurveNew.Status = CurveDataP3.CurveStates.valid;
				baselineDiffCurveNew.BereichseingrenzungStart = -baselineDiffCurveNew.XOffset;
				baselineDiffCurveNew.BereichseingrenzungEnd = x_umsch_1;
				es.Items[(int)EchoShot.EchoShotItems.DifferenceBaselineCurveP3Volt] = new EchoShotItem(EchoShot.EchoShotItems.DifferenceBaselineCurveP3Volt, baselineDiffCurveNew.Serialize());
				
				if (yAbsolutMax < x_umsch_1) yAbsolutMax = x_umsch_1;
			}
				
			if (reader.DetectionCurve != null)
			{
				detectionCurveNew = new DetectionCurveDataFlexP3();
				detectionCurveNew.Version = "1";
				// The count comes from the positive X array; the Y arrays are read with the same
				// index, so they must be at least that long.
				detectionCurveNew.AnzahlWerte = reader.DetectionCurve.SchwellwertX_positiv.Length;
				detectionCurveNew.SchwellwertX_positiv = reader.DetectionCurve.SchwellwertX_positiv;
				detectionCurveNew.SchwellwertY_positiv = reader.DetectionCurve.SchwellwertY_positiv;
				detectionCurveNew.SchwellwertX_negativ = reader.DetectionCurve.SchwellwertX_negativ;
				detectionCurveNew.SchwellwertY_negativ = reader.DetectionCurve.SchwellwertY_negativ;
				
				for (int i = 0; i < detectionCurveNew.AnzahlWerte; i++)
				{
					// The thresholds are scaled back by 1e6 in place, so the arrays taken from the
					// reader are changed too.
					detectionCurveNew.SchwellwertY_positiv[i] = detectionCurveNew.SchwellwertY_positiv[i]/1000000.0f;
					detectionCurveNew.SchwellwertY_negativ[i] = detectionCurveNew.SchwellwertY_negativ[i]/1000000.0f;
				}
				es.Items[(int)EchoShot.EchoShotItems.DetectionCurveDataFlexP3] = new EchoShotItem(EchoShot.EchoShotItems.DetectionCurveDataFlexP3, detectionCurveNew.Serialize());
			}
			
			if (reader.AddCurveData != null)
			{
				AdditionalInformationEchoCurveP3Flex addcurveNew = new AdditionalInformationEchoCurveP3Flex();
				// All fields are copied from the reader first; the overall min and max adjustment
				// values are then replaced below.
				addcurveNew.AbgleichMinGesamtfuellstand =  reader.AddCurveData.AbgleichMinGesamtfuellstand;
				addcurveNew.AbgleichMaxGesamtfuellstand = reader.AddCurveData.AbgleichMaxGesamtfuellstand;
				addcurveNew.EchoStatusGesamtfuellstand = reader.AddCurveData.EchoStatusGesamtfuellstand;
				addcurveNew.EchoIDGesamtfuellstand = reader.AddCurveData.EchoIDGesamtfuellstand;
				addcurveNew.MesswertGesamtfuellstand = reader.AddCurveData.MesswertGesamtfuellstand;
				addcurveNew.MesswertstatusGesamtfuellstand = reader.AddCurveData.MesswertstatusGesamtfuellstand ;
				addcurveNew.FokussierbereichAnfang = reader.AddCurveData.FokussierbereichAnfang;
				addcurveNew.FokussierbereichEnde = reader.AddCurveData.FokussierbereichEnde;
				addcurveNew.AbgleichMinTrennschicht = reader.AddCurveData.AbgleichMinTrennschicht;
				addcurveNew.AbgleichMaxTrennschicht = reader.AddCurveData.AbgleichMaxTrennschicht;
				addcurveNew.EchoStatusTrennschicht = reader.AddCurveData.EchoStatusTrennschicht ;
				addcurveNew.EchoIDTrennschicht = reader.AddCurveData.EchoIDTrennschicht;
				addcurveNew.MesswertTrennschicht = reader.AddCurveData.MesswertTrennschicht;
				addcurveNew.MesswertstatusTrennschicht = reader.AddCurveData.MesswertstatusTrennschicht;
				addcurveNew.FokussierbereichTrennschichtAnfang = reader.AddCurveData.FokussierbereichTrennschichtAnfang;
				addcurveNew.FokussierbereichTrennschichtEnde = reader.AddCurveData.FokussierbereichTrennschichtEnde;
				addcurveNew.SicherheitAmSondenende = reader.AddCurveData.SicherheitAmSondenende;
				addcurveNew.SondenLaenge = reader.AddCurveData.SondenLaenge;
				addcurveNew.TrennschichtAktiv = reader.AddCurveData.TrennschichtAktiv;
				addcurveNew.EndeWirksameStoersignalausblendung = reader.AddCurveData.EndeWirksameStoersignalausblendung;
				

					
				UnitList unitList = new UnitList(context.TypeData.UnitTableSelection);
				// The device unit comes from the DeviceUnit variable, which baseData uploads for
				// Flex devices.
				int actualDeviceUnit = devData.GetVariable("DeviceUnit").ValueInt;
				double probeSuppressionLowerPercValue = devData.GetVariable("Level_AdjustmentData_MinPercentValue").ValueDbl;
				double probeSuppressionUpperPercValue = devData.GetVariable("Level_AdjustmentData_MaxPercentValue").ValueDbl;
				// The physical adjustment values are converted from the device unit into unit 45.
				double probeSuppressionLowerPhysValue = unitList.ConvertUnit(devData.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl, actualDeviceUnit, 45);
				double probeSuppressionUpperPhysValue = unitList.ConvertUnit(devData.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl, actualDeviceUnit, 45);
				
				
				// The min and max level values are recalculated by a straight-line mapping between
				// the percent and physical adjustment points, taken at 0 % and 100 %; for example
				// 0 % = 10 m and 100 % = 2 m give min 10 and max 2. Equal percent points make the
				// divisor zero.
				addcurveNew.AbgleichMinGesamtfuellstand = ((probeSuppressionUpperPhysValue - probeSuppressionLowerPhysValue) / (probeSuppressionUpperPercValue - probeSuppressionLowerPercValue)) * (0.0 - probeSuppressionLowerPercValue) + probeSuppressionLowerPhysValue;
				addcurveNew.AbgleichMaxGesamtfuellstand = ((probeSuppressionUpperPhysValue - probeSuppressionLowerPhysValue) / (probeSuppressionUpperPercValue - probeSuppressionLowerPercValue)) * (100.0 - probeSuppressionLowerPercValue) + probeSuppressionLowerPhysValue;
					
				es.Items[(int)EchoShot.EchoShotItems.AdditionalInformationEchoCurveFlexP3] = new EchoShotItem(EchoShot.EchoShotItems.AdditionalInformationEchoCurveFlexP3, addcurveNew.Serialize());
									
				// Distanz is replaced by the measured value from the additional data, without any
				// unit conversion.
				es.Items[(int)EchoShot.EchoShotItems.Distanz] = new EchoShotItem(EchoShot.EchoShotItems.Distanz, addcurveNew.MesswertGesamtfuellstand.ToString());
				// Measurement status 0 and 1 are both shown as 0; other codes pass through
				// unchanged.
				if ((addcurveNew.MesswertstatusGesamtfuellstand == 0) || (addcurveNew.MesswertstatusGesamtfuellstand == 1))
					es.Items[(int)EchoShot.EchoShotItems.Dist_Status] = new EchoShotItem(EchoShot.EchoShotItems.Dist_Status, 0.ToString());
				else
					es.Items[(int)EchoShot.EchoShotItems.Dist_Status] = new EchoShotItem(EchoShot.EchoShotItems.Dist_Status, addcurveNew.MesswertstatusGesamtfuellstand.ToString());
				
				// Echo status 0 or 3 counts as an echo being present.
				if ((addcurveNew.EchoStatusGesamtfuellstand == 0) || (addcurveNew.EchoStatusGesamtfuellstand == 3))
					es.Items[(int)EchoShot.EchoShotItems.Echo_vermessen] = new EchoShotItem(EchoShot.EchoShotItems.Echo_vermessen, 1.ToString());
				else
					es.Items[(int)EchoShot.EchoShotItems.Echo_vermessen] = new EchoShotItem(EchoShot.EchoShotItems.Echo_vermessen, 0.ToString());
				es.Items[(int)EchoShot.EchoShotItems.Echos_vermessen_id] = new EchoShotItem(EchoShot.EchoShotItems.Echos_vermessen_id, addcurveNew.EchoIDGesamtfuellstand.ToString());

				
				// The interface values follow the same status rules as the overall level above.
				if ((addcurveNew.MesswertstatusTrennschicht == 0) || (addcurveNew.MesswertstatusTrennschicht == 1))
					es.Items[(int)EchoShot.EchoShotItems.Dist_Status_2] = new EchoShotItem(EchoShot.EchoShotItems.Dist_Status_2, 0.ToString());
				else
					es.Items[(int)EchoShot.EchoShotItems.Dist_Status_2] = new EchoShotItem(EchoShot.EchoShotItems.Dist_Status_2, addcurveNew.MesswertstatusTrennschicht.ToString());
				
				if ((addcurveNew.EchoStatusTrennschicht == 0) || (addcurveNew.EchoStatusTrennschicht == 3))
					es.Items[(int)EchoShot.EchoShotItems.Echo_vermessen_2] = new EchoShotItem(EchoShot.EchoShotItems.Echo_vermessen_2, 1.ToString());
				else
					es.Items[(int)EchoShot.EchoShotItems.Echo_vermessen_2] = new EchoShotItem(EchoShot.EchoShotItems.Echo_vermessen_2, 0.ToString());
				es.Items[(int)EchoShot.EchoShotItems.Echos_vermessen_2_id] = new EchoShotItem(EchoShot.EchoShotItems.Echos_vermessen_2_id, addcurveNew.EchoIDTrennschicht.ToString());									


				// The maximum measuring range is the probe length plus the safety distance at the
				// probe end.
				es.Items[(int)EchoShot.EchoShotItems.VesselHeight_MeasureEnd] = new EchoShotItem(EchoShot.EchoShotItems.VesselHeight_MeasureEnd, (addcurveNew.SondenLaenge + addcurveNew.SicherheitAmSondenende).ToString());
				
				string str = addcurveNew.Serialize();
				// The serialized additional data is also stored in EchoCurveAddData and flagged as
				// modified.
				devData.Variables["EchoCurveAddData"].ValueStr = str;
				devData.Variables["EchoCurveAddData"].Status = InstanceVariables.InstanceDataStatusTypes.validModified;
			}
				
				
			// HoechsterMesspunkt takes the X scale of the last curve that was present, not of the
			// longest one.
			es.Items[(int)EchoShot.EchoShotItems.MB_Ende] = new EchoShotItem(EchoShot.EchoShotItems.MB_Ende, x_umsch_2.ToString());

			// A positive range below 1 is raised to 1; a range of 0 (no curves) is left as it is.
			if (yAbsolutMax < 1.0 && yAbsolutMax > 0)
				yAbsolutMax = 1;

			es.Items[(int)EchoShot.EchoShotItems.Messbereich] = new EchoShotItem(EchoShot.EchoShotItems.Messbereich, yAbsolutMax.ToString());
			
			if (reader.EchoList != null)
			{
				EchosDataP3 echoList = new EchosDataP3();
				// The array is sized by EchoCount and filled by index, so Items must hold at least
				// that many entries.
				EchoDataElementP3[] echoElement = new EchoDataElementP3[reader.EchoList.EchoCount];
				echoList.AnzahlEchos = reader.EchoList.EchoCount;
				echoList.Status = EchosDataP3.CurveStates.valid;

				EchoDataElementP3 echoElementSingle;
				for (int i = 0; i < reader.EchoList.EchoCount; i++)
				{
					echoElementSingle = new EchoDataElementP3();
					echoElementSingle.IdNr = reader.EchoList.Items[i].Id;
					// Start, length and distance are taken as they come, without the conversion to
					// metres that the Puls and Fmcw path applies.
					conversionValue = reader.EchoList.Items[i].Start;
					echoElementSingle.Anfang = conversionValue;
					conversionValue = reader.EchoList.Items[i].Length;
					echoElementSingle.Laenge = conversionValue;
					conversionValue = reader.EchoList.Items[i].Distance;
					echoElementSingle.Ort = conversionValue;
					// The false-echo probability is set to 0 for every Flex echo.
					echoElementSingle.Stoerechow = 0;
					// Amplitude and reliability come from the device multiplied by 1000.
					echoElementSingle.Amplitude = reader.EchoList.Items[i].Amplitude/1000.0f;
					
					echoElementSingle.Messsicherheit = reader.EchoList.Items[i].SignalReliability/1000.0f;
					echoElementSingle.Mobilitaet = reader.EchoList.Items[i].Mobility;
					echoElementSingle.Fuellstandsw = reader.EchoList.Items[i].LevelEchoProbability;

					echoElement[i] = echoElementSingle;
				}
				echoList.EchoDatenP3 = echoElement;
				es.Items[(int)EchoShot.EchoShotItems.EchosP3] = new EchoShotItem(EchoShot.EchoShotItems.EchosP3, echoList.Serialize());
			}
			
			
			
			//Echókurven sichern
			string echCur = es.DateValue.ToString() + "#"; // TimeStamp
			// EchoCurve takes the form timestamp#raw curve#baseline#; a missing curve leaves its
			// field empty between the separators.
			CurveDataP3 curve = (CurveDataP3)es.GetItemData((int)EchoShot.EchoShotItems.RawCurveP3Volt);
			if (curve != null)
				echCur += curve.Serialize("3");
			echCur +="#"; // 2.Kurve
			curve = (CurveDataP3)es.GetItemData((int)EchoShot.EchoShotItems.BaselineCurveP3Volt);
			if (curve != null)
				echCur += curve.Serialize("3");
			echCur +="#";

			devData.Variables["EchoCurve"].ValueStr = echCur;
			devData.Variables["EchoCurve"].Status = InstanceVariables.InstanceDataStatusTypes.validModified;

			
			// Same layout for the echo data: timestamp#echo list#false signals#.
			string echData = es.DateValue.ToString() + "#"; // TimeStamp
			EchosDataP3 dat = (EchosDataP3)es.GetItemData((int)EchoShot.EchoShotItems.EchosP3);

			if (dat != null)
			{
				
				echData += dat.Serialize();
			}
			echData +="#";
			FalseSignalsDataP3 dat2 = (FalseSignalsDataP3)es.GetItemData((int)EchoShot.EchoShotItems.FalseSignalsP3);
			if (dat2 != null)
				echData += dat2.Serialize();
			echData +="#";
			
			devData.Variables["EchoData"].ValueStr = echData;


			devData.Variables["EchoData"].Status = InstanceVariables.InstanceDataStatusTypes.validModified;

			
			#endregion			
		}

		/// <summary>
		/// Builds the EchoShot for Puls devices from the collected packet bytes, as
		/// CommJobEchoCurveStorage reads the same layout from the curve storage.
		/// </summary>
		private void EvalResultDataPuls()
		{
			// The reader parses the joined packet bytes, and its parts go into the evaluator
			// shared with Fmcw.
			ResponseDataReaderPuls reader = new ResponseDataReaderPuls();
			reader.Read((byte[])responseData.ToArray(typeof(byte)));
			EvalResultDataPulsFmcw(reader.RawEchoCurve, reader.PullUpFilteredCurve, reader.DetectionCurve, reader.FalseSignalCurve, reader.EchoList, reader.AddCurveData);
		}

		/// <summary>
		/// Fmcw devices send the Puls layout; their reader types derive from the Puls ones.
		/// </summary>
		private void EvalResultDataFmcw()
		{
			// Fmcw uses its own reader but hands its parts to the same shared evaluator.
			ResponseDataReaderFmcw reader = new ResponseDataReaderFmcw();
			reader.Read((byte[])responseData.ToArray(typeof(byte)));
			EvalResultDataPulsFmcw(reader.RawEchoCurve, reader.PullUpFilteredCurve, reader.DetectionCurve, reader.FalseSignalCurve, reader.EchoList, reader.AddCurveData);
		}

		/// <summary>
		/// Distances come in the device's distance unit and are stored in metres. The results are
		/// also stored in the device variables EchoCurveAddData, EchoCurve and EchoData.
		/// </summary>
		private void EvalResultDataPulsFmcw(CurveDataPuls rawCurve, CurveDataPuls echoCurve, CurveDataPuls detectionCurve, CurveDataPuls falseSignalCurve, EchoDataPuls echoListData, AdditionalInformationEchoCurvePuls addData)
		{
			// distanceUnit is mapped to its HART unit code, and meter converts any value from that
			// unit into metres.
			int unit = new UnitList(context.TypeData.UnitTableSelection).GetHartUnit(distanceUnit);
			Func<double, double> meter = v => UnitConversionTable.ConvertUnit(v, unit, (int)UnitTableEnumEaddl2_0.Meter);

			es = new EchoShot();
			es.DateValue = DateTime.Now.ToUniversalTime().ToOADate();
			// The header values come from waitAddData; Distanz is converted to metres, while
			// Percent and the status values pass unchanged.
			es.Items[(int)EchoShot.EchoShotItems.Distanz] = new EchoShotItem(EchoShot.EchoShotItems.Distanz, meter(distance).ToString());
			es.Items[(int)EchoShot.EchoShotItems.Dist_Status] = new EchoShotItem(EchoShot.EchoShotItems.Dist_Status, distanceStatus.ToString());
			es.Items[(int)EchoShot.EchoShotItems.Percent] = new EchoShotItem(EchoShot.EchoShotItems.Percent, ((double)percent).ToString());
			es.Items[(int)EchoShot.EchoShotItems.Echo_vermessen] = new EchoShotItem(EchoShot.EchoShotItems.Echo_vermessen, echoVisible.ToString());
			es.Items[(int)EchoShot.EchoShotItems.Echos_vermessen_id] = new EchoShotItem(EchoShot.EchoShotItems.Echos_vermessen_id, echoVisibleId.ToString());

			// The three arrays are parallel: index i pairs a curve from the reader with its curve
			// type and EchoShot item, so all three must keep the same order.
			CurveDataPuls[] curves = { rawCurve, echoCurve, detectionCurve, falseSignalCurve };
			CurveDataP3.CurveTypesP3[] types = { CurveDataP3.CurveTypesP3.rohwert, CurveDataP3.CurveTypesP3.echo, CurveDataP3.CurveTypesP3.detektion, CurveDataP3.CurveTypesP3.falseSignal };
			EchoShot.EchoShotItems[] items = { EchoShot.EchoShotItems.RawCurveP3, EchoShot.EchoShotItems.EchoCurveP3, EchoShot.EchoShotItems.DetectionCurveP3, EchoShot.EchoShotItems.FalseSignalCurveP3 };
			double yAbsolutMax = 0;
			for (int i = 0; i < curves.Length; i++)
			{
				// A curve the device did not send is skipped and leaves its item unset.
				if (curves[i] == null)
					continue;
				CurveDataP3 curve = new CurveDataP3(types[i]);
				curve.Version = "3";
				curve.XScale = meter(curves[i].XScale);
				curve.XOffset = meter(curves[i].XOffset);
				// Y scale and offset are used as sent, while the Flex path divides them by 1e6.
				curve.YScale = curves[i].YScale;
				curve.YOffset = curves[i].YOffset;
				// The range ends one sample step past the last sample, from the negated offset.
				double end = -curve.XOffset + curve.XScale * (curves[i].Uncompressed.Length + 1);
				curve.CurveData = curves[i].Uncompressed;
				curve.Status = CurveDataP3.CurveStates.valid;
				curve.BereichseingrenzungStart = -curve.XOffset;
				curve.BereichseingrenzungEnd = end;
				es.Items[(int)items[i]] = new EchoShotItem(items[i], curve.Serialize());
				// MB_Ende is set only from the echo curve, so without that curve the item stays
				// unset.
				if (curves[i] == echoCurve)
					es.Items[(int)EchoShot.EchoShotItems.MB_Ende] = new EchoShotItem(EchoShot.EchoShotItems.MB_Ende, end.ToString());
				// yAbsolutMax keeps the largest end; ends of 2.11 and 3.5 leave 3.5.
				if (yAbsolutMax < end) yAbsolutMax = end;
			}
			if (yAbsolutMax < 1.0 && yAbsolutMax > 0)
				yAbsolutMax = 1;
			es.Items[(int)EchoShot.EchoShotItems.Messbereich] = new EchoShotItem(EchoShot.EchoShotItems.Messbereich, yAbsolutMax.ToString());

			if (echoListData != null)
			{
				EchosDataP3 echoList = new EchosDataP3();
				EchoDataElementP3[] echoData = new EchoDataElementP3[echoListData.EchoCount];
				echoList.AnzahlEchos = echoListData.EchoCount;
				echoList.Status = EchosDataP3.CurveStates.valid;
				// Start, length and distance of each echo are converted to metres; probabilities,
				// amplitude and reliability are copied unchanged.
				for (int i = 0; i < echoListData.EchoCount; i++)
				{
					EchoDataElementP3 item = new EchoDataElementP3();
					item.IdNr = echoListData.Items[i].Id;
					item.Anfang = meter(echoListData.Items[i].Start);
					item.Laenge = meter(echoListData.Items[i].Length);
					item.Ort = meter(echoListData.Items[i].Distance);
					item.Stoerechow = echoListData.Items[i].FalseEchoProb;
					item.Amplitude = echoListData.Items[i].Amplitude;
					item.Messsicherheit = echoListData.Items[i].SignalReliability;
					item.Mobilitaet = echoListData.Items[i].Mobility;
					item.Fuellstandsw = echoListData.Items[i].LevelEchoProbability;
					echoData[i] = item;
				}
				echoList.EchoDatenP3 = echoData;
				es.Items[(int)EchoShot.EchoShotItems.EchosP3] = new EchoShotItem(EchoShot.EchoShotItems.EchosP3, echoList.Serialize());
			}

			if (addData != null)
			{
				AdditionalInformationEchoCurveP3 addCurveData = new AdditionalInformationEchoCurveP3();
				// The reference positions come from the echo curve and keep their defaults when
				// that curve was not sent.
				if (echoCurve != null)
				{
					addCurveData.Referenceposition = meter(echoCurve.ReferenceEchoPosition);
					addCurveData.ReferenceMaxPosition = meter(echoCurve.ReferenzechoPositionMax);
				}
				// All distances in the additional data are converted to metres before they are
				// serialized.
				addCurveData.Distance = meter(addData.Distance);
				addCurveData.DistanceStatus = addData.DistanceStatus;
				addCurveData.FocusRangeEnd = meter(addData.FocusRangeEnd);
				addCurveData.FocusRangeStart = meter(addData.FocusRangeStart);
				addCurveData.LevelEchoId = addData.LevelEchoId;
				addCurveData.LevelEchoStatus = addData.LevelEchoStatus;
				addCurveData.MaxAdjustment = meter(addData.MaxAdjustment);
				addCurveData.MinAdjustment = meter(addData.MinAdjustment);
				addCurveData.VesselHeight = meter(addData.VesselHeight);
				addCurveData.AddRange = meter(addData.AddRange);
				string str = addCurveData.Serialize();
				es.Items[(int)EchoShot.EchoShotItems.AdditionalInformationEchoCurve] = new EchoShotItem(EchoShot.EchoShotItems.AdditionalInformationEchoCurve, str);
				// Distanz and the level status items set from waitAddData are replaced by the
				// additional data, which is already in metres.
				es.Items[(int)EchoShot.EchoShotItems.Distanz] = new EchoShotItem(EchoShot.EchoShotItems.Distanz, addCurveData.Distance.ToString());
				// Measurement status 0 and 1 are both shown as 0; other codes pass through.
				es.Items[(int)EchoShot.EchoShotItems.Dist_Status] = new EchoShotItem(EchoShot.EchoShotItems.Dist_Status,
					(addCurveData.DistanceStatus == 0 || addCurveData.DistanceStatus == 1) ? "0" : addCurveData.DistanceStatus.ToString());
				// Only echo status 0 counts as an echo being present here, while the Flex path
				// also accepts 3.
				es.Items[(int)EchoShot.EchoShotItems.Echo_vermessen] = new EchoShotItem(EchoShot.EchoShotItems.Echo_vermessen, addCurveData.LevelEchoStatus == 0 ? "1" : "0");
				es.Items[(int)EchoShot.EchoShotItems.Echos_vermessen_id] = new EchoShotItem(EchoShot.EchoShotItems.Echos_vermessen_id, addCurveData.LevelEchoId.ToString());
				es.Items[(int)EchoShot.EchoShotItems.VesselHeight_MeasureEnd] = new EchoShotItem(EchoShot.EchoShotItems.VesselHeight_MeasureEnd, addCurveData.VesselHeight.ToString());
				// Stored in EchoCurveAddData and flagged as modified, as for Flex.
				devData.Variables["EchoCurveAddData"].ValueStr = str;
				devData.Variables["EchoCurveAddData"].Status = InstanceVariables.InstanceDataStatusTypes.validModified;
			}

			// Same layouts as for Flex: timestamp#echo curve#false signal curve# and
			// timestamp#echo list#false signals#.
			string echCur = es.DateValue.ToString() + "#";
			// Unlike Flex, the curve string here holds the echo curve and the false-signal curve.
			CurveDataP3 curveP3 = (CurveDataP3)es.GetItemData((int)EchoShot.EchoShotItems.EchoCurveP3);
			if (curveP3 != null)
				echCur += curveP3.Serialize("3");
			echCur += "#";
			curveP3 = (CurveDataP3)es.GetItemData((int)EchoShot.EchoShotItems.FalseSignalCurveP3);
			if (curveP3 != null)
				echCur += curveP3.Serialize("3");
			echCur += "#";
			devData.Variables["EchoCurve"].ValueStr = echCur;
			devData.Variables["EchoCurve"].Status = InstanceVariables.InstanceDataStatusTypes.validModified;

			string echData = es.DateValue.ToString() + "#";
			EchosDataP3 dat = (EchosDataP3)es.GetItemData((int)EchoShot.EchoShotItems.EchosP3);
			if (dat != null)
				echData += dat.Serialize();
			echData += "#";
			FalseSignalsDataP3 dat2 = (FalseSignalsDataP3)es.GetItemData((int)EchoShot.EchoShotItems.FalseSignalsP3);
			if (dat2 != null)
				echData += dat2.Serialize();
			echData += "#";
			devData.Variables["EchoData"].ValueStr = echData;
			devData.Variables["EchoData"].Status = InstanceVariables.InstanceDataStatusTypes.validModified;
		}
	}
}
