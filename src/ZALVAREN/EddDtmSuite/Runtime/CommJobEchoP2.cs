/*
 * Runs an echo-curve job against a device as a state machine that moves one step per call: doJob
 * handles the current state, and most helper methods build and send one packet on their first call
 * and poll it on later calls, switching between the two through the shared StateInitialized flag
 * and comm field. The request deserialized in the constructor decides what happens. The job may
 * read range limits, ask the device to provide curves, poll until they are ready, read packet
 * counts and then every curve packet, and optionally read the echo and false-echo lists. Results
 * go both into instance variables in devData and into the EchoShot object es, which
 * GetSpecificData serializes. Other paths write false-signal zones and wait for the device, or
 * push a stored false-echo list and suppression curve back by comparing it entry by entry and
 * sending one write per round. A failed reply in a helper ends the job through SetErrorStat, and a
 * cancel request ends it in doJob.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// All progress is kept in fields so that doJob can resume where it stopped on the next call.
	/// Inherited members such as commServer, progressData, dictionary, releaseRequest, lastError,
	/// jobDone and Success are read and set here but declared in CommJob.
	/// </summary>
	public class CommJobEchoP2 : CommJob
	{
		/// <summary>
		/// Each member names one step handled by a case in doJob, and its int value doubles as the
		/// progress step key passed to progressData.AddStep and GetProgressInfo. doneError has no
		/// case in the switch, so once a cancel puts the job there, later calls do nothing.
		/// </summary>
		private enum States
		{
			notStarted,
			getRangeLimitSP,
			setScanningSP,
			waitScanningSP,
			curveDataSP,
			curveDataLoadSP,
			curveSkWide,
			curveDataSkWide,
			echoData,
			echoDataAdvanced,
			saveChangeDate,
			setFalseSignal,
			waitFalseSignal,
			setInitDn,
			waitInitDn,
			setBereitstellenDn,
			waitBereitstellenDn,
			setFalseSignalCurveDn,
			setRohwerteBereitstellenDn,
			waitRohwerteBereitstellenDn,
			getCountEditFalseEcho,
			getEditFalseEcho,
			editFalseEcho,
			checkEditFalseEcho,
			checkDeleteFalseEcho,
			checkAddFalseEcho,
			waitFalseEcho,
			doneOk,
			doneError
		}

		/// <summary>
		/// Position of the step-wise loader. Each pass through notStarted handles one member and
		/// moves to the next. The order comes from the switch, not from this declaration: echoes
		/// are handled second, right after the false-signal upload, and blp comes after sw.
		/// </summary>
		private enum CurveState
		{
			setFalseSignalUpload,
			setEchoCurveUpload,
			setRwCurveUpload,
			setRwLinCurveUpload,
			setSwCurveUpload,
			setEchosUpload,
			setBlpCurveUpload,
			setFalseSignal,
			setFalseSignalEdit,
			setFalseSignalDownload
		};
		
		/// <summary>
		/// Starts at notStarted, the first member and so the enum's default value.
		/// </summary>
		private States state;
		private CurveState curveState;
		/// <summary>
		/// The packet currently in flight. Every helper replaces it with a new packet, and Release
		/// and the waitFalseEcho case act on whichever packet is current.
		/// </summary>
		private CommPacket comm;
		private InstanceVariables devData;
		private Parameters parList;
		private Transactions transactionsList;
		private SpecialCommFunctionModificationDate modificationDate;
		private DtmContext context;
		/// <summary>
		/// Status of the last reply seen by a helper. GetSpecificData uses it to choose between
		/// returning the results and returning an error.
		/// </summary>
		private int commStatus;
		/// <summary>
		/// Deadline as an OLE Automation date, taken from local DateTime.Now. It is set just before
		/// each wait state, and the wait helpers compare it with the current time on every
		/// non-ready reply.
		/// </summary>
		private double waitTimeOut;
		/// <summary>
		/// Packet counts reported by CurveDataSP, with 16 bytes per packet. CurveDataLoadSP uses
		/// them both to request the packets and to size the buffers. ekPakete is shared by the echo
		/// curve and the sw curve, and skPakete by the false-signal curve and the blp curve.
		/// </summary>
		private int rwPakete=0;
		private int ekPakete=0;
		private int skPakete=0;
		private int rwLinPakete=0;
		/// <summary>
		/// Request options deserialized in the constructor. They decide every per-round flag and
		/// the false-signal mode, range and edit choices read later.
		/// </summary>
		private DtmLibrary.RequestEchoCurves initDataEchoCurveP2;
		/// <summary>
		/// Result object that is filled across all rounds and steps. doneOk adds the suppression
		/// items at the end, and GetSpecificData returns it as XML.
		/// </summary>
		private EchoShot es;
		/// <summary>
		/// rw receives the curve read under idRwkLog, ek the echo or sw curve, sk the false-signal
		/// or blp curve, and rwLin the curve read under idRwkLin. Each also carries the range and
		/// scan rate used when that curve is requested.
		/// </summary>
		private EchoKurveData rw, ek, sk, rwLin;
		/// <summary>
		/// ed collects the entries read from parameters 60 and 61, and se the false-echo entries
		/// read from parameter 64. se is filled both on the upload path and, on the download path,
		/// as the device's copy for comparison.
		/// </summary>
		private EchodatenType ed,se;
		private EchoSensorInfo echoSensorInfo;
		/// <summary>
		/// False means the next helper call builds and sends a packet, and true means it polls the
		/// packet already sent. Helpers set it to true after sending, doJob clears it on each state
		/// change, and the wait helpers clear it to send the same poll again.
		/// </summary>
		private bool StateInitialized=false;
		/// <summary>
		/// Parsed from SubDeviceType in notStarted and again in GetRangeLimitSP. It selects between
		/// the puls/son branch and the flex branch in most helpers and in doneOk.
		/// </summary>
		private ZalvarenSubDeviceId subDeviceId;
		/// <summary>
		/// Values of FalseSignalMode that FalseSignal and WaitFalseSignal switch on. A mode that is
		/// not listed in a branch adds no parameters.
		/// </summary>
		private const int optNew = 0;
		private const int optAdd = 1;
		private const int optDeleteZone = 2;
		private const int optDeleteAll = 3;
		private const int optSeDelete = 1;
		private const int optSeNew = 2;
		private const int optSeRefresh = 3;
		/// <summary>
		/// Sized from seInput in getEditFalseEcho. Each element stands for one stored entry, and
		/// true means no write is needed.
		/// </summary>
		private bool[] EditEchoDnList;
		/// <summary>
		/// Sized from the device's list se. Each element stands for one device entry, and true
		/// means a stored entry has the same IdNr, so the device entry is kept.
		/// </summary>
		private bool[] UsedFalseEchoList;
		/// <summary>
		/// Each element stands for one stored entry, and true means the device already holds an
		/// entry with its IdNr, so no add is needed.
		/// </summary>
		private bool[] UsedFalseEchoDnList;
		/// <summary>
		/// Public status that only the waitFalseEcho case sets. The helpers write commStatus
		/// instead.
		/// </summary>
		public int CommStatus=0;
		/// <summary>
		/// Scan index shared by the edit, delete and add phases. It is set to 0 before the delete
		/// and add phases start, and it points at the entry whose write is pending during
		/// waitFalseEcho.
		/// </summary>
		private int dnEchoNo;
		private EchodatenType seInput;
		/// <summary>
		/// Ids used as the first element of the index strings for parameters 51 to 54 and 59. The
		/// same id must be used for a kind in SetScanningSP, WaitScanningSP, CurveDataSP and
		/// CurveDataLoadSP, because each step addresses the kind by this id.
		/// </summary>
		private string idEchos = "0";
		private string idRwkLog = "1";
		private string idEk = "4";
		private string idSechos = "3";
		private string idSek = "5";
		private string idRwkLin = "6";
		private string idBlp = "8";
		private string idSwk = "7";
		private int curveUncompressed =0;
		private int curve12Bit = 3;
		private int curve8Bit = 2;
		/// <summary>
		/// Only the new loader in notStarted assigns these codes. The step-wise loader leaves them
		/// at their initial 0, so on those devices every kind is requested and read uncompressed,
		/// and CurveDataLoadSP takes its one-byte-per-sample branch.
		/// </summary>
		private int falseSignalCompression=0;
		private int echosCompression=0;
		private int echoCurveCompression=0;
		private int rwCurveCompression=0;
		private int rwLinCurveCompression=0;
		private int swCurveCompression=0;
		private int blpCurveCompression=0;
		/// <summary>
		/// Per-round request flags. notStarted clears them and sets them again on every pass, and
		/// every helper decides the content of its packet from them.
		/// </summary>
		private bool falseSignalUpload = false;
		private bool echoCurveUpload = false;
		private bool rwCurveUpload = false;
		private bool rwLinCurveUpload = false;
		private bool swCurveUpload = false;
		private bool echosUpload = false;
		private bool blpCurveUpload = false;
		private bool falseSignal = false;
		private bool falseSignalEdit = false;
		private bool falseSignalDownload = false;
		/// <summary>
		/// Once set, this flag is never cleared. doneOk then finishes the job instead of going back
		/// to notStarted.
		/// </summary>
		private bool allCurvesLoaded = false;
		/// <summary>
		/// Records which write phase sent the packet that waitFalseEcho is waiting on, so it can
		/// return to that phase.
		/// </summary>
		private string stateStr ="";
		/// <summary>
		/// Wait limits in seconds. They are 20 for the memory reset, 30 for the scanning and
		/// provide waits, and 600 for zone edits. Each is divided by 86400 when added to an OLE
		/// date.
		/// </summary>
		private double waitDnResetConst = 20.0;
		private double waitScanningTimeOutConst = 30.0;
		private double waitSkEditTimeOutConst = 600.0;

		/// <summary>
		/// Only prepares the job. It reads the request, copies the shared references and creates
		/// empty result holders, and all device traffic starts in doJob.
		/// </summary>
		public CommJobEchoP2(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, DtmContext context,
			Parameters parList, Transactions transactionsList,Text.TextProvider dictionary) : base(initData, commServer, dictionary)
		{
			// This call needs initData.SpecificData to hold a serialized RequestEchoCurves,
			// because every later flag is read from the object it returns.
			initDataEchoCurveP2 = DtmLibrary.RequestEchoCurves.DeSerializeXml(initData.SpecificData);
			this.context = context;
			this.devData = devData;
			this.parList = parList;
			this.transactionsList = transactionsList;
			// The job type is set here from the request. notStarted sets it again to falseSignal
			// in the round that turns on the falseSignal flag.
			if (initDataEchoCurveP2.FalseSignal)
				this.JobType = JobTypes.falseSignal;
			else this.JobType = JobTypes.deviceCurves;
			es = new EchoShot();
			rw = new EchoKurveData();
			ek = new EchoKurveData();
			sk = new EchoKurveData();
			rwLin = new EchoKurveData();
			ed = new EchodatenType();
			se = new EchodatenType();
			echoSensorInfo = new EchoSensorInfo();
		}

		// main method
		protected override void doJob()
		{
			// A cancel request ends the job on the next call, whatever step it is in, and marks it
			// failed.
			if (releaseRequest == true)
			{
				state = States.doneError;
				lastError = "Canceled";
				Success = false;
				jobDone = true;
			}
			else
			{
				// Each call runs one step. Every helper builds and sends its packet on the first
				// call (StateInitialized false) and returns false, then polls on later calls until
				// the reply is in. So a step moves on only after a call that returns true, and
				// each move clears StateInitialized so the next helper starts a fresh packet.
				switch (state)
				{
					case States.notStarted:
					{
						// Starting at doneOk with Success set means a request that turns on
						// nothing goes straight to the finish state.
						Success = true;
						state = States.doneOk;

						// Parsed here because EchoLoaderNew and the flag blocks below read it
						// before GetRangeLimitSP parses it again.
						subDeviceId = new ZalvarenSubDeviceId(devData.Variables["SubDeviceType"].ValueStr);

						// The shot time is stored as a UTC OLE Automation date, counted in days
						// since 30 December 1899, while the wait deadlines use local time.
						DateTime dateTimeNow = DateTime.Now;
						dateTimeNow = dateTimeNow.ToUniversalTime();
						double actualTime = dateTimeNow.ToOADate();

						//set echo shot
						es.DateValue = actualTime;
						// The scan rate and the device's gradient and memory-end values are
						// written into the shot as strings, copied from the request and from
						// devData on every pass.
						es.Items[(int) EchoShot.EchoShotItems.AufzeichnungsRaster] =
							new EchoShotItem(EchoShot.EchoShotItems.AufzeichnungsRaster, initDataEchoCurveP2.ScanRate.ToString());

						es.Items[(int) EchoShot.EchoShotItems.St_Steigung_a] =
							new EchoShotItem(EchoShot.EchoShotItems.St_Steigung_a,
								devData.Variables["GradientFSTFront"].ValueStr);

						es.Items[(int) EchoShot.EchoShotItems.St_Steigung_e] =
							new EchoShotItem(EchoShot.EchoShotItems.St_Steigung_e,
								devData.Variables["GradientFSTback"].ValueStr);

						es.Items[(int) EchoShot.EchoShotItems.ST_Ende] =
							new EchoShotItem(EchoShot.EchoShotItems.ST_Ende,
								devData.Variables["FalseSignalMemoryEnd"].ValueStr);

						// All flags are cleared on every pass through here. With the step-wise
						// loader below, each pass turns on at most one kind of data, so the job
						// reads one curve per round and comes back here from doneOk until
						// allCurvesLoaded is set.
						falseSignalUpload = false;
						echoCurveUpload = false;
						rwCurveUpload = false;
						rwLinCurveUpload = false;
						swCurveUpload = false;
						echosUpload = false;
						blpCurveUpload = false;
						falseSignal = false;
						falseSignalEdit = false;
						falseSignalDownload = false;

						// Compression codes used below are 0 for uncompressed, 2 for 8 bit and 3
						// for 12 bit. The packet reader copies raw bytes only when the code is 0
						// and runs the decompressor otherwise.
						if (EchoLoaderNew()) //Loader NEW
						{
							// With the new loader, every requested kind is switched on in this one
							// pass and allCurvesLoaded is set, so doneOk ends the job after a
							// single round.
							if (initDataEchoCurveP2.FalseSignalUpload) falseSignalUpload = true;
							if (initDataEchoCurveP2.EchoCurveUpload) echoCurveUpload = true;
							if (initDataEchoCurveP2.RwCurveUpload) rwCurveUpload = true;
							if (initDataEchoCurveP2.RwLinCurveUpload) rwLinCurveUpload = true;
							if (initDataEchoCurveP2.SwCurveUpload) swCurveUpload = true;
							// Echoes are also read when a log raw or echo curve is requested
							// together with OptionLoadEchoData, so that curve and echo list come
							// from the same scan.
							if ((initDataEchoCurveP2.EchosUpload) ||
							    ((initDataEchoCurveP2.RwCurveUpload) && (initDataEchoCurveP2.OptionLoadEchoData)) ||
							    ((initDataEchoCurveP2.EchoCurveUpload) && (initDataEchoCurveP2.OptionLoadEchoData)))
								echosUpload = true;
							if (initDataEchoCurveP2.BlpCurveUpload) blpCurveUpload = true;
							if (initDataEchoCurveP2.FalseSignal) falseSignal = true;
							if (initDataEchoCurveP2.FalseSignalEdit) falseSignalEdit = true;
							if (initDataEchoCurveP2.FalseSignalDownload) falseSignalDownload = true;
							allCurvesLoaded = true;

							falseSignalCompression = curveUncompressed;
							echosCompression = curveUncompressed;
							// In this loader the echo and log raw curves are requested as 8 bit,
							// the linear raw, sw and blp curves as 12 bit, and the two lists
							// uncompressed.
							echoCurveCompression = curve8Bit;
							rwCurveCompression = curve8Bit;
							rwLinCurveCompression = curve12Bit;
							swCurveCompression = curve12Bit;
							blpCurveCompression = curve12Bit;
						}
						else
						{
							// Each pass moves curveState one entry on and sets only the matching
							// flag. allCurvesLoaded is set only after the last entry, and
							// curveState then wraps back to its first value.
							switch (curveState)
							{
								// Example: a request with only EchoCurveUpload takes ten rounds.
								// Only the third pass, at setEchoCurveUpload, sets a flag. On
								// every other pass no block changes state, so it stays doneOk, and
								// doneOk sends the job back here until the tenth pass sets
								// allCurvesLoaded.
								case CurveState.setFalseSignalUpload:
								{
									if (initDataEchoCurveP2.FalseSignalUpload) falseSignalUpload = true;
									curveState = CurveState.setEchosUpload;
									break;
								}

								case CurveState.setEchosUpload:
								{
									if ((initDataEchoCurveP2.EchosUpload) ||
									    ((initDataEchoCurveP2.RwCurveUpload) && (initDataEchoCurveP2.OptionLoadEchoData)) ||
									    ((initDataEchoCurveP2.EchoCurveUpload) && (initDataEchoCurveP2.OptionLoadEchoData)))
										echosUpload = true;
									curveState = CurveState.setEchoCurveUpload;
									break;
								}
								case CurveState.setEchoCurveUpload:
								{
									if (initDataEchoCurveP2.EchoCurveUpload) echoCurveUpload = true;
									curveState = CurveState.setRwCurveUpload;
									break;
								}
								case CurveState.setRwCurveUpload:
								{
									if (initDataEchoCurveP2.RwCurveUpload) rwCurveUpload = true;
									curveState = CurveState.setRwLinCurveUpload;
									break;
								}
								case CurveState.setRwLinCurveUpload:
								{
									if (initDataEchoCurveP2.RwLinCurveUpload) rwLinCurveUpload = true;
									curveState = CurveState.setSwCurveUpload;
									break;
								}
								case CurveState.setSwCurveUpload:
								{
									if (initDataEchoCurveP2.SwCurveUpload) swCurveUpload = true;
									curveState = CurveState.setBlpCurveUpload;
									break;
								}
								case CurveState.setBlpCurveUpload:
								{
									if (initDataEchoCurveP2.BlpCurveUpload) blpCurveUpload = true;
									curveState = CurveState.setFalseSignal;
									break;
								}
								case CurveState.setFalseSignal:
								{
									if (initDataEchoCurveP2.FalseSignal) falseSignal = true;
									curveState = CurveState.setFalseSignalEdit;
									break;
								}
								case CurveState.setFalseSignalEdit:
								{
									if (initDataEchoCurveP2.FalseSignalEdit) falseSignalEdit = true;
									curveState = CurveState.setFalseSignalDownload;
									break;
								}
								case CurveState.setFalseSignalDownload:
								{
									if (initDataEchoCurveP2.FalseSignalDownload) falseSignalDownload = true;
									curveState = CurveState.setFalseSignalUpload;
									allCurvesLoaded = true;
									break;
								}
							}
							// Loader OLD
						}

						// These blocks run in order and each may overwrite state, so the last
						// active one wins. A false-signal command goes to setFalseSignal, an edit
						// skips the range read, and a download starts at the range read again.
						if (falseSignalUpload)
						{
							progressData.StartPerc = 10;
							progressData.EndPerc = 100;
							progressData.AddStep((int) States.curveDataSP, 40, dictionary.Text("jdoe_sId_110"));
							progressData.AddStep((int) States.curveDataLoadSP, 40, dictionary.Text("jdoe_sId_110")); //Schritte um Loader zu praezisieren	
							// sk and se are both set to the false-echo types here, before
							// GetRangeLimitSP fills sk's range and CurveDataSP fills se's slot
							// count.
							sk.CurveType = EchoKurveData.CurveTypes.stoerecho;
							se.EdTyp = EchodatenType.EchodatenTypen.EtStoerechos;
							state = States.getRangeLimitSP;
						}

						if (echoCurveUpload)
						{
							ek.CurveType = EchoKurveData.CurveTypes.echokurve;
							state = States.getRangeLimitSP;
						}

						if (rwCurveUpload)
						{
							if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
								rw.CurveType = EchoKurveData.CurveTypes.rohwerte;
							else
								rw.CurveType = EchoKurveData.CurveTypes.rohwerte;
							state = States.getRangeLimitSP;
						}

						if (rwLinCurveUpload)
						{
							rwLin.CurveType = EchoKurveData.CurveTypes.rohwerte;
							state = States.getRangeLimitSP;
						}


						if (swCurveUpload)
						{
							// The sw curve fills the same ek holder, EchoCurve variable and
							// Echokurve item as the echo curve. When both are on, the sw read
							// comes last in CurveDataLoadSP, so its data is what remains.
							ek.CurveType = EchoKurveData.CurveTypes.echokurve;
							state = States.getRangeLimitSP;
						}

						if (echosUpload)
						{
							ed.EdTyp = EchodatenType.EchodatenTypen.EtEchos;
							state = States.getRangeLimitSP;
						}

						if (blpCurveUpload)
						{
							sk.CurveType = EchoKurveData.CurveTypes.stoerecho;
							se.EdTyp = EchodatenType.EchodatenTypen.EtStoerechos;
							state = States.getRangeLimitSP;
						}

						if (falseSignal)
						{
							this.JobType = JobTypes.falseSignal;
							progressData.StartPerc = 10;
							progressData.EndPerc = 100;
							progressData.AddStep((int) States.setFalseSignal, 40, dictionary.Text("jdoe_sId_110"));
							progressData.AddStep((int) States.waitFalseSignal, 40, dictionary.Text("jdoe_sId_110")); //Schritte um Loader zu praezisieren
							state = States.setFalseSignal;
						}

						if (falseSignalEdit)
						{
							state = States.setScanningSP;
						}

						if (falseSignalDownload)
						{
							state = States.getRangeLimitSP;
						}

						// The read-path progress steps are added whenever any curve or echo kind
						// is on. A round with only blp or only the false-signal upload gets no
						// read-path steps.
						if ((echoCurveUpload) || (rwCurveUpload) || (rwLinCurveUpload) || (swCurveUpload) || (echosUpload))
						{
							progressData.StartPerc = 10;
							progressData.EndPerc = 100;
							progressData.AddStep((int) States.getRangeLimitSP, 10, dictionary.Text("jdoe_sId_109"));
							progressData.AddStep((int) States.setScanningSP, 10, dictionary.Text("jdoe_sId_109"));
							progressData.AddStep((int) States.waitScanningSP, 10, dictionary.Text("jdoe_sId_109"));
							progressData.AddStep((int) States.curveDataSP, 10, dictionary.Text("jdoe_sId_109"));
							progressData.AddStep((int) States.curveDataLoadSP, 40, dictionary.Text("2844"));
							progressData.AddStep((int) States.echoData, 5, dictionary.Text("2844"));
							progressData.AddStep((int) States.echoDataAdvanced, 5, dictionary.Text("2844"));
						}

						// Cleared so that the first helper of the chosen path sends a fresh
						// packet, even if the previous round ended with a packet still marked as
						// sent.
						StateInitialized = false;
					}
						break;

					case States.getRangeLimitSP:
					{
						// Progress is reported at half of the step while the packet is outstanding
						// and at the full step once it finishes.
						progress = progressData.GetProgressInfo((int) state, 0.5, this.jobType);
						if (GetRangeLimitSP())
						{
							progress = progressData.GetProgressInfo((int) state, 1, this.jobType);
							if (falseSignalDownload)
							{
								// If the stored suppression curve came from offline data, the
								// device memory is reset first. Otherwise the job only asks the
								// device to provide its current list.
								if (devData.Variables["FalseSignalSuppression"].Status ==
								    InstanceVariables.InstanceDataStatusTypes.validModified)
									state = States.setInitDn;
								else state = States.setBereitstellenDn;
							}
							else state = States.setScanningSP;
							StateInitialized = false;
						}
					}
						break;

					case States.setScanningSP:
					{
						progress = progressData.GetProgressInfo((int) state, 0.5, this.jobType);
						if (SetScanningSP())
						{
							progress = progressData.GetProgressInfo((int) state, 1, this.jobType);
							state = States.waitScanningSP;
							// The deadline is an OLE Automation date, counted in days, so the
							// seconds are divided by 86400. For example 30 s adds 30/86400 ≈
							// 0.000347 days to now.
							waitTimeOut = (waitScanningTimeOutConst/86400)+DateTime.Now.ToOADate();
							StateInitialized = false;
						}
					}
						break;

					case States.waitScanningSP:
					{
						progress = progressData.GetProgressInfo((int) state, 0.5, this.jobType);
						if (WaitScanningSP())
						{
							progress = progressData.GetProgressInfo((int) state, 1, this.jobType);
							state = States.curveDataSP;
							StateInitialized = false;
						}
					}
						break;

					case States.curveDataSP:
					{
						progress = progressData.GetProgressInfo((int) state, 0.5, this.jobType);
						if (CurveDataSP())
						{
							progress = progressData.GetProgressInfo((int) state, 1, this.jobType);
							state = States.curveDataLoadSP;
							StateInitialized = false;
						}
					}
						break;

					case States.curveDataLoadSP:
					{
						progress = progressData.GetProgressInfo((int) state, 0.5, this.jobType);
						if (CurveDataLoadSP())
						{
							progress = progressData.GetProgressInfo((int) state, 1, this.jobType);
							// A false-signal upload reads the curve a second time after
							// CurveSkWide. The echo list is read only when the device reported
							// echoes and the caller asked for echo data.
							if (falseSignalUpload) state =
								States.curveSkWide; //state neues curveSkWide fuer Zusatzaufruf Stoerechokurve
							else if (echosUpload)
							{
								if (ed.AnzahlEchos > 0 && initDataEchoCurveP2.OptionLoadEchoData) state = States.echoData;
								else state = States.doneOk;
							}
							else state = States.doneOk;
							StateInitialized = false;
						}
					}
						break;
					// Writes 1 to parameter 82 index 6. No progress is reported in this step or in
					// the re-read that follows.
					case States.curveSkWide:
					{
						if (CurveSkWide())
						{
							state = States.curveDataSkWide;
							StateInitialized = false;
						}
					}
						break;

					case States.curveDataSkWide:
					{
						// This reuses CurveDataLoadSP. Because state is curveDataSkWide, the
						// suppression samples go into CurveDataWide rather than CurveData.
						if (CurveDataLoadSP())
						{
							// After the second read, the job always goes to echoData, which reads
							// the false-echo list and, when echosUpload is also on, the echo list
							// in the same packet.
							state = States.echoData;
							StateInitialized = false;
						}
					}
						break;

					case States.echoData:
					{
						progress = progressData.GetProgressInfo((int) state, 0.5, this.jobType);
						if (EchoData())
						{
							progress = progressData.GetProgressInfo((int) state, 1, this.jobType);
							// When this step read echoes of the echo list, the advanced values per
							// echo are fetched next.
							if (falseSignalUpload && !(echosUpload && ed.AnzahlEchos > 0)) state = States.doneOk;
							else state = States.echoDataAdvanced;
							StateInitialized = false;
						}
					}
						break;

					case States.echoDataAdvanced:
					{
						progress = progressData.GetProgressInfo((int) state, 0.5, this.jobType);
						if (EchoDataAdvanced())
						{
							progress = progressData.GetProgressInfo((int) state, 1, this.jobType);
							state = States.doneOk;
							StateInitialized = false;
						}
					}
						break;

					case States.setFalseSignal:
					{
						progress = progressData.GetProgressInfo((int) state, 0.5, this.jobType);
						if (FalseSignal())
						{
							// Creating or deleting zones can take a long time, so this wait allows
							// 600 s, not the 30 s used for scanning.
							waitTimeOut = (waitSkEditTimeOutConst/86400)+DateTime.Now.ToOADate();
							state = States.waitFalseSignal;
							StateInitialized = false;
						}
					}
						break;

					case States.waitFalseSignal:
					{
						progress = progressData.GetProgressInfo((int) state, 0.5, this.jobType);
						if (WaitFalseSignal())
						{
							// After the zones change, the suppression data is read back. Level
							// types re-read the false-signal curve and list, other types read the
							// blp curve.
							sk.CurveType = EchoKurveData.CurveTypes.stoerecho;
							se.EdTyp = EchodatenType.EchodatenTypen.EtStoerechos;

							if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls ||
							    subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son)
								falseSignalUpload = true;
							else blpCurveUpload = true;

							// The flags set just above make this a normal read round starting at
							// the range read. The new zones therefore come back through
							// SetScanningSP, the curve reads and echoData into devData and es.
							state = States.getRangeLimitSP;
							StateInitialized = false;
						}
					}
						break;

					// Writes 1 to parameter 22 index 2. Once the write is accepted, it allows
					// WaitInitDn 20 s to see that value return to 0.
					case States.setInitDn:
					{
						if (SetInitDn())
						{
							waitTimeOut = (waitDnResetConst/86400)+DateTime.Now.ToOADate();
							state = States.waitInitDn;
							StateInitialized = false;
						}
					}
						break;

					case States.waitInitDn:
					{
						if (WaitInitDn())
						{
							state = States.setBereitstellenDn;
							StateInitialized = false;
						}
					}
						break;

					// Writes 1 to parameter 53 at index "3,code" to ask the device for its
					// false-echo list. The 30 s deadline then applies to WaitBereitstellenDn.
					case States.setBereitstellenDn:
					{
						if (SetBereitstellenDn())
						{
							waitTimeOut = (waitScanningTimeOutConst/86400)+DateTime.Now.ToOADate();
							state = States.waitBereitstellenDn;
							StateInitialized = false;
						}
					}
						break;

					// Once the device has provided the list, the job reads the slot count and then
					// the entries, so they can be compared with the stored list.
					case States.waitBereitstellenDn:
					{
						if (WaitBereitstellenDn())
						{
							state = States.getCountEditFalseEcho;
							StateInitialized = false;
						}
					}
						break;

					case States.setFalseSignalCurveDn:
					{
						// The curve is written back only when the stored copy came from offline
						// data. Otherwise the device already holds it, and only the change date is
						// saved.
						if (devData.Variables["FalseSignalSuppression"].Status ==
						    InstanceVariables.InstanceDataStatusTypes.validModified)
						{
							if (SetFalseSignalCurveDn())
							{
								state = States.setRohwerteBereitstellenDn;
								StateInitialized = false;
							}
						}
						else
						{
							state = States.saveChangeDate;
							StateInitialized = false;
						}
					}
						break;

					// Runs only after the stored curve has been written. It asks the device to
					// provide raw values under idRwkLog with code 0, then waits up to 30 s.
					case States.setRohwerteBereitstellenDn:
					{
						if (SetRohwerteBereitstellenDn())
						{
							waitTimeOut = (waitScanningTimeOutConst/86400)+DateTime.Now.ToOADate();
							state = States.waitRohwerteBereitstellenDn;
							StateInitialized = false;
						}
					}
						break;

					case States.waitRohwerteBereitstellenDn:
					{
						if (WaitRohwerteBereitstellenDn())
						{
							state = States.saveChangeDate;
							StateInitialized = false;
						}
					}
						break;

					case States.getCountEditFalseEcho:
					{
						if (GetCountEditFalseEcho())
						{
							state = States.getEditFalseEcho;
							StateInitialized = false;
						}
					}
						break;

					case States.getEditFalseEcho:
					{
						if (GetEditFalseEcho())
						{
							// An empty FalseSignal variable leaves seInput with no echoes, so no
							// edits or additions are made and only deletions can follow.
							seInput = new EchodatenType();
							if (devData.Variables["FalseSignal"].ValueStr != "")
								seInput = EchodatenType.DeSerialize(devData.Variables["FalseSignal"].ValueStr);

							// The arrays sized here bound the three write phases. By this point
							// se.AnzahlEchos is the count of non-empty device entries kept by
							// GetEditFalseEcho, not the raw slot count.
							EditEchoDnList = new bool[seInput.AnzahlEchos];
							UsedFalseEchoDnList = new bool[seInput.AnzahlEchos];
							UsedFalseEchoList = new bool[se.AnzahlEchos];
							state = States.editFalseEcho;
							StateInitialized = false;
						}
					}
						break;

					case States.editFalseEcho:
					{
						// Entries are matched on IdNr. EditEchoDnList ends up false where the
						// stored and device entries differ in start, end or amplitude.
						// UsedFalseEchoDnList stays false for stored entries that the device
						// lacks, so they are added. UsedFalseEchoList stays false for device
						// entries with no stored match, so they are deleted.
						for (int filtCnt = 0; filtCnt < seInput.AnzahlEchos; filtCnt++)
						{
							// Example: with stored ids 1 and 2 and device ids 2 and 5, id 1 is
							// added, id 2 is edited only if its start, end or amplitude differ,
							// and id 5 is deleted.
							EditEchoDnList[filtCnt] = true; //edit nicht noetig
							for (int pixCnt = 0; pixCnt < se.AnzahlEchos; pixCnt++)
							{
								// Because of the break below, only the first device entry with the
								// same IdNr is matched. A second device entry with that id stays
								// unmarked and is deleted.
								if (seInput.EchoDatenSE[filtCnt].IdNr == se.EchoDatenSE[pixCnt].IdNr)
								{
									//edit noetig Echo in pix vorhanden 
									if (!((seInput.EchoDatenSE[filtCnt].Anfang == se.EchoDatenSE[pixCnt].Anfang) &&
									    (seInput.EchoDatenSE[filtCnt].Ende == se.EchoDatenSE[pixCnt].Ende)) ||
									    !(seInput.EchoDatenSE[filtCnt].Amp == se.EchoDatenSE[pixCnt].Amp))
									{
										EditEchoDnList[filtCnt] = false; //edit noetig
									}

									UsedFalseEchoList[pixCnt] = true; //kein Delete noetig
									UsedFalseEchoDnList[filtCnt] = true; //kein Neuanlegen noetig
									break;
								}
							}
						}
						// This case sends nothing, so the job moves on without a call to a helper,
						// and the next call starts the edit phase.
						state = States.checkEditFalseEcho;
					}
						break;

					case States.checkEditFalseEcho:
					{
						stateStr = "edit";
						// dnEchoNo carries the scan position across rounds. Each round sends at
						// most one write, marks that entry done and waits in waitFalseEcho before
						// resuming the scan at the same index.
						if (EditEchoDnList.Length != 0)
						{
							for (int perc = dnEchoNo; perc < seInput.AnzahlEchos; perc++)
							{
								if (EditEchoDnList[perc] == false)
								{
									comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
									// An edit is sent as one packet with two writes. It writes the
									// same value a delete uses, 1 to parameter 57 at "3,IdNr", and
									// then writes the full stored entry into parameter 64 under
									// the same IdNr.
									comm.AddParameter(1, 57, true,
										CommJob.IndexBytes("3," + (seInput.EchoDatenSE[perc].IdNr).ToString()));
									comm.SetData(1, "1");
									comm.AddParameter(2, 64, true,
										CommJob.IndexBytes(seInput.EchoDatenSE[perc].IdNr.ToString()));
									comm.SetStructData(2, 0, (seInput.EchoDatenSE[perc].IdNr).ToString());
									comm.SetStructData(2, 1, (seInput.EchoDatenSE[perc].Anfang).ToString());
									comm.SetStructData(2, 2, (seInput.EchoDatenSE[perc].Ende).ToString());
									comm.SetStructData(2, 3, (seInput.EchoDatenSE[perc].Amp).ToString());
									// The fifth field is always written as 1000.
									comm.SetStructData(2, 4, "1000");
									// dnEchoNo now points at the entry just built, so the check
									// after the loop marks that entry done.
									dnEchoNo = perc;
									break;
								}
								// When no entry is pending, the loop leaves dnEchoNo on the last
								// index it scanned, whose flag is already true.
								dnEchoNo = perc;
							}

							// If the scan ended without a pending entry, dnEchoNo is the last
							// index and that entry is already true, so the job moves on to
							// deletions.
							if (EditEchoDnList[dnEchoNo] == false)
							{
								// Marking the entry before the reply arrives keeps the resumed
								// scan from sending it a second time.
								EditEchoDnList[dnEchoNo] = true;
								state = States.waitFalseEcho;
							}
							else
							{
								dnEchoNo = 0;
								state = States.checkDeleteFalseEcho;
							}
						}
						else
						{
							dnEchoNo = 0;
							state = States.checkDeleteFalseEcho;
						}
						break;
					}

					case States.checkDeleteFalseEcho:
					{
						stateStr = "delete";
						if (UsedFalseEchoList.Length != 0)
						{
							for (int perc = dnEchoNo; perc < se.AnzahlEchos; perc++)
							{
								// Deleting writes 1 to parameter 57 at index "3,IdNr" for the
								// device entry.
								if (UsedFalseEchoList[perc] == false)
								{
									comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
									comm.AddParameter(1, 57, true,
										CommJob.IndexBytes("3," + (se.EchoDatenSE[perc].IdNr).ToString()));
									comm.SetData(1, "1");
									dnEchoNo = perc;
									break;
								}
								// As in the edit phase, dnEchoNo ends on the pending index or on
								// the last scanned one, and the check below tells the two cases
								// apart.
								dnEchoNo = perc;
							}

							if (UsedFalseEchoList[dnEchoNo] == false)
							{
								// The device entry is marked handled before waitFalseEcho, so the
								// next delete round moves past it.
								UsedFalseEchoList[dnEchoNo] = true;
								state = States.waitFalseEcho;
							}
							else
							{
								dnEchoNo = 0;
								state = States.checkAddFalseEcho;
							}
						}
						else
						{
							dnEchoNo = 0;
							state = States.checkAddFalseEcho;
						}
						break;
					}

					case States.checkAddFalseEcho:
					{
						stateStr = "add";
						if (UsedFalseEchoDnList.Length != 0)
						{
							for (int perc = dnEchoNo; perc < seInput.AnzahlEchos; perc++)
							{
								if (UsedFalseEchoDnList[perc] == false)
								{
									comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
									// An add writes only the full stored entry into parameter 64
									// at index IdNr, without the preceding delete that an edit
									// sends.
									comm.AddParameter(1, 64, true,
										CommJob.IndexBytes(seInput.EchoDatenSE[perc].IdNr.ToString()));
									comm.SetStructData(1, 0, (seInput.EchoDatenSE[perc].IdNr).ToString());
									comm.SetStructData(1, 1, (seInput.EchoDatenSE[perc].Anfang).ToString());
									comm.SetStructData(1, 2, (seInput.EchoDatenSE[perc].Ende).ToString());
									comm.SetStructData(1, 3, (seInput.EchoDatenSE[perc].Amp).ToString());
									comm.SetStructData(1, 4, "1000");
									dnEchoNo = perc;
									break;
								}
								dnEchoNo = perc;
							}

							if (UsedFalseEchoDnList[dnEchoNo] == false)
							{
								UsedFalseEchoDnList[dnEchoNo] = true;
								state = States.waitFalseEcho;
							}
							else
							{
								// With no entry left to add, the job goes on to write the curve
								// back.
								state = States.setFalseSignalCurveDn;
							}
						}
						else
						{
							state = this.state = States.setFalseSignalCurveDn;
						}
						break;
					}

					case States.waitFalseEcho:
					{
						// The three phases share this wait. stateStr tells which phase to return
						// to, and after a phase's last index the job moves to the next phase. A
						// bad reply does not end the job; the job skips ahead to writing the
						// curve.
						if (comm.PollAsync())
						{
							// The status goes to the public CommStatus field, not to commStatus,
							// so GetSpecificData still sees the status of the last helper reply.
							CommStatus = comm.GetCommStatus();
							if (CommStatus == 0)
							{
								switch (stateStr)
								{
									case "edit":
									{
										// Example: with three stored entries, after a write at
										// index 1 the edit phase resumes scanning at 1. After a
										// write at index 2, the last index, the job moves to
										// deletions.
										if (dnEchoNo < EditEchoDnList.Length - 1) state = States.checkEditFalseEcho;
										else
										{
											dnEchoNo = 0;
											state = States.checkDeleteFalseEcho;
										}
										break;
									}

									case "delete":
									{
										if (dnEchoNo < UsedFalseEchoList.Length - 1) state = States.checkDeleteFalseEcho;
										else
										{
											dnEchoNo = 0;
											state = States.checkAddFalseEcho;
										}
										break;
									}

									case "add":
									{
										if (dnEchoNo < UsedFalseEchoDnList.Length - 1) state = States.checkAddFalseEcho;
										else state = States.setFalseSignalCurveDn;
										break;
									}
								}
							}
							else
							{
								state = States.setFalseSignalCurveDn;
							}
						}
					}
						break;

					case States.saveChangeDate:
					{
						// SaveChangeDate returns true on its first call, so this step always takes
						// a single call.
						if (SaveChangeDate())
							state = States.doneOk;
					}
						break;

					case States.doneOk:
					{
						// When the step-wise loader has not yet visited every kind, the job
						// returns to notStarted for the next kind. Only the final round packs the
						// results and ends the job.
						if (allCurvesLoaded)
						{
							// Before finishing, the suppression data now held in devData is copied
							// into es. Level types get both the curve and the false-echo list, and
							// other types get the curve as B_Leerprofil.
							if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls ||
							    subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son)
							{
								//false signal object
								es.Items[(int) EchoShot.EchoShotItems.Stoerechokurve] =
									new EchoShotItem(EchoShot.EchoShotItems.Stoerechokurve,
										devData.Variables["FalseSignalSuppression"].ValueStr);

								es.Items[(int) EchoShot.EchoShotItems.Stoerechos] =
									new EchoShotItem(EchoShot.EchoShotItems.Stoerechos,
										devData.Variables["FalseSignal"].ValueStr);
							}
							else
							{
								es.Items[(int) EchoShot.EchoShotItems.B_Leerprofil] =
									new EchoShotItem(EchoShot.EchoShotItems.B_Leerprofil,
										devData.Variables["FalseSignalSuppression"].ValueStr);
							}

							// Progress is set to 100 percent with an empty text when the last
							// round finishes.
							progress = new ProgressInfo(this.jobType, "", 100, false);
							Success = true;
							jobDone = true;
						}
						else
						{
							state = States.notStarted;
						}
					}
						break;
				}
			}
		}

		/// <summary>
		/// Reads the range limits, the reference distance and the measured values. Level and flow
		/// types use the log raw curve and the suppression curve ids. TransitTime uses the linear
		/// raw curve and the blp ids and reads parameter 7 as a different value.
		/// </summary>
		private bool GetRangeLimitSP()
		{
			if (StateInitialized == false)
			{
				// The request depends on the device type. For a type other than puls, son or flex,
				// no parameter is added, and the reply branches below set no ranges.
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
				subDeviceId = new ZalvarenSubDeviceId(devData.Variables["SubDeviceType"].ValueStr);
				if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls ||
				    subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son) //fuellstand
				{
					// Keys 1 and 2 address the start and end entries of idRwkLog. The reply takes
					// both the start and the maximum end from elements 0 and 1 of key 1. For sk,
					// the start comes from element 0 of key 3 and the end from element 1 of key 4.
					comm.AddParameter(1, 35, false,
						CommJob.IndexBytes("254,52,0," + idRwkLog + ",0,45"));
					comm.AddParameter(2, 35, false,
						CommJob.IndexBytes("254,52,0," + idRwkLog + ",1,45"));
					comm.AddParameter(3, 35, false,
						CommJob.IndexBytes("254,52,0," + idSek + ",0,45"));
					comm.AddParameter(4, 35, false,
						CommJob.IndexBytes("254,52,0," + idSek + ",1,45"));
					// Key 5 is the value compared with the range end for MB_Ende. Keys 6 and 7
					// give the hundredths and whole parts of the configured end when
					// OptionExtendedRange is off.
					comm.AddParameter(5, 17, true,
						CommJob.IndexBytes("0,1,45,1,2"));
					comm.AddParameter(6, 83, true,
						CommJob.IndexBytes("30"));
					comm.AddParameter(7, 17, true,
						CommJob.IndexBytes("1,1,45,1,2"));

					// The keys are the same for every device type because the reply reads
					// distance, Percent and the second distance by fixed keys 10, 12 and 11.
					comm.AddParameter(10, 27, true,
						CommJob.IndexBytes("0,45,1,2")); //overflow bit abstand 1
					comm.AddParameter(12, 27, true,
						CommJob.IndexBytes("1,57,1,2")); //Schleppzeiger

				}
				else if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex) //interface
				{
					comm.AddParameter(1, 35, false,
						CommJob.IndexBytes("254,52,0," + idRwkLin + ",0,45"));
					comm.AddParameter(2, 35, false,
						CommJob.IndexBytes("254,52,0," + idRwkLin + ",1,45"));
					comm.AddParameter(3, 35, false,
						CommJob.IndexBytes("254,52,0," + idBlp + ",0,45"));
					comm.AddParameter(4, 35, false,
						CommJob.IndexBytes("254,52,0," + idBlp + ",1,45"));
					comm.AddParameter(5, 17, true,
						CommJob.IndexBytes("0,1,45,1,2"));
					comm.AddParameter(6, 83, true,
						CommJob.IndexBytes("30"));

					comm.AddParameter(7, 30, true,
						CommJob.IndexBytes("0,45"));

					comm.AddParameter(10, 27, true,
						CommJob.IndexBytes("0,45,1,2")); //overflow bit abstand 1


					DtmLibrary.PlicsMethods plics = new PlicsMethods();
					// The second distance is requested only for the interface flex type. The same
					// check guards reading parameter 11 after the reply.
					if (plics.IsInterfaceFlex(new DtmMethodArgument(devData, context, this.dictionary)))
						comm.AddParameter(11, 27, true,
							CommJob.IndexBytes("0,45,3,2")); //overflow bit abstand 2
					
					comm.AddParameter(12, 27, true,
						CommJob.IndexBytes("1,57,1,2")); //Schleppzeiger
				}
				StateInitialized = true;
				return false;
			}
			else
			{
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					// A communication status of 1 is still accepted here, unlike the other steps,
					// which require 0.
					if (commStatus <= 1)
					{
						subDeviceId = new ZalvarenSubDeviceId(devData.Variables["SubDeviceType"].ValueStr);
						if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls) //fuellstand
						{
							// For the EMPTY type each of parameters 1 to 7 must report status 0,
							// otherwise the job fails. FM checks only 1 to 4, and TransitTime
							// checks none.
							for (int i = 1; i <= 7; i++)
							{
								if (comm.GetParameterStatus(i) != 0)
								{
									SetErrorStat();
									return false;
								}
							}

							// The range start is taken as the device reports it. Only the end
							// depends on OptionExtendedRange.
							rw.BereichseingrenzungStart = float.Parse(comm.GetStructDataString(1, 0));
							float pixMaxRange = float.Parse(comm.GetStructDataString(1, 1));

							if (initDataEchoCurveP2.OptionExtendedRange)
							{
								rw.BereichseingrenzungEnd = pixMaxRange;
							}
							else
							{
								// The end is the whole part plus a hundredth part. For example 12
								// and 50 give 12.5, and the result is capped at the device's
								// maximum range.
								rw.BereichseingrenzungEnd = comm.GetDataFloat(7) + comm.GetDataFloat(6)/100.0;
								if (rw.BereichseingrenzungEnd > pixMaxRange)
									rw.BereichseingrenzungEnd = pixMaxRange;
							}

							// The echo curve takes the raw curve's range, so SetScanningSP
							// requests both over the same span.
							ek.BereichseingrenzungStart = rw.BereichseingrenzungStart;
							ek.BereichseingrenzungEnd = rw.BereichseingrenzungEnd;

							// The sk range uses the start of one entry and the end of another,
							// read from keys 3 and 4.
							sk.BereichseingrenzungStart = DtmMethodsBase.DoubleParse(comm.GetStructDataString(3, 0));
							sk.BereichseingrenzungEnd = DtmMethodsBase.DoubleParse(comm.GetStructDataString(4, 1));
						}
						else if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son) //fitec
						{
							for (int i = 1; i <= 4; i++)
							{
								if (comm.GetParameterStatus(i) != 0)
								{
									SetErrorStat();
									return false;
								}
							}

							// The son type uses the device range as reported, with no
							// extended-range option and no cap.
							rw.BereichseingrenzungStart = float.Parse(comm.GetStructDataString(1, 0));
							rw.BereichseingrenzungEnd = float.Parse(comm.GetStructDataString(1, 1));

							ek.BereichseingrenzungStart = float.Parse(comm.GetStructDataString(1, 0));
							ek.BereichseingrenzungEnd = float.Parse(comm.GetStructDataString(1, 1));

							sk.BereichseingrenzungStart = float.Parse(comm.GetStructDataString(3, 0));
							sk.BereichseingrenzungEnd = float.Parse(comm.GetStructDataString(4, 1));
						}
						else if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex) //interface
						{
							// The flex branch reads without a per-parameter status check and uses
							// the configured end as it is. rwLin then takes the same range as rw
							// and ek.
							rw.BereichseingrenzungStart = float.Parse(comm.GetStructDataString(1, 0));
							float pixMaxRange = float.Parse(comm.GetStructDataString(1, 1));

							if (initDataEchoCurveP2.OptionExtendedRange)
							{
								rw.BereichseingrenzungEnd = pixMaxRange;
							}
							else
							{
								rw.BereichseingrenzungEnd = comm.GetDataFloat(7) + comm.GetDataFloat(6)/100.0;
							}

							ek.BereichseingrenzungStart = rw.BereichseingrenzungStart;
							ek.BereichseingrenzungEnd = rw.BereichseingrenzungEnd;

							rwLin.BereichseingrenzungStart = rw.BereichseingrenzungStart;
							rwLin.BereichseingrenzungEnd = rw.BereichseingrenzungEnd;

							sk.BereichseingrenzungStart = float.Parse(comm.GetStructDataString(3, 0));
							sk.BereichseingrenzungEnd = float.Parse(comm.GetStructDataString(4, 1));
						}


						// The reference distance reported is the smaller of parameter 5 and the
						// range end. The same value goes to EchoCurveRangeLimitEnd.
						if (comm.GetDataFloat(5) > rw.BereichseingrenzungEnd)
						{
							es.Items[(int) EchoShot.EchoShotItems.MB_Ende] =
								new EchoShotItem(EchoShot.EchoShotItems.MB_Ende, rw.BereichseingrenzungEnd.ToString());
								devData.Variables["EchoCurveRangeLimitEnd"].ValueDbl = rw.BereichseingrenzungEnd;
						}
						else
						{
							// Example: with parameter 5 at 8.0 and a range end of 6.5, MB_Ende is
							// 6.5. With parameter 5 at 4.2, MB_Ende is 4.2.
							es.Items[(int) EchoShot.EchoShotItems.MB_Ende] =
								new EchoShotItem(EchoShot.EchoShotItems.MB_Ende,
									comm.GetDataFloat(5).ToString());
								devData.Variables["EchoCurveRangeLimitEnd"].ValueDbl = comm.GetDataFloat(5);
						}

						// A failed read of parameter 10 is reported as distance 0 with a measured
						// status, not as an error.
						if (comm.GetParameterStatus(10) == 0)
						{
							es.Items[(int) EchoShot.EchoShotItems.Distanz] =
								new EchoShotItem(EchoShot.EchoShotItems.Distanz, comm.GetDataFloat(10).ToString());
								devData.Variables["EchoCurveDistance"].ValueDbl =
									DtmMethodsBase.DoubleParse(es.GetItemData((int) EchoShot.EchoShotItems.Distanz).ToString());

							es.Items[(int) EchoShot.EchoShotItems.Dist_Status] =
								new EchoShotItem(EchoShot.EchoShotItems.Dist_Status,
									comm.GetParameterStatus(10).ToString());
						}
						else
						{
							es.Items[(int) EchoShot.EchoShotItems.Distanz] =
								new EchoShotItem(EchoShot.EchoShotItems.Distanz, "0");
								devData.Variables["EchoCurveDistance"].ValueDbl = 0;

							es.Items[(int) EchoShot.EchoShotItems.Dist_Status] =
								new EchoShotItem(EchoShot.EchoShotItems.Dist_Status,
									"1");
						}

						// A failed Percent read gives 0 in both the item and the variable. Unlike
						// the distance, it sets no status item.
						if (comm.GetParameterStatus(12) == 0)
						{
							es.Items[(int) EchoShot.EchoShotItems.Percent] =
								new EchoShotItem(EchoShot.EchoShotItems.Percent, comm.GetDataFloat(12).ToString());
								devData.Variables["EchoCurvePercent"].ValueDbl =
									DtmMethodsBase.DoubleParse(es.GetItemData((int) EchoShot.EchoShotItems.Percent).ToString());
						}
						else
						{
							es.Items[(int) EchoShot.EchoShotItems.Percent] = new EchoShotItem(EchoShot.EchoShotItems.Percent, "0");
								devData.Variables["EchoCurvePercent"].ValueDbl = 0;
						}

						// Distanz_2 and its status are filled only for the interface flex type,
						// with the same fallback of 0 and status 1 as the first distance.
						PlicsMethods plics = new PlicsMethods();
						if (plics.IsInterfaceFlex(new DtmMethodArgument(devData, context, this.dictionary)))
						{
							if (comm.GetParameterStatus(11) == 0)
							{
								es.Items[(int) EchoShot.EchoShotItems.Distanz_2] =
									new EchoShotItem(EchoShot.EchoShotItems.Distanz_2, comm.GetDataFloat(11).ToString());
									devData.Variables["EchoCurveDistance2"].ValueDbl =
										DtmMethodsBase.DoubleParse(es.GetItemData((int) EchoShot.EchoShotItems.Distanz_2).ToString());

								es.Items[(int) EchoShot.EchoShotItems.Dist_Status_2] =
									new EchoShotItem(EchoShot.EchoShotItems.Dist_Status_2,
										comm.GetParameterStatus(11).ToString());
							}
							else
							{
								es.Items[(int) EchoShot.EchoShotItems.Distanz_2] =
									new EchoShotItem(EchoShot.EchoShotItems.Distanz_2, "0");
									devData.Variables["EchoCurveDistance2"].ValueDbl = 0;

								es.Items[(int) EchoShot.EchoShotItems.Dist_Status_2] =
									new EchoShotItem(EchoShot.EchoShotItems.Dist_Status_2,
										"1");
							}
						}
						// Returning true lets doJob move on. Failed reads of keys 10, 11 and 12 do
						// not stop the step.
						return true;
					}
					else
					{
						SetErrorStat();
						return false;
					}
				}
				else
					return false;
			}
		}

		private bool SetScanningSP()
		{
			if (StateInitialized == false)
			{
				// A single write packet sets the range and requests every selected kind. Parameter
				// keys are grouped in tens per kind so they do not collide in the shared packet.
				comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

				if (falseSignalUpload)
				{
					// For the false-echo upload, keys 1 and 2 write sk's range as the start and
					// end for idSechos.
					comm.AddParameter(1, 52, true,
						CommJob.IndexBytes(idSechos + ",0,45"));
					comm.AddParameter(2, 52, true,
						CommJob.IndexBytes(idSechos + ",1,45"));
					comm.SetData(1, sk.BereichseingrenzungStart.ToString());
					comm.SetData(2, sk.BereichseingrenzungEnd.ToString());
					// Parameter 51 takes the requested scan rate for the echo, log raw, linear raw
					// and sw curves, but a fixed 1 for the false-signal and blp curves.
					comm.AddParameter(3, 51, true,
						CommJob.IndexBytes(idSek + "," + falseSignalCompression.ToString()));
					comm.SetData(3, "1");
					// Writing 1 to parameter 53 starts the providing. WaitScanningSP reads the
					// same id and code until the device reports 0.
					comm.AddParameter(4, 53, true,
						CommJob.IndexBytes(idSechos + "," + falseSignalCompression.ToString()));
					comm.SetData(4, "1");
					comm.AddParameter(5, 82, true,
						CommJob.IndexBytes("6"));
					// This writes 0 to the same item that CurveSkWide later sets to 1 before the
					// second read of the suppression curve.
					comm.SetData(5, "0");
				}


				if (echosUpload)
				{
					comm.AddParameter(10, 53, true,
						CommJob.IndexBytes(idEchos + "," + echosCompression.ToString()));
					comm.SetData(10, "1");
				}

				if (echoCurveUpload)
				{
					comm.AddParameter(20, 52, true,
						CommJob.IndexBytes(idEchos + ",0,45"));
					comm.AddParameter(21, 52, true,
						CommJob.IndexBytes(idEchos + ",1,45"));
					comm.SetData(20, ek.BereichseingrenzungStart.ToString());
					comm.SetData(21, ek.BereichseingrenzungEnd.ToString());
					// The compression code sits in the index of parameters 51 and 53, so
					// CurveDataSP and CurveDataLoadSP must use the same code to address the
					// prepared curve.
					comm.AddParameter(22, 51, true,
						CommJob.IndexBytes(idEk + "," + echoCurveCompression.ToString()));
					comm.SetData(22, initDataEchoCurveP2.ScanRate.ToString());

					// An uncompressed echo curve is requested under the echo list id; a compressed
					// one uses its own id.
					if (echoCurveCompression.ToString() != "0")
						comm.AddParameter(23, 53, true,
							CommJob.IndexBytes(idEk + "," + echoCurveCompression.ToString()));
					else
						comm.AddParameter(23, 53, true,
							CommJob.IndexBytes(idEchos + "," + echoCurveCompression.ToString()));
					comm.SetData(23, "1");
				}

				if (rwCurveUpload)
				{
					comm.AddParameter(30, 52, true,
						CommJob.IndexBytes(idRwkLog + ",0,45"));
					comm.AddParameter(31, 52, true,
						CommJob.IndexBytes(idRwkLog + ",1,45"));
					comm.SetData(30, rw.BereichseingrenzungStart.ToString());
					comm.SetData(31, rw.BereichseingrenzungEnd.ToString());
					comm.AddParameter(32, 51, true,
						CommJob.IndexBytes(idRwkLog + "," + rwCurveCompression.ToString()));
					comm.SetData(32, initDataEchoCurveP2.ScanRate.ToString());
					comm.AddParameter(33, 53, true,
						CommJob.IndexBytes(idRwkLog + "," + rwCurveCompression.ToString()));
					comm.SetData(33, "1");
				}

				if (blpCurveUpload)
				{
					comm.AddParameter(40, 52, true,
						CommJob.IndexBytes(idBlp + ",0,45"));
					comm.AddParameter(41, 52, true,
						CommJob.IndexBytes(idBlp + ",1,45"));
					comm.SetData(40, sk.BereichseingrenzungStart.ToString());
					comm.SetData(41, sk.BereichseingrenzungEnd.ToString());
					comm.AddParameter(42, 51, true,
						CommJob.IndexBytes(idBlp + "," + blpCurveCompression.ToString()));
					comm.SetData(42, "1");
					comm.AddParameter(43, 53, true,
						CommJob.IndexBytes(idBlp + "," + blpCurveCompression.ToString()));
					comm.SetData(43, "1");
				}

				if (rwLinCurveUpload)
				{
					comm.AddParameter(50, 52, true,
						CommJob.IndexBytes(idRwkLin + ",0,45"));
					comm.AddParameter(51, 52, true,
						CommJob.IndexBytes(idRwkLin + ",1,45"));
					comm.SetData(50, rwLin.BereichseingrenzungStart.ToString());
					comm.SetData(51, rwLin.BereichseingrenzungEnd.ToString());
					comm.AddParameter(52, 51, true,
						CommJob.IndexBytes(idRwkLin + "," + rwLinCurveCompression.ToString()));
					comm.SetData(52, initDataEchoCurveP2.ScanRate.ToString());
					comm.AddParameter(53, 53, true,
						CommJob.IndexBytes(idRwkLin + "," + rwLinCurveCompression.ToString()));
					comm.SetData(53, "1");
				}

				if (swCurveUpload)
				{
					comm.AddParameter(60, 52, true,
						CommJob.IndexBytes(idSwk + ",0,45"));
					comm.AddParameter(61, 52, true,
						CommJob.IndexBytes(idSwk + ",1,45"));
					// The sw curve uses rw's range, which GetRangeLimitSP also copied into ek.
					comm.SetData(60, rw.BereichseingrenzungStart.ToString());
					comm.SetData(61, rw.BereichseingrenzungEnd.ToString());
					comm.AddParameter(62, 51, true,
						CommJob.IndexBytes(idSwk + "," + swCurveCompression.ToString()));
					comm.SetData(62, initDataEchoCurveP2.ScanRate.ToString());
					comm.AddParameter(63, 53, true,
						CommJob.IndexBytes(idSwk + "," + swCurveCompression.ToString()));
					comm.SetData(63, "1");
				}

				// This is keyed on the request option, not on the per-round falseSignalEdit flag.
				// In the step-wise loader, it is therefore sent in any round that reaches this
				// step.
				if (initDataEchoCurveP2.FalseSignalEdit)
				{
					comm.AddParameter(70, 53, true,
						CommJob.IndexBytes(idSechos + "," + falseSignalCompression.ToString()));
					comm.SetData(70, "1");
				}

				StateInitialized = true;
				return false;
			}
			else
			{
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if (commStatus == 0)
						return true;
					else
					{
						SetErrorStat();
						return false;
					}
				}
				else
					return false;
			}
		}

		/// <summary>
		/// Polls the provide flags of every requested kind. All of them must read 0 before the step
		/// ends. Otherwise the packet is rebuilt on the next call, and the job fails once the
		/// deadline passes.
		/// </summary>
		private bool WaitScanningSP()
		{
			if (StateInitialized == false)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

				if (falseSignalUpload)
				{
					// Keys here are numbered per kind independently of SetScanningSP. Only the
					// parameter, id and code must match what was written, and the reply below
					// reads these same keys.
					comm.AddParameter(10, 53, true,
						CommJob.IndexBytes(idSechos + "," + falseSignalCompression.ToString()));
				}

				if (echosUpload)
				{
					comm.AddParameter(20, 53, true,
						CommJob.IndexBytes(idEchos + "," + echosCompression.ToString()));
				}

				if (echoCurveUpload)
				{
					// This makes the same id choice as SetScanningSP, so the poll reads the flag
					// that was set to 1.
					if (echoCurveCompression.ToString() != "0")
						comm.AddParameter(30, 53, true,
							CommJob.IndexBytes(idEk + "," + echoCurveCompression.ToString()));
					else
						comm.AddParameter(30, 53, true,
							CommJob.IndexBytes(idEchos + "," + echoCurveCompression.ToString()));
				}

				if (rwCurveUpload)
				{
					comm.AddParameter(40, 53, true,
						CommJob.IndexBytes(idRwkLog + "," + rwCurveCompression.ToString()));
				}

				if (blpCurveUpload)
				{
					comm.AddParameter(50, 53, true,
						CommJob.IndexBytes(idBlp + "," + blpCurveCompression.ToString()));
				}

				if (rwLinCurveUpload)
				{
					comm.AddParameter(60, 53, true,
						CommJob.IndexBytes(idRwkLin + "," + rwLinCurveCompression.ToString()));
				}

				if (swCurveUpload)
				{
					comm.AddParameter(70, 53, true,
						CommJob.IndexBytes(idSwk + "," + swCurveCompression.ToString()));
				}

				if (initDataEchoCurveP2.FalseSignalEdit)
				{
					comm.AddParameter(80, 53, true,
						CommJob.IndexBytes(idSechos + "," + falseSignalCompression.ToString()));
				}

				StateInitialized = true;
				return false;
			}
			else
			{
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if (commStatus == 0)
					{
						bool parmStatus = true;

						if (falseSignalUpload)
						{
							if (comm.GetDataInt(10) != 0)
								parmStatus = false;
						}
						if (echosUpload)
						{
							if (comm.GetDataInt(20) != 0)
								parmStatus = false;
						}
						if (echoCurveUpload)
						{
							if (comm.GetDataInt(30) != 0)
								parmStatus = false;
						}
						if (rwCurveUpload)
						{
							if (comm.GetDataInt(40) != 0)
								parmStatus = false;
						}
						if (blpCurveUpload)
						{
							if (comm.GetDataInt(50) != 0)
								parmStatus = false;
						}
						if (rwLinCurveUpload)
						{
							if (comm.GetDataInt(60) != 0)
								parmStatus = false;
						}
						if (swCurveUpload)
						{
							if (comm.GetDataInt(70) != 0)
								parmStatus = false;
						}
						if (initDataEchoCurveP2.FalseSignalEdit)
						{
							if (comm.GetDataInt(80) != 0)
								parmStatus = false;
						}

						if (parmStatus)
							return true;
						else
						{
							// Clearing StateInitialized makes the next call send the same poll
							// again. Once the deadline has passed, SetErrorStat sets jobDone, so
							// no further poll follows.
							StateInitialized = false;
							if (waitTimeOut <= DateTime.Now.ToOADate())
								SetErrorStat();
							return false;
						}
					}
					else
					{
						SetErrorStat();
						return false;
					}
				}
				else
					return false;
			}
		}

		/// <summary>
		/// Reads the packet count and scan rate of each kind. These counts fix how many 16-byte
		/// packets the next step requests.
		/// </summary>
		private bool CurveDataSP()
		{
			if (StateInitialized == false)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

				if (falseSignalUpload)
				{
					// Key 1 gives the false-signal curve's packet count, key 2 its scan rate, key
					// 3 the raw slot count of the false-echo list, and key 4 the end of the
					// false-signal memory.
					comm.AddParameter(1, 54, true,
						CommJob.IndexBytes(idSek + "," + falseSignalCompression.ToString()));
					comm.AddParameter(2, 50, true,
						CommJob.IndexBytes(idSek + ",45"));
					comm.AddParameter(3, 54, true,
						CommJob.IndexBytes(idSechos + "," + falseSignalCompression.ToString()));
					comm.AddParameter(4, 18, true,
						CommJob.IndexBytes("1,0,48")); //(Objekt 48)
				}

				if (echosUpload)
				{
					// For echoes only the count is read here. EchoData uses it to size the echo
					// list request.
					comm.AddParameter(10, 54, true,
						CommJob.IndexBytes(idEchos + "," + echosCompression.ToString()));
				}

				if (echoCurveUpload)
				{
					comm.AddParameter(20, 54, true,
						CommJob.IndexBytes(idEk + "," + echoCurveCompression.ToString()));
					comm.AddParameter(21, 50, true,
						CommJob.IndexBytes(idEk + ",45"));
				}

				if (rwCurveUpload)
				{
					comm.AddParameter(30, 54, true,
						CommJob.IndexBytes(idRwkLog + "," + rwCurveCompression.ToString()));
					comm.AddParameter(31, 50, true,
						CommJob.IndexBytes(idRwkLog + ",45"));
				}

				if (blpCurveUpload) //blp auslesen
				{
					comm.AddParameter(40, 54, true,
						CommJob.IndexBytes(idBlp + "," + blpCurveCompression.ToString()));
					comm.AddParameter(41, 50, true,
						CommJob.IndexBytes(idBlp + ",45"));
				}

				if (rwLinCurveUpload)
				{
					comm.AddParameter(50, 54, true,
						CommJob.IndexBytes(idRwkLin + "," + rwLinCurveCompression.ToString()));
					comm.AddParameter(51, 50, true,
						CommJob.IndexBytes(idRwkLin + ",45"));
				}

				if (swCurveUpload)
				{
					comm.AddParameter(60, 54, true,
						CommJob.IndexBytes(idSwk + "," + swCurveCompression.ToString()));
					comm.AddParameter(61, 50, true,
						CommJob.IndexBytes(idSwk + ",45"));
				}

				if ((rwCurveUpload) || (echoCurveUpload) || (rwLinCurveUpload) || (swCurveUpload))
				{
					// Keys 70 and 71 fill Echo_vermessen and Echos_vermessen_id. Keys 72 and 73
					// fill the second pair, for the interface flex type only.
					comm.AddParameter(70, 21, true,
						CommJob.IndexBytes("0,1,0,0"));
					comm.AddParameter(71, 21, true,
						CommJob.IndexBytes("1,1,0,0"));

					PlicsMethods plics = new PlicsMethods();
					if (plics.IsInterfaceFlex(new DtmMethodArgument(devData, context, this.dictionary)))
					{
						comm.AddParameter(72, 21, true,
							CommJob.IndexBytes("0,1,3,2"));
						comm.AddParameter(73, 21, true,
							CommJob.IndexBytes("1,1,3,2"));
					}
				}

				StateInitialized = true;
				return false;
			}
			else
			{
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if (commStatus == 0)
					{
						if (falseSignalUpload)
						{
							// The false-signal scan rate is stored as reported, without the
							// multiplication by the requested scan rate that the other curves get.
							skPakete = comm.GetDataInt(1);
							sk.Abtastrate = comm.GetDataFloat(2);
							sk.AbtastrateGesamt = comm.GetDataFloat(2);
							// This is the raw slot count. EchoData requests that many slots and
							// then reduces the count to the non-empty entries.
							se.AnzahlEchos = comm.GetDataInt(3);
							sk.EndStoerechospeicher = comm.GetDataFloat(4);
							devData.Variables["FalseSignalScanRate"].ValueDbl = sk.AbtastrateGesamt;
						}

						if (echosUpload)
						{
							ed.AnzahlEchos = comm.GetDataInt(10);
						}

						if (echoCurveUpload)
						{
							ekPakete = comm.GetDataInt(20);
							ek.Abtastrate = comm.GetDataFloat(21);
							// The total rate is the per-sample rate times the requested scan rate.
							// For example 0.5 × 4 = 2.
							ek.AbtastrateGesamt = comm.GetDataFloat(21)*initDataEchoCurveP2.ScanRate;
							devData.Variables["EchoCurveScanRate"].ValueDbl = ek.AbtastrateGesamt;
						}

						if (rwCurveUpload)
						{
							rwPakete = comm.GetDataInt(30);
							rw.Abtastrate = comm.GetDataFloat(31);
							rw.AbtastrateGesamt = comm.GetDataFloat(31)*initDataEchoCurveP2.ScanRate;
							devData.Variables["EchoCurveScanRateRw"].ValueDbl = rw.AbtastrateGesamt;
						}

						if (blpCurveUpload)
						{
							// blp shares skPakete with the false-signal curve. Only one of the two
							// is active in any round that reads them.
							skPakete = comm.GetDataInt(40);
							sk.Abtastrate = comm.GetDataFloat(41);
							sk.AbtastrateGesamt = comm.GetDataFloat(41);
							devData.Variables["FalseSignalScanRate"].ValueDbl = sk.AbtastrateGesamt;
						}

						if (rwLinCurveUpload)
						{
							rwLinPakete = comm.GetDataInt(50);
							rwLin.Abtastrate = comm.GetDataFloat(51);
							rwLin.AbtastrateGesamt = comm.GetDataFloat(51)*initDataEchoCurveP2.ScanRate;
							devData.Variables["EchoCurveScanRateLin"].ValueDbl = rwLin.AbtastrateGesamt;
						}

						if (swCurveUpload)
						{
							// The sw curve overwrites ekPakete, ek's rates and the
							// EchoCurveScanRate variable that the echo curve may have set just
							// above.
							ekPakete = comm.GetDataInt(60);
							ek.Abtastrate = comm.GetDataFloat(61);
							ek.AbtastrateGesamt = comm.GetDataFloat(61)*initDataEchoCurveP2.ScanRate;
							devData.Variables["EchoCurveScanRate"].ValueDbl = ek.AbtastrateGesamt;
						}

						if ((rwCurveUpload) || (echoCurveUpload) || (rwLinCurveUpload) || (swCurveUpload))
						{
							es.Items[(int) EchoShot.EchoShotItems.Echo_vermessen] =
								new EchoShotItem(EchoShot.EchoShotItems.Echo_vermessen, comm.GetDataInt(70).ToString());
							es.Items[(int) EchoShot.EchoShotItems.Echos_vermessen_id] =
								new EchoShotItem(EchoShot.EchoShotItems.Echos_vermessen_id, comm.GetDataInt(71).ToString());

								devData.Variables["EchoCurveApproval"].ValueInt = comm.GetDataInt(70);
								devData.Variables["EchoCurveApprovalId"].ValueInt = comm.GetDataInt(71);

							PlicsMethods plics = new PlicsMethods();
							if (plics.IsInterfaceFlex(new DtmMethodArgument(devData, context, this.dictionary)))
							{
								es.Items[(int) EchoShot.EchoShotItems.Echo_vermessen_2] =
									new EchoShotItem(EchoShot.EchoShotItems.Echo_vermessen_2,
										comm.GetDataInt(72).ToString());
								es.Items[(int) EchoShot.EchoShotItems.Echos_vermessen_2_id] =
									new EchoShotItem(EchoShot.EchoShotItems.Echos_vermessen_2_id,
										comm.GetDataInt(73).ToString());

									devData.Variables["EchoCurveApprovalInterface"].ValueInt = comm.GetDataInt(72);
									devData.Variables["EchoCurveApprovalInterfaceId"].ValueInt = comm.GetDataInt(73);
							}
						}
						return true;
					}
					else
					{
						SetErrorStat();
						return false;
					}
				}
				else
					return false;
			}
		}

		/// <summary>
		/// Reads all packets of each kind in one packet. Key offsets of 1000 per kind keep them
		/// apart, so at most 999 packets per kind fit.
		/// </summary>
		private bool CurveDataLoadSP()
		{
			if (StateInitialized == false)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

				if (falseSignalUpload)
				{
					// The packet index k starts at 0 while the key i starts at 1, so packet 0 is
					// read under key 1, packet 1 under key 2, and so on.
					for (int i = 1; i <= skPakete; i++)
					{
						int k = i - 1;
						comm.AddParameter(i, 59, true,
							CommJob.IndexBytes(idSek + "," + falseSignalCompression.ToString() + "," + k.ToString()));
					}
				}

				if (rwCurveUpload)
				{
					for (int i = 1; i <= rwPakete; i++)
					{
						int k = i - 1;
						// Example: rwPakete 3 requests keys 1001 to 1003 for packets 0 to 2 of the
						// log raw curve. The reply reads those same keys.
						comm.AddParameter(i + 1000, 59, true,
							CommJob.IndexBytes(idRwkLog + "," + rwCurveCompression.ToString() + "," + k.ToString()));
					}
				}

				if (echoCurveUpload)
				{
					for (int i = 1; i <= ekPakete; i++)
					{
						int k = i - 1;
						comm.AddParameter(i + 2000, 59, true,
							CommJob.IndexBytes(idEk + "," + echoCurveCompression.ToString() + "," + k.ToString()));
					}
				}

				if (blpCurveUpload) //blp auslesen
				{
					for (int i = 1; i <= skPakete; i++)
					{
						int k = i - 1;
						comm.AddParameter(i + 3000, 59, true,
							CommJob.IndexBytes(idBlp + "," + blpCurveCompression.ToString() + "," + k.ToString()));
					}
				}

				if (rwLinCurveUpload)
				{
					for (int i = 1; i <= rwLinPakete; i++)
					{
						int k = i - 1;
						comm.AddParameter(i + 4000, 59, true,
							CommJob.IndexBytes(idRwkLin + "," + rwLinCurveCompression.ToString() + "," + k.ToString()));
					}
				}

				if (swCurveUpload)
				{
					for (int i = 1; i <= ekPakete; i++)
					{
						int k = i - 1;
						comm.AddParameter(i + 5000, 59, true,
							CommJob.IndexBytes(idSwk + "," + swCurveCompression.ToString() + "," + k.ToString()));
					}
				}

				StateInitialized = true;
				return false;
			}
			else
			{
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if (commStatus == 0)
					{
						if (falseSignalUpload)
						{
							byte[] bytesSk;
							// Each device packet holds 16 bytes, so 3 packets give 48 samples.
							// Each byte is widened to a short without decompression.
							short[] dataSk = new short[skPakete*16];
							// With zero packets the curve is stored empty and marked failed, but
							// it is still published and flagged online.
							if (skPakete > 0)
							{
								for (int i = 1; i <= skPakete; i++)
								{
									// GetDataArray is read for 16 bytes per key. Each byte is
									// widened as an unsigned value from 0 to 255.
									bytesSk = comm.GetDataArray(i);
									for (int j = 0; j <= 15; j++)
									{
										dataSk[((i - 1)*16) + j] = bytesSk[j];
									}
								}
								if (state == States.curveDataSkWide)
									sk.CurveDataWide = dataSk;
								else
									sk.CurveData = dataSk;
								sk.Status = EchoKurveData.CurveStates.valid;
							}
							else
							{
								sk.CurveData = dataSk;
								sk.CurveDataWide = dataSk;
								sk.Status = EchoKurveData.CurveStates.error;
							}

							// After this, FalseSignalSuppression no longer has status
							// validModified. A later download path therefore skips the memory
							// reset and the curve write.
							devData.Variables["FalseSignalSuppression"].ValueStr = sk.Serialize();
							devData.Variables["FalseSignalSuppression"].Status =
								InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
							devData.Variables["FalseSignalSuppression"].ResetModified();

							es.Items[(int) EchoShot.EchoShotItems.Stoerechokurve] =
								new EchoShotItem(EchoShot.EchoShotItems.Stoerechokurve, sk.Serialize());
						}

						if (rwCurveUpload)
						{
							byte[] bytesRw;
							byte[] dataRwComp = new byte[rwPakete*16];
							if (rwPakete > 0)
							{
								for (int i = 1; i <= rwPakete; i++)
								{
									bytesRw = comm.GetDataArray(i + 1000);
									for (int j = 0; j <= 15; j++)
									{
										dataRwComp[((i - 1)*16) + j] = bytesRw[j];
									}
								}
								// Example: rwPakete 2 gives 32 bytes. Uncompressed, they become 32
								// samples. Compressed, the whole buffer goes to
								// EchoP2Compression.Decompress, and its output becomes the curve.
								if (rwCurveCompression == 0)
								{
									short[] dataRw = new short[dataRwComp.Length];
									for (int i = 0; i < dataRwComp.Length; i++)
									{
										// Uncompressed data maps one byte to one sample.
										dataRw[i] = dataRwComp[i];
									}
									rw.CurveData = dataRw;
									rw.Status = EchoKurveData.CurveStates.valid;
								}
								else
								{
									EchoP2Compression comp = new EchoP2Compression();
									rw.CurveData = comp.Decompress(dataRwComp);
									rw.Status = EchoKurveData.CurveStates.valid;
								}
							}
							else
							{
								rw.CurveData = new short[0];
								rw.Status = EchoKurveData.CurveStates.error;
							}

							devData.Variables["EchoCurveRw"].ValueStr = rw.Serialize();

							// Level types publish the log raw curve as Rohwertkurve. Other types
							// publish it as log_Echokurve, which leaves Rohwertkurve for the
							// linear raw curve.
							if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls ||
							    subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son)
								es.Items[(int) EchoShot.EchoShotItems.Rohwertkurve] =
									new EchoShotItem(EchoShot.EchoShotItems.Rohwertkurve, rw.Serialize());
							else es.Items[(int) EchoShot.EchoShotItems.log_Echokurve] =
								new EchoShotItem(EchoShot.EchoShotItems.log_Echokurve, rw.Serialize());
						}

						if (echoCurveUpload)
						{
							byte[] bytesEk;
							byte[] dataEkComp = new byte[ekPakete*16];
							if (ekPakete > 0)
							{
								for (int i = 1; i <= ekPakete; i++)
								{
									bytesEk = comm.GetDataArray(i + 2000);
									for (int j = 0; j <= 15; j++)
									{
										dataEkComp[((i - 1)*16) + j] = bytesEk[j];
									}
								}

								if (echoCurveCompression == 0)
								{
									short[] dataEk = new short[dataEkComp.Length];
									for (int i = 0; i < dataEkComp.Length; i++)
									{
										dataEk[i] = dataEkComp[i];
									}
									ek.CurveData = dataEk;
									ek.Status = EchoKurveData.CurveStates.valid;
								}
								else
								{
									EchoP2Compression comp = new EchoP2Compression();
									ek.CurveData = comp.Decompress(dataEkComp);
									ek.Status = EchoKurveData.CurveStates.valid;
								}
							}
							else
							{
								ek.CurveData = new short[0];
								ek.Status = EchoKurveData.CurveStates.error;
							}

							devData.Variables["EchoCurve"].ValueStr = ek.Serialize();

							es.Items[(int) EchoShot.EchoShotItems.Echokurve] =
								new EchoShotItem(EchoShot.EchoShotItems.Echokurve, ek.Serialize());
						}

						// blp reads keys 3001 onward, then fills sk, FalseSignalSuppression and
						// Stoerechokurve exactly as the false-signal curve does, so whichever is
						// read last is kept.
						if (blpCurveUpload)
						{
							byte[] bytesBlp;
							byte[] dataBlpComp = new byte[skPakete*16];
							if (skPakete > 0)
							{
								for (int i = 1; i <= skPakete; i++)
								{
									bytesBlp = comm.GetDataArray(i + 3000);
									for (int j = 0; j <= 15; j++)
									{
										dataBlpComp[((i - 1)*16) + j] = bytesBlp[j];
									}
								}

								if (blpCurveCompression == 0)
								{
									short[] dataBlp = new short[dataBlpComp.Length];
									for (int i = 0; i < dataBlpComp.Length; i++)
									{
										dataBlp[i] = dataBlpComp[i];
									}
									sk.CurveData = dataBlp;
									sk.Status = EchoKurveData.CurveStates.valid;
								}
								else
								{
									EchoP2Compression comp = new EchoP2Compression();
									sk.CurveData = comp.Decompress(dataBlpComp);
									sk.Status = EchoKurveData.CurveStates.valid;
								}
							}
							else
							{
								sk.CurveData = new short[0];
								// An empty blp curve is marked completed, unlike the other kinds,
								// which are marked failed.
								sk.Status = EchoKurveData.CurveStates.valid;
							}

							devData.Variables["FalseSignalSuppression"].ValueStr = sk.Serialize();
							devData.Variables["FalseSignalSuppression"].Status =
								InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
							devData.Variables["FalseSignalSuppression"].ResetModified();

							es.Items[(int) EchoShot.EchoShotItems.Stoerechokurve] =
								new EchoShotItem(EchoShot.EchoShotItems.Stoerechokurve, sk.Serialize());
						}

						if (rwLinCurveUpload)
						{
							byte[] bytesRwkLin;
							byte[] dataRwLinComp = new byte[rwLinPakete*16];
							if (rwLinPakete > 0)
							{
								for (int i = 1; i <= rwLinPakete; i++)
								{
									bytesRwkLin = comm.GetDataArray(i + 4000);
									for (int j = 0; j <= 15; j++)
									{
										dataRwLinComp[((i - 1)*16) + j] = bytesRwkLin[j];
									}
								}
								if (rwLinCurveCompression == 0)
								{
									short[] dataRwLin = new short[dataRwLinComp.Length];
									for (int i = 0; i < dataRwLinComp.Length; i++)
									{
										dataRwLin[i] = dataRwLinComp[i];
									}
									rwLin.CurveData = dataRwLin;
									rwLin.Status = EchoKurveData.CurveStates.valid;
								}
								else
								{
									EchoP2Compression comp = new EchoP2Compression();
									rwLin.CurveData = comp.Decompress(dataRwLinComp);
									rwLin.Status = EchoKurveData.CurveStates.valid;
								}
							}
							else
							{
								rwLin.CurveData = new short[0];
								rwLin.Status = EchoKurveData.CurveStates.error;
							}

							devData.Variables["EchoCurveRwLin"].ValueStr = rwLin.Serialize();

							// The linear raw curve is published under the same item as the log raw
							// curve for level types.
							es.Items[(int) EchoShot.EchoShotItems.Rohwertkurve] =
								new EchoShotItem(EchoShot.EchoShotItems.Rohwertkurve, rwLin.Serialize());
						}

						if (swCurveUpload)
						{
							byte[] bytesEk;
							byte[] dataEkComp = new byte[ekPakete*16];
							if (ekPakete > 0)
							{
								for (int i = 1; i <= ekPakete; i++)
								{
									bytesEk = comm.GetDataArray(i + 5000);
									for (int j = 0; j <= 15; j++)
									{
										dataEkComp[((i - 1)*16) + j] = bytesEk[j];
									}
								}

								if (swCurveCompression == 0)
								{
									short[] dataEk = new short[dataEkComp.Length];
									for (int i = 0; i < dataEkComp.Length; i++)
									{
										dataEk[i] = dataEkComp[i];
									}
									ek.CurveData = dataEk;
									ek.Status = EchoKurveData.CurveStates.valid;
								}
								else
								{
									EchoP2Compression comp = new EchoP2Compression();
									ek.CurveData = comp.Decompress(dataEkComp);
									ek.Status = EchoKurveData.CurveStates.valid;
								}
							}
							else
							{
								ek.CurveData = new short[0];
								ek.Status = EchoKurveData.CurveStates.error;
							}

							devData.Variables["EchoCurve"].ValueStr = ek.Serialize();

							es.Items[(int) EchoShot.EchoShotItems.Echokurve] =
								new EchoShotItem(EchoShot.EchoShotItems.Echokurve, ek.Serialize());
						}
						// Returns true once every requested kind has been stored. A zero packet
						// count does not fail the step.
						return true;
					}
					else
					{
						SetErrorStat();
						return false;
					}
				}
				else
					return false;
			}
		}

		/// <summary>
		/// Writes 1 to parameter 82 index 6 and returns once the write is accepted. No ready flag
		/// is polled before curveDataSkWide reads the packets again, using the skPakete count from
		/// the first read.
		/// </summary>
		public bool CurveSkWide()
		{
			if (StateInitialized == false)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
				comm.AddParameter(1, 82, true,
					CommJob.IndexBytes("6"));
				comm.SetData(1, "1");
				StateInitialized = true;
				return false;
			}
			else
			{
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if (commStatus == 0)
						return true;
					else
					{
						SetErrorStat();
						return false;
					}
				}
				else
					return false;
			}
		}

		public bool EchoData()
		{
			if (StateInitialized == false)
			{
				// With both flags set, both lists go in one packet; the echo list's keys are offset
				// by 1000.
				if (falseSignalUpload)
				{
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
					// Slots are requested by zero-based index, one key per slot, up to the raw
					// count from CurveDataSP.
					for (int i = 1; i <= se.AnzahlEchos; i++)
					{
						int k = i - 1;
						comm.AddParameter(i, 64, true, CommJob.IndexBytes(k.ToString()));
					}
				}

				if (echosUpload)
				{
					if (!falseSignalUpload)
						comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
					for (int i = 1; i <= ed.AnzahlEchos; i++)
					{
						int k = i - 1;
						comm.AddParameter(i + 1000, 60, true, CommJob.IndexBytes(k.ToString()));
					}
				}

				StateInitialized = true;
				return false;
			}
			else
			{
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if (commStatus == 0)
					{
						int cntCr = 0;
						if (falseSignalUpload) //false signal curve
						{
							se.EchoDatenSE = new StoerEchoDataElement[se.AnzahlEchos];
							for (int i = 1; i <= se.AnzahlEchos; i++)
							{
								// Entries whose start and end both read "0" are skipped. The array
								// keeps its full length, and AnzahlEchos is cut to the count kept,
								// so trailing slots stay null.
								if ((comm.GetStructDataString(i, 1) != "0") || (comm.GetStructDataString(i, 2) != "0"))
								{
									StoerEchoDataElement singleEcho = new StoerEchoDataElement();
									se.EchoDatenSE[cntCr] = singleEcho;
									singleEcho.Amp = Int32.Parse(comm.GetStructDataString(i, 3));
									singleEcho.Anfang = Int32.Parse(comm.GetStructDataString(i, 1));
									singleEcho.Ende = Int32.Parse(comm.GetStructDataString(i, 2));
									singleEcho.IdNr = Int32.Parse(comm.GetStructDataString(i, 0));
									singleEcho.Stoer = Int32.Parse(comm.GetStructDataString(i, 4));
									// Ort is the midpoint of the zone. For example start 100 and
									// end 140 give 120.
									singleEcho.Ort = (singleEcho.Anfang + (double) singleEcho.Ende)/2;
									cntCr++;
								}
							}
							// Example: 5 slots in which slots 2 and 4 are all zero give
							// AnzahlEchos 3. The kept entries fill array slots 0 to 2, and slots 3
							// and 4 stay null.
							se.AnzahlEchos = cntCr;
							se.Status = EchodatenType.CurveStates.valid;

							es.Items[(int) EchoShot.EchoShotItems.Stoerechos] =
								new EchoShotItem(EchoShot.EchoShotItems.Stoerechos, se.Serialize());

							// Setting allDataLoaded and resetting the modified mark records that
							// the stored list now matches the device.
							devData.Variables["FalseSignal"].ValueStr = se.Serialize();
							devData.Variables["FalseSignal"].Status =
								InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
							devData.Variables["FalseSignal"].ResetModified();
						}

						// The echo list is only kept in ed here. It is published after
						// EchoDataAdvanced adds the per-echo values.
						cntCr = 0;
						if (echosUpload) //echo curve
						{
							ed.EchoDatenEK = new EchoDataElement[ed.AnzahlEchos];
							for (int i = 1; i <= ed.AnzahlEchos; i++)
							{
								// An echo slot is kept when field 4 (AmpNorm) or field 3 (Laenge)
								// is not "0". Kept echoes are packed from slot 0 in the same way
								// as the false-echo list.
								if ((comm.GetStructDataString(i + 1000, 4) != "0") || (comm.GetStructDataString(i + 1000, 3) != "0"))
								{
									EchoDataElement singleEcho = new EchoDataElement();
									ed.EchoDatenEK[cntCr] = singleEcho;

									singleEcho.AmpNorm = Int32.Parse(comm.GetStructDataString(i + 1000, 4));
									singleEcho.AmpStc = Int32.Parse(comm.GetStructDataString(i + 1000, 5));
									singleEcho.Anfang = Int32.Parse(comm.GetStructDataString(i + 1000, 2));
									singleEcho.IdNr = Int32.Parse(comm.GetStructDataString(i + 1000, 0));
									singleEcho.Laenge = Int32.Parse(comm.GetStructDataString(i + 1000, 3));
									singleEcho.Nutz = Int32.Parse(comm.GetStructDataString(i + 1000, 6));
									singleEcho.OrtKorr = Int32.Parse(comm.GetStructDataString(i + 1000, 1));
									cntCr++;
								}
							}
							ed.AnzahlEchos = cntCr;
							ed.Status = EchodatenType.CurveStates.valid;
						}

						return true;
					}
					else
					{
						SetErrorStat();
						return false;
					}
				}
				else
					return false;
			}
		}

		/// <summary>
		/// Adds the threshold, the relative amplitude and Stoer to each echo kept by EchoData, then
		/// publishes the whole list to es and to EchoData in devData.
		/// </summary>
		public bool EchoDataAdvanced()
		{
			if (StateInitialized == false)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
				// This relies on EchoData having filled the first AnzahlEchos slots, and it asks
				// by each echo's IdNr, not by slot.
				for (int i = 1; i <= ed.AnzahlEchos; i++)
				{
					comm.AddParameter(i, 61, true,
						CommJob.IndexBytes(ed.EchoDatenEK[i - 1].IdNr.ToString()));
				}
				StateInitialized = true;
				return false;
			}
			else
			{
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if (commStatus == 0)
					{
						// Key i maps to slot i-1, so each value of the reply lands on the echo
						// whose IdNr was requested under that key.
						for (int i = 1; i <= ed.AnzahlEchos; i++)
						{
							ed.EchoDatenEK[i - 1].RelAmplitude = Int32.Parse(comm.GetStructDataString(i, 1));
							ed.EchoDatenEK[i - 1].Schwellwert = Int32.Parse(comm.GetStructDataString(i, 0));
							ed.EchoDatenEK[i - 1].Stoer = Int32.Parse(comm.GetStructDataString(i, 2));
						}

						es.Items[(int) EchoShot.EchoShotItems.Echos] =
							new EchoShotItem(EchoShot.EchoShotItems.Echos, ed.Serialize());

						devData.Variables["EchoData"].ValueStr = ed.Serialize();

						return true;
					}
					else
					{
						SetErrorStat();
						return false;
					}
				}
				else
					return false;
			}
		}

		public bool FalseSignal()
		{
			if (StateInitialized == false)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

				if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls ||
				    subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son) //fuellstand
				{
					// Modes are 0 new, 1 add, 2 delete one zone and 3 delete all. Each writes its
					// end (and for mode 2 its start) before setting the trigger to 1. The
					// interface type has only new and delete-all, so any other mode sends an empty
					// packet.
					switch (initDataEchoCurveP2.FalseSignalMode)
					{
						case optNew:
						{
							comm.AddParameter(1, 18, true,
								CommJob.IndexBytes("1,0,45"));
							comm.SetData(1, initDataEchoCurveP2.FalseSignalEnd.ToString());
							comm.AddParameter(2, 19, true,
								CommJob.IndexBytes("1"));
							comm.SetData(2, "1");
						}
							break;

						case optAdd:
						{
							comm.AddParameter(1, 18, true,
								CommJob.IndexBytes("0,0,45"));
							comm.SetData(1, initDataEchoCurveP2.FalseSignalEnd.ToString());
							comm.AddParameter(2, 19, true,
								CommJob.IndexBytes("0"));
							comm.SetData(2, "1");
						}
							break;

						case optDeleteZone:
						{
							comm.AddParameter(1, 18, true,
								CommJob.IndexBytes("9,0,45"));
							comm.SetData(1, initDataEchoCurveP2.FalseSignalStart.ToString());
							comm.AddParameter(2, 18, true,
								CommJob.IndexBytes("9,1,45"));
							comm.SetData(2, initDataEchoCurveP2.FalseSignalEnd.ToString());
							comm.AddParameter(3, 19, true,
								CommJob.IndexBytes("9"));
							comm.SetData(3, "1");
						}
							break;

						case optDeleteAll: //alle zonen loeschen
						{
							// Delete-all writes only parameter 22, with no range. WaitFalseSignal
							// polls the same index afterwards.
							comm.AddParameter(1, 22, true,
								CommJob.IndexBytes("2,0,0"));
							comm.SetData(1, "1");
						}
							break;
					}
				}
				else //interface
				{
					switch (initDataEchoCurveP2.FalseSignalMode)
					{
						case optNew:
						{
							comm.AddParameter(1, 18, true,
								CommJob.IndexBytes("4,0,45"));
							comm.SetData(1, initDataEchoCurveP2.FalseSignalEnd.ToString());
							comm.AddParameter(2, 19, true,
								CommJob.IndexBytes("4"));
							comm.SetData(2, "1");
						}
							break;

						case optDeleteAll: //alle zonen loeschen
						{
							comm.AddParameter(1, 22, true,
								CommJob.IndexBytes("9,0,0"));
							comm.SetData(1, "1");
						}
							break;
					}
				}

				StateInitialized = true;
				return false;
			}
			else
			{
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if (commStatus == 0)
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
					return false;
			}
		}

		/// <summary>
		/// Reads back the trigger of the chosen mode until it returns to 0. Each non-zero read
		/// rebuilds the packet, and the job fails once the 600 s deadline passes.
		/// </summary>
		public bool WaitFalseSignal()
		{
			if (StateInitialized == false)
			{
				// Each mode polls the same parameter and index it wrote, always under key 1, so
				// the reply check below is shared by every mode.
				if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls ||
				    subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son) //fuellstand
				{
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
					switch (initDataEchoCurveP2.FalseSignalMode)
					{
						case optNew:
						{
							comm.AddParameter(1, 19, true,
								CommJob.IndexBytes("1"));
						} break;

						case optAdd:
						{
							comm.AddParameter(1, 19, true,
								CommJob.IndexBytes("0"));
						}
							break;

						case optDeleteZone:
						{
							comm.AddParameter(1, 19, true,
								CommJob.IndexBytes("9"));
						}
							break;

						case optDeleteAll:
						{
							comm.AddParameter(1, 22, true,
								CommJob.IndexBytes("2,0,0"));
						}
							break;
					}
				}
				else //interface
				{
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
					switch (initDataEchoCurveP2.FalseSignalMode)
					{
						case optNew:
						{
							comm.AddParameter(1, 19, true,
								CommJob.IndexBytes("4"));
						}
							break;

						// Add mode polls index 3 for the interface type, although FalseSignal
						// never wrote an add trigger for it.
						case optAdd:
						{
							comm.AddParameter(1, 19, true,
								CommJob.IndexBytes("3"));
						}
							break;

						case optDeleteAll:
						{
							comm.AddParameter(1, 22, true,
								CommJob.IndexBytes("9,0,0"));
						}
							break;
					}
				}

				StateInitialized = true;
				return false;
			}
			else
			{
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if (commStatus == 0)
					{
						if (comm.GetDataInt(1) == 0)
						{
							return true;
						}
						else
						{
							StateInitialized = false;
							if (waitTimeOut <= DateTime.Now.ToOADate())
							{
								SetErrorStat();
							}
							return false;
						}
					}
					else
					{
						SetErrorStat();
						return false;
					}
				}
				else
					return false;
			}
		}

		/// <summary>
		/// Writes 1 to parameter 22 index 2. doJob sets the 20 s deadline for WaitInitDn once this
		/// write is accepted.
		/// </summary>
		public bool SetInitDn()
		{
			if (StateInitialized == false)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
				comm.AddParameter(1, 22, true,
					CommJob.IndexBytes("2"));
				comm.SetData(1, "1");
				StateInitialized = true;
				return false;
			}
			else
			{
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if (commStatus == 0)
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
					return false;
			}
		}

		/// <summary>
		/// Polls parameter 22 index 2 until it reads 0, sending the poll again after each non-zero
		/// read. After the deadline, SetErrorStat ends the job.
		/// </summary>
		public bool WaitInitDn()
		{
			if (StateInitialized == false)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
				comm.AddParameter(1, 22, true,
					CommJob.IndexBytes("2"));
				StateInitialized = true;
				return false;
			}
			else
			{
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if (commStatus == 0)
					{
						if (comm.GetDataInt(1) == 0)
						{
							return true;
						}
						else
						{
							StateInitialized = false;
							if (waitTimeOut <= DateTime.Now.ToOADate())
							{
								SetErrorStat();
							}
							return false;
						}
					}
					else
					{
						SetErrorStat();
						return false;
					}
				}
				else
					return false;
			}
		}

		/// <summary>
		/// Writes 1 to parameter 53 at index "3,code". doJob then sets a 30 s deadline for
		/// WaitBereitstellenDn.
		/// </summary>
		public bool SetBereitstellenDn()
		{
			if (StateInitialized == false)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
				comm.AddParameter(1, 53, true,
					CommJob.IndexBytes("3," + falseSignalCompression.ToString()));
				comm.SetData(1, "1");
				StateInitialized = true;
				return false;
			}
			else
			{
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if (commStatus == 0)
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
					return false;
			}
		}

		/// <summary>
		/// Polls the same parameter 53 index that SetBereitstellenDn wrote.
		/// </summary>
		public bool WaitBereitstellenDn()
		{
			if (StateInitialized == false)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
				comm.AddParameter(1, 53, true,
					CommJob.IndexBytes("3," + falseSignalCompression.ToString()));
				StateInitialized = true;
				return false;
			}
			else
			{
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					// 0 means ready, and 1 or 2 mean still busy, so the packet is rebuilt until
					// the deadline. Any other value fails at once.
					if (commStatus == 0)
					{
						if (comm.GetDataInt(1) == 0)
						{
							return true;
						}
						else if ((comm.GetDataInt(1) == 1) || (comm.GetDataInt(1) == 2))
						{
							if (waitTimeOut > DateTime.Now.ToOADate())
								StateInitialized = false;
							else SetErrorStat();
							return false;
						}
						else
						{
							SetErrorStat();
							return false;
						}
					}
					else
					{
						SetErrorStat();
						return false;
					}
				}
				else
					return false;
			}
		}

		public bool SetFalseSignalCurveDn()
		{
			if (StateInitialized == false)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.download);

				// This local EchoShot hides the field, so the result object is left unchanged.
				EchoShot es = new EchoShot();
				es.Items[(int) EchoShot.EchoShotItems.Stoerechokurve] =
					new EchoShotItem(EchoShot.EchoShotItems.Stoerechokurve,
						devData.Variables["FalseSignalSuppression"].ValueStr);

				//pass data by reference from class EchoShot
				EchoKurveData espEKD = null;
				// The item built from the stored string is read back as an EchoKurveData, whose
				// CurveData supplies the samples to write.
				object data = es.GetItemData((int) EchoShot.EchoShotItems.Stoerechokurve);
				if (data != null)
				{
					espEKD = (EchoKurveData) data;
					int j = 0;
					int k = 0;
					// A new packet parameter starts every 16 samples. j counts keys from 1 and k
					// is the zero-based packet index. For example 40 samples make 3 packets, the
					// last holding 8.
					for (int i = 0; i < espEKD.CurveData.Length; i++)
					{
						if (i%16 == 0)
						{
							j++;
							k = j - 1;
							comm.AddParameter(j, 59, true,
								CommJob.IndexBytes("5," + falseSignalCompression.ToString() + "," + k.ToString()));
						}
						{
							// Sample i goes to element i % 16 of key j. For example, sample 17 is
							// element 1 of key 2, which addresses packet index 1.
							comm.SetStructData(j, i%16, espEKD.CurveData[i].ToString());
						}
					}
				}
				// When the item holds no data, the packet is sent without parameters.
				StateInitialized = true;
				return false;
			}
			else
			{
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if (commStatus == 0)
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
					return false;
			}
		}

		/// <summary>
		/// Writes 1 to parameter 53 at idRwkLog with code 0. WaitRohwerteBereitstellenDn polls the
		/// same index, written there as a literal.
		/// </summary>
		public bool SetRohwerteBereitstellenDn()
		{
			if (StateInitialized == false)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
				comm.AddParameter(1, 53, true,
					CommJob.IndexBytes(idRwkLog.ToString() + ",0"));
				comm.SetData(1, "1");
				StateInitialized = true;
				return false;
			}
			else
			{
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if (commStatus == 0)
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
					return false;
			}
		}

		public bool WaitRohwerteBereitstellenDn()
		{
			if (StateInitialized == false)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
				comm.AddParameter(1, 53, true,
					CommJob.IndexBytes("1,0"));
				StateInitialized = true;
				return false;
			}
			else
			{
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if (commStatus == 0)
					{
						// This wait checks against the deadline set when the raw values were requested.
						if (comm.GetDataInt(1) == 0)
						{
							return true;
						}
						else if ((comm.GetDataInt(1) == 1) || (comm.GetDataInt(1) == 2))
						{
							if (waitTimeOut > DateTime.Now.ToOADate())
								StateInitialized = false;
							else SetErrorStat();
							return false;
						}
						else
						{
							SetErrorStat();
							return false;
						}
					}
					else
					{
						SetErrorStat();
						return false;
					}
				}
				else
					return false;
			}
		}

		public bool GetCountEditFalseEcho()
		{
			if (StateInitialized == false)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
				comm.AddParameter(1, 54, true,
					CommJob.IndexBytes(idSechos + "," + falseSignalCompression.ToString()));
				StateInitialized = true;
				return false;
			}
			else
			{
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if (commStatus == 0)
					{
						// This count is the device's raw slot count. GetEditFalseEcho lowers it to
						// the number of non-empty entries.
						se.AnzahlEchos = comm.GetDataInt(1);
						return true;
					}
					else
					{
						SetErrorStat();
						return false;
					}
				}
				else
					return false;
			}
		}

		/// <summary>
		/// Reads every device slot into se, keeping only entries whose start or end is not "0", in
		/// the same way as EchoData. It does not publish the list, because the list is only
		/// compared with the stored one.
		/// </summary>
		public bool GetEditFalseEcho()
		{
			if (StateInitialized == false)
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
				for (int i = 1; i <= se.AnzahlEchos; i++)
				{
					int k = i - 1;
					comm.AddParameter(i, 64, true, CommJob.IndexBytes(k.ToString()));
				}
				StateInitialized = true;
				return false;
			}
			else
			{
				if (comm.PollAsync())
				{
					commStatus = comm.GetCommStatus();
					if (commStatus == 0)
					{
						int cntCr = 0;
						se.EchoDatenSE = new StoerEchoDataElement[se.AnzahlEchos];
						for (int i = 1; i <= se.AnzahlEchos; i++)
						{
							if ((comm.GetStructDataString(i, 1) != "0") || (comm.GetStructDataString(i, 2) != "0"))
							{
								StoerEchoDataElement singleEcho = new StoerEchoDataElement();
								se.EchoDatenSE[cntCr] = singleEcho;
								singleEcho.Amp = Int32.Parse(comm.GetStructDataString(i, 3));
								singleEcho.Anfang = Int32.Parse(comm.GetStructDataString(i, 1));
								singleEcho.Ende = Int32.Parse(comm.GetStructDataString(i, 2));
								singleEcho.IdNr = Int32.Parse(comm.GetStructDataString(i, 0));
								singleEcho.Stoer = Int32.Parse(comm.GetStructDataString(i, 4));
								singleEcho.Ort = (singleEcho.Anfang + (double) singleEcho.Ende)/2;
								cntCr++;
							}
						}
						se.AnzahlEchos = cntCr;
						se.Status = EchodatenType.CurveStates.valid;
						return true;
					}
					else
					{
						SetErrorStat();
						return false;
					}
				}
				else
					return false;
			}
		}

		private bool SaveChangeDate()
		{
			// The save runs from the constructor of the object. This step always reports done.
			modificationDate = new SpecialCommFunctionModificationDate(commServer, context,
				SpecialCommFunctions.CommFunctionOperations.download, devData, parList, transactionsList);
			return true;
		}

		/// <summary>
		/// Marks every requested kind as failed and ends the job at once. blp and the false-signal
		/// curve share sk, as do the echo curve and the sw curve.
		/// </summary>
		private void SetErrorStat()
		{
			if (falseSignalUpload) sk.Status = EchoKurveData.CurveStates.error;
			if (echosUpload) ed.Status = EchodatenType.CurveStates.error;
			if (echoCurveUpload) ek.Status = EchoKurveData.CurveStates.error;
			if (rwCurveUpload) rw.Status = EchoKurveData.CurveStates.error;
			if (blpCurveUpload) sk.Status = EchoKurveData.CurveStates.error;
			if (rwLinCurveUpload) rwLin.Status = EchoKurveData.CurveStates.error;
			if (swCurveUpload) ek.Status = EchoKurveData.CurveStates.error;
			// jobDone stops the job. A helper that calls this method returns false, so doJob
			// leaves state unchanged.
			Success = false;
			jobDone = true;
		}

		/// <summary>
		/// An upload is needed only when the false-echo change counter is present and differs. A
		/// missing counter gives false.
		/// </summary>
		public override bool UploadRequired(DtmLibrary.ChangeCounterArrayList changeCounters)
		{
			bool retVal = false;
			string temp = "ChangeCounterFalseEchos";
			int index = changeCounters.IndexOf(new DtmLibrary.ChangeCounter(temp));
			if (index >= 0)
			{
				if (!(changeCounters[index] as DtmLibrary.ChangeCounter).IsEqual())
				{
					retVal = true;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Level and flow devices with a firmware composite below 3009010 use the step-wise loader.
		/// All other types load every kind in one round.
		/// </summary>
		private bool EchoLoaderNew()
		{
			// The result depends only on the device type and firmware, so it is the same on every
			// pass through notStarted. This keeps curveState and the compression codes consistent
			// between rounds.
			bool retVal = true;
			if (subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls ||
			    subDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son)
			{
				DtmLibrary.DeviceVersionInfo fWVInfo =
					new DtmLibrary.DeviceVersionInfo(devData.Variables["FirmwareVersion"].ValueStr);
				
				// old FWSPSKIT <= 3.9.1 has a bug on loading the blp only.
				if (fWVInfo.Composite >= 3009010)
					retVal = true;
				else retVal = false;
			}
			else retVal = true;
			return retVal;
		}

		public override void GetSpecificData(ref CommServiceResult res)
		{
			// Results are returned only when the last communication status was 0. Otherwise the
			// status and last error are returned.
			if (commStatus == 0)
			{
				res.SpecificData = es.SerializeXml();
			}
			else
			{
				// A job ended by a cancel leaves commStatus at its last value, so this choice
				// depends only on the last helper reply.
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
			}
		}

		/// <summary>
		/// Releases the packet currently held in comm, if one was built.
		/// </summary>
		public override void Release()
		{
			if (comm != null)
			{
				comm.Release();
			}
		}
	}
}
