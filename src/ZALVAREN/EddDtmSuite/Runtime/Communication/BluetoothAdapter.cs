/*
 * Runs Bluetooth LE links to devices for the DTM. Public calls from any thread only queue requests
 * or set flags, while DoJobs does the work: each call takes at most one queued request, then
 * advances either every connection or a running scan (never both), and finishes a pending release.
 * A connection moves from connectTo through pairing, and possibly a wait for the host's PIN, to
 * connected. A transaction takes it to doTransaction and back, and closing or abort removes it.
 * Results go out both as events and through each request's OnCompleted callback. The connections
 * list is shared with other threads under its own lock, and DoJobs itself runs under lock(this).
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BluetoothLe;
using Communication.BaseClasses;
using Communication.Data;
using Communication.Enumerations;
using Communication.Logic;
using Communication.WhoIs;
using CommSupportLib.Data;
using CommSupportLib.Logic;
using CommunicationComponentInterface;
using CommunicationComponentInterface.Data;
using CommunicationComponentInterface.Enumerations;
using CommunicationComponentInterface.Interfaces;
using ZALVAREN.Vvo;

namespace ZALVAREN.EddDtmSuite.Runtime.Communication
{
	/// <summary>
	/// Connects the DTM to devices over Bluetooth LE, with the same contract as the
	/// EthernetAdapter: requests are queued, DoJobs works them off, results come back as events.
	/// The VVO telegrams are the same as over TCP; the radio's link carries them.
	/// </summary>
	public partial class BluetoothAdapter : CommAdapterBase, ICommunicationAdapter, global::BluetoothAdapter.ICommAdapterForDebugInfo
	{
		/// <summary>
		/// Milliseconds a scan listens for advertisements.
		/// </summary>
		private const int ScanDuration = 5000;
		/// <summary>
		/// Given to every CommServer and reported to the channel in the connect response.
		/// </summary>
		private const int ResponseTimeout = 10000;

		private BleCentral central = null;
		/// <summary>
		/// Keyed by CommunicationReference. Adds, removes and reads from other threads lock it, and
		/// only BluetoothConnectionData entries are ever added.
		/// </summary>
		private SortedList<Guid, ConnectionData> connections = new SortedList<Guid, ConnectionData>();
		/// <summary>
		/// Any state other than idle makes DoJobs run the scan instead of the connection jobs.
		/// </summary>
		private ScanState condScan = ScanState.idle;
		private List<VvoDeviceScanData> scanFoundDevices = null;
		private Stopwatch scanTimer = null;
		private bool bInitialized = false;
		/// <summary>
		/// lock(this) is reentrant on the same thread, so this flag is what stops a handler raised
		/// inside DoJobs from starting a nested cycle.
		/// </summary>
		private bool bInCyclicJobs = false;
		private bool prepareToReleaseRequested = false;
		private global::BluetoothAdapter.DebugInfoProvider _debugInfo;
		private ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary;
		/// <summary>
		/// Host answers to PIN requests; see the authenticationResponse case for how they are
		/// matched to a connection.
		/// </summary>
		private Queue<AuthenticationResponseData> authenticationResponseDataList = new Queue<AuthenticationResponseData>();

		public string LogFileName { get; set; }
		public string LogFilePath { get; set; }

		/// <summary>MAC address of the dongle to use; empty takes any.</summary>
		public string PrefDongleAddress { get; set; } = "";
		public string PrefDongleDeviceId { get; set; } = "";
		public string DongleAddress { get; private set; } = "";
		public string ComPort { get; private set; } = "";
		public string DongleManufacturer { get; private set; } = "";
		public string DongleDeviceType { get; private set; } = "";
		public string DongleSwVersion { get; private set; } = "";
		public string DongleCapabilities { get; private set; } = "";
		public string DongleDeviceId { get; private set; } = "";
		public int NumSupportedConnections { get; private set; }

		public dtmCommStates DtmCommState { get; private set; } = dtmCommStates.uninitialized;

		public TemporaryInterfaces.ITextProvider Dictionary
		{
			get { return dictionary; }
		}

		public SortedList<Guid, ConnectionData> Connections
		{
			get { return connections; }
		}

		/// <summary>The connections as the DTM's channel looks them up by communication reference.</summary>
		public Dictionary<Guid, BluetoothConnectionData> BluetoothConnections
		{
			get
			{
				lock (connections)
				{
					// Returns a new dictionary on every call, so changes to the links afterwards
					// do not show in it.
					return connections.Values.OfType<BluetoothConnectionData>().ToDictionary(c => c.CommunicationReference);
				}
			}
		}

		/// <summary>The connection the radio is held for: the one whose connect waits for its PIN; Guid.Empty when none.</summary>
		public Guid TimeWindowOwnerCommunicationReference
		{
			// SortedList orders by Guid, so with several connections waiting, the one with the
			// smallest reference is returned.
			get { lock (connections) return connections.Values.FirstOrDefault(c => c.State == ConnState.authenticationResponse)?.CommunicationReference ?? Guid.Empty; }
		}

		/// <summary>True while the owner waits for the user's PIN, so the radio's time window cannot pass on.</summary>
		public bool TimeWindowChangeBlocked
		{
			get { return TimeWindowOwnerCommunicationReference != Guid.Empty; }
		}

		public ScanState StateOfScan
		{
			get { return condScan; }
			set { condScan = value; }
		}

		public ScanState ScanState
		{
			get { return condScan; }
		}

		public DeviceScanRequestParameter ScanRequest { get; set; }

		public bool CancelScan { get; set; }

		public bool PrepareToReleaseRequested
		{
			get { return prepareToReleaseRequested; }
		}

		/// <summary>
		/// Reported as the request length in every connect response; MaxRespLen is reported as the
		/// response length.
		/// </summary>
		public int MaxReqLen { get { return 240 + 2; } }
		public int MaxRespLen { get { return 250 + 3; } }

		public event ReleasePreparedEventHandler OnPreparedToRelease;
		public event ConnectResponseEventHandler OnConnectResult;
		public event TransactionResponseEventHandler OnTransactionResult;
		public event DisconnectResponseEventHandler OnDisconnectResult;
		public event AbortEventHandler OnAbort;
		public event DeviceScanResponseEventHandler OnDeviceScanResult;
		public event ProgressEventHandler OnScanProgress;
		public event AuthenticationRequestEventHandler OnAuthenticationDataRequest;
		public event AuthenticationSuccess OnAuthenticationSuccess;

		/// <summary>The host's answer to OnAuthenticationDataRequest; the waiting connect takes it in DoJobs.</summary>
		public void AuthenticationDataResponse(string serialNumber, AuthenticationMethod selection, string data, bool canceled, bool saveOnPC)
		{
			// Called from the host's thread, hence the lock; the answer takes effect on a later
			// DoJobs call.
			lock (authenticationResponseDataList)
			{
				authenticationResponseDataList.Enqueue(new AuthenticationResponseData { SerialNumber = serialNumber, Selection = selection, Data = data, Canceled = canceled, SaveOnPc = saveOnPC });
			}
		}

		/// <summary>
		/// Opens the Bluetooth radio (the preferred dongle, if one is set); without it no request
		/// is taken and error tells why.
		/// </summary>
		public bool Initialize(
			string xmlPath,
			string debugDtmName,
			Dictionary<string, string> busSpecificProperties,
			ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider textDictionary,
			ZALVAREN.EddDtmSuite.Runtime.KeyStorage keyStorage,
			out string error)
		{
			// Same lock as DoJobs, so the radio cannot be swapped during a cycle.
			lock (this)
			{
				dictionary = textDictionary;
				error = null;
				_debugInfo = new global::BluetoothAdapter.DebugInfoProvider(debugDtmName, this);

				central = BleCentral.Open(PrefDongleAddress);
				// bInitialized stays false here, so DoJobs returns at once and nothing is
				// processed.
				if (central == null)
				{
					error = "Bluetooth dongle " + PrefDongleAddress + " not found";
					_debugInfo.NotifyDebugEvent("", "Initialize: " + error);
					return false;
				}
				DongleAddress = central.DongleAddress;
				ComPort = central.ComPort;
				DongleManufacturer = central.Manufacturer;
				DongleDeviceType = central.DeviceType;
				DongleSwVersion = central.SwVersion;
				DongleCapabilities = central.Capabilities;
				DongleDeviceId = central.DeviceId;
				NumSupportedConnections = central.NumSupportedConnections;

				prepareToReleaseRequested = false;
				bInitialized = true;
				AcceptRequests = true;
				DtmCommState = dtmCommStates.commPtrSet;
				_debugInfo.NotifyDebugEvent("", "Initialize: dongle " + DongleAddress + " on " + ComPort);
				return true;
			}
		}

		/// <summary>
		/// Only raises flags. DoJobs then fails or closes every link and ends the scan, and reports
		/// preparedToRelease once nothing is left.
		/// </summary>
		public void PrepareToRelease()
		{
			_debugInfo?.NotifyDebugEvent("", "PrepareToRelease");
			AcceptRequests = false;
			prepareToReleaseRequested = true;
			DtmCommState = dtmCommStates.prepareToReleaseRequestPending;
		}

		public bool ConnectRequest(ConnectRequestParameter request)
		{
			return EnqueueRequest(request);
		}

		public bool TransactionRequest(TransactionRequestParameter request)
		{
			return EnqueueRequest(request);
		}

		public void DisconnectRequest(DisconnectRequestParameter request)
		{
			lock (connections)
			{
				// The request is stored on the connection as well as queued.
				if (connections.ContainsKey(request.CommunicationReference) && (connections[request.CommunicationReference] is BluetoothConnectionData))
					((BluetoothConnectionData)connections[request.CommunicationReference]).DisconnectRequest = request;
			}
			EnqueueRequest(request);
		}

		public bool DeviceScanRequest(DeviceScanRequestParameter request)
		{
			return EnqueueRequest(request);
		}

		public void CancelDeviceScanRequest()
		{
			// Read by DoScanJobs on its next pass. A canceled scan also suppresses the scan
			// results.
			CancelScan = true;
		}

		public void HandleTransactionResult(TransactionRequestParameter tReq, VvoConnectionState vciState, TransactionResponseData resp)
		{
			OnTransactionResult?.Invoke(tReq.InvokeId, tReq.CommunicationReference, vciState, resp);
		}

		public void HandleDisconnectResult(DisconnectRequestParameter request)
		{
			OnDisconnectResult?.Invoke(request.InvokeId, request.CommunicationReference);
		}

		public void DoJobs()
		{
			bool informPrepared = false;
			lock (this)
			{
				// Does nothing before Initialize succeeds or after the release has completed.
				if (bInCyclicJobs || !bInitialized)
					return;
				bInCyclicJobs = true;

				TakeRequest();
				// TakeRequest runs first, so a connect taken here is handled by DoConnectionJobs
				// in the same call.
				if (condScan == ScanState.idle)
					DoConnectionJobs();
				else
					DoScanJobs();

				// Release completes only when no connection, queued request or scan is left.
				if (prepareToReleaseRequested && (connections.Count == 0) && (QueuedRequests == 0) && (condScan == ScanState.idle))
				{
					bInitialized = false;
					DtmCommState = dtmCommStates.preparedToRelease;
					informPrepared = true;
				}
				bInCyclicJobs = false;
			}
			// The event is raised outside the lock, so its handler can call back into the adapter.
			if (informPrepared)
			{
				_debugInfo.NotifyDebugEvent("", "preparedToRelease");
				OnPreparedToRelease?.Invoke();
			}
		}

		/// <summary>
		/// Starts the request at the head of the queue once its connection (or the scan) is free;
		/// requests for unknown connections are answered at once.
		/// </summary>
		private void TakeRequest()
		{
			// Decides whether a queued request may start now: a scan only when none is running, a
			// connect always, and a transaction or disconnect only when its connection is unknown
			// or connected. Requests for a connection that is still busy wait.
			RequestData request = DequeueRequest(r =>
			{
				if (r is DeviceScanRequestParameter)
					return condScan == ScanState.idle;
				// Guid.Empty is never a key, so a request of another type counts as unknown.
				Guid reference = (r as TransactionRequestParameter)?.CommunicationReference ?? (r as DisconnectRequestParameter)?.CommunicationReference ?? Guid.Empty;
				return (r is ConnectRequestParameter) || !connections.ContainsKey(reference) || (connections[reference].State == ConnState.connected);
			});

			switch (request)
			{
				case null:
					break;

				case ConnectRequestParameter connectRequest:
					// Each connect gets a fresh reference, so two connects to the same address
					// make two separate connections.
					BluetoothConnectionData connData = new BluetoothConnectionData
					{
						CommunicationReference = Guid.NewGuid(),
						ActiveRequest = connectRequest,
						ConnectRequestParameter = connectRequest,
						Address = connectRequest.Address,
						// the channel writes "Random:AA-BB-..." for the device's "AA:BB:..."
						MacAddress = connectRequest.Address.Replace("Random:", "").Replace("-", ":"),
						StartTime = Environment.TickCount,
						State = ConnState.connectTo
					};
					lock (connections)
					{
						connections.Add(connData.CommunicationReference, connData);
					}
					_debugInfo.NotifyDebugEvent("", "ConnectRequest\r\n" + connectRequest);
					break;

				case TransactionRequestParameter transactionRequest:
					// The predicate has already let the request through, so a known connection is
					// connected here and can take the transaction.
					if (connections.ContainsKey(transactionRequest.CommunicationReference))
					{
						connections[transactionRequest.CommunicationReference].ActiveRequest = transactionRequest;
						connections[transactionRequest.CommunicationReference].State = ConnState.doTransaction;
					}
					else
					{
						// A transaction for an unknown connection is answered at once as offline,
						// through both the event and the callback.
						TransactionResponseData response = new TransactionResponseData
						{
							InvokeId = transactionRequest.InvokeId,
							TransactionId = transactionRequest.TransactionId,
							Cmd = transactionRequest.Cmd,
							CommunicationReference = transactionRequest.CommunicationReference,
							SubAddress = transactionRequest.SubAddress,
							ErrorMessage = dictionary.Text("Jordan_sId_160316_080434"),
							Success = false
						};
						HandleTransactionResult(transactionRequest, VvoConnectionState.Offline, response);
						transactionRequest.OnCompleted?.Invoke(response);
					}
					break;

				case DisconnectRequestParameter disconnectRequest:
					if (connections.ContainsKey(disconnectRequest.CommunicationReference))
					{
						connections[disconnectRequest.CommunicationReference].ActiveRequest = disconnectRequest;
						connections[disconnectRequest.CommunicationReference].State = ConnState.closing;
					}
					else
					{
						// Disconnecting an unknown connection counts as already done.
						HandleDisconnectResult(disconnectRequest);
						disconnectRequest.OnCompleted?.Invoke(new DisconnectResponseData { InvokeId = disconnectRequest.InvokeId, CommunicationReference = disconnectRequest.CommunicationReference });
					}
					break;

				case DeviceScanRequestParameter scanRequest:
					ScanRequest = scanRequest;
					CancelScan = false;
					condScan = ScanState.scanBegin;
					_debugInfo.NotifyDebugEvent("", "ScanRequest\r\n" + scanRequest);
					break;
			}
		}

		private void DoConnectionJobs()
		{
			// Iterates over a copy, because closing, abort and failed connects remove entries
			// while the loop runs.
			foreach (BluetoothConnectionData connData in connections.Values.ToList())
			{
				switch (connData.State)
				{
					case ConnState.connectTo:
						// A new CommServer for every connect attempt; Terminate drops it again.
						connData.CommServer = new CommServer { ResponseTimeout = ResponseTimeout };
						if (prepareToReleaseRequested)
						{
							connData.LastError = dictionary.Text("AuthorA_sId_180226_084322");   //"Closing connections."
							// SendConnectResponse fails the connect and removes the connection,
							// because LastError is set.
							SendConnectResponse(connData);
						}
						else if (connData.CommServer.ConnectViaBluetooth(central, connData.MacAddress))
						{
							connData.VvmLog = OpenLogFile(connData.MacAddress);
							connData.ConnectionState = ConnectionStateBluetooth.Connected;
							// The first attempt is made without a PIN; Pair asks the host only if
							// that fails.
							Pair(connData, null);
						}
						else
						{
							_debugInfo.NotifyDebugEvent(connData.CommServer.LastError, "");
							connData.LastError = dictionary.Text("AuthorB_vdsID_29");
							SendConnectResponse(connData);
						}
						break;

					case ConnState.authenticationResponse:
						AuthenticationResponseData answer = null;
						lock (authenticationResponseDataList)
						{
							// Only the head of the queue is looked at, and it is taken only if its
							// serial number matches this connection.
							if ((authenticationResponseDataList.Count != 0) && (authenticationResponseDataList.Peek().SerialNumber == connData.WhoIsZalvarenIdentity.SerialNo))
								answer = authenticationResponseDataList.Dequeue();
						}
						if ((answer != null) && !answer.Canceled)
							Pair(connData, answer.Data);
						else if ((answer != null) || prepareToReleaseRequested)
						{
							connData.LastError = dictionary.Text(answer != null ? "AuthorB_vdsID_29" : "AuthorA_sId_180226_084322");
							SendConnectResponse(connData);
						}
						break;

					case ConnState.connected:
						// a pending release closes idle links
						if (prepareToReleaseRequested)
						{
							connData.LastError = dictionary.Text("AuthorA_sId_180226_084322");
							// The abort case handles this on the next DoJobs call: it disconnects,
							// raises OnAbort and removes the connection.
							connData.State = ConnState.abort;
						}
						break;

					case ConnState.doTransaction:
						DoTransaction(connData);
						break;

					case ConnState.closing:
						Terminate(connData);
						// Set by TakeRequest when it moved the connection to closing.
						DisconnectRequestParameter disconnectRequest = (DisconnectRequestParameter)connData.ActiveRequest;
						DisconnectResponseData resp = new DisconnectResponseData { InvokeId = disconnectRequest.InvokeId, CommunicationReference = connData.CommunicationReference };
						_debugInfo.NotifyDebugEvent("", "DisconnectResponse InvokeId:" + resp.InvokeId);
						HandleDisconnectResult(disconnectRequest);
						disconnectRequest.OnCompleted?.Invoke(resp);
						Remove(connData);
						break;

					case ConnState.abort:
						Terminate(connData);
						_debugInfo.NotifyDebugEvent("", "OnAbort() communicationReference:" + connData.CommunicationReference + ", reason:" + connData.LastError);
						OnAbort?.Invoke(connData.CommunicationReference, connData.LastError);
						Remove(connData);
						break;
				}
			}
		}

		/// <summary>
		/// The radio's pairing step: a device that wants a PIN carries nothing until paired with the right one, so the
		/// host is asked for it (again after a wrong one) and the connect waits in authenticationResponse.
		/// </summary>
		private void Pair(BluetoothConnectionData connData, string pin)
		{
			BleAdvertisement peer;
			connData.LastError = "";
			// A null pin means pairing without a PIN; peer is kept either way, because the
			// identity is decoded from it below.
			bool paired = central.Pair(connData.MacAddress, pin, out peer);
			connData.Advertisement = peer;
			if (paired)
			{
				if (pin != null)
					OnAuthenticationSuccess?.Invoke(connData.WhoIsZalvarenIdentity.SerialNo, AuthenticationMethod.None, pin);
				connData.State = ConnState.connected;
				SendConnectResponse(connData);
				return;
			}
			// Counts only rejected user PINs. Example: a failed try without a PIN leaves 0, and a
			// wrong PIN makes 1, which the PIN dialog shows as a failed pairing.
			if (pin != null)
				connData.PskAttemptsCount++;
			connData.PskUserEntry = pin ?? "";
			// The identity is decoded again on every failure; its serial number ties the host's
			// answer to this connection.
			connData.WhoIsZalvarenIdentity = new WhoIsZalvarenModel();
			connData.WhoIsZalvarenIdentity.DecodeWhoIsZalvaren(peer?.ManufacturerData ?? "");
			// Without an advertisement or a host to ask, no PIN can be obtained and the connect
			// fails.
			if ((peer == null) || (OnAuthenticationDataRequest == null))
			{
				connData.LastError = dictionary.Text("AuthorB_vdsID_29");
				SendConnectResponse(connData);
				return;
			}
			connData.State = ConnState.authenticationResponse;
			_debugInfo.NotifyDebugEvent("", "OnAuthenticationDataRequest(serialNumber:" + connData.WhoIsZalvarenIdentity.SerialNo + ", attempts:" + connData.PskAttemptsCount + ")");
			// The prompt text gets the serial number in place of {0}.
			OnAuthenticationDataRequest(connData.WhoIsZalvarenIdentity.SerialNo, AuthenticationMethod.None, connData.PskAttemptsCount,
				dictionary.Text("AuthorC_sId_160419_150848").Replace("{0}", connData.WhoIsZalvarenIdentity.SerialNo), connData.PskUserEntry, 0);
		}

		private void DoTransaction(BluetoothConnectionData connData)
		{
			// Set by TakeRequest together with the doTransaction state.
			TransactionRequestParameter request = (TransactionRequestParameter)connData.ActiveRequest;
			TransactionResponseData resp = new TransactionResponseData
			{
				InvokeId = request.InvokeId,
				Cmd = request.Cmd,
				CommunicationReference = connData.CommunicationReference,
				SubAddress = request.SubAddress,
				TransactionId = request.TransactionId
			};
			try
			{
				byte[] txBytes = VvoRequestCreator.BuildRequestBytes(request, request.SubAddress);
				connData.VvmLog?.WriteRequest(ByteArray.BytesToHex(txBytes));
				// Send and receive run within this DoJobs call, so the cycle waits for the reply.
				if (!connData.CommServer.SendRequest(txBytes, CommunicationRoute.Bluetooth))
					throw new IOException("Error while sending: " + connData.CommServer.LastError);
				byte[] rxBytes;
				if (!connData.CommServer.ReceiveResponse(out rxBytes))
					throw new IOException("Error while reception: " + connData.CommServer.LastError);
				connData.VvmLog?.WriteResponse(ByteArray.BytesToHex(rxBytes));
				byte[] frame = new byte[rxBytes.Length - 1];
				Array.Copy(rxBytes, frame, frame.Length);
				// The last byte is the CRC over all bytes before it, and a reply needs at least
				// the transaction id, the length and the CRC.
				if ((rxBytes.Length < 3) || (VvoConst.VvoCRC(frame) != rxBytes[rxBytes.Length - 1]))
					throw new IOException("Invalid response! CRC mismatch.");

				// [transactionId][len][data][CRC]: len counts itself and the CRC byte
				resp.TransactionId = rxBytes[0];
				// Example: a 5-byte reply with 4 in its second byte gives 2 data bytes, copied
				// from index 2.
				resp.Data = new byte[rxBytes[1] - 2];
				Array.Copy(rxBytes, 2, resp.Data, 0, resp.Data.Length);
				resp.Success = true;
				connData.StartTime = Environment.TickCount;
				connData.State = ConnState.connected;
			}
			catch (Exception e)
			{
				_debugInfo.NotifyDebugEvent(string.Format("{0}: {1}", connData.State, e.Message), "");
				connData.LastError = dictionary.Text("authorC_sId_130711_110447");   //"Communication error."
				resp.Success = false;
				resp.ErrorMessage = connData.LastError;
				connData.State = ConnState.abort;
			}
			_debugInfo.NotifyDebugEvent("", string.Format("TransactionResponse({0}) InvokeId:{1}\r\n{2}", resp.Success ? "+" : "-", resp.InvokeId, resp));
			// Cleared before the result goes out, so the connection is free for its next request.
			connData.ActiveRequest = null;
			HandleTransactionResult(request, resp.Success ? VvoConnectionState.operational : VvoConnectionState.down, resp);
			request.OnCompleted?.Invoke(resp);
		}

		/// <summary>An empty LastError means the link is up; otherwise the connection is dropped.</summary>
		private void SendConnectResponse(BluetoothConnectionData connData)
		{
			// Pair clears LastError before each attempt, so only an error set since then counts.
			bool success = string.IsNullOrEmpty(connData.LastError);
			ConnectRequestParameter request = connData.ConnectRequestParameter;
			ConnectResponseData resp = new ConnectResponseData
			{
				InvokeId = request.InvokeId,
				Success = success,
				CommunicationReference = connData.CommunicationReference,
				BusType = "BLE",
				DataRequestLen = MaxReqLen,
				DataResponseLen = MaxRespLen,
				ResponseTimeout = ResponseTimeout,
				WorkAddress = connData.Address,
				ErrorMessage = connData.LastError
			};
			_debugInfo.NotifyDebugEvent("", string.Format("ConnectResponse({0}) InvokeId:{1}\r\n{2}", success ? "+" : "-", request.InvokeId, resp));
			connData.ActiveRequest = null;
			OnConnectResult?.Invoke(request.InvokeId, connData.CommunicationReference, success ? VvoConnectionState.operational : VvoConnectionState.down, resp);
			request.OnCompleted?.Invoke(resp);
			// A failed connect is disconnected and removed at once, so the channel never sees its
			// reference again.
			if (!success)
			{
				Terminate(connData);
				Remove(connData);
			}
		}

		private void Terminate(BluetoothConnectionData connData)
		{
			// Fields are nulled after use, so a second call does nothing more.
			connData.ConnectionState = ConnectionStateBluetooth.Disconnecting;
			connData.CommServer?.DisconnectCommServer();
			connData.CommServer = null;
			connData.VvmLog?.Close();
			connData.VvmLog = null;
		}

		private void Remove(ConnectionData connData)
		{
			// A reference held elsewhere sees prepareToBeDeleted once the entry leaves the list.
			connData.State = ConnState.prepareToBeDeleted;
			lock (connections)
			{
				connections.Remove(connData.CommunicationReference);
			}
		}

		/// <summary>
		/// The radio listens for ScanDuration ms (or until the scan is canceled); each new device
		/// is reported at once in a provisional list, all of them in the final one.
		/// </summary>
		private void DoScanJobs()
		{
			switch (condScan)
			{
				case ScanState.scanBegin:
					// Results of an earlier scan are dropped.
					scanFoundDevices = new List<VvoDeviceScanData>();
					central.StartScan();
					scanTimer = Stopwatch.StartNew();
					OnScanProgress?.Invoke(ScanRequest.InvokeId, dictionary.Text("AuthorB_vdsID_1") + " ...", 0, true);
					condScan = ScanState.listeningForAdvertisements;
					break;

				case ScanState.listeningForAdvertisements:
					bool added = false;
					foreach (BleAdvertisement advertisement in central.TakeAdvertisements())
					{
						WhoIsZalvarenModel identity = new WhoIsZalvarenModel();
						identity.DecodeWhoIsZalvaren(advertisement.ManufacturerData ?? "");
						// only devices that tell who they are can be given a DTM
						if (!identity.NewDataSetAvailable)
							continue;
						// Every decoded advertisement is added as it arrives, with a finished scan
						// state.
						scanFoundDevices.Add(new VvoDeviceScanData
						{
							ScanState = VvoDeviceScanData.State.finished,
							Address = advertisement.Address,
							SerialNumber = identity.SerialNo,
							ManufacturerIdentificationCode = identity.Manufacturer,
							DeviceTypeID = identity.DeviceType,
							DtmTypeID = identity.DtmId,
							DeviceName = string.IsNullOrEmpty(identity.DeviceName) ? advertisement.LocalName : identity.DeviceName,
							Tag = string.IsNullOrEmpty(identity.DeviceTag) ? advertisement.Address : identity.DeviceTag,
							BusProtocol = "VVO",
							BusType = "BLE",
							Rssi = advertisement.Rssi
						});
						added = true;
					}
					// The scan ends on cancel, on a pending release or after ScanDuration.
					bool done = CancelScan || prepareToReleaseRequested || (scanTimer.ElapsedMilliseconds >= ScanDuration);
					// A provisional list is sent only when something was added and the scan goes
					// on; the final list follows in scanCompleted.
					if (added && !done)
						SendScanResponse(true);
					if (done)
					{
						central.StopScan();
						OnScanProgress?.Invoke(ScanRequest.InvokeId, dictionary.Text("AuthorB_vdsID_1"), 100, false);
						condScan = ScanState.scanCompleted;
					}
					else
					{
						// Example: after 2500 ms the progress is 2500*99/5000 = 49; it stays below
						// 100 until the scan stops.
						OnScanProgress?.Invoke(ScanRequest.InvokeId, dictionary.Text("AuthorB_vdsID_1") + " ...", (int)(scanTimer.ElapsedMilliseconds * 99 / ScanDuration), true);
					}
					break;

				case ScanState.scanCompleted:
					// The final list is sent on the pass after the stop; the next DoJobs call runs
					// connection jobs again.
					SendScanResponse(false);
					scanFoundDevices = null;
					ScanRequest = null;
					CancelScan = false;
					condScan = ScanState.idle;
					break;
			}
		}

		/// <summary>Like the Ethernet scan, a canceled scan reports nothing.</summary>
		private void SendScanResponse(bool isProvisional)
		{
			// The check also covers the final list, so a canceled scan neither raises
			// OnDeviceScanResult nor calls OnCompleted.
			if (CancelScan)
				return;
			DeviceScanList resultList = new DeviceScanList
			{
				InvokeId = ScanRequest.InvokeId,
				Success = true,
				IsProvisional = isProvisional,
				DeviceList = new List<VvoDeviceScanData>(scanFoundDevices)
			};
			_debugInfo.NotifyDebugEvent("", "ScanResponse InvokeId:" + resultList.InvokeId + "\r\n" + resultList);
			OnDeviceScanResult?.Invoke(resultList.InvokeId, resultList);
			// OnCompleted is called once, with the final list only.
			if (!isProvisional)
				ScanRequest.OnCompleted?.Invoke(resultList);
		}

		private VvmWriter OpenLogFile(string macAddress)
		{
			// Both the path and the name must be set, or no log is written.
			if (string.IsNullOrEmpty(LogFilePath) || string.IsNullOrEmpty(LogFileName))
				return null;
			// Example: name "dev" and MAC AA:BB:CC:DD:EE:FF give dev_AA-BB-CC-DD-EE-FF.vvm.
			string fileName = Path.Combine(LogFilePath, LogFileName + "_" + macAddress.Replace(":", "-") + ".vvm");
			try
			{
				return new VvmWriter(fileName);
			}
			catch (Exception e)
			{
				Debug.WriteLine(string.Format("Logfile error: {0} with {1}", e.Message, fileName));
				// A log that cannot be opened only disables logging, because VvmLog is always used
				// with null checks.
				return null;
			}
		}
	}
}
