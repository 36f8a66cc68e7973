/*
 * Implements an Ethernet communication adapter that takes connect, disconnect, transaction and
 * device-scan requests from callers and works them off in DoJobs. DoJobs is called repeatedly by
 * the host and, on each pass, runs either the per-channel connection state machine or the network
 * scan state machine, never both. Each channel walks from idle through connect and an optional
 * TLS-PSK setup, using a key from the local store, the key chain or a user prompt, into connected.
 * There, framed telegrams with a one-byte CRC are exchanged, and a keep-alive goes out after 60 s
 * of silence. The scan sends UDP who-is queries per network adapter entry, turns the text replies
 * into device records, probes legacy devices one at a time over raw TCP, and reports provisional
 * and final result lists. Caller threads and DoJobs share the request and authentication queues,
 * each under its own lock, while DoJobs, Initialize and the log-file properties share the
 * adapter's own monitor.
 */
using System;
using System.Collections.Generic;
using Communication.BaseClasses;
using Communication.Enumerations;
using Communication.Logic;
using CommunicationComponentInterface.Data;
using CommunicationComponentInterface.Enumerations;
using CommunicationComponentInterface.Interfaces;
using CommonPipeData.Enumerations;
using ZALVAREN.Vvo;
using CommSupportLib.Data;
using System.IO;
using Communication.Data;
using CommSupportLib.Logic;
using Communication.Interfaces;
using EthernetAdapter.DebuggingInfo;
using TemporaryInterfaces;
using System.Runtime.InteropServices;
using Communication.WhoIs;
using System.Net;
using System.Net.Sockets;
using CommunicationComponentInterface;
using System.Diagnostics;
using EthernetAdapter.Logic;
using EthernetAdapter.Interfaces;
using System.Net.NetworkInformation;
using System.Linq;
using System.Text;
using System.Threading;
using System.Reflection;
using KeyChainUtility;

namespace ZALVAREN.EddDtmSuite.Runtime.Communication
{
	/// <summary>
	/// One adapter instance owns all channels and the scan. The connect, disconnect, transaction
	/// and device-scan request methods only enqueue, so all socket work happens on whatever thread
	/// calls DoJobs.
	/// </summary>
	public class EthernetAdapter : CommAdapterBase, ICommunicationAdapter, IBaseCommAdapter, ICommAdapterForDebugInfo, ICommAdapterForDataProvision
	{
		private const int timeoutSSLAction = 20000;
		/// <summary>
		/// Time a legacy device has, counted from sending a scan probe, to deliver its complete
		/// reply before the probe fails with commError.
		/// </summary>
		private const int timeoutScanTcpTelegram = 10000;
		private const int idleTelegramInterval = 60000;
		/// <summary>
		/// Silence on a connected channel, measured from StartTime, after which a keep-alive
		/// telegram is sent.
		/// </summary>
		private const int timeoutIdleTelegram = 60000;
		private const int tickCountBitMask = -1;

		/// <summary>
		/// Taken from the DtmVendorShortName bus property in Initialize, with a fixed default when
		/// absent; it names the ini file that decides whether debug output is enabled.
		/// </summary>
		private string sDtmVendorShortName = "";
		/// <summary>
		/// Semicolon-separated list from the RouterIPAddress bus property, or null when absent;
		/// each valid entry becomes an extra PPP/VPN-style entry in the scan table.
		/// </summary>
		private string sRouterIpAddresses = null;
		private const int MANU_ID_ZALVAREN = 98;
		/// <summary>
		/// Port used for TCP probing of legacy devices and written into their Address; devices with
		/// the new data set get APL_STANDARD_PORT instead.
		/// </summary>
		private const int VVO_STANDARD_PORT = 8100;
		private const int APL_STANDARD_PORT = 8200;
		/// <summary>
		/// UDP port the who-is query is sent to; the receive endpoint is also built with it.
		/// </summary>
		private const int WHO_IS_ZALVAREN_PORT = 5678;
		private const string WHO_IS_ZALVAREN_STRING = "WHO IS ZALVAREN?";
		/// <summary>
		/// Number of who-is sends per adapter entry, compared with broadcastRetryCnt after each
		/// listen window.
		/// </summary>
		private const int NUM_UDP_BROADCAST_ATTEMPTS = 1;
		/// <summary>
		/// Passed unchanged as ResponseTimeout in every connect response.
		/// </summary>
		private const int ResponseTimeout = 10000;

		/// <summary>
		/// Both log fields must be non-empty for per-channel and scan traffic logs (.vvm files) to
		/// be written.
		/// </summary>
		private string sLogFileName = null;
		private string sLogFilePath = null;

		/// <summary>
		/// Built in Initialize with this adapter as owner; it receives the whole request queue at
		/// the start of each channel pass.
		/// </summary>
		private ChannelJobsRequestProcessor _channelJobsProcessor;

		private Dictionary<string, WhoIsZalvarenModel> connectedDevices;
		/// <summary>
		/// Set when a scanned device reaches the ready state; the scan loop then sends a
		/// provisional result list and clears it.
		/// </summary>
		private bool bAddedDeviceToProvisionalScanResponse;
		/// <summary>
		/// Index into networkAdapters of the entry being handled; set to -1 at scan start so that
		/// the first pre-increment selects entry 0.
		/// </summary>
		private int idxNetworkAdapter;
		/// <summary>
		/// Listen windows finished for the current adapter entry; reset to 0 whenever the scan
		/// moves to a new entry.
		/// </summary>
		private int broadcastRetryCnt;

		/// <summary>
		/// Set by PrepareToRelease. Idle channels then fail to connect, connected channels close,
		/// and a running scan winds down. Cleared by Initialize, or just before OnPreparedToRelease
		/// is raised.
		/// </summary>
		private bool prepareToReleaseRequested = false;
		/// <summary>
		/// Gate for all request methods: true from Initialize until PrepareToRelease.
		/// </summary>
		private bool bReadyForIncomingRequests = false;
		/// <summary>
		/// True while DoJobs may run its state machines; DoJobs clears it once a release has fully
		/// drained.
		/// </summary>
		private bool bInitialized = false;
		/// <summary>
		/// Re-entrancy guard for DoJobs. A nested call on the same thread, which the reentrant
		/// lock(this) would let in, returns at once.
		/// </summary>
		private bool bInCyclicJobs = false;
		/// <summary>
		/// Debug trace only: the last state seen by the channel loop and how many passes it lasted.
		/// Both are shared by all channels, so with several channels the count mixes them.
		/// </summary>
		private ConnState lastState = default(ConnState);
		private int countLoops = 1;
		/// <summary>
		/// Requests from caller threads, touched only under lock(requestList); DoJobs hands the
		/// whole queue to the jobs processor.
		/// </summary>
		private Queue<RequestData> requestList = new Queue<RequestData>();
		/// <summary>
		/// Active channels keyed by CommunicationReference, so every pass visits them in Guid
		/// order. Changed inside DoJobs, including removals at the end of a pass; the Connections
		/// property hands out this same instance.
		/// </summary>
		private SortedList<Guid, ConnectionData> ListOfChannels = new SortedList<Guid, ConnectionData>();
		/// <summary>
		/// Answers to authentication prompts. AuthenticationDataResponse fills it from any thread,
		/// and the pskUserEntry and authenticationResponse states consume it, always under its own
		/// lock.
		/// </summary>
		private Queue<AuthenticationResponseData> authenticationResponseDataList = new Queue<AuthenticationResponseData>();
		/// <summary>
		/// condScan selects the DoJobs branch and drives the scan machine; condScanPrevious only
		/// remembers the last scan state logged.
		/// </summary>
		private ScanState condScan = ScanState.idle;
		private ScanState condScanPrevious = ScanState.scanCompleted;
		private string debugDtmName = "";
		private bool bGenerateDebugInfo = false;

		public EthernetAdapter()
		{
			sLogFileName = null;
			sLogFilePath = null;
		}

		/// <summary>
		/// Releases the debug COM object if debug output was active; otherwise closeDebugWindow
		/// does nothing.
		/// </summary>
		~EthernetAdapter()
		{
			closeDebugWindow();
		}

		/// <summary>
		/// Base name for traffic logs: channels get "&lt;name&gt;_&lt;ip&gt;_&lt;port&gt;.vvm" and
		/// the scan gets "&lt;name&gt;_Scan_8100.vvm". It is guarded by the same monitor as DoJobs,
		/// so setting it waits for a running pass.
		/// </summary>
		public string LogFileName
		{
			get
			{
				lock (this)
				{
					return sLogFileName;
				}
			}
			set
			{
				lock (this)
				{
					sLogFileName = value;
				}
			}
		}

		/// <summary>
		/// Folder the .vvm logs are created in; an empty or null value disables logging.
		/// </summary>
		public string LogFilePath
		{
			get
			{
				lock (this)
				{
					return sLogFilePath;
				}
			}
			set
			{
				lock (this)
				{
					sLogFilePath = value;
				}
			}
		}

		/// <summary>
		/// Text provider handed to Initialize; null before that call.
		/// </summary>
		public TemporaryInterfaces.ITextProvider Dictionary
		{
			get => dictionary;
		}

		/// <summary>
		/// Empty text that sendConnectResponse reads as success.
		/// </summary>
		private readonly string SuccessfullyConnected = string.Empty;

		private ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary { get; set; }

		private ZALVAREN.EddDtmSuite.Runtime.KeyStorage keyStorage { get; set; }

		/// <summary>
		/// Built in Initialize with this adapter as owner; it performs the work of the connectTo
		/// state.
		/// </summary>
		private ConnectRequestProcessor _connectRequestProcessor;

		/// <summary>
		/// Built in Initialize; it serves the keyChain and authenticationResponse states and reads
		/// answers from the shared queue.
		/// </summary>
		private Authentication _authenticationProcessor;
		
		public string RouterIpAddresses
		{
			get
			{
				return sRouterIpAddresses;
			}
		}

		public bool ReadyForIncomingRequests
		{
			get
			{
				return bReadyForIncomingRequests;
			}
		}

		public bool PrepareToReleaseRequested
		{
			get
			{
				return prepareToReleaseRequested;
			}
		}

		/// <summary>
		/// Returns the live channel list, not a copy, and it changes inside DoJobs.
		/// </summary>
		public SortedList<Guid, ConnectionData> Connections
		{
			get
			{
				return ListOfChannels;
			}
		}

		#region ICommunicationAdapter
		/// <summary>
		/// Must run before any request is accepted. Under the adapter monitor it stores the text
		/// and key services, reads the two optional bus properties, creates the request, connect
		/// and authentication processors and the debug info provider, and opens the debug window
		/// when the ini setting asks for it. It always returns true with error set to null.
		/// </summary>
		public bool Initialize(
			string xmlPath,
            string debugDtmName,
			Dictionary<string,string> busSpecificProperties,
			ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider textDictionary,
			ZALVAREN.EddDtmSuite.Runtime.KeyStorage keyStorage,
			out string error)
		{
			lock (this)
			{
				dictionary = textDictionary;
				this.keyStorage = keyStorage;
				error = null;
				if ((busSpecificProperties != null) && busSpecificProperties.ContainsKey("DtmVendorShortName"))
                {
					sDtmVendorShortName = busSpecificProperties["DtmVendorShortName"];
				}
				else
					sDtmVendorShortName = "ZALVAREN";
				if ((busSpecificProperties != null) && busSpecificProperties.ContainsKey("RouterIPAddress"))
				{
					sRouterIpAddresses = busSpecificProperties["RouterIPAddress"];
				}
				else
					sRouterIpAddresses = null;

				// Drops a release left pending by an earlier PrepareToRelease, so a re-initialized
				// adapter runs normally.
				prepareToReleaseRequested = false;

				_channelJobsProcessor = new ChannelJobsRequestProcessor(this);

				_connectRequestProcessor = new ConnectRequestProcessor(this);

				_authenticationProcessor = new Authentication(this);

				// Must exist before openDebugWindow, which sets its GenerateDebugInfo flag.
				_debugInfo = new DebugInfoProvider(debugDtmName, this);

				this.debugDtmName = debugDtmName;

				// The bGenerateDebugInfo check keeps a second Initialize from creating another COM
				// instance.
				if (getDebugInfoSetting())
				{
					if (!bGenerateDebugInfo)
						openDebugWindow();
				}

				#region generate debugEvent
				// Property text for the debug event, for example {{"a","b"}{"c","d"}}; a null
				// dictionary is shown as null.
				string szProperties;
				if (busSpecificProperties == null)
					szProperties = "null";
				else
				{
					szProperties = "{";
					foreach (KeyValuePair<string, string> kvp in busSpecificProperties)
					{
						szProperties += "{\"" + kvp.Key + "\",\"" + kvp.Value + "\"}";
					}
					szProperties += "}";
				}
				notifyDebugEvent("", "Initialize(busSpecificProperties: " + szProperties + ")");
				#endregion //generate debugEvent

				// Set last, after all processors exist. DoJobs runs its state machines only while
				// bInitialized is true, and the request methods reject work until
				// bReadyForIncomingRequests is true.
				bInitialized = true;
				bReadyForIncomingRequests = true;
				return true;
			}
		}

		/// <summary>
		/// Stops intake at once and returns without waiting. Later DoJobs calls wind down the
		/// channels and any scan, then raise OnPreparedToRelease when nothing is left.
		/// </summary>
		public void PrepareToRelease()
		{
            notifyDebugEvent("", "PrepareToRelease");
			bReadyForIncomingRequests = false;
			prepareToReleaseRequested = true;
		}

		public event ReleasePreparedEventHandler OnPreparedToRelease;
		#endregion


		#region connectRequest
		/// <summary>
		/// Queues the request for the next DoJobs pass and returns false only when intake is
		/// closed; the outcome comes later through OnConnectResult and the request's OnCompleted.
		/// </summary>
		public bool ConnectRequest(ConnectRequestParameter request)
		{
			if (!bReadyForIncomingRequests)
				return false;

			lock (requestList)
			{
				requestList.Enqueue(request);
			}
			return true;
		}

		public event ConnectResponseEventHandler OnConnectResult;
		#endregion

		#region disconnectRequest
		/// <summary>
		/// Queues like ConnectRequest, but a closed intake drops the request without any signal
		/// because there is no return value.
		/// </summary>
		public void DisconnectRequest(DisconnectRequestParameter request)
		{
			if (!bReadyForIncomingRequests)
				return;

			lock (requestList)
			{
				requestList.Enqueue(request);
			}
		}

		public event DisconnectResponseEventHandler OnDisconnectResult;

		/// <summary>
		/// Raises OnDisconnectResult from the request's InvokeId and CommunicationReference;
		/// nothing happens without subscribers.
		/// </summary>
		public void HandleDisconnectResult(DisconnectRequestParameter request)
		{
			OnDisconnectResult?.Invoke(request.InvokeId, request.CommunicationReference);
		}
		#endregion

		#region transactionRequest
		/// <summary>
		/// Queues a transaction for the jobs processor; returns false only when intake is closed.
		/// </summary>
		public bool TransactionRequest(TransactionRequestParameter request)
		{
			if (!bReadyForIncomingRequests)
				return false;

			lock (requestList)
			{
				requestList.Enqueue(request);
			}
			return true;
		}

		public event TransactionResponseEventHandler OnTransactionResult;

		/// <summary>
		/// Forwards the given state and response to OnTransactionResult subscribers, if any.
		/// </summary>
		public void HandleTransactionResult(
			TransactionRequestParameter request,
			VvoConnectionState connectionState,
			TransactionResponseData resp)
		{
			OnTransactionResult?.Invoke(request.InvokeId, request.CommunicationReference, connectionState, resp);
		}
		#endregion

		public event AbortEventHandler OnAbort;

		public event AuthenticationRequestEventHandler OnAuthenticationDataRequest;

		/// <summary>
		/// Lets callers check for a subscriber first, because HandleOnAuthenticationDataRequest
		/// raises the event without a null check.
		/// </summary>
		public bool IsOnAuthenticationDataRequestSubscribed()
		{
			return OnAuthenticationDataRequest != null;
		}

		/// <summary>
		/// Raises the prompt with the device serial number as key, the channel's attempt count and
		/// its last user entry as default text. Throws NullReferenceException when nobody has
		/// subscribed.
		/// </summary>
		public void HandleOnAuthenticationDataRequest(
			ConnectionData connData,
			AuthenticationMethod authMethod,
			string commandText,
			int waitTime)
		{
			OnAuthenticationDataRequest(
			connData.SerialNumber.ToString(), // UniqueId for caching an authenticationKey in AuthenticationInfoCache
			authMethod,
			connData.PskAttemptsCount,
			commandText,
			connData.PskUserEntry,
			waitTime);
		}

		public event AuthenticationSuccess OnAuthenticationSuccess;

		/// <summary>
		/// Called by the prompt's subscriber, possibly on another thread. It only queues the
		/// answer, which a later DoJobs pass consumes in the pskUserEntry or authenticationResponse
		/// state.
		/// </summary>
		public void AuthenticationDataResponse(
			string serialNumber,
			AuthenticationMethod selection,
			string data,
			bool canceled,
			bool saveOnPC)
		{
			AuthenticationResponseData resp = new AuthenticationResponseData();
			resp.SerialNumber = serialNumber;
			resp.Data = data;
			resp.Selection = selection;
			resp.Canceled = canceled;
			resp.SaveOnPc = saveOnPC;

			lock (authenticationResponseDataList)
			{
				authenticationResponseDataList.Enqueue(resp);
			}
		}

