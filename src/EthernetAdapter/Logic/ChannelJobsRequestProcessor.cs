/*
 * Advances a queue of pending communication requests by at most one step per call, working on the
 * request at its head. A connect request always creates a new connection entry in the idle state.
 * Transaction and disconnect requests are handed to their connection only when it is connected,
 * and a scan request only starts a scan when scanning is idle. Requests for a communication
 * reference with no connection entry are removed and answered at once. Accepted and discarded
 * requests are reported through DebugInfoProvider.NotifyDebugEvent, and results for discarded ones
 * go back through the adapter's result hooks and the request's own callback.
 */
using Communication.Data;
using Communication.Enumerations;
using EthernetAdapter.DebuggingInfo;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace EthernetAdapter.Logic
{
    internal class ChannelJobsRequestProcessor
    {
        /// <summary>
        /// Shared adapter state: the connection table, scan state and flags, text dictionary and
        /// the hooks that take results.
        /// </summary>
        private Communication.Interfaces.ICommAdapterForDataProvision _commAdapter = null;

        internal ChannelJobsRequestProcessor(Communication.Interfaces.ICommAdapterForDataProvision commAdapter)
        {
            this._commAdapter = commAdapter;
        }

        /// <summary>
        /// The head request is peeked first and dequeued only when it is actually taken on. A
        /// request whose connection or scan is busy therefore stays at the head, is examined again
        /// on the next call, and holds back the requests behind it.
        /// </summary>
        public void ToRefactor(Queue<CommunicationComponentInterface.Data.RequestData> requestList, DebugInfoProvider debugInfo)
        {
            if (requestList.Count <= 0) return;

            CommunicationComponentInterface.Data.RequestData requestData = requestList.Peek();

            switch (requestData)
            {
                // A connect request is never held back: it always gets a fresh connection entry,
                // and the connection logic takes over from the idle state.
                case CommunicationComponentInterface.Data.ConnectRequestParameter _:
                    CommunicationComponentInterface.Data.ConnectRequestParameter connectRequestParameter
                        = (CommunicationComponentInterface.Data.ConnectRequestParameter)requestList.Dequeue();

                    debugInfo.NotifyDebugEvent("", "ConnectRequest\r\n" + connectRequestParameter);

                    // This GUID is the communication reference by which later transaction and
                    // disconnect requests find this entry.
                    Guid connGuid = Guid.NewGuid();

                    // StartTime is the tick count the debug report subtracts to show elapsed time;
                    // the entry keeps the connect request as its active request.
                    ConnectionData connectionData = new ConnectionData()
                    {
                        CommunicationReference = connGuid,
                        ActiveRequest = connectRequestParameter,
                        ConnectRequestParameter = connectRequestParameter,
                        Address = connectRequestParameter.Address,
                        StartTime = Environment.TickCount,
                        State = ConnState.idle
                    };

                    this._commAdapter.Connections.Add(connGuid, connectionData);
                    break;

                case CommunicationComponentInterface.Data.TransactionRequestParameter _:
                    // Cast without dequeuing: the request is removed only if its connection can
                    // take it now.
                    CommunicationComponentInterface.Data.TransactionRequestParameter transactionRequest
                        = (CommunicationComponentInterface.Data.TransactionRequestParameter)requestData;

                    Guid commRef = transactionRequest.CommunicationReference;

                    if (this._commAdapter.Connections.ContainsKey(commRef))
                    {
                        ConnectionData connToWorkWith = this._commAdapter.Connections[commRef];
                        ConnState connectionState = connToWorkWith.State;

                        // Only a connected connection accepts a transaction; in any other state
                        // (e.g. idle or doTransaction) nothing changes and the request waits at
                        // the head.
                        switch (connectionState)
                        {
                            case ConnState.connected:
                                connToWorkWith.ActiveRequest = requestList.Dequeue();
                                // Because the state leaves connected, no further transaction or
                                // disconnect is accepted for this connection until it returns to
                                // connected.
                                connToWorkWith.State = ConnState.doTransaction;

                                debugInfo.NotifyDebugEvent("", "TransactionRequest\r\n" + connToWorkWith.ActiveRequest);
                                break;

                            default:
                                break;

                        }

                    }
                    else
                    {
                        // No connection has this reference, so the request can never run; it is
                        // removed and answered at once with a failure.
                        CommunicationComponentInterface.Data.TransactionRequestParameter transactionRequestParameter
                            = (CommunicationComponentInterface.Data.TransactionRequestParameter)requestList.Dequeue();

                        debugInfo.NotifyDebugEvent("", "(discarded) TransactionRequest\r\n" + transactionRequestParameter);

                        CommunicationComponentInterface.Data.TransactionResponseData response =
                            new CommunicationComponentInterface.Data.TransactionResponseData
                            {
                                InvokeId = transactionRequestParameter.InvokeId,
                                TransactionId = transactionRequestParameter.TransactionId,
                                ErrorMessage = this._commAdapter.Dictionary.Text("Jordan_sId_160316_080434"),
                                Success = false,

                                CommunicationReference = transactionRequestParameter.CommunicationReference,
                                SubAddress = transactionRequestParameter.SubAddress
                            };

                        debugInfo.NotifyDebugEvent("", "TransactionResponse(-) InvokeId:" + transactionRequestParameter.InvokeId + "\r\n" + response);

                        // The adapter hook gets the failed response, with an Offline connection
                        // state, before the requester's own callback gets the same response.
                        this._commAdapter.HandleTransactionResult
                        (
                            tReq: transactionRequestParameter,
                            vciState: CommunicationComponentInterface.Enumerations.VvoConnectionState.Offline,
                            resp: response
                        );

                        // OnCompleted is optional; when it is unset, only the adapter hook sees
                        // the response.
                        transactionRequestParameter.OnCompleted?.Invoke(response);
                    }
                    break;

                case CommunicationComponentInterface.Data.DisconnectRequestParameter _:
                    CommunicationComponentInterface.Data.DisconnectRequestParameter disconnectRequest
                        = (CommunicationComponentInterface.Data.DisconnectRequestParameter)requestData;

                    Guid commRefForDisconnect = disconnectRequest.CommunicationReference;

                    if (this._commAdapter.Connections.ContainsKey(commRefForDisconnect))
                    {
                        ConnectionData connToWorkWithDisconnect = this._commAdapter.Connections[commRefForDisconnect];
                        ConnState connectionState = connToWorkWithDisconnect.State;

                        switch (connectionState)
                        {
                            // As with transactions, only a connected connection takes the
                            // disconnect and moves to remoteClosing; in other states the request
                            // stays queued.
                            case ConnState.connected:
                                connToWorkWithDisconnect.ActiveRequest = requestList.Dequeue();
                                connToWorkWithDisconnect.State = ConnState.remoteClosing;

                                debugInfo.NotifyDebugEvent("", "DisconnectRequest\r\n" + connToWorkWithDisconnect.ActiveRequest);
                                break;

                            default:
                                break;

                        }

                    }
                    else
                    {
                        // A disconnect for an unknown reference is answered at once; the response
                        // sets only the invoke id and reference.
                        CommunicationComponentInterface.Data.DisconnectRequestParameter disconnectRequestParameter
                            = (CommunicationComponentInterface.Data.DisconnectRequestParameter)requestList.Dequeue();

                        debugInfo.NotifyDebugEvent("", "(discarded) DisconnectRequest\r\n" + disconnectRequestParameter);

                        CommunicationComponentInterface.Data.DisconnectResponseData response =
                            new CommunicationComponentInterface.Data.DisconnectResponseData
                            {
                                InvokeId = disconnectRequestParameter.InvokeId,

                                CommunicationReference = disconnectRequestParameter.CommunicationReference
                            };

                        debugInfo.NotifyDebugEvent("", "DisconnectResponse(-) InvokeId:" + disconnectRequestParameter.InvokeId + "\r\n" + response);

                        // As for transactions, the adapter hook runs before the requester's
                        // callback.
                        this._commAdapter.HandleDisconnectResult(disconnectRequestParameter);

                        disconnectRequestParameter.OnCompleted?.Invoke(response);
                    }

                    break;

                case CommunicationComponentInterface.Data.DeviceScanRequestParameter _:
                    // Only one scan runs at a time: while the scan state is anything other than
                    // idle, the scan request stays queued.
                    if (this._commAdapter.StateOfScan == ScanState.idle)
                    {
                        this._commAdapter.ScanRequest = (CommunicationComponentInterface.Data.DeviceScanRequestParameter)requestList.Dequeue();

                        // The cancel flag is cleared before the state becomes scanJobsRequested, so a
                        // cancel left from an earlier scan cannot stop this one.
                        this._commAdapter.CancelScan = false;
                        this._commAdapter.StateOfScan = ScanState.scanJobsRequested;

                        debugInfo.NotifyDebugEvent("", "ScanRequest\r\n" + this._commAdapter.ScanRequest);
                    }
                    break;

                default:
                    // Any other request type only trips this assertion in debug builds, and the
                    // request is not dequeued.
                    Debug.Assert(false, "internal error: unhandled request type");
                    break;

            } // end of 'switch'
        }
    }
}