		/// <summary>
		/// Reported in every connect response as DataRequestLen (242) and DataResponseLen (253).
		/// </summary>
		public int MaxReqLen { get { return 240 + 2; } }
		public int MaxRespLen { get { return 250 + 3; } }

		/// <summary>
		/// Created in Initialize and passed to the processors; the debug window code switches its
		/// GenerateDebugInfo flag on and off.
		/// </summary>
		DebugInfoProvider _debugInfo;

		#region do cyclic channel jobs
		/// <summary>
		/// One pass over all channels, run only from DoJobs under the adapter monitor. Queued
		/// requests go to the jobs processor first, then each channel's state machine runs. A case
		/// that sets toRepeat runs again at once for the same channel, so a chain such as sslInit,
		/// connectOK, connected finishes in one pass; other transitions wait for the next pass.
		/// Channels marked prepareToBeDeleted are removed at the end.
		/// </summary>
		private void DoCyclicChannelJobs()
		{
			// The queue lock is held only while the processor works on the queue, so request
			// methods on other threads block for that long and no longer.
			lock (requestList)
			{
				_channelJobsProcessor.ToRefactor(requestList, _debugInfo);
			}

			foreach (ConnectionData connData in ListOfChannels.Values)
			{
				bool toRepeat = false;
				do
				{
					toRepeat = false;

					#region Log state changes
					// Debug trace of state changes; it has no effect on the machine.
					if (lastState != connData.State)
					{
						System.Diagnostics.Debug.WriteLine(string.Format("### ConnState \"{0}\" ###     from \"{1}\" after {2} loops ##########################################",
						connData.State,
						lastState,
						countLoops));
						lastState = connData.State;
						countLoops = 1;
					}
					else
						countLoops++;
					#endregion

					switch (connData.State)
					{
						#region idle
						case ConnState.idle:
							// A pending scan freezes idle channels until DoJobs switches to
							// scanning, so no new connection starts while the scan waits.
							if (condScan != ScanState.scanJobsRequested)
							{
								// Each fresh connect starts with the local key store as PSK source
								// and no remembered user entry.
								connData.PskSourceValue = PskSource.local;
								connData.PskUserEntry = "";

								string[] saAddr = ExtractAddressParts(connData.Address);
								connData.IpAddress = saAddr[0];
								connData.Port = saAddr[1];
								connData.SubAddress = saAddr[2];
								connData.SubAddressAsBytes = ConvertSubAddressToBytes(connData.SubAddress);

								// Fails with LastError set when a release is pending, when the
								// port is not a 0–65535 number, or when another live channel uses
								// the same IP, port and sub-address.
								if (IsReadyToConnect(connData))
								{
									// Null when logging is off or the file cannot be created;
									// later writes use ?. and skip it.
									connData.VvmLog = OpenLogFile(connData.IpAddress, connData.Port);

									// A device that no scan has seen since the adapter started
									// connects without a who-is identity.
									if ((connectedDevices != null) && connectedDevices.ContainsKey(connData.Address))
									{
										connData.WhoIsZalvarenIdentity = connectedDevices[connData.Address];
									}
									connData.State = ConnState.connectTo;
									toRepeat = true;
								}
								else // do not connect
									connData.State = ConnState.connectFail;
									toRepeat = true;
							}
							break;
						#endregion idle

						#region connectTo
						case ConnState.connectTo:
							notifyDebugEvent(string.Format(@"Connect to ""{0}"":{1}; WhoIsZalvarenIdentity={2}", connData.IpAddress, connData.Port, connData.WhoIsZalvarenIdentity), "");
							// Connecting is left to the connect processor, and this case sets no
							// state itself.
							_connectRequestProcessor.ProcessConnect(connData, _debugInfo);
							break;
						#endregion connectTo

						#region get SSL info from remote device
						case ConnState.getSslInfo:
							// Asks the device for its serial number and whether encryption is
							// needed; getSslInfoFromRemoteDevice returns singleSslCheck, connectOK
							// or commError.
							connData.State = getSslInfoFromRemoteDevice(connData);
							break;
						#endregion get SSL info from remote device

						#region ssl sequence required
						case ConnState.sslRequired:
							// Only an identity whose field bus system is "A" goes on to the key
							// chain; for any other value the channel stays here and the check
							// repeats each pass. The who-is identity must be set at this point,
							// because it is dereferenced.
							if (connData.WhoIsZalvarenIdentity.FieldBusSystem.Equals("A"))
							{
								connData.State = ConnState.keyChain;
								toRepeat = true;
							}
							break;
						#endregion ssl sequence required

						#region is only one device of several remote devices ssl encrypted
						case ConnState.singleSslCheck:
							// Lets only one channel at a time into the PSK-source and user-entry
							// phases. While any other channel is in sslPskSource or pskUserEntry,
							// this one stays in singleSslCheck and tries again next pass.
							bool bMultiOpenSsl = false;
							foreach (ConnectionData connDataCheck in ListOfChannels.Values)
							{
								if (connDataCheck.CommunicationReference != connData.CommunicationReference)
								{
									switch (connDataCheck.State)
									{
										case ConnState.sslPskSource:
										case ConnState.pskUserEntry:
											bMultiOpenSsl = true;
											break;
									}
									if (bMultiOpenSsl)
										break;
								}
							}
							if (!bMultiOpenSsl)	
							{
								connData.State = ConnState.sslPskSource;
								toRepeat = true;
							}

							break;
						#endregion is only one device of several remote devices ssl encrypted

						// start sslConfigLocalDatabase

						#region try to get PSK from local key storage
						case ConnState.keyChain:
							// The key chain attempt may set IsAuthenticated; when it does not, the
							// authentication processor's user-entry handling takes over.
							_authenticationProcessor.AuthenticateWithKeyChain(AuthenticationMethod.fromKeyChain, connData, _debugInfo);
							if (!connData.IsAuthenticated) //keychain does not have PSKKey
							{
								_authenticationProcessor.HandleAuthenticationKeyByUserEntry(connData, _debugInfo, AuthenticationMethod.fromKeyChain);
							}

							break;
						#endregion try to get PSK from local key storage

						#region choose PSK source
						case ConnState.sslPskSource:
							// A pending release ends the PSK search, with the closing text as
							// error.
							if (prepareToReleaseRequested)
							{
								connData.LastError = dictionary.Text("AuthorA_sId_180226_084322");
								connData.State = ConnState.connectFail;
							}
							else
							{
								// Fallback order is local, remote, user. toRepeat reruns this case
								// at once with the next source, so all fallbacks of one pass
								// happen without waiting.
								switch (connData.PskSourceValue)
								{
									case PskSource.local:
										// On success the secrets have already been generated from
										// the stored key.
										if (ReadPskFromLocalFile(connData))
										{
											connData.State = ConnState.sslStart;
										}
										else
										{
											connData.PskSourceValue = PskSource.remote;
											toRepeat = true;
										}
										break;

									case PskSource.remote:
										if (ReadPskFromWebService(connData))
										{
											connData.State = ConnState.sslStart;
										}
										else
										{
											connData.PskSourceValue = PskSource.user;
											toRepeat = true;
										}
										break;

									case PskSource.user:
										// Raises the prompt and moves on to waiting; the answer
										// arrives through AuthenticationDataResponse.
										if (StartGettingPskFromUser(connData))
										{
											connData.State = ConnState.pskUserEntry;
										}
										else // should never happen
										{
											connData.LastError = dictionary.Text("AuthorB_vdsID_29");
											connData.State = ConnState.connectFail;
										}
										break;
									default:
										// A source value outside the three handled ones throws.
										throw new InvalidOperationException("unhandled PSK source");
								}
							}
							break;
						#endregion choose PSK source

						//end sslConfigLocalDatabase

						#region authentication response
						case ConnState.authenticationResponse:
							// The authentication processor takes an answer from the shared queue;
							// null means none has arrived, and the channel keeps waiting in this
							// state.
							AuthenticationResponseData authenticationResponse = _authenticationProcessor.GetAuthenticationResponse(authenticationResponseDataList);

							if (authenticationResponse != null)
							{
								_authenticationProcessor.AuthenticateWithUserInput(authenticationResponse, connData, _debugInfo, dictionary);

								// On cancel the comm server is disconnected and released here;
								// this case sets no new state itself.
								if (authenticationResponse.Canceled)
								{
									connData.CommServer.DisconnectWebSocket();
									connData.CommServer.DisconnectCommServer();
									connData.CommServer = null;
									break;
								}

								// An entry that did not authenticate goes back to the processor's
								// user-entry handling.
								if (!connData.IsAuthenticated && !authenticationResponse.Canceled)
								{
									_authenticationProcessor.HandleAuthenticationKeyByUserEntry(connData, _debugInfo, AuthenticationMethod.fromKeyChain);
								}

								if(connData.IsAuthenticated)
								{
									// Only answers chosen as key-chain entries are stored, under
									// the serial number from the who-is identity and with the
									// entered text as key.
									if (authenticationResponse.Selection == AuthenticationMethod.fromKeyChain)
									{
										// save psk in keychain
										MyZalvarenKeyChainAccess myZalvarenKeyChainAccess = new MyZalvarenKeyChainAccess(string.Empty);
										string errorMessage = myZalvarenKeyChainAccess.StoreKeyToChain(
											connData.WhoIsZalvarenIdentity.SerialNo,
											AuthenticationMethod.fromKeyChain,
											authenticationResponse.Data);
									}
								}
							}
							break;
						#endregion authentication response/cancelled

						#region wait for user's password input
						case ConnState.pskUserEntry:

							// Takes the oldest queued answer. Null means none yet, and the channel
							// keeps waiting unless a release is pending.
							AuthenticationResponseData pskEntry = GetUserPskEntryState();
							if (pskEntry == null)
							{
								if (prepareToReleaseRequested)
								{
									connData.LastError = dictionary.Text("AuthorA_sId_180226_084322");
									connData.State = ConnState.connectFail;
								}
							}
							else
							{
								if (pskEntry.Canceled)
								{
									notifyDebugEvent("user's PSK entry canceled", "");
									connData.LastError = dictionary.Text("AuthorB_vdsID_29");
									connData.State = ConnState.connectFail;
									break;
								}

								// Counted for every answer, including invalid ones, and passed
								// along with the next prompt.
								connData.PskAttemptsCount++;

								notifyDebugEvent("user's PSK entry: " + MaskSecret(pskEntry.Data), "");

								// we have to store PSK-user-entry at least until vvo connection is established
								connData.PskUserEntry = pskEntry.Data;
								// The save-on-PC choice is kept until StorePskToLocalDatabase runs
								// after encryption is up.
								connData.SavePskUserEntry = pskEntry.SaveOnPc;

								// Normalised key: for example, " abcd-efgh-ijkl-mnop-qrst" becomes
								// "ABCDEFGHIJKLMNOPQRST", which passes the 20-letter check.
								string sPSKKey = CleanPskString(connData.PskUserEntry);
								if (IsPskStringValid(sPSKKey))
								{
									GenerateSecrets(connData, sPSKKey);

									connData.State = ConnState.sslStart;
								}
								else
								{
									// An invalid entry returns to sslPskSource with the source
									// still user. The user is prompted again, with the rejected
									// text as default and an extra note in front of the prompt.
									connData.State = ConnState.sslPskSource;
								}
							}
							break;
						#endregion wait for user's password input

						#region authentication with psk failed
						case ConnState.authenticationfailed:
							// Goes on to connectOK, which reports the connection with the empty
							// success text, and clears the authenticating flag.
							connData.State = ConnState.connectOK;
							connData.IsAuthenticating = false;
							break;
						#endregion

						#region start encryption on remote device
						case ConnState.sslStart:
							// Asks the device to switch on encryption: sslInit on success,
							// commError otherwise.
							connData.State = StartEncryptionRemoteDevice(connData);
							break;
						#endregion start encryption on remote device

						#region start encryption on connection
						case ConnState.sslInit:
							try
							{
								// Restarts the timer, so the keep-alive interval counts from the
								// start of encryption.
								RestartTimeout(connData);

								StartEncryption(connData);
								connData.SslOpen = true;

								// Acts only on a user-entered key: it may be stored and is
								// announced via OnAuthenticationSuccess. Any exception here also
								// ends in sslFatalError.
								StorePskToLocalDatabase(connData);

								connData.State = ConnState.connectOK;
								// toRepeat sends the success response in this same pass.
								toRepeat = true;
							}
							catch (Exception e)
							{
								notifyDebugEvent("Error: " + e.Message, "");
								connData.State = ConnState.sslFatalError;
							}
							break;
						#endregion start encryption on connection

						#region fatal ssl error
						case ConnState.sslFatalError:
							// Drops the connection, deletes a locally stored key that failed, and
							// moves the PSK source one step on. Going back to connectTo rather
							// than idle keeps that new source, because idle would reset it to
							// local.
							Terminate(connData);

							DeletePskFromLocalDatabase(connData);

							connData.State = ConnState.connectTo;
							break;
						#endregion fatal ssl error

						#region vvo communication error
						case ConnState.commError:
							// A device I/O failure during setup ends as a failed connect after the
							// connection is torn down.
							Terminate(connData);
							connData.State = ConnState.connectFail;
							break;
						#endregion vvo communication error

						#region connectFail
						case ConnState.connectFail:
							// Ensures a non-empty error, so sendConnectResponse reports failure.
							if (string.IsNullOrEmpty(connData.LastError))
							{
								connData.LastError = dictionary.Text("AuthorB_vdsID_29");
							}
							sendConnectResponse(connData, connData.LastError);
							// The channel is removed at the end of this pass.
							PrepareToBeDelete(connData);
							break;
						#endregion connectFail

						#region connectOK
						case ConnState.connectOK:
							sendConnectResponse(connData, SuccessfullyConnected);
							connData.State = ConnState.connected;
							break;
						#endregion connectOK

						#region connected idle
						case ConnState.connected:
							if (condScan != ScanState.scanJobsRequested)
							{
								if (prepareToReleaseRequested)
								{
									// do not wait 60 seconds to inform the TCP-Server to close the connection
									connData.State = ConnState.localClosing;
								}
								else
								{
									// StartTime is restarted by every sent request, so this fires
									// only after 60 s without traffic. For example, StartTime 1000
									// and TickCount 61000 give 60000 ms, which triggers a
									// keep-alive.
									if (hasTimeoutOccurred(connData.StartTime, timeoutIdleTelegram))
									{
										connData.State = ConnState.sendAlive;
										toRepeat = true;
									}
								}
							}
							break;
						#endregion connected idle

						#region do vvo request
						case ConnState.doTransaction:
							// While a scan is pending, DoTransaction returns doTransaction
							// unchanged and the request waits.
							connData.State = DoTransaction(connData);
							break;
						#endregion do vvo request

						#region send null telegram
						case ConnState.sendAlive:
							// Returns connected after a keep-alive or when a WebSocket is up, and
							// abort after a send or receive error.
							connData.State = sendAlive(connData);
							break;
						#endregion send null request

						#region vvo closed rx
						case ConnState.remoteClosing:
							// Restarts the timer and closes on the next pass.
							RestartTimeout(connData);
							connData.State = ConnState.closing;
							break;
						#endregion vvo closed rx

						#region local close vvo
						case ConnState.localClosing:
							// The closing text becomes the reason OnAbort reports; the path
							// localClosing, closingCommServer, abort spans three passes.
							connData.LastError = dictionary.Text("AuthorA_sId_180226_084322");
							RestartTimeout(connData);
							connData.State = ConnState.closingCommServer;
							break;
						#endregion local close vvo

						#region closing
						case ConnState.closing:
							// ActiveRequest must be set here, because its InvokeId is read without
							// a null check. The result goes both to OnDisconnectResult and to the
							// request's own OnCompleted.
							Terminate(connData);
							CommunicationComponentInterface.Data.DisconnectResponseData resp = new
								CommunicationComponentInterface.Data.DisconnectResponseData();
							resp.InvokeId = connData.ActiveRequest.InvokeId;
							resp.CommunicationReference = connData.CommunicationReference;
							notifyDebugEvent("", "DisconnectResponse(+) InvokeId: " + connData.ActiveRequest.InvokeId + "\r\n" + resp.ToString());
							OnDisconnectResult?.Invoke(
								(connData.ActiveRequest.InvokeId),
								connData.CommunicationReference);
							if (connData.ActiveRequest is DisconnectRequestParameter)
								(connData.ActiveRequest as DisconnectRequestParameter).OnCompleted?.Invoke(resp);
							connData.ActiveRequest = null;
							PrepareToBeDelete(connData);
							break;
						#endregion close

						case ConnState.closingCommServer:
							connData.State = ConnState.abort;
							break;
						#region closing CommServer
						case ConnState.abort:
							// Tells the caller the channel is gone, with LastError as reason; this
							// path sends no connect or disconnect response.
							Terminate(connData);
							notifyDebugEvent("", "OnAbort() communicationReference:" + connData.CommunicationReference.ToString() + ", reason:" + connData.LastError + ")");
							OnAbort?.Invoke(connData.CommunicationReference, connData.LastError);
							PrepareToBeDelete(connData);
							break;
						#endregion closing CommServer

						#region prepareToBeDeleted
						case ConnState.prepareToBeDeleted:
							// Left for the removal loop below.
							break;
						#endregion prepareToBeDeleted

						default:
							Debug.Assert(false, "unhandled conn.state");
							break;
					}
				} while (toRepeat);
			}

			// Changing a SortedList while enumerating it throws, so the loop breaks after each
			// Remove and starts over until no marked channel is left.
			bool bAgain;
			do
			{
				bAgain = false;
				foreach (ConnectionData connData in ListOfChannels.Values)
				{
					if (connData.State == ConnState.prepareToBeDeleted)
					{
						notifyDebugEvent("remove channel " + connData.CommunicationReference.ToString(), "");
						ListOfChannels.Remove(connData.CommunicationReference);
						bAgain = true;
						break;
					}
				}
			} while (bAgain);
		}
		#endregion do cyclic channel jobs

		/// <summary>
		/// Entry point the host calls repeatedly; each call is one pass under the adapter monitor.
		/// A pending scan switches to scanBegin once every channel is idle, connected or in
		/// doTransaction; then either the channel pass or the scan pass runs. During a release the
		/// adapter is marked uninitialized once no channel, queued request or scan remains, and
		/// OnPreparedToRelease is raised after the monitor is released.
		/// </summary>
		public void DoJobs()
		{
			bool doInformPrepared2release = false;
			lock (this)
			{
				if (bInCyclicJobs)
					return;

				bInCyclicJobs = true;
				if (bInitialized)
				{
					// A channel in any other state, such as mid-handshake, keeps the scan waiting;
					// the channel pass below still serves it meanwhile.
					if (condScan == ScanState.scanJobsRequested)
					{
						bool scanTcpAvailable = true;
						foreach (ConnectionData connData in ListOfChannels.Values)
						{
							switch (connData.State)
							{
								case ConnState.idle:
								case ConnState.connected:
								case ConnState.doTransaction:
									continue;
							}
							scanTcpAvailable = false;
						}
						if (scanTcpAvailable)
						{
							condScan = ScanState.scanBegin;
						}
					}
					#region do cyclic vvo/tcp-socket jobs
					if (condScan == ScanState.idle || condScan == ScanState.scanJobsRequested)
					{
						DoCyclicChannelJobs();
					}
					else // scanning
					{
						doCyclicScanJobs();
					}
					#endregion

					if (prepareToReleaseRequested)
					{
						int enqReq;
						lock (requestList)
						{
							enqReq = requestList.Count;
						}
						// All three must be empty; a scan still running delays the release even
						// when no channel is left.
						if ((ListOfChannels.Values.Count == 0) && (enqReq == 0) && (condScan == ScanState.idle))
						{
							bInitialized = false;
						}
					}
				}

				// Stays true on every later call while no handler is attached, because
				// prepareToReleaseRequested is cleared only when one is.
				if (prepareToReleaseRequested && !bInitialized)
				{
					notifyDebugEvent("", "preparedToRelease");
					doInformPrepared2release = true;
				}

				// Pushes a status snapshot to the debug window on every call; does nothing when
				// debug output is off.
				refreshDebugInfo();

				Debug.Assert(bInCyclicJobs);

				bInCyclicJobs = false;
			} // end lock(this)

			if (doInformPrepared2release)
			{
				if (OnPreparedToRelease != null)
				{
					prepareToReleaseRequested = false;
					OnPreparedToRelease();
				}
			}
		} // end method doJobs()

		/// <summary>
		/// Sends a fixed pass-through query and, after the two leading reply bytes, reads two uint
		/// parameters: the serial number, which is stored on the channel, and an encryption flag. A
		/// non-zero flag leads to singleSslCheck, zero leads to connectOK, and any send, receive,
		/// CRC or format error leads to commError.
		/// </summary>
		private ConnState getSslInfoFromRemoteDevice(ConnectionData connData)
		{
			try
			{
				SendVvoRequest(
					connData,
					VvoCmd.onlinePassthroughAcyclic,
					new byte[]
					{
								0x02,       //UpIdLen
								0x05, 0x03, //UpId = 0x0305 (VEGACONNECT)
								0x13, 0x00, //BusAddr = 0x0013 (VEGACONNECT)
								0x00, 0x04, //DeviceObjectNr = 0x0004 (VEGACONNECT)
								0x02,       //CmdLen
								0xA1, 0x04, //Cmd = 0xA104 (SslInfo)
					});
				Stream iStream = ReceiveVvoResponseAsStream(connData);
				{
					BinaryReader br = new BinaryReader(iStream);
					br.ReadBytes(2); //TransactionId + Status
					// Each parameter is a length byte of 6 and a status byte of 0, followed by a
					// little-endian uint32.
					connData.SerialNumber = ReadParameter<uint>("Serialnumber", br);
					return (ReadParameter<uint>("SslNecessity", br) != 0) ? ConnState.singleSslCheck : ConnState.connectOK;
				}
			}
			catch (Exception e)
			{
				notifyDebugEvent(string.Format("{0}: {1}", connData.State, e.Message), "");
				return ConnState.commError;
			}
		}

		/// <summary>
		/// Sends a fixed pass-through command and expects one uint parameter back. Non-zero gives
		/// sslInit; zero, or any error, gives commError.
		/// </summary>
		private ConnState StartEncryptionRemoteDevice(ConnectionData connData)
		{
			try
			{
				SendVvoRequest(
					connData,
					VvoCmd.onlinePassthroughAcyclic,
					new byte[]
					{
								0x01,       //UpIdLen
								0x04,       //UpId = 0x04 (only Local)
								0x02,       //CmdLen
								0xA1, 0x05, //Cmd = 0xA105 (startEncryption)
					});
				Stream iStream = ReceiveVvoResponseAsStream(connData);
				{
					BinaryReader br = new BinaryReader(iStream);
					br.ReadBytes(2); //TransactionId + Status
					return (ReadParameter<uint>("SslActive", br) != 0) ? ConnState.sslInit : ConnState.commError;
				}
			}
			catch (Exception e)
			{
				notifyDebugEvent(string.Format("{0}: {1}", connData.State, e.Message), "");
				return ConnState.commError;
			}
		}

		/// <summary>
		/// Sends the channel's ActiveRequest with its sub-address bytes and forwards the reply
		/// payload to the caller. The reply is read as a transaction byte, a length byte L, then
		/// L-2 data bytes. For example, L = 7 yields 5 data bytes, which with the two header bytes
		/// and the CRC make an 8-byte frame. On any error the caller gets a failed response and the
		/// channel aborts.
		/// </summary>
		private ConnState DoTransaction(ConnectionData connData)
		{
			if (ScanState.scanJobsRequested == condScan)
				return ConnState.doTransaction;

			try
			{
				SendVvoRequest(connData, connData.ActiveRequest as TransactionRequestParameter, connData.SubAddressAsBytes);
				Stream iStream = ReceiveVvoResponseAsStream(connData);
				BinaryReader br = new BinaryReader(iStream);
				byte transactionId = br.ReadByte();
				int AplRespLen = br.ReadByte() - 2;
				byte[] dataBytes = br.ReadBytes(AplRespLen);
				SendTransactionResponse(connData, transactionId, dataBytes);
				return ConnState.connected;
			}
			catch (Exception e)
			{
				// CheckVvoResponse's messages contain "Invalid response" and select the
				// invalid-response text; every other error selects the general communication text.
				string msg = e.Message;
				if (msg.ToLower().Contains("invalid response"))
				{
					connData.LastError = dictionary.Text("AuthorA_sId_180226_084512");   //"Invalid remote response."
				}
				else
				{
					connData.LastError = dictionary.Text("authorC_sId_130711_110447");   //"Communication error."
				}
				notifyDebugEvent(string.Format("{0}: {1}", connData.State, e.Message), "");
				// LastError is non-empty here, so SendTransactionResponse takes its failure branch
				// and ignores the transaction id argument.
				SendTransactionResponse(connData, 0, null);
				return ConnState.abort;
			}
		}

		/// <summary>
		/// Keep-alive for connected channels. It is skipped while a WebSocket connection is up;
		/// otherwise a short pass-through request is sent, and its reply is only length- and
		/// CRC-checked. A failure aborts the channel with the communication error text.
		/// </summary>
		private ConnState sendAlive(ConnectionData connData)
		{
			if ((connData.CommServer != null) && (connData.CommServer.ConnectedToWebSocket))
			{
				return ConnState.connected;
			}

			try
			{
				SendVvoRequest(
					connData,
					VvoCmd.onlinePassthroughAcyclic,
					new byte[]
					{
								0x01,       //UpIdLen
								0x05, 0x03, 0x13, 0x00, 0x00, //UpId+BusAddr+DeviceObjectNr (=VEGACONNECT)
					});
				//We don't need to check the response, but we wait for it anyway
				byte[] dummy = ReceiveVvoResponse(connData);
				return ConnState.connected;
			}
			catch (Exception e)
			{
				connData.LastError = dictionary.Text("authorC_sId_130711_110447"); //"Communication error."
				notifyDebugEvent(string.Format("{0}: {1}", connData.State, e.Message), "");
				return ConnState.abort;
			}
		}


		#region check ready to connect
		/// <summary>
		/// Returns true only when no release is pending, the port parses as ushort ("8100" passes,
		/// "70000" and "" fail) and the address is free. Every false result leaves its reason in
		/// LastError.
		/// </summary>
		private bool IsReadyToConnect(ConnectionData connData)
		{
			bool OK = false;
			if (!prepareToReleaseRequested)
			{
				ushort usPortNumber;
				bool convOK = ushort.TryParse(connData.Port, out usPortNumber);
				if (convOK)
				{
					OK = IsAddressNotUsedByOtherChild(connData);
					if (!OK)
					{
						connData.LastError = dictionary.Text("AuthorC_sId_160509_135757");   //"The IP Address / port has already a connection."
					}
				}
				else
				{
					connData.LastError = dictionary.Text("AuthorA_sId_180226_084132");   //"Invalid IP Port Number."
				}
			}
			else
			{
				connData.LastError = dictionary.Text("AuthorA_sId_180226_084322");   //"Closing connections."
			}
			return OK;
		}

		private bool IsAddressNotUsedByOtherChild(ConnectionData thisConn)
		{
			bool Block = false;
			foreach (ConnectionData connData in ListOfChannels.Values)
			{
				if (connData.CommunicationReference != thisConn.CommunicationReference)
				{
					if ((connData.IpAddress == thisConn.IpAddress) && (connData.Port == thisConn.Port) && connData.SubAddress == thisConn.SubAddress)
					{
						switch (connData.State)
						{
							case ConnState.prepareToBeDeleted: break;
							default: Block = true; break;
						}
						break;
					}
				}
			}
			return !Block;
		}
		#endregion



        #region helpers
        /// <summary>
        /// Splits at the first ':' and at the first ',' after it. With no ':' all three parts stay
        /// empty, which later fails the port check. Only the IP part is normalised.
        /// </summary>
        private static string[] ExtractAddressParts(string sIPAddressAndPort)
		{
			string[] result = {"","",""};
			int n = sIPAddressAndPort.IndexOf(":");
			if (n >= 0)
            {
				result[0] = EnhanceIPAddress(sIPAddressAndPort.Substring(0, n));

				string sPortAndSubaddress = sIPAddressAndPort.Substring(n + 1);
				n = sPortAndSubaddress.IndexOf(",");
				if (n < 0)
					result[1] = sPortAndSubaddress;
				else
				{
					result[1] = sPortAndSubaddress.Substring(0, n);
					result[2] = sPortAndSubaddress.Substring(n + 1);
				}
			}
			return result;
		}

		private static string EnhanceIPAddress(string ipAddress)
		{
			string[] saByte = ipAddress.Split('.');
			if (saByte.Length != 4)
				return ipAddress;
			byte Byte1, Byte2, Byte3, Byte4;
			if (!byte.TryParse(saByte[0], out Byte1))
				return ipAddress;
			if (!byte.TryParse(saByte[1], out Byte2))
				return ipAddress;
			if (!byte.TryParse(saByte[2], out Byte3))
				return ipAddress;
			if (!byte.TryParse(saByte[3], out Byte4))
				return ipAddress;
			return Byte1.ToString() + "." + Byte2.ToString() + "." + Byte3.ToString() + "." + Byte4.ToString();
		}

		/// <summary>
		/// Reads a comma list of decimal bytes: "0,12" gives {0, 12}, and empty gives an empty
		/// array. A non-numeric or out-of-range part makes byte.Parse throw, and this method does
		/// not catch it.
		/// </summary>
		private static byte[] ConvertSubAddressToBytes(string subAddress)
		{
			byte[] baResult = null;
			if (string.IsNullOrEmpty(subAddress))
			{
				baResult = new byte[0];
			}
			else
			{
				string[] saSubAddress = subAddress.Split(',');
				baResult = new byte[saSubAddress.Length];
				for (int i = 0; i < saSubAddress.Length; i++)
				{
					baResult[i] = byte.Parse(saSubAddress[i]);
				}
			}
			return baResult;
		}

		/// <summary>
		/// Used wherever a key would reach debug output: any non-empty value prints as ***.
		/// </summary>
		private static string MaskSecret(string secret)
		{
			return string.IsNullOrEmpty(secret) ? "" : "***";
		}
		#endregion

		#region terminate and secret handling
		/// <summary>
		/// Disconnects whichever routes are up, then the comm server, and resets the authentication
		/// and encryption flags. With CommServer already null it only resets the flags.
		/// </summary>
		private void Terminate(ConnectionData connData)
		{
			if (connData.CommServer != null)
			{
				Debug.WriteLine("TerminateCommServer:");
				if (connData.CommServer.ConnectedToWebSocket)
				{
					connData.CommServer.DisconnectWebSocket();
				}
				if (connData.CommServer.ConnectedToTcpTls)
				{
					connData.CommServer.DisconnectFromTcpTls();
				}
				connData.CommServer.DisconnectCommServer();
			}
			connData.IsAuthenticated = false;
			connData.SslOpen = false;
			connData.CommServer = null;

		}

		/// <summary>
		/// Creates a fresh 20-byte random identity on every call and derives the key as SHA-256
		/// over the ASCII key text followed by the identity. A 20-character key gives a 40-byte
		/// input and a 32-byte key; only the lengths and the identity reach debug output.
		/// </summary>
		internal static void GenerateSecrets(ConnectionData connData, string sPSKKey)
		{
			connData.SslIdentity = GeneratePskIdentity();
			connData.SslKey = GeneratePskKey(sPSKKey, connData.SslIdentity);
			Debug.WriteLine(string.Format(
				"GenerateSecrets:\n   PSK={0}\n   Identity=({1})[{2}]\n   SSLKey=({3})",
				MaskSecret(sPSKKey),
				connData.SslIdentity.Length,
				ByteArray.BytesToHex(connData.SslIdentity),
				connData.SslKey.Length));
		}

		/// <summary>
		/// Starts TLS-PSK on the TCP route with the generated identity and key. It throws
		/// IOException when the connection was lost or the route does not report encryption
		/// afterwards; sslInit turns that into sslFatalError.
		/// </summary>
		private void StartEncryption(ConnectionData connData)
		{
			if ((connData.CommServer != null) && connData.CommServer.ConnectionLost)
				throw new System.IO.IOException("Lost connection to CommServer!");

			Debug.WriteLine("StartEncryption_CommServer:");
			connData.CommServer.StartEncryptionByPskOnTcpTls(
				connData.SslIdentity,
				connData.SslKey);
			if (!connData.CommServer.EncryptedTcpTls)
			{
				throw new System.IO.IOException("Encryption failed!");
			}
		}

		/// <summary>
		/// Reads the key stored under the serial number. An empty result, including a null from the
		/// store, means there is no local key.
		/// </summary>
		private bool ReadPskFromLocalFile(ConnectionData connData)
		{
			string sPSKKey = "";
			performKeyStorageAction("READTCP", connData.SerialNumber, ref sPSKKey);
			notifyDebugEvent("performKeyStorageAction(command: \"READTCP\", serialNumber: " + connData.SerialNumber.ToString() + ", ref PSKKey: \"" + MaskSecret(sPSKKey) + "\")", "");
			bool OK = sPSKKey != "";
			if (OK)
			{
				GenerateSecrets(connData, CleanPskString(sPSKKey));
			}
			return OK;
		}

		/// <summary>
		/// Acts only when the key came from the user. The 20 cleaned characters are regrouped, so
		/// ABCDEFGHIJKLMNOPQRST becomes ABCD-EFGH-IJKL-MNOP-QRST. That text is written to the key
		/// store when save-on-PC was chosen and always announced through OnAuthenticationSuccess.
		/// </summary>
		private void StorePskToLocalDatabase(ConnectionData connData)
		{
			switch (connData.PskSourceValue)
			{
				case PskSource.user:
					string sPSKKey = connData.PskUserEntry;
					sPSKKey = sPSKKey.Trim().ToUpper().Replace("-", "");
					sPSKKey = sPSKKey.Substring(0, 4) + "-" + sPSKKey.Substring(4, 4) + "-"
						+ sPSKKey.Substring(8, 4) + "-" + sPSKKey.Substring(12, 4) + "-" + sPSKKey.Substring(16, 4);
					//write to permanent key storage, if "remember on PC" checkbox selected
					if (connData.SavePskUserEntry)
					{
						notifyDebugEvent("performKeyStorageAction(command: \"WRITETCP\", serialNumber: " + connData.SerialNumber.ToString() + ", ref PSKKey: \"" + MaskSecret(sPSKKey) + "\")", "");
						performKeyStorageAction("WRITETCP", connData.SerialNumber, ref sPSKKey);
					}
					notifyDebugEvent("OnAuthenticationSuccess(serialNumber:" + connData.SerialNumber.ToString() + ", successfulPassword:\"" + MaskSecret(sPSKKey) + "\")", "");
					OnAuthenticationSuccess?.Invoke(connData.SerialNumber.ToString(), AuthenticationMethod.isNone, sPSKKey);
					break;
			}
		}

		/// <summary>
		/// Runs after a fatal TLS error. A key from the local store is deleted, and the source then
		/// moves from local to remote to user, where it stays.
		/// </summary>
		private void DeletePskFromLocalDatabase(ConnectionData connData)
		{
			switch (connData.PskSourceValue)
			{
				case PskSource.local:
					notifyDebugEvent("performKeyStorageAction(command: \"DELETETCP\", serialNumber: " + connData.SerialNumber.ToString() + ")", "");
					performKeyStorageAction("DELETETCP", connData.SerialNumber);
					break;
			}

			switch (connData.PskSourceValue)
			{
				case PskSource.local:
					connData.PskSourceValue = PskSource.remote;
					break;
				case PskSource.remote:
					connData.PskSourceValue = PskSource.user;
					break;
				case PskSource.user:
					connData.PskSourceValue = PskSource.user;
					break;
			}
		}

		private bool ReadPskFromWebService(ConnectionData connData)
		{
			return false;
		}

		/// <summary>
		/// Builds the prompt, with the serial number in place of {0}, and raises
		/// OnAuthenticationDataRequest with a wait time of 0; returns false only when nobody has
		/// subscribed. When an earlier entry exists, an extra line goes in front of the prompt and
		/// the entry is offered as default.
		/// </summary>
		private bool StartGettingPskFromUser(ConnectionData connData)
		{
			string sDefaultPsk = connData.PskUserEntry;
			string commandText = "";
			if (sDefaultPsk != "")
			{
				commandText = dictionary.Text("AuthorC_sId_160419_150902") /* This device was authenticated by PSK key totally unknown to us. */ + "\r\n\r\n";
			}
			string szText = dictionary.Text("AuthorC_sId_160419_150848") /* Sensor {0} needs authentication.\r\nPlease enter the device's ID. */;
			szText = szText.Replace("{0}", connData.SerialNumber.ToString());
			commandText += szText;

			bool bResult = OnAuthenticationDataRequest != null;
			if (bResult)
			{
				notifyDebugEvent("OnAuthenticationDataRequest(CommandText:\"" + commandText + "\", default:\"" + MaskSecret(sDefaultPsk) + "\")", "");
				OnAuthenticationDataRequest(
					connData.SerialNumber.ToString(), // UniqueId for caching an authenticationKey in AuthenticationInfoCache
					AuthenticationMethod.isNone,
					connData.PskAttemptsCount,
					commandText,
					sDefaultPsk,
					0);
			}
			else
			{
				notifyDebugEvent("OnAuthenticationDataRequest() callback function missing", "");
			}
			return bResult;
		}

		/// <summary>
		/// Non-blocking: returns the oldest queued answer, or null.
		/// </summary>
		private AuthenticationResponseData GetUserPskEntryState()
		{
			AuthenticationResponseData entry = null;
			lock (authenticationResponseDataList)
			{
				if (authenticationResponseDataList.Count != 0)
				{
					entry = authenticationResponseDataList.Dequeue();
				}
			}
			return entry;
		}

        internal static string CleanPskString(string sPSKKey)
        {
			return sPSKKey.Trim().ToUpper().Replace("-", "");
		}

		/// <summary>
		/// Accepts exactly 20 characters for which char.IsLetter holds; digits or a 19-character
		/// entry fail.
		/// </summary>
		private static bool IsPskStringValid(string pskString)
        {
			return pskString.Length == 20 && pskString.All(char.IsLetter);
		}

		/// <summary>
		/// RandomNumberGenerator supplies cryptographic random bytes, so each call yields a new
		/// identity.
		/// </summary>
		private static byte[] GeneratePskIdentity()
		{
			byte[] PskIdentity = new byte[20];
			System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create();
			rng.GetBytes(PskIdentity);
			return PskIdentity;
		}

		/// <summary>
		/// Layout of the hashed input: key bytes first, identity bytes after them.
		/// </summary>
		private static byte[] GeneratePskKey(string sPSKKey, byte[] pskIdentity)
		{
			byte[] Password = System.Text.Encoding.ASCII.GetBytes(sPSKKey);
			byte[] preKey = new byte[pskIdentity.Length + Password.Length];
			Buffer.BlockCopy(Password, 0, preKey, 0, Password.Length);
			Buffer.BlockCopy(pskIdentity, 0, preKey, Password.Length, pskIdentity.Length);

			byte[] PskKey = System.Security.Cryptography.SHA256.Create().ComputeHash(preKey);
			return PskKey;
		}

		/// <summary>
		/// Maps a command word to the key storage. READTCP reads the key for the serial number into
		/// sPSKKey, turning null into empty; WRITETCP stores sPSKKey; DELETETCP removes the entry.
		/// The first switch only resets the output for reads and, in debug builds, asserts on bad
		/// input.
		/// </summary>
		private void performKeyStorageAction(string sCommand, uint serialnumber, ref string sPSKKey)
		{
			#region Parameterprüfung in debugBuilds für command==("WRITETCP") sPSKKey == ""
			switch (sCommand)
			{
				case "READTCP":
					sPSKKey = "";
					break;

				case "WRITETCP":
					if (sPSKKey == "")
						Debug.Assert(false, "invalid PSK to store");
					break;

				case "DELETETCP":
					break;

				default:
					Debug.Assert(false, "invalid KeyStorageAction");
					break;
			}
			#endregion

			switch (sCommand)
			{
				case "READTCP":
					sPSKKey = keyStorage.ReadTcpIpPsk(serialnumber.ToString(), "user");
					sPSKKey = sPSKKey ?? "";
					break;

				case "WRITETCP":
					keyStorage.WriteTcpIpPsk(serialnumber.ToString(), sPSKKey);
					break;

				case "DELETETCP":
					keyStorage.DeleteTcpIpPsk(serialnumber.ToString());
					break;

				default:
					Debug.Assert(false, "invalid KeyStorageAction");
					break;
			}
		}

		/// <summary>
		/// Overload for commands that need no key text, such as DELETETCP.
		/// </summary>
		private void performKeyStorageAction(string sCommand, uint serialnumber)
		{
			string sPSKKey = "";
			performKeyStorageAction(sCommand, serialnumber, ref sPSKKey);
		}
        #endregion

        #region VVO communication

        /// <summary>
        /// Wraps raw bytes into a transaction request for the channel's reference and sends it the
        /// same way as a caller's transaction.
        /// </summary>
        private void SendVvoRequest(ConnectionData connData, VvoCmd vvoCmd, byte[] reqData, byte[] subaddresses = null)
		{
			var transactionRequest = new TransactionRequestParameter(connData.CommunicationReference, vvoCmd, reqData);
			SendVvoRequest(connData, transactionRequest, subaddresses);
		}

		/// <summary>
		/// Builds the frame, picks the connected route and sends it; a lost connection or a failed
		/// send throws IOException. A successful send is logged and restarts the channel timer,
		/// which postpones the next keep-alive.
		/// </summary>
		private void SendVvoRequest(ConnectionData connData, TransactionRequestParameter transactionRequest, byte[] subaddresses = null)
        {
			if ((connData.CommServer != null) && connData.CommServer.ConnectionLost)
				throw new IOException("Lost connection to CommServer!");

			// A null sub-address list is sent as an empty one.
			byte[] txBytes = VvoRequestCreator.BuildRequestBytes(transactionRequest, subaddresses ?? new byte[0]);
			notifyDebugEvent("Send [" + ByteArray.BytesToHex(txBytes) + "]", "");

			CommunicationRoute connectedChannel = DetermineConnectedRoute(connData);

			if (!connData.CommServer.SendRequest(txBytes, connectedChannel))
			{
				throw new IOException("Error while sending");
			}
			connData.VvmLog?.WriteRequest(ByteArray.BytesToHex(txBytes));
			RestartTimeout(connData);

		}

		/// <summary>
		/// Returns the checked reply as a stream over every byte but the last; for a frame of
		/// exactly 1 + length-byte bytes, that drops the CRC.
		/// </summary>
		private Stream ReceiveVvoResponseAsStream(ConnectionData connData)
        {
			byte[] receivedBytes = ReceiveVvoResponse(connData);
			MemoryStream iStream = new MemoryStream(receivedBytes, 0, receivedBytes.Length - 1);
			return iStream;
		}

		/// <summary>
		/// Waits in the comm server for a reply; a failed receive throws IOException. A received
		/// frame must pass CheckVvoResponse before it is logged and returned.
		/// </summary>
		private byte[] ReceiveVvoResponse(ConnectionData connData)
		{

			if ((connData.CommServer != null) && connData.CommServer.ConnectionLost)
				throw new IOException("Lost connection to CommServer!");

			if (connData.CommServer.ReceiveResponse(out byte[] rxBytes))
			{
				notifyDebugEvent("Recv [" + ByteArray.BytesToHex(rxBytes) + "]", "");
				CheckVvoResponse(rxBytes);
				connData.VvmLog?.WriteResponse(ByteArray.BytesToHex(rxBytes));
				return rxBytes;
			}
			else
			{
				notifyDebugEvent("Recv Error", "");
				throw new IOException("Error while reception");
			}
		}

		/// <summary>
		/// Byte 1 holds the length, the frame is 1 + that value long, and its last byte is the CRC
		/// over all bytes before it. For example, in {0x11, 0x05, a, b, c, crc} the total is 6, and
		/// the CRC computed over the first 5 bytes is compared with byte 5. Extra trailing bytes
		/// are tolerated; short frames throw.
		/// </summary>
		private void CheckVvoResponse(byte[] rxBytes)
		{
			//Length check
			bool OK = false;
			int totalLen = 0;
			if (rxBytes.Length >= 2)
			{
				totalLen = 1 + rxBytes[1]; //total length = 1 + UPDU length
				OK = rxBytes.Length >= totalLen;
			}
			if (!OK)
			{
				throw new IOException("Invalid response! Message is incomplete.");
			}

			//CRC check
			byte[] frame = new byte[totalLen - 1];
			// Copies only the bytes covered by the CRC, so trailing extra bytes have no effect on
			// the check.
			Array.Copy(rxBytes, 0, frame, 0, frame.Length);
			byte crcOfFrameData = VvoConst.VvoCRC(frame);
			byte crcFromFrame = rxBytes[totalLen - 1];
			if (crcOfFrameData != crcFromFrame)
			{
				throw new IOException("Invalid response! CRC mismatch.");
			}
		}



		/// <summary>
		/// Preference order is WebSocket, then TCP/TLS, then Bluetooth; with none up, the send
		/// fails with NotSupportedException.
		/// </summary>
		private CommunicationRoute DetermineConnectedRoute(ConnectionData connData)
		{
			CommunicationRoute connectedChannel;
			if (connData.CommServer.ConnectedToWebSocket)
			{
				connectedChannel = CommunicationRoute.WebSocket;
			}
			else if (connData.CommServer.ConnectedToTcpTls)
			{
				connectedChannel = CommunicationRoute.TcpTls;
			}
			else if (connData.CommServer.ConnectedViaBluetooth)
			{
				connectedChannel = CommunicationRoute.Bluetooth;
			}
			else
			{
				throw new NotSupportedException("No known communication route connected!");
			}

			return connectedChannel;
		}

		/// <summary>
		/// Reports success only when LastError is exactly the empty string, with the received
		/// transaction byte and data. The failure branch echoes the request's own TransactionId and
		/// the error text instead. Both branches call the request's OnCompleted and clear
		/// ActiveRequest.
		/// </summary>
		private void SendTransactionResponse(ConnectionData connData, byte atNo, byte[] dataBytes)
		{
			TransactionResponseData resp = new TransactionResponseData
			{
				InvokeId = connData.ActiveRequest.InvokeId,
				Cmd = (connData.ActiveRequest as TransactionRequestParameter).Cmd,
				CommunicationReference = connData.CommunicationReference,
				SubAddress = (connData.ActiveRequest as TransactionRequestParameter).SubAddress,
			};
			if (connData.LastError == "")
			{
				resp.Success = true;
				resp.TransactionId = atNo;
				resp.Data = dataBytes;
				notifyDebugEvent("", string.Format("TransactionResponse(+) InvokeId:{0}\r\n{1}", connData.ActiveRequest.InvokeId, resp));
				OnTransactionResult?.Invoke(
					(connData.ActiveRequest.InvokeId),
					connData.CommunicationReference,
					VvoConnectionState.operational,
					resp);
			}
			else
			{
				resp.Success = false;
				resp.TransactionId = (connData.ActiveRequest as TransactionRequestParameter).TransactionId;
				resp.ErrorMessage = connData.LastError;
				notifyDebugEvent("", string.Format("TransactionResponse(-) InvokeId:{0}\r\n{1}", connData.ActiveRequest.InvokeId, resp));
				OnTransactionResult?.Invoke(
					(connData.ActiveRequest.InvokeId),
					connData.CommunicationReference,
					VvoConnectionState.operational,
					resp);
			}
			(connData.ActiveRequest as TransactionRequestParameter).OnCompleted?.Invoke(resp);
			connData.ActiveRequest = null;
		}

		/// <summary>
		/// A null or empty error means success with state operational; anything else means failure
		/// with state down. The response carries the fixed length limits and timeout and goes to
		/// OnConnectResult and to the request's OnCompleted. ActiveRequest must be a connect
		/// request here and is cleared afterwards.
		/// </summary>
		private void sendConnectResponse(ConnectionData connData, string error)
		{
			bool success = string.IsNullOrEmpty(error);
			string workAddress = connData.Address;
			string invokeId = connData.ActiveRequest.InvokeId;
			Guid communicationReference = connData.CommunicationReference;
			string plusminus = success ? "+" : "-";
			VvoConnectionState connState = success ? VvoConnectionState.operational : VvoConnectionState.down;
			ConnectResponseData resp = new ConnectResponseData
			{
				InvokeId = invokeId,
				Success = success,
				CommunicationReference = communicationReference,
				BusType = "TCPIP",
				DataRequestLen = MaxReqLen,
				DataResponseLen = MaxRespLen,
				ResponseTimeout = ResponseTimeout,
				WorkAddress = workAddress,
				ErrorMessage = error
			};
			notifyDebugEvent("", string.Format("ConnectResponse({0}) InvokeId:{1}\r\n{2}", plusminus, invokeId, resp));
			OnConnectResult?.Invoke(invokeId, communicationReference, connState, resp);
			(connData.ActiveRequest as ConnectRequestParameter).OnCompleted?.Invoke(resp);
			connData.ActiveRequest = null;
		}

		/// <summary>
		/// Reads one parameter record: length byte, status byte, value. The length must equal 2
		/// plus the value size (6 for uint) and the status must be 0, otherwise IOException is
		/// thrown; types other than uint throw NotSupportedException.
		/// </summary>
		private T ReadParameter<T>(string name, BinaryReader fromReader)
		{
			int paramLen = System.Runtime.InteropServices.Marshal.SizeOf(default(T));
			int parTotalLen = 2 + paramLen;
			byte parLen = fromReader.ReadByte();
			byte parStatus = fromReader.ReadByte();
			if ((parLen != parTotalLen) || parStatus != 0)
			{
				//Invalid response!
				throw new IOException(string.Format("{0} has wrong len={1} or invalid status={2}", name, parLen, parStatus));
			}
			object par;
			if (typeof(T) == typeof(uint))
			{
				par = fromReader.ReadUInt32();
			}
			else
			{
				throw new NotSupportedException();
			}
			return (T)Convert.ChangeType(par, typeof(T));
		}
		#endregion

		#region helper time and startTime

		/// <summary>
		/// StartTime drives both the keep-alive timer and the elapsed time shown in debug output.
		/// </summary>
		private static void RestartTimeout(ConnectionData connData)
		{
			connData.StartTime = Environment.TickCount;
			Debug.WriteLine(string.Format("Restart Timeout ({0})", connData.StartTime));
		}

		/// <summary>
		/// Subtracting two TickCount values stays correct across the counter's wrap from
		/// int.MaxValue to negative in unchecked int arithmetic. For example, start int.MaxValue -
		/// 10 and now int.MinValue + 20 give 31 ms.
		/// </summary>
		private static bool hasTimeoutOccurred(int startTime, int timeout)
		{
			int now = Environment.TickCount;
			int ms = (now - startTime) & tickCountBitMask;
			return ms >= timeout;
		}
		#endregion

		#region VVM Logger
		/// <summary>
		/// Returns null when logging is off or the writer cannot be created; the error goes only to
		/// Debug output.
		/// </summary>
		private VvmWriter OpenLogFile(string ipAddress, string port)
        {
			VvmWriter vvmLog = null;
			if (!string.IsNullOrEmpty(sLogFilePath) && !string.IsNullOrEmpty(sLogFileName))
			{
				string fileName = Path.Combine(sLogFilePath, sLogFileName + "_" + ipAddress + "_" + port + ".vvm");

				try
				{
					vvmLog = new VvmWriter(fileName);
				}
				catch (Exception e)
				{
					Debug.WriteLine(string.Format("Logfile error: {0} with {1}", e.Message, fileName));
				}
			}
			return vvmLog;
		}
		#endregion

		/// <summary>
		/// Closes the channel's traffic log and marks the channel; the actual removal happens at
		/// the end of the channel pass.
		/// </summary>
		private void PrepareToBeDelete(ConnectionData connData)
		{
			Debug.WriteLine("PrepareToBeDelete:");
			connData.VvmLog?.Close();
			connData.VvmLog = null;
			connData.State = ConnState.prepareToBeDeleted;
		}

		#region socket methods
		/// <summary>
		/// BinaryWriter.Write(byte[]) writes the raw bytes without a length prefix; any exception
		/// becomes false, with its message in lastError.
		/// </summary>
		private bool writeBytesToSocket(byte[] txBytes, SocketStuff socket, ref string lastError)
		{
			Debug.Assert(socket.TcpClient != null);
			try
			{
				socket.OutStream.Write(txBytes);
				socket.OutStream.Flush();
			}
			catch (Exception e)
			{
				lastError = e.Message;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Non-blocking read of whatever the socket already holds. With nothing available it
		/// returns true and an empty array, so callers poll again on later passes.
		/// </summary>
		private bool readBytesFromSocket(out byte[] rxBytes, SocketStuff socket, ref string lastError)
		{
			Debug.Assert(socket.TcpClient != null);
			try
			{
				int iLen = socket.TcpClient.Available;
				rxBytes = new byte[iLen];
				if (iLen != 0)
				{
					socket.InStream.Read(rxBytes, 0, iLen);
				}
			}
			catch (Exception e)
			{
				rxBytes = new byte[0];
				lastError = e.Message;
				return false;
			}
			return true;
		}
		#endregion socket methods

		#region buildAplRequestBytes

		private static byte[] BuildAplVvo3Request(TransactionRequestParameter request, byte[] channelAddr)
		{
			// The leading byte is 1 for pass-through acyclic requests and 2 for any other command,
			// followed by the request data.
			List<byte> lstRequest = new List<byte> { (byte)(((request.Cmd == VvoCmd.onlinePassthroughAcyclic)) ? 0x01 : 0x02) /*KonstanteApduCmd*/  };
			lstRequest.AddRange(request.Data);
			return lstRequest.ToArray();
		}

		private static byte[] buildAplRequestBytes_TestRequest(int index)
		{
			byte[] baResult = new byte[]		//Get8AiValues:
	{
				0x01,	//ApduCmdLen
				0x01,	//ApduCmd = RequestApduCmd
				0x06,	//ApduReqLen
				0x04,	//ApduReqCmd = Get8AiValues
				0xFC,	//sessionIndex = 0xFC (WindowsApplication)
				0x00,	//sequenceNo = 0x00
				0x01,	//index = 0x01
	};
			return baResult;
		}
		#endregion

		#region scanTcp
		/// <summary>
		/// Checked by the scan at several points; reset to false when a scan completes.
		/// </summary>
		public bool CancelScan
		{
			get
			{
				return bCancelScan;
			}
			set
			{
				bCancelScan = value;
			}
		}

		/// <summary>
		/// Live list of the running scan; null outside a scan.
		/// </summary>
		public List<extVvoDeviceScanData> ScanFoundDevices
		{
			get
			{
				return scanFoundDevices;
			}
		}

		public NetworkAdapter_t[] NetworkAdapters
		{
			get
			{
				return networkAdapters;
			}
		}

		public int IdxNetworkAdapter
		{
			get
			{
				return idxNetworkAdapter;
			}
		}

		public int BroadcastRetryCnt
		{
			get
			{
				return broadcastRetryCnt;
			}
		}

		private bool bCancelScan = false;
		private List<extVvoDeviceScanData> scanFoundDevices = null;
		/// <summary>
		/// Mirrors one row of the table GetIpAddrTable fills: five 32-bit and two 16-bit fields, 24
		/// bytes in sequential layout, which is also the step between rows. Addresses are in
		/// network byte order, so on a little-endian host the first octet is the lowest byte.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct MIB_IPADDRROW
		{
			public int dwAddr;
			public int dwIndex;
			public int dwMask;
			public int dwBCastAddr;
			public int dwReasmSize;
			public Int16 unused1;
			public Int16 unused2;
		}

		/// <summary>
		/// One scan target: a broadcast address, or, for PPP/VPN entries, a single address whose
		/// neighbours are queried one by one.
		/// </summary>
		public struct NetworkAdapter_t
		{
			public string szBroadcastAddr;
			public bool bConnectionTypePppVpn;
		}

		private NetworkAdapter_t[] networkAdapters = null;

		/// <summary>
		/// Returns the host's IPv4 address table; getNetworkAdaptersTable calls it twice, first for
		/// the size and then for the data.
		/// </summary>
		[DllImport("IpHlpApi.dll", EntryPoint = "GetIpAddrTable")]
		protected static extern int Win32Api_GetIpAddrTable(IntPtr pIpAddrTable, ref int pdwSize, bool bOrder);

		/// <summary>
		/// Exists only from the who-is send until the end of the listen window, where it is closed
		/// and set to null.
		/// </summary>
		private UdpClient udpClient = null;

		private VvmWriter scanVvmLog = null;

		/// <summary>
		/// Queued like the other requests. DoJobs starts scanning once the scan state is
		/// scanJobsRequested and every channel is idle, connected or in doTransaction.
		/// </summary>
		public bool DeviceScanRequest(DeviceScanRequestParameter request)
		{
			if (!bReadyForIncomingRequests)
				return false;

			lock (requestList)
			{
				requestList.Enqueue(request);
			}
			return true;
		}

		/// <summary>
		/// Only sets the flag. On later passes the scan ends its listen window, skips further sends
		/// and TCP probes, and sends no result list at all.
		/// </summary>
		public void CancelDeviceScanRequest()
		{
            notifyDebugEvent("", "CancelDeviceScanRequest");
			bCancelScan = true;
		}

		public event DeviceScanResponseEventHandler OnDeviceScanResult;

		public event ProgressEventHandler OnScanProgress;

		DeviceScanRequestParameter scanRequest = null;

		public DeviceScanRequestParameter ScanRequest
		{
			get
			{
				return scanRequest;
			}

			set
			{
				scanRequest = value;
			}
		}

		/// <summary>
		/// Writable from outside; DoJobs reads it to choose between the channel pass and the scan
		/// pass.
		/// </summary>
		public ScanState StateOfScan
		{
			get
			{
				return condScan;
			}

			set
			{
				condScan = value;
			}
		}

		private void addUserRouterIPAddresses(ref NetworkAdapter_t[] networkAdapters)
		{
			if (sRouterIpAddresses == null)
				return;
			string[] fedRouterIpAddresses = sRouterIpAddresses.Split(';');

			foreach (string szRouterIpAddress in fedRouterIpAddresses)
			{
				bool bIpAddressWithAllBytesCorrectlyParsed = false;
				string[] parts = szRouterIpAddress.Split('.');
				if (parts.Length == 4)
				{
					byte temp;
					bool bValid = true;
					for (int i = 0; i < parts.Length; i++)
					{
						bValid = byte.TryParse(parts[i], out temp);
						if (!bValid)
						{
							break;
						}
					}
					if (bValid)
						bIpAddressWithAllBytesCorrectlyParsed = true;
				}
				if (bIpAddressWithAllBytesCorrectlyParsed)
				{
					NetworkAdapter_t networkAdapterEntryToAdd = new NetworkAdapter_t();
					networkAdapterEntryToAdd.szBroadcastAddr = EnhanceIPAddress(szRouterIpAddress);
					networkAdapterEntryToAdd.bConnectionTypePppVpn = true;
					bool bTableAlreadyContainsEntryWithSameBroadcastAddr = false;
					for (int i = 0; i < networkAdapters.Length; i++)
					{
						if (networkAdapters[i].szBroadcastAddr == networkAdapterEntryToAdd.szBroadcastAddr)
						{
							bTableAlreadyContainsEntryWithSameBroadcastAddr = true;
							break;
						}
					}
					if (!bTableAlreadyContainsEntryWithSameBroadcastAddr)
					{
						NetworkAdapter_t[] new_networkAdapters = new NetworkAdapter_t[networkAdapters.Length + 1];
						for (int i = 0; i < networkAdapters.Length; i++)
						{
							new_networkAdapters[i] = networkAdapters[i];
						}
						new_networkAdapters[networkAdapters.Length] = networkAdapterEntryToAdd;
						networkAdapters = new_networkAdapters;
					}
				}
			}
		}

		/// <summary>
		/// One pass over the found devices, each with its own state machine. Non-legacy devices are
		/// marked ready at once. Legacy ones are probed over TCP on the standard port with an ident
		/// request and then a diagnostic request, whose records fill the scan data. A failed device
		/// ends in error with its socket closed.
		/// </summary>
		private void doCyclicScanTcpJobs()
		{
			foreach (extVvoDeviceScanData device in scanFoundDevices)
			{
				if (device.state != ScanTcpState.ready)
				{
					Debug.WriteLine(string.Format("   - Explore: {0}", device));
				}

				bool toRepeat;
				do
				{
					toRepeat = false;
					switch (device.state)
					{
						#region idle
						case ScanTcpState.idle:
							// Serialises TCP probes: a device leaves idle only when every other
							// device is idle, ready or in error. Non-legacy devices wait too,
							// because this check runs before the legacy test.
							bool AnyOthDevMaythreadLRBusy = false;
							foreach (extVvoDeviceScanData d in scanFoundDevices)
							{
								if ((device.workAddress != d.workAddress))
								{
									switch (d.state)
									{
										case ScanTcpState.idle:
										case ScanTcpState.error:
										case ScanTcpState.ready:
											continue;
									}
									AnyOthDevMaythreadLRBusy = true;
								}
							}
							if (!AnyOthDevMaythreadLRBusy)
							{
								if (device.bLegacyDevice)
								{
									device.state = ScanTcpState.socketTryOpen;
									toRepeat = true;
								}
								else
								{
									// Non-legacy devices need no probe; their data came from the
									// who-is reply.
									bAddedDeviceToProvisionalScanResponse = true;
									device.ScanState = VvoDeviceScanData.State.finished;
									device.state = ScanTcpState.ready;
								}
							}
							break;
						#endregion idle
						#region tcpOpen
						case ScanTcpState.socketTryOpen:
							// A cancel or release marks a waiting device as failed instead of
							// opening a socket.
							if (bCancelScan || prepareToReleaseRequested)
							{
								device.LastError = "Scan canceled";
								device.state = ScanTcpState.error;
							}
							else
							{
								bool connectOK = false;
								try
								{
                                    notifyDebugEvent("before new TcpClient(" + device.workAddress + ":" + VVO_STANDARD_PORT.ToString() + ")", "");
                                    // The TcpClient constructor connects synchronously, so DoJobs
                                    // blocks here until the connection succeeds or fails.
                                    device.socket.TcpClient = new TcpClient(device.workAddress, VVO_STANDARD_PORT);
                                    device.socket.SocketHandle = device.socket.TcpClient.Client.Handle;
                                    notifyDebugEvent("after new TcpClient(" + device.workAddress + ":" + VVO_STANDARD_PORT.ToString() + ") socketHandle:" + device.socket.SocketHandle.ToString(), "");

                                    device.socket.InStream = new BinaryReader(device.socket.TcpClient.GetStream());
                                    notifyDebugEvent("after new BinaryReader(" + device.workAddress + ":" + VVO_STANDARD_PORT.ToString() + ")", "");

                                    device.socket.OutStream = new BinaryWriter(device.socket.TcpClient.GetStream());
                                    notifyDebugEvent("after new BinaryWriter(" + device.workAddress + ":" + VVO_STANDARD_PORT.ToString() + ")", "");
                                    notifyDebugEvent("device.tcpClient.Connected: " + device.socket.TcpClient.Connected.ToString() + ", device.TcpClient.Client.Connected: " + device.socket.TcpClient.Client.Connected.ToString(), "");
                                    if (device.socket.TcpClient.Connected)
										connectOK = true;
									else
									{
										device.LastError = "open connection failed";
										connectOK = false;
									}
								}
								catch (Exception e)
								{
                                    notifyDebugEvent("catch Message: " + e.Message, "");
                                    device.LastError = e.Message;
									connectOK = false;
								}
								// A failed open clears the socket fields and goes straight to
								// error, which needs no further cleanup.
								if (connectOK)
								{
									device.state = ScanTcpState.readVvoId;
									toRepeat = true;
								}
								else
								{
									device.socket.OutStream = null;
									device.socket.InStream = null;
									device.socket.TcpClient = null;
									device.state = ScanTcpState.error;
								}
							}
							break;
						#endregion tcpOpen
						#region vvoIdentTx vvoAplSlaveDiagTx
						case ScanTcpState.readVvoId:
						case ScanTcpState.readVvoAplSlaveDiag:
							// build new request
							byte[] txRxBytes;
							if (device.state == ScanTcpState.readVvoId)
							{
								txRxBytes = new byte[]
								{
									0x05, 0x05, 0x03, 0x13, 0x00, 0x00, //UpIdLen+UpId=0x0305+BusAddr=0x0013+DeviceObjectNr=0x0000
									0x03, 0x01,
									0x0B, 0x04, 0x02, 0x03,
									0x00, 0x08,
									0x06, 0xFE,
									0x2A, 0x00, 0x04, 0x00, 0x00,
									0x07, 0x05,
									0xFE,
									0xA5, 0x00,
									0x01, 0x00,
								};
							}
							else //(device.state == ScanTcpState.readVvoAplSlaveDiag)
							{
								txRxBytes = new byte[]
								{
								2, 6, 4, 254, 29, 0, 12,
								8, 6, 254, 159, 0,
								11, 0, 0
								};
							}
							// Both requests go out as pass-through acyclic requests, built with
							// the device's communication reference and sub-address.
							device.txBytes = VvoRequestCreator.BuildRequestBytes(
								new TransactionRequestParameter(device.communicationReference, VvoCmd.onlinePassthroughAcyclic, txRxBytes),
								device.vvoSubAddress);
							//now transmit request
							device.rxBytes = new byte[0];
							try
							{
								// Discards bytes still pending from earlier traffic, so the reply
								// read next belongs to this request; read errors here are ignored.
								int iLen = device.socket.TcpClient.Available;
								if (iLen != 0)
								{
									byte[] dummy = new byte[iLen];
									device.socket.InStream.Read(dummy, 0, iLen);
								}
							}
							catch (Exception)
							{	}
							notifyDebugEvent("send data to socket " + device.socket.SocketHandle.ToString() + ": " + ByteArray.BytesToHex(device.txBytes), "");
							// On success the send time is stored, and the matching receive state
							// times out against it; a failed write goes to commError.
							if (writeBytesToSocket(device.txBytes, device.socket, ref device.LastError))
							{
								scanVvmLog?.WriteRequest(ByteArray.BytesToHex(device.txBytes));
								// transmit succesful
								device.startTime = Environment.TickCount;
								if (device.state == ScanTcpState.readVvoId)
									device.state = ScanTcpState.receiveVvoId;
								else
									device.state = ScanTcpState.receiveVvoAplSlaveDiag;
							}
							else
							{
                                notifyDebugEvent("writeBytesToSocket failed: " + device.LastError, "");
                                // transmit failed
                                device.state = ScanTcpState.commError;
							}

							break;
						#endregion vvoIdentTx vvoAplSlaveDiagTx
						#region vvoIdentRx  vvoAplslaveDiagRx
						case ScanTcpState.receiveVvoId:
						case ScanTcpState.receiveVvoAplSlaveDiag:
							//try receive
							byte[] validTxRxBytes;
							// Polls: each pass appends what has arrived until the frame length
							// from byte 1 is reached, so a reply split over several TCP segments
							// is assembled across passes.
							if (readBytesFromSocket(out validTxRxBytes, device.socket, ref device.LastError))
							{
								if (validTxRxBytes.Length != 0)
								{
                                    notifyDebugEvent("received data from socket " + device.socket.SocketHandle.ToString() + ": "
                                        + ByteArray.BytesToHex(validTxRxBytes), "");

                                    // append the received bytes to the bytes received so far
                                    byte[] newData = new byte[device.rxBytes.Length + validTxRxBytes.Length];
									device.rxBytes.CopyTo(newData, 0);
									validTxRxBytes.CopyTo(newData, device.rxBytes.Length);
									device.rxBytes = newData;

									// have we received all bytes? total length = 1 + UPDU length, the telegram may arrive in several parts
									bool receiveOK = false;
									int totalLen = 0;
									if (device.rxBytes.Length >= 2)
									{
										totalLen = 1 + device.rxBytes[1]; //total length = 1 + UPDU length
										if (device.rxBytes.Length >= totalLen)
										{
											receiveOK = true;
										}
									}

									if (receiveOK)
                                    {
                                        scanVvmLog?.WriteResponse(ByteArray.BytesToHex(device.rxBytes));

                                        // compare the CRC of bytes 0..totalLen-2 with the last byte
                                        bool crcOfDataReceived = false;
										// A frame needs at least the length byte, one more byte
										// and the CRC; a shorter one counts as a bad CRC.
										if (totalLen >= 3)
										{
											byte[] crcOfDataReceivedArray = new byte[totalLen - 1];
											for (int i = 0; i < totalLen - 1; i++) crcOfDataReceivedArray[i] = device.rxBytes[i];
											byte result_crc;
											result_crc = VvoConst.VvoCRC(crcOfDataReceivedArray);
											byte received_crc;
											received_crc = device.rxBytes[totalLen - 1];
											if (result_crc == received_crc) crcOfDataReceived = true;
										}
										else
										{
											crcOfDataReceived = false;
										}
										if (!crcOfDataReceived)
										{
											device.LastError = "bad CRC on response telegram received";
											device.state = ScanTcpState.commError;
										}
										else // payload without frame header and CRC
										{
											// The payload is bytes 2 to totalLen-2. For example,
											// totalLen 12 gives 9 payload bytes starting at index
											// 2, with the CRC at index 11.
											byte[] upDuPayloadBytes = new byte[totalLen - 3];
											for (int i = 0; i < totalLen - 3; i++)
											{
												upDuPayloadBytes[i] = device.rxBytes[i + 2];
											}
											//parsing received upDuPayloadBytes record by record
											if (device.state == ScanTcpState.receiveVvoId)
											{
												// The ident reply is a sequence of records, each
												// starting with its own total length and a status
												// byte. A value is taken only when the status is 0
												// and the length fits, and each record is then cut
												// off the front by its length byte. A record that is
												// missing or shorter than 2 bytes marks the reply
												// invalid.
												bool bSnFound = false;
												bool bNameFound = false;
												bool bTagFound = false;
												bool bRevFound = false;
												bool bIdentFound = false;
												bool bInrFound = false;
												bool bRecordMissing = false;

												byte rev = 0x00;
												string name = "";

												//first record serial number
												if (upDuPayloadBytes.Length < 2 || upDuPayloadBytes[0] < 2)
												{
													// First record is the serial number: length 6,
													// status 0, four little-endian bytes, so 39 30 00 00
													// gives 12345.
													bRecordMissing = true;
												}
												else
												{
													if (upDuPayloadBytes.Length >= 6 && upDuPayloadBytes[0] == 6 && upDuPayloadBytes[1] == 0)
													{
														device.SerialNumber = (upDuPayloadBytes[2] | ((uint)upDuPayloadBytes[3] << 8) | ((uint)upDuPayloadBytes[4] << 16) | ((uint)upDuPayloadBytes[5] << 24)).ToString();
														bSnFound = true;
													}
													byte[] remainingData0 = new byte[upDuPayloadBytes.Length - upDuPayloadBytes[0]];
													for (int i = 0; i < remainingData0.Length; i++)
													{
														remainingData0[i] = upDuPayloadBytes[i + upDuPayloadBytes[0]];
													}
													upDuPayloadBytes = remainingData0;
												}
												//next record Name
												if (upDuPayloadBytes.Length < 2 || upDuPayloadBytes[0] < 2)
												{
													bRecordMissing = true;
												}
												else
												{
													// Name text runs from index 2 to the record end or a
													// NUL. Control characters other than tab, LF and CR
													// are dropped, and every other byte becomes the char
													// with the same code.
													if (upDuPayloadBytes.Length >= 2 && upDuPayloadBytes[0] >= 2 && upDuPayloadBytes[1] == 0)
													{
														string sName = "";
														for (int jx = 2; jx < upDuPayloadBytes[0]; jx++)
														{
															byte c = upDuPayloadBytes[jx];
															if (c == 0x09 || c == 0x0a || c == 0x0d || (c > 0x1F && c <= 0xff))
															{
																sName = sName + ((char)c).ToString();
															}
															else if (c == 0x00)
															{
																break;
															}
														}
														device.DeviceName = sName;
														bNameFound = true;
													}
													byte[] remainingData1 = new byte[upDuPayloadBytes.Length - upDuPayloadBytes[0]];
													for (int i = 0; i < remainingData1.Length; i++)
													{
														remainingData1[i] = upDuPayloadBytes[i + upDuPayloadBytes[0]];
													}
													upDuPayloadBytes = remainingData1;
												}
												//next record Tag
												if (upDuPayloadBytes.Length < 2 || upDuPayloadBytes[0] < 2)
												{
													bRecordMissing = true;
												}
												else
												{
													// The tag record follows the same text rules as the
													// name record.
													if (upDuPayloadBytes.Length >= 2 && upDuPayloadBytes[0] >= 2 && upDuPayloadBytes[1] == 0)
													{
														string sTag = "";
														for (int jx = 2; jx < upDuPayloadBytes[0]; jx++)
														{
															byte c = upDuPayloadBytes[jx];
															if (c == 0x09 || c == 0x0a || c == 0x0d || (c > 0x1F && c <= 0xff))
															{
																sTag = sTag + ((char)c).ToString();
															}
															else if (c == 0x00)
															{
																break;
															}
														}
														device.Tag = sTag;
														bTagFound = true;
													}
													byte[] remainingData2 = new byte[upDuPayloadBytes.Length - upDuPayloadBytes[0]];
													for (int i = 0; i < remainingData2.Length; i++)
													{
														remainingData2[i] = upDuPayloadBytes[i + upDuPayloadBytes[0]];
													}
													upDuPayloadBytes = remainingData2;
												}
												//next record Rev
												if (upDuPayloadBytes.Length < 2 || upDuPayloadBytes[0] < 2)
												{
													bRecordMissing = true;
												}
												else
												{
													// Revision record of length 4; only its last byte is
													// kept, and bit 0 of that byte allows the address
													// rename below.
													if (upDuPayloadBytes.Length >= 4 && upDuPayloadBytes[0] == 4 && upDuPayloadBytes[1] == 0)
													{
														rev = upDuPayloadBytes[3];
														bRevFound = true;
													}
													byte[] remainingData3 = new byte[upDuPayloadBytes.Length - upDuPayloadBytes[0]];
													for (int i = 0; i < remainingData3.Length; i++)
													{
														remainingData3[i] = upDuPayloadBytes[i + upDuPayloadBytes[0]];
													}
													upDuPayloadBytes = remainingData3;
												}
												//next record Ident string
												if (upDuPayloadBytes.Length < 2 || upDuPayloadBytes[0] < 2)
												{
													bRecordMissing = true;
												}
												else
												{
													// Ident text allows ASCII letters, digits, '-', '_',
													// '.' and a fixed set of further byte values. Any
													// other non-NUL byte, or an empty result, sets
													// bInrFound, which blocks the rename.
													if (upDuPayloadBytes.Length >= 3 && upDuPayloadBytes[0] >= 3 && upDuPayloadBytes[1] == 0)
													{
														string sIdent = "";
														for (int jx = 2; jx < upDuPayloadBytes[0]; jx++)
														{
															byte c = upDuPayloadBytes[jx];
															if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9'))
															{
																sIdent = sIdent + ((char)c).ToString();
															}
															else if (c == '-' || c == '_' || c == 0xc4 || c == 0xd6 || c == 0xdc || c == 0xe4 || c == 0xf6 || c == 0xfc || c == 0xdf
																|| c == 0xb0 || c == 0xa7 || c == 0xb5 || c == 0xb2 || c == 0xb3 || c == '.')
															{
																sIdent = sIdent + ((char)c).ToString();
															}
															else if (c == 0x00)
															{
																break;
															}
															else
															{
																bInrFound = true;
															}

														}
														if (sIdent == "")
															bInrFound = true;
														name = sIdent;
														bIdentFound = true;
													}
													byte[] remainingData4 = new byte[upDuPayloadBytes.Length - upDuPayloadBytes[0]];
													for (int i = 0; i < remainingData4.Length; i++)
													{
														remainingData4[i] = upDuPayloadBytes[i + upDuPayloadBytes[0]];
													}
													upDuPayloadBytes = remainingData4;
												}
												// For a device flagged bCom558, the name must
												// contain a fixed marker text, and the type IDs are
												// then set to a fixed value; otherwise the reply
												// counts as invalid.
												if (device.bCom558)
												{
													if (bSnFound && bNameFound && (device.DeviceName.IndexOf("VEGALOG") >= 0))
													{
														device.DeviceTypeID = "110571";
														device.DtmTypeID = "110571";
													}
													else
													{
														bRecordMissing = true;
													}

												}
												if (!device.bConnectionTypePppVpn && bRevFound && ((rev & 1) != 0) && bIdentFound && !bInrFound)
												{
													// replace the IP part of the address by the device's ident name
													int n = device.Address.IndexOf(":");
													string rightPartOfUrl = device.Address.Substring(n);
													device.Address = name + rightPartOfUrl;
												}
												// A valid ident reply leads to the diagnostic
												// request on the next pass.
												if (bRecordMissing)
												{
													device.LastError = "invalid VVO response telegram received";
													device.state = ScanTcpState.commError;
												}
												else
												{
													device.state = ScanTcpState.readVvoAplSlaveDiag;
												}
											}
											else // (state == ScanTcpState.receiveVvoAplSlaveDiag)
											{
												// A first record of length 5 gives InterfaceHardware
												// from bytes 3 and 4, little-endian, so 0x34 0x12
												// gives 4660. An optional record of length 7 gives
												// the device type ID from bytes 3 to 6; a missing
												// second record is not an error.
												bool bInterfaceHardwareFound = false;
												bool bDeviceTypeIDFound = false;
												bool bRecordMissing = false;
												//first record InterfaceHardware
												if (upDuPayloadBytes.Length < 2 || upDuPayloadBytes[0] < 2)
												{
													bRecordMissing = true;
												}
												else
												{
													if (upDuPayloadBytes.Length >= 5 && upDuPayloadBytes[0] == 5 && upDuPayloadBytes[1] == 0)
													{
														device.InterfaceHardware = ((UInt16)(upDuPayloadBytes[3] | (upDuPayloadBytes[4] << 8))).ToString();
														bInterfaceHardwareFound = true;
													}
													byte[] remainingData0 = new byte[upDuPayloadBytes.Length - upDuPayloadBytes[0]];
													for (int i = 0; i < remainingData0.Length; i++)
													{
														remainingData0[i] = upDuPayloadBytes[i + upDuPayloadBytes[0]];
													}
													upDuPayloadBytes = remainingData0;
												}
												//next record DeviceTypeID
												if (upDuPayloadBytes.Length >= 2 && upDuPayloadBytes[0] >= 2)
												{
													if (upDuPayloadBytes.Length >= 7 && upDuPayloadBytes[0] == 7 && upDuPayloadBytes[1] == 0)
													{
														//device of newer firmware
														device.DeviceTypeID = (upDuPayloadBytes[3] | ((uint)upDuPayloadBytes[4] << 8) | ((uint)upDuPayloadBytes[5] << 16) | ((uint)upDuPayloadBytes[6] << 24)).ToString();
														device.DtmTypeID = device.DeviceTypeID;
														bDeviceTypeIDFound = true;
													}
													byte[] remainingData1 = new byte[upDuPayloadBytes.Length - upDuPayloadBytes[0]];
													for (int i = 0; i < remainingData1.Length; i++)
													{
														remainingData1[i] = upDuPayloadBytes[i + upDuPayloadBytes[0]];
													}
													upDuPayloadBytes = remainingData1;
												}
												if (bRecordMissing)
												{
													device.LastError = "invalid VVO response telegram received";
													device.state = ScanTcpState.commError;
												}
												else
												{
													device.state = ScanTcpState.vvoClose;
												}
											}
										}
                                    }
								}
								else
								{
									// nothing received: give up after the telegram timeout
									if (hasTimeoutOccurred(device.startTime, timeoutScanTcpTelegram))
									{
										// Counted from the send, not from the last received part,
										// so the whole reply must arrive within
										// timeoutScanTcpTelegram.
										device.LastError = dictionary.Text("AuthorB_vdsID_29");
										device.state = ScanTcpState.commError;
									}
								}
							}
							else
							{
								notifyDebugEvent("readBytesFromSocket failed: " + device.LastError, "");
								device.state = ScanTcpState.commError;
							}
							break;
						#endregion vvoIdentRx
						#region vvoClose
						case ScanTcpState.vvoClose:
                            // Closes writer, reader and client, then marks the device ready, so
                            // the next provisional list includes it.
                            if (device.socket.TcpClient != null)
                                notifyDebugEvent("close socket " + device.socket.SocketHandle.ToString(), "");
                            if (device.socket.OutStream != null)
								device.socket.OutStream.Close();
							device.socket.OutStream = null;
							if (device.socket.InStream != null)
								device.socket.InStream.Close();
							device.socket.InStream = null;
							if (device.socket.TcpClient != null)
								device.socket.TcpClient.Close();
							device.socket.TcpClient = null;

							bAddedDeviceToProvisionalScanResponse = true;
							device.ScanState = VvoDeviceScanData.State.finished;
							device.state = ScanTcpState.ready;
							break;
						#endregion
						#region tcpClose
						case ScanTcpState.commError:

                            // Same cleanup as vvoClose, but the device ends in error and is left
                            // out of every result list.
                            if (device.socket.TcpClient != null)
                                notifyDebugEvent("close socket " + device.socket.SocketHandle.ToString(), "");
							if (device.socket.OutStream != null)
								device.socket.OutStream.Close();
							device.socket.OutStream = null;
							if (device.socket.InStream != null)
								device.socket.InStream.Close();
							device.socket.InStream = null;
							if (device.socket.TcpClient != null)
								device.socket.TcpClient.Close();
							device.socket.TcpClient = null;
							device.state = ScanTcpState.error;
							break;
						#endregion
						case ScanTcpState.ready:
						case ScanTcpState.error:
							break;

						default:
							Debug.Assert(false, "unhandled device.state");
							break;
					}
				}
				while (toRepeat);

			}
		}

		/// <summary>
		/// Scan-wide values: the listen-window timer for the current adapter entry, the progress
		/// value in percent, and the progress text fixed at scan start.
		/// </summary>
		Stopwatch listenTimer = null;
		int progressCnt = 0;
		string szProgressText = "";

		/// <summary>
		/// One step of the scan. scanBegin builds the adapter table and result lists; each entry
		/// then gets a send step and a listen window; waitForTcpFinish lets the TCP probes end; and
		/// scanCompleted sends the final list and returns to idle. TCP probing of found devices
		/// runs alongside the listen windows.
		/// </summary>
		private void doCyclicScanJobs()
		{
			// State changes are logged once, on the first pass in the new state.
			if (condScanPrevious != condScan)
			{
				Debug.WriteLine(string.Format("=====   {0}   from {1}     idxNetworkAdapter={2}; broadcastRetryCnt={3} =====",
					condScan, condScanPrevious, idxNetworkAdapter, broadcastRetryCnt));
                notifyDebugEvent(string.Format("===== Scanning: {0} from {1}", condScan, condScanPrevious), "");
                condScanPrevious = condScan;
			}
			switch (condScan)
			{
				#region idle
				case ScanState.idle:
				case ScanState.scanJobsRequested:
					break;
				#endregion idle
				#region scanBegin
				case ScanState.scanBegin:
					string r;
					r = dictionary.Text("AuthorB_vdsID_1");
					szProgressText = r + " ...";

					progressCnt = 0;
					// scanRequest must be set before the scan begins, because its InvokeId is read
					// here and in every later progress report and result.
					if (OnScanProgress != null)
						OnScanProgress(scanRequest.InvokeId, szProgressText, progressCnt, true);

					if (!string.IsNullOrEmpty(sLogFilePath) && !string.IsNullOrEmpty(sLogFileName))
					{
						string fileName = Path.Combine(sLogFilePath, sLogFileName + "_Scan_" + VVO_STANDARD_PORT.ToString() + ".vvm");

						try
						{
							scanVvmLog = new VvmWriter(fileName);
						}
						catch (Exception e)
						{
							Debug.WriteLine(string.Format("Logfile error: {0} with {1}", e.Message, fileName));
						}
					}

					// Both collections restart with each scan; connectedDevices then keeps the
					// who-is identities for later connects until the next scan begins.
					scanFoundDevices = new List<extVvoDeviceScanData>();
					connectedDevices = new Dictionary<string, WhoIsZalvarenModel>();

					networkAdapters = getNetworkAdaptersTable();
					addUserRouterIPAddresses(ref networkAdapters);

					bAddedDeviceToProvisionalScanResponse = false;
					idxNetworkAdapter = -1;
					condScan = ScanState.nextNetworkAdapter;
					break;
				#endregion scanBegin
				#region scanUdpBroadcastRequest
				case ScanState.scanUdpBroadcastRequest:
					// A cancel or release skips the remaining entries and goes straight to waiting
					// for running TCP probes.
					if (bCancelScan || prepareToReleaseRequested)
					{
						condScan = ScanState.waitForTcpFinish;
					}
					else
					{
						// An unbound UdpClient gets a local port with its first send; the replies
						// arrive on that port and are read in the listen state.
						udpClient = new UdpClient();
						// A PPP/VPN entry holds an address of its own (a host-mask adapter or a router
						// address from the settings): the hosts around it are asked. Any other entry
						// is served by the broadcast address of each suitable interface.
						NetworkInterface[] networkInterfaces = new NetworkInterface[0];
						// For PPP/VPN entries the stored address is swept; the interface loop
						// below then has nothing to visit.
						if (networkAdapters[idxNetworkAdapter].bConnectionTypePppVpn)
						{
							sendBroadcastMsg(networkAdapters[idxNetworkAdapter].szBroadcastAddr, true);
							notifyDebugEvent("send UDP request around " + networkAdapters[idxNetworkAdapter].szBroadcastAddr + "   (PPP/VPN mode): \"WHO IS ZALVAREN?\"", "");
						}
						else
							networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
						// For non-PPP entries, every Ethernet interface that is up, is not a
						// Bluetooth one and has a usable IPv4 address gets one broadcast; the
						// address stored in the entry is not used here.
						foreach (NetworkInterface networkInterface in networkInterfaces)
						{
							if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet && networkInterface.OperationalStatus == OperationalStatus.Up)
							{
								if (networkInterface.Description.ToLower().Contains("bluetooth"))
								{
									// Avoid sending UDP package on Bluetooth interface
									continue;
								}

								IPInterfaceProperties networkProps = networkInterface.GetIPProperties();
								var gateway = networkProps.UnicastAddresses.FirstOrDefault(ip => ip.Address.AddressFamily == AddressFamily.InterNetwork);
								if (gateway != null)
								{
									if (!IsValidIp(gateway.Address))
									{
										continue;
									}

									byte[] gatewayIp = gateway.Address.GetAddressBytes();
									byte[] subnetmask = gateway.IPv4Mask.GetAddressBytes();
									byte[] broadcastAddress = new byte[gatewayIp.Length];
									for (int i = 0; i < gatewayIp.Length; i++)
									{
										broadcastAddress[i] = (byte)(gatewayIp[i] | (~subnetmask[i]));
									}
									IPAddress broadcastIPAddress = new IPAddress(broadcastAddress);

									sendBroadcastMsg(broadcastIPAddress.ToString(), networkAdapters[idxNetworkAdapter].bConnectionTypePppVpn);
								    notifyDebugEvent("send UDP request to " + broadcastIPAddress.ToString() +
								          "   " + (networkAdapters[idxNetworkAdapter].bConnectionTypePppVpn ? "(PPP/VPN mode)" : "") +
										  ": \"WHO IS ZALVAREN?\"", "");
								}
							}
						}
						// The listen window starts after all sends, so a PPP sweep of up to 254
						// sends does not shorten it.
						listenTimer = new Stopwatch();
						listenTimer.Start();

						condScan = ScanState.listeningForUdpResponse;
					}
					break;
				#endregion scanUdpBroadcastRequest

				#region scanUdpListenResponse
				case ScanState.listeningForUdpResponse:
					// Receive overwrites this with the sender's endpoint on each call; the values
					// given here do not filter anything.
					IPEndPoint RemoteIpEndPoint = new IPEndPoint(IPAddress.Any, WHO_IS_ZALVAREN_PORT);
					// Drains every datagram already queued on this pass. A receive error yields an
					// empty reply that is logged and otherwise ignored.
					while (udpClient.Available != 0)
					{
						string errorReceive = "";
						byte[] receiveBytes;
						try
						{
							receiveBytes = udpClient.Receive(ref RemoteIpEndPoint);
						}
						catch (Exception e)
						{
							errorReceive = e.Message;
							receiveBytes = new byte[0];
						}
						string responseData = System.Text.Encoding.ASCII.GetString(receiveBytes);
						string szIpFromSocket = RemoteIpEndPoint.Address.ToString();
                        if (errorReceive == "")
                            notifyDebugEvent("UDP data arrival from " + szIpFromSocket + ": " + responseData, "");
                        else
                            notifyDebugEvent("UDP data arrival from " + szIpFromSocket + " raised an error: " + errorReceive, "");
                        if (errorReceive == "")
						{
							// For PPP/VPN entries, the sender's address replaces the IP in the
							// reply text and the device is flagged as PPP/VPN.
							string szIpAddressOfAdapter = networkAdapters[idxNetworkAdapter].bConnectionTypePppVpn ? szIpFromSocket : null;
						    // A device counts as new only when no found device has the same
						    // workAddress, so answers to repeated or overlapping sends are listed
						    // once.
						    DecodeDevice(
								responseData,
								szIpAddressOfAdapter,
								ipAddress => scanFoundDevices.FindIndex(foundDevice => foundDevice.workAddress == ipAddress) < 0,
								out extVvoDeviceScanData device,
								out WhoIsZalvarenModel whoIsZalvaren);
							if ((device != null) && (whoIsZalvaren != null))
							{
								// The first identity per Address is kept.
								if(!connectedDevices.ContainsKey(device.Address))
                                {
									connectedDevices.Add(device.Address, whoIsZalvaren);
								}
								scanFoundDevices.Add(device);
								// The list is kept sorted by numeric IP after each insert.
								scanFoundDevices.Sort(compareScanEntry);
							}
						}
					}

					// Window lengths are 10 s for PPP/VPN sweeps and 2 s for broadcasts; cancel or
					// release ends either one early.
					int waitInMs = networkAdapters[idxNetworkAdapter].bConnectionTypePppVpn ? 10000 : 2000;
					if (!(listenTimer.ElapsedMilliseconds < waitInMs && !bCancelScan) || prepareToReleaseRequested)
					{
						// timeout expired
						listenTimer.Stop(); listenTimer = null;
						// Closing the socket ends the window; replies to this entry that arrive
						// later are not read.
						udpClient.Close(); udpClient = null;

						// Each entry adds an equal share of 100, capped at 99 until completion.
						// For example, 3 entries give 33, 66, 99 and finally 100, while more than
						// 100 entries add 1 each.
						int cnt = 100 / networkAdapters.Length; //Number of udp loops
						if (cnt < 1) cnt = 1;
						progressCnt += cnt;
						if (progressCnt > 99) progressCnt = 99;
						if (OnScanProgress != null) OnScanProgress(scanRequest.InvokeId, szProgressText, progressCnt, true);

						int cntUdpBroadcastAttempt = broadcastRetryCnt + 1;
						broadcastRetryCnt = cntUdpBroadcastAttempt;
						// NUM_UDP_BROADCAST_ATTEMPTS is 1, so every adapter entry is broadcast to
						// once before the scan moves on to the next entry.
						if (cntUdpBroadcastAttempt == NUM_UDP_BROADCAST_ATTEMPTS)
							condScan = ScanState.nextNetworkAdapter;
						else
							condScan = ScanState.scanUdpBroadcastRequest;
					}
					// Runs the TCP probes on every listen pass, including the pass in which the
					// window closes.
					doCyclicScanTcpJobs();
					if (bAddedDeviceToProvisionalScanResponse)
					{
						sendScanResponse(scanRequest.InvokeId, scanFoundDevices, isProvisional: true);
						bAddedDeviceToProvisionalScanResponse = false;
					}
					break;
				#endregion scanUdpListenResponse
				#region nextNetworkAdapter
				case ScanState.nextNetworkAdapter:
					// Pre-increment: from -1 the first entry is 0. After the last entry, or at
					// once for an empty table, the scan waits for the TCP probes.
					if (++idxNetworkAdapter == networkAdapters.Length)
					{
						condScan = ScanState.waitForTcpFinish;
					}
					else
					{
						broadcastRetryCnt = 0;
						condScan = ScanState.scanUdpBroadcastRequest;
					}
					break;
				#endregion nextNetworkAdapter
				#region waitForTcpFinish
				case ScanState.waitForTcpFinish:
					doCyclicScanTcpJobs();
					bool scanTcpAvailable = true;
					// The scan completes when each found device is ready or in error; an empty
					// list completes at once.
					foreach (extVvoDeviceScanData device in scanFoundDevices)
					{
						switch (device.state)
						{
							case ScanTcpState.error:
							case ScanTcpState.ready:
								continue;
						}
						scanTcpAvailable = false;
					}
					if (scanTcpAvailable)
					{
						condScan = ScanState.scanCompleted;
					}
					else
					{
						if (bAddedDeviceToProvisionalScanResponse)
						{
							sendScanResponse(
								scanRequest.InvokeId, 
								scanFoundDevices, 
								isProvisional: true);

							bAddedDeviceToProvisionalScanResponse = false;
						}
					}
					break;
				#endregion waitForTcpFinish
				#region scanCompleted
				case  ScanState.scanCompleted:
					// Final progress of 100, with false as last argument, then the final list. The
					// scan fields are cleared for the next request, while connectedDevices stays.
					scanVvmLog?.Close();
					scanVvmLog = null;
					progressCnt = 100;
					OnScanProgress?.Invoke(scanRequest.InvokeId, szProgressText, progressCnt, false);
					sendScanResponse(
						scanRequest.InvokeId,
						scanFoundDevices,
						isProvisional: false);

					scanFoundDevices = null;
					networkAdapters = null;
					scanRequest = null;
					bCancelScan = false;
					condScan = ScanState.idle;
					break;
				#endregion scanCompleted
				default:
					Debug.Assert(false, "unhandled scanState");
					break;
			}
		}

		private static bool IsValidIp(IPAddress ipAddress)
		{
			var ipNumber = ipAddress.GetAddressBytes();
			if (ipAddress.Equals(IPAddress.Any))
				return false;
			if (IPAddress.IsLoopback(ipAddress))
				return false;
			if (ipNumber[0] == 169 && ipNumber[1] == 254)
				return false;
			return true;
		}

		/// <summary>
		/// After a cancel nothing is sent, neither to OnDeviceScanResult nor to the request's
		/// OnCompleted. Otherwise only devices in the ready state are listed, every list is marked
		/// successful, and OnCompleted runs only with the final, non-provisional list.
		/// </summary>
		private void sendScanResponse(string invokeId, List<extVvoDeviceScanData> scanFoundDevices, bool isProvisional)
		{
			DeviceScanList resultList = new DeviceScanList();
			notifyDebugEvent($"-> sendScanResponse bCancelScan={bCancelScan}", "");
			if (bCancelScan)
			{
				// in case of legacy-user, the user may entered PSK for a device NOT the one the user expects
				// on closing the DialogIO don't keep any received data of scanResponses, and don't restore the ComPort of a VEGACOM 558, or ConnectionType of an Ethernet Device
			}
			else
			{
				List<VvoDeviceScanData> scanFoundDevicesToTransfer = new List<VvoDeviceScanData>();
				foreach (var device in scanFoundDevices)
				{
					if (device.state == ScanTcpState.ready)
						scanFoundDevicesToTransfer.Add(device);
				}
				resultList.DeviceList = scanFoundDevicesToTransfer;
				resultList.IsProvisional = isProvisional;
				resultList.Success = true;
				resultList.InvokeId = invokeId;
				notifyDebugEvent("", "ScanResponse InvokeId:" + invokeId + "\r\n" + resultList.ToString());
				OnDeviceScanResult?.Invoke(invokeId, resultList); //inform DTM we have some new scan results
				if (!isProvisional)
					scanRequest?.OnCompleted?.Invoke(resultList);
			}
		}


		private static int compareScanEntry(extVvoDeviceScanData x, extVvoDeviceScanData y)
		{
			//convert x.workAddress IP-address
			string[] xaSubAddress = x.workAddress.Split('.');
			UInt32 xIp = UInt32.Parse(xaSubAddress[0]) << 24 | UInt32.Parse(xaSubAddress[1]) << 16 | UInt32.Parse(xaSubAddress[2]) << 8 | UInt32.Parse(xaSubAddress[3]);

			string[] yaSubAddress = y.workAddress.Split('.');
			UInt32 yIp = UInt32.Parse(yaSubAddress[0]) << 24 | UInt32.Parse(yaSubAddress[1]) << 16 | UInt32.Parse(yaSubAddress[2]) << 8 | UInt32.Parse(yaSubAddress[3]);
			int retVal = xIp.CompareTo(yIp);
			return retVal;
		}

		#region Udp broadcast
		/// <summary>
		/// Sends the fixed ASCII who-is text once to the given address, or, for PPP/VPN entries, to
		/// each address sharing its first three parts. Send errors are swallowed.
		/// </summary>
		private void sendBroadcastMsg(string szBroadcastAddr, bool bConnectionTypePppVpn)
		{
			byte[] sendBytes = Encoding.ASCII.GetBytes(WHO_IS_ZALVAREN_STRING);
			if (bConnectionTypePppVpn)
			{
				// In PPP/VPN mode the address is the adapter's own IP, not a broadcast address.
				// Therefore the request is sent to every host address of the subnet except the adapter itself.
				int idxLastDot = szBroadcastAddr.LastIndexOf(".");
				int broadcastAddrLastPart = int.Parse(szBroadcastAddr.Substring(idxLastDot + 1));
				for (int i = 1; i <= 255; i++)
				{
					if (i == broadcastAddrLastPart) // don't send to Adapter IP but to all other IPs
						continue;

					string szTempBroadcastAddr = szBroadcastAddr.Substring(0, idxLastDot + 1) + i.ToString();
					IPEndPoint ipEndPoint1 = new IPEndPoint(IPAddress.Parse(szTempBroadcastAddr), WHO_IS_ZALVAREN_PORT);
					try
					{
						udpClient.Send(sendBytes, sendBytes.Length, ipEndPoint1);
					}
					catch (Exception)
					{
						// ignore this exception, we don't get any results on that enpoint
					}
					Thread.Sleep(1);
				}
			}
			else
			{
				IPEndPoint ipEndPoint1 = new IPEndPoint(IPAddress.Parse(szBroadcastAddr), WHO_IS_ZALVAREN_PORT);
				try
				{
					udpClient.Send(sendBytes, sendBytes.Length, ipEndPoint1);
				}
				catch (Exception)
				{
					// ignore this exception, we don't get any results on that enpoint
				}
			}
		}

		/// <summary>
		/// Parses one who-is reply. Both outputs stay null when the text lacks five ':'-terminated
		/// fields or the address is already known. When CreateExtVvoDeviceScanData rejects an
		/// unknown legacy name, only device is null, and the caller adds nothing.
		/// </summary>
		public void DecodeDevice(string szBroadcastResponse, string szIpFromSocket, Func<string, bool> isNewDevice, out extVvoDeviceScanData device, out WhoIsZalvarenModel whoIsZalvaren)
		{
			device = null;
			whoIsZalvaren = null;
			string szDeviceName, szIpAddr, szHostName, szSerno, szSystem;
			if (decodeBroadcastResponse(szBroadcastResponse, out szDeviceName, out szIpAddr, out szHostName, out szSerno, out szSystem))
			{
				bool bIsIpFromSocket = !string.IsNullOrEmpty(szIpFromSocket);
				if (bIsIpFromSocket)
				{
					szIpAddr = szIpFromSocket;
				}
				szIpAddr = EnhanceIPAddress(szIpAddr);
				if (isNewDevice(szIpAddr))
				{
					whoIsZalvaren = new WhoIsZalvarenModel();
					whoIsZalvaren.DecodeWhoIsZalvaren(szBroadcastResponse);
					device = CreateExtVvoDeviceScanData(szDeviceName, szIpAddr, szSerno, bIsIpFromSocket, whoIsZalvaren);
				}
			}
		}

		/// <summary>
		/// Maps a fixed set of legacy device names, compared upper-cased, to type IDs; one of them
		/// also sets bCom558. An unknown name returns false with ID 0.
		/// </summary>
		public bool DeterminingDeviceTypeIdFromLegacy(string szDeviceName, out uint deviceTypeID, out bool bCom558)
		{
			bool bSuccess = true;
			bCom558 = false;
			switch (szDeviceName.ToUpper())
			{
				case "VEGACOM 558":
					bCom558 = true;
					deviceTypeID = 120558;
					break;
				case "VEGAMET 391":
					deviceTypeID = 160391;
					break;
				case "VEGAMET 1391":
					deviceTypeID = 161391;
					break;
				case "VEGAMET 624":
					deviceTypeID = 160624;
					break;
				case "VEGAMET 625":
					deviceTypeID = 160625;
					break;
				case "VEGAMET 693":
				case "VEGASCAN 693":
					deviceTypeID = 160693;
					break;
				case "PLICSRADIO C61":
					deviceTypeID = 160661;
					break;
				case "PLICSRADIO C62":
					deviceTypeID = 160662;
					break;
				case "PLICSMOBILE T81":
					deviceTypeID = 160763;
					break;
				default:
					bSuccess = false;
					deviceTypeID = 0;
					break;
			}
			return bSuccess;
		}

		/// <summary>
		/// Legacy devices, which lack the new data set, get their type ID from the name table, the
		/// fixed manufacturer ID and the standard probe port. Other devices take type and DTM IDs
		/// from the who-is model, and UInt32.Parse throws if those are not numeric. An unknown
		/// legacy name returns null.
		/// </summary>
		public extVvoDeviceScanData CreateExtVvoDeviceScanData(string szDeviceName, string szIpAddr, string szSerno, bool bConnectionTypePppVpn, WhoIsZalvarenModel whoIsZalvaren)
		{
			string manuId = whoIsZalvaren.Manufacturer;
			int port = APL_STANDARD_PORT;
			bool bCom558 = false;
			uint deviceTypeID;
			uint dtmTypeID;
			bool bIsLegacyDevice = !whoIsZalvaren.NewDataSetAvailable;
			if (bIsLegacyDevice)
			{
				bool bSuccess = DeterminingDeviceTypeIdFromLegacy(szDeviceName, out deviceTypeID, out bCom558);
				if (!bSuccess)
					return null;
				// Initialization from legacy devices
				manuId = MANU_ID_ZALVAREN.ToString();
				dtmTypeID = deviceTypeID;
				port = VVO_STANDARD_PORT;
			}
			else
			{
				// generic types
				deviceTypeID = UInt32.Parse(whoIsZalvaren.DeviceType);
				dtmTypeID = UInt32.Parse(whoIsZalvaren.DtmId);
			}
			extVvoDeviceScanData resultData = new extVvoDeviceScanData();
			resultData.communicationReference = Guid.NewGuid();
			resultData.workAddress = szIpAddr;
			resultData.vvoSubAddress = bCom558 ? new byte[] { 0x00 } : new byte[0];
			resultData.Address = string.Format("{0}:{1}{2}", szIpAddr, port, bCom558 ? ",0" : "");
			resultData.bConnectionTypePppVpn = bConnectionTypePppVpn;
			resultData.bCom558 = bCom558;
			resultData.bLegacyDevice = bIsLegacyDevice;
			resultData.ManufacturerIdentificationCode = manuId;
			resultData.DeviceTypeID = deviceTypeID.ToString();
			resultData.DtmTypeID = dtmTypeID.ToString();
			resultData.DeviceName = szDeviceName;
			// An empty tag in the who-is reply is replaced by the IP address.
			resultData.Tag = string.IsNullOrEmpty(whoIsZalvaren.DeviceTag) ? szIpAddr : whoIsZalvaren.DeviceTag;
			resultData.SerialNumber = szSerno;
			resultData.BusProtocol = "VVO";
			resultData.BusType = "TCPIP";
			return resultData;
		}

		public bool decodeBroadcastResponse(string szBroadcastResponse, out string szDeviceName, out string szIpAddr, out string szHostName, out string szSerno, out string szSystem)
		{
			int idxFound;
			int i = 0;

			szDeviceName = "";
			szIpAddr = "";
			szHostName = "";
			szSerno = "";
			szSystem = "";

			idxFound = szBroadcastResponse.IndexOf(":", i);
			if (idxFound < 0) return false;
			szDeviceName = szBroadcastResponse.Substring(i, idxFound - i);
			i = idxFound + 1;
			idxFound = szBroadcastResponse.IndexOf(":", i);
			if (idxFound < 0) return false;
			szIpAddr = szBroadcastResponse.Substring(i, idxFound - i);
			i = idxFound + 1;
			idxFound = szBroadcastResponse.IndexOf(":", i);
			if (idxFound < 0) return false;
			szHostName = szBroadcastResponse.Substring(i, idxFound - i);
			i = idxFound + 1;
			idxFound = szBroadcastResponse.IndexOf(":", i);
			if (idxFound < 0) return false;
			szSerno = szBroadcastResponse.Substring(i, idxFound - i);
			i = idxFound + 1;
			idxFound = szBroadcastResponse.IndexOf(":", i);
			if (idxFound < 0) return false;
			szSystem = szBroadcastResponse.Substring(i, idxFound - i);

			return true;
		}

		/// <summary>
		/// Builds the scan table from the IPv4 address table: loopback is skipped, entries with a
		/// host mask become PPP/VPN entries, and all others become broadcast addresses, each listed
		/// once. If any step fails, the limited broadcast address is added, so the table is never
		/// left empty by a failure.
		/// </summary>
		private NetworkAdapter_t[] getNetworkAdaptersTable()
		{
			const int ERROR_INSUFFICIENT_BUFFER = 122;
			IntPtr intPtrBuffer = IntPtr.Zero;
			int bufferSize = 0;
			NetworkAdapter_t[] networkAdapters = new NetworkAdapter_t[0];
			bool callFailed = false;
			try
			{
				//First call is only to determine needed size
				int retVal = Win32Api_GetIpAddrTable(IntPtr.Zero, ref bufferSize, false);
				// The first call passes no buffer and must report ERROR_INSUFFICIENT_BUFFER,
				// writing the required size to bufferSize; any other result counts as failure.
				if (retVal != ERROR_INSUFFICIENT_BUFFER)
				{
					callFailed = true;
				}
			}
			catch (Exception)
			{
				callFailed = true;
			}

			if (!callFailed)
			{
				try
				{
					intPtrBuffer = Marshal.AllocHGlobal(bufferSize);

					//Now make the "real" call with allocated buffer
					int retVal = Win32Api_GetIpAddrTable(intPtrBuffer, ref bufferSize, false);
					// The second call must return 0; any other value counts as failure.
					if (retVal != 0)
					{
						callFailed = true;
					}
					else
					{
						Type rowType = typeof(MIB_IPADDRROW);
						// Buffer layout: a 32-bit row count, then the rows back to back.
						int rowCount = Marshal.ReadInt32(intPtrBuffer);
						IntPtr rowPtr = IntPtr.Add(intPtrBuffer, 4);
						while (rowCount-- > 0)
						{
							MIB_IPADDRROW row = (MIB_IPADDRROW)Marshal.PtrToStructure(rowPtr, rowType);
							if (IPToString(row.dwAddr) != "127.0.0.1")
							{
								NetworkAdapter_t newNetworkAdapterEntry = new NetworkAdapter_t();
								// A host mask leaves no subnet to broadcast on, so the entry keeps
								// the adapter's own address and the scan later sweeps its
								// neighbours.
								if (IPToString(row.dwMask) == "255.255.255.255")
								{
									newNetworkAdapterEntry.szBroadcastAddr = IPToString(row.dwAddr);
									newNetworkAdapterEntry.bConnectionTypePppVpn = true;
								}
								else
								{
									newNetworkAdapterEntry.szBroadcastAddr = IPToString(row.dwAddr | (~row.dwMask));
									newNetworkAdapterEntry.bConnectionTypePppVpn = false;
								}
								bool bTableAlreadyContainsEntryWithSameBroadcastAddr = false;
								for (int i = 0; i < networkAdapters.Length; i++)
								{
									if (networkAdapters[i].szBroadcastAddr == newNetworkAdapterEntry.szBroadcastAddr)
									{
										bTableAlreadyContainsEntryWithSameBroadcastAddr = true;
										break;
									}
								}
								if (!bTableAlreadyContainsEntryWithSameBroadcastAddr)
								{
									NetworkAdapter_t[] new_networkAdapters = new NetworkAdapter_t[networkAdapters.Length + 1];
									for (int i = 0; i < networkAdapters.Length; i++)
									{
										new_networkAdapters[i] = networkAdapters[i];
									}
									new_networkAdapters[networkAdapters.Length] = newNetworkAdapterEntry;
									networkAdapters = new_networkAdapters;
								}
							}
							rowPtr = IntPtr.Add(rowPtr, Marshal.SizeOf(rowType));
						}
					}
				}
				catch (Exception)
				{
					callFailed = true;
				}
				finally
				{
					if (intPtrBuffer != IntPtr.Zero)
					{
						// The buffer is freed in finally, so a failure while reading rows does not
						// leak it.
						Marshal.FreeHGlobal(intPtrBuffer);
						intPtrBuffer = IntPtr.Zero;
					}
				}
			}

			if (!callFailed)
				return networkAdapters;

			// Failsafe. Add a table entry 255.255.255.255 for broadcasting, if table does not already contain it
			NetworkAdapter_t newDefaultAdapterEntry = new NetworkAdapter_t();
			// The limited broadcast entry is added only after a failure, together with any rows
			// read before it.
			newDefaultAdapterEntry.szBroadcastAddr = "255.255.255.255";
			newDefaultAdapterEntry.bConnectionTypePppVpn = false;
			bool bTableAlreadyContainsEntryWithSameBroadcastAddr2 = false;
			for (int i = 0; i < networkAdapters.Length; i++)
			{
				if (networkAdapters[i].szBroadcastAddr == newDefaultAdapterEntry.szBroadcastAddr)
				{
					bTableAlreadyContainsEntryWithSameBroadcastAddr2 = true;
					break;
				}
			}
			if (!bTableAlreadyContainsEntryWithSameBroadcastAddr2)
			{
				NetworkAdapter_t[] newNetworkAdapters = new NetworkAdapter_t[networkAdapters.Length + 1];
				for (int i = 0; i < networkAdapters.Length; i++)
				{
					newNetworkAdapters[i] = networkAdapters[i];
				}
				newNetworkAdapters[networkAdapters.Length] = newDefaultAdapterEntry;
				networkAdapters = newNetworkAdapters;
			}
			return networkAdapters;
		}

		/// <summary>
		/// Prints the lowest byte first, matching network byte order held in a little-endian int,
		/// so 0x0100007F prints 127.0.0.1.
		/// </summary>
		private string IPToString(int ipAddr)
		{
			return
				(ipAddr & 0xff).ToString() + "." +
				((ipAddr >> 8) & 0xff).ToString() + "." +
				((ipAddr >> 16) & 0xff).ToString() + "." +
				((ipAddr >> 24) & 0xff).ToString();
		}



		#endregion

		#endregion scanTcp

		#region debug interface


		/// <summary>
		/// Late-bound COM debug sink; both fields are set only while debug output is active.
		/// </summary>
		private Type vvoDebugInfoType = null;
		private object vvoDebugInfoInstance = null;

		public Type VvoDebugInfoType
		{
			get
			{
				return vvoDebugInfoType;
			}
		}

		public object VvoDebugInfoInstance
		{
			get
			{
				return vvoDebugInfoInstance;
			}
		}

		/// <summary>
		/// Reads StartOptions/DebugInfo from the ini file named by the vendor short name; any
		/// non-zero value enables debug output, and a missing value counts as 0.
		/// </summary>
		private bool getDebugInfoSetting()
		{
			ZALVAREN.EddDtmSuite.Runtime.IniFile iniFile = new ZALVAREN.EddDtmSuite.Runtime.IniFile(sDtmVendorShortName);
			int i = iniFile.GetIniValue("StartOptions", "DebugInfo", 0);
			return 0 != i;
		}

		/// <summary>
		/// Creates the COM object by ProgID. Debug output is enabled only when creation succeeds;
		/// any failure leaves everything off.
		/// </summary>
		private void openDebugWindow()
		{
			bGenerateDebugInfo = false;
			_debugInfo.GenerateDebugInfo = false;
			try
			{
				vvoDebugInfoType = Type.GetTypeFromProgID("VVOCommDebug.cCommDebug");
				if (vvoDebugInfoType != null)
				{
					vvoDebugInfoInstance = Activator.CreateInstance(vvoDebugInfoType);
					if (vvoDebugInfoInstance != null)
					{
						bGenerateDebugInfo = true;
						_debugInfo.GenerateDebugInfo = true;
						notifyDebugEvent("Created instance", "");
					}
					else
					{
						vvoDebugInfoType = null;
					}
				}
			}
			catch (Exception e)
			{
				Debug.WriteLine("Open debug window failed: " + e.Message);
				bGenerateDebugInfo = false;
				_debugInfo.GenerateDebugInfo = false;
				vvoDebugInfoInstance = null;
				vvoDebugInfoType = null;
			}
		}

		/// <summary>
		/// Releases the COM object and turns output off; does nothing when output was never
		/// enabled.
		/// </summary>
		private void closeDebugWindow()
		{
			if (bGenerateDebugInfo)
			{
				bGenerateDebugInfo = false;
				_debugInfo.GenerateDebugInfo = false;
				Debug.Assert(vvoDebugInfoInstance != null);
				
				int refInt = Marshal.ReleaseComObject(vvoDebugInfoInstance);
				
				vvoDebugInfoInstance = null;
				vvoDebugInfoType = null;
			}
		}

		/// <summary>
		/// Scan record plus the private probe state of one found device: its TCP state, the IP used
		/// for probing (workAddress, while Address may be renamed), the sub-address, flags from the
		/// who-is reply, the socket, and the bytes sent and received so far.
		/// </summary>
		public class extVvoDeviceScanData : VvoDeviceScanData
		{
			internal ScanTcpState state = ScanTcpState.idle;
			internal string workAddress = "";
			internal byte[] vvoSubAddress = new byte[0];
			internal bool bCom558 = false;
			internal bool bConnectionTypePppVpn;
			internal Guid communicationReference;
			internal bool bLegacyDevice = true;
			internal SocketStuff socket = new SocketStuff();
			internal string LastError = "";
			internal int startTime;
			internal byte[] txBytes = new byte[0];
			internal byte[] rxBytes = new byte[0];

			/// <summary>
			/// Builds " a b c ..." and then drops the leading space.
			/// </summary>
			public override string ToString()
			{
				string res = "";
				res = res + " " + base.ToString();
				res += string.Format(" isLegacyDevice: {0}", bLegacyDevice);
				res = res + " state: " + state.ToString();
				res = res + " workAddress: " + workAddress;
				res = res + " bCom558: " + bCom558.ToString();
				res = res + " bConnectionTypePppVpn: " + bConnectionTypePppVpn.ToString();
				res = res + " vvoSubAddress: " + ByteArray.BytesToHex(vvoSubAddress);
                res = res + " socketHandle: " + socket.SocketHandle.ToString();
                if (res != "")
					res = res.Substring(1);
				return res;
			}
		}

		#endregion debug interface

		#region debug and debug interface
		private object semaphoreDebugInfo = new object();

		/// <summary>
		/// Sends one debug record to the COM sink; returns at once when output is off. The lock
		/// serialises callers from any thread, and each record carries the time-stamped events
		/// plus, when the adapter monitor can be taken, a snapshot of channels, scan and settings.
		/// </summary>
		private void notifyDebugEvent(string szReqEvent = "", string szChnEvent = "")
		{
			if (!bGenerateDebugInfo)
				return;

			lock (semaphoreDebugInfo)
			{
				string szRoutine = "EthernetAdapter " + debugDtmName;
				string szConfigInfo = "";
				string szScanInfo = "";
				string szCommonInfo = "";
				String szNow;
				DateTime now;
				now = DateTime.Now;
				szNow = String.Format("{0:HH}:{0:mm}:{0:ss}.{0:fff}", now);
				if (szReqEvent != "")
				{
					// Request events lose one trailing CRLF and channel events get one; both are
					// prefixed with the time as HH:mm:ss.fff.
					if (szReqEvent.Length >= 3 && szReqEvent.EndsWith("\r\n")) szReqEvent = szReqEvent.Substring(0, (szReqEvent.Length - 2));
					szReqEvent = szNow + " " + szReqEvent;
				}
				if (szChnEvent != "")
				{
					if (!szChnEvent.EndsWith("\r\n")) szChnEvent = szChnEvent + "\r\n";
					szChnEvent = szNow + " " + szChnEvent;
				}

				// TryEnter succeeds on the DoJobs thread, which already holds the monitor, and on
				// threads that find it free. A thread that finds DoJobs busy sends placeholder
				// text instead of waiting.
				if (Monitor.TryEnter(this))
				{
					int intNow = Environment.TickCount;
					szConfigInfo = "";
					foreach (ConnectionData connData in ListOfChannels.Values)
					{
						// Elapsed milliseconds since the channel's StartTime, using the same
						// wrap-safe subtraction as hasTimeoutOccurred.
						int iElapsed = ((intNow - connData.StartTime) & tickCountBitMask);
						szConfigInfo = szConfigInfo + connData.ToString()
							+ "timeElapsed: " + iElapsed.ToString() + "\r\n\r\n";
					}

					szScanInfo = "scanState: " + condScan.ToString() + "\r\n";
					szScanInfo = szScanInfo + "cancelScan: " + bCancelScan.ToString() + "\r\n";
					szScanInfo = szScanInfo + "idxNetworkAdapter: " + idxNetworkAdapter.ToString() + "\r\n";
					szScanInfo = szScanInfo + "broadcastRetryCnt: " + broadcastRetryCnt.ToString() + "\r\n";
					if (networkAdapters != null)
					{
						szScanInfo += "\r\nnetworkAdapters:\r\n";
						foreach (NetworkAdapter_t networkAdapter in networkAdapters)
						{
							szScanInfo = szScanInfo +
								"BroadcastAddr:" + networkAdapter.szBroadcastAddr + " " +
								"ConnectionTypePppVpn:" + networkAdapter.bConnectionTypePppVpn.ToString() + "\r\n";
						}
					}
					if (scanFoundDevices != null)
					{
						szScanInfo += "\r\nfound devices:\r\n";
						foreach (extVvoDeviceScanData extVvoDeviceScanInfo in scanFoundDevices)
						{
							szScanInfo = szScanInfo + extVvoDeviceScanInfo.ToString() + "\r\n";
						}
					}

					szCommonInfo = "readyForIncomingRequests:\t" + bReadyForIncomingRequests.ToString() + "\r\n";
					szCommonInfo = szCommonInfo + "prepareToReleaseRequested:\t" + prepareToReleaseRequested.ToString() + "\r\n";
					szCommonInfo = szCommonInfo + "RouterIpAddresses:\t" + sRouterIpAddresses + "\r\n";
					szCommonInfo = szCommonInfo + "LogFilePath:\t" + sLogFilePath + "\r\n";
					szCommonInfo = szCommonInfo + "LogFileName:\t" + sLogFileName + "\r\n";
					Monitor.Exit(this);
				}
				else
				{
					szConfigInfo = "currently no info - semaphore not locked";
					szScanInfo = "currently no info - semaphore not locked";
					szCommonInfo = "currently no info - semaphore not locked";
				}

				// Calls OutputDebugInfo with seven strings. An empty event string leaves that slot
				// empty, which refreshDebugInfo uses to send only the status snapshot; errors go
				// only to Debug output.
				try
				{
					vvoDebugInfoType.InvokeMember(
					"OutputDebugInfo",
					BindingFlags.Public | BindingFlags.InvokeMethod,
					null,
					vvoDebugInfoInstance,
					new object[] {
							szRoutine,
							"",
							szConfigInfo,
							szScanInfo,
							szCommonInfo,
							szReqEvent,
							szChnEvent});
				}
				catch (Exception e)
				{
                    Debug.WriteLine("OutputDebugInfo, error occured: " + e.Message);
				}
			}
		}

		/// <summary>
		/// Sends a status snapshot with no event text.
		/// </summary>
		private void refreshDebugInfo()
		{
			notifyDebugEvent("", "");
		}

		#endregion debug and debug
	}
}
