/*
 * Builds a text snapshot of the Ethernet adapter's state and forwards it, together with a
 * timestamped request or channel event, to an external debug-output object through a late-bound
 * reflection call. Callers such as the request processor call NotifyDebugEvent for each event, and
 * nothing is done unless GenerateDebugInfo has been set. All state is read through
 * ICommAdapterForDebugInfo, which also supplies the target type and instance for the call.
 * Concurrent calls run one at a time under a private lock. The state snapshot is only built when
 * the monitor on the provider itself can be taken without waiting.
 */
using System;
using System.Threading;
using static ZALVAREN.EddDtmSuite.Runtime.Communication.EthernetAdapter;

namespace EthernetAdapter.DebuggingInfo
{
    internal class DebugInfoProvider : TemporaryInterfaces.IDebugInfoProvider
    {
        /// <summary>
        /// Source of every value in the report and of the type and instance that receive the output
        /// call; set once in the constructor.
        /// </summary>
        private EthernetAdapter.Interfaces.ICommAdapterForDebugInfo _adapterForDebugInfo = null;

        /// <summary>
        /// Lock object that makes concurrent NotifyDebugEvent calls run one at a time, so each
        /// report is built and sent as a whole.
        /// </summary>
        private object _semaphoreDebugInfo = new object();

        private string _debugDtmName = string.Empty;

        /// <summary>
        /// Off by default; while false, NotifyDebugEvent returns at once, so callers can report
        /// events without checking this flag themselves.
        /// </summary>
        internal bool GenerateDebugInfo { get; set; } = false;

        private const int tickCountBitMask = -1;

        internal DebugInfoProvider(string debugDtmName,
                                    EthernetAdapter.Interfaces.ICommAdapterForDebugInfo adapterForDebugInfo
                                    )
        {
            _debugDtmName = debugDtmName;
            _adapterForDebugInfo = adapterForDebugInfo;
        }

        /// <summary>
        /// Either argument may be empty; an empty event is passed on as an empty string and gets no
        /// timestamp.
        /// </summary>
        public void NotifyDebugEvent(string reqEvent = "", string chnEvent = "")
        {
            if (false == GenerateDebugInfo) return; // early

            lock (_semaphoreDebugInfo)
            {
                string header = "EthernetAdapter " + _debugDtmName;
                string connInfo = "";
                string scanInfo = "";
                string gListenerStateInfo = "";

                // Time of request and channel event are specified at high precision
                string tsd = string.Format("{0:HH}:{0:mm}:{0:ss}.{0:fff}", DateTime.Now);

                // Example: at 14:03:07.042, "Read\r\n" becomes "14:03:07.042 Read", while a bare
                // "\r\n" (length 2) is too short to be trimmed and keeps its line break.
                if ("" != reqEvent)
                {
                    // Entfernen der abschliessenden CR+LF (wird im VC Log-Fenster automatisch gemacht)
                    if ((reqEvent.Length >= 3) && reqEvent.EndsWith("\r\n"))
                        reqEvent = reqEvent.Substring(0, reqEvent.Length - 2);

                    // Each request event is preceded by a timestamp
                    reqEvent = tsd + " " + reqEvent;
                }
                if ("" != chnEvent)
                {
                    // Hinzufuegen der CR+LF direkt auf Basisebene
                    if (!chnEvent.EndsWith("\r\n"))
                        chnEvent += "\r\n";

                    // Each channel event is preceded by a timestamp
                    chnEvent = tsd + " " + chnEvent;
                }

                // TryEnter does not wait: if another thread holds the monitor on this instance,
                // the three state sections get a placeholder text and only the events are sent.
                if (Monitor.TryEnter(this))
                {
                    // build device info
                    int tc = Environment.TickCount;

                    connInfo = "";

                    foreach (Communication.Data.ConnectionData connection in this._adapterForDebugInfo.Connections.Values)
                    {
                        // Milliseconds since the connection entry was created, e.g. 5000 - 2000 =
                        // 3000; in the default unchecked context the int subtraction still gives
                        // the right gap after TickCount wraps to negative.
                        int deltaTick = (tc - connection.StartTime) & tickCountBitMask;

                        connInfo += string.Format("{0}timeElapsed: {1}\r\n\r\n",
                            connection.ToString(),
                            (deltaTick));
                    }


                    // scan info
                    scanInfo = "scanState: " + this._adapterForDebugInfo.StateOfScan.ToString() + "\r\n";
                    scanInfo += "cancelScan: " + this._adapterForDebugInfo.CancelScan.ToString() + "\r\n";
                    scanInfo += "idxNetworkAdapter: " + this._adapterForDebugInfo.IdxNetworkAdapter.ToString() + "\r\n";
                    scanInfo += "broadcastRetryCnt: " + this._adapterForDebugInfo.BroadcastRetryCnt.ToString() + "\r\n";
                    // The adapter list and the found-device list may be null; their sections are
                    // then left out of the scan text.
                    if (null != this._adapterForDebugInfo.NetworkAdapters)
                    {
                        scanInfo += "\r\nnetworkAdapters:\r\n";
                        foreach (NetworkAdapter_t nwAdapter in this._adapterForDebugInfo.NetworkAdapters)
                        {
                            scanInfo += "BroadcastAddr:" + nwAdapter.szBroadcastAddr +
                                " ConnectionTypePppVpn:" + nwAdapter.bConnectionTypePppVpn.ToString() + "\r\n";
                        }
                    }
                    if (null != this._adapterForDebugInfo.ScanFoundDevices)
                    {
                        scanInfo += "\r\nfound devices:\r\n";
                        foreach (extVvoDeviceScanData deviceData in this._adapterForDebugInfo.ScanFoundDevices)
                        {
                            scanInfo += deviceData.ToString() + "\r\n";
                        }
                    }

                    gListenerStateInfo = "readyForIncomingRequests:\t" + this._adapterForDebugInfo.ReadyForIncomingRequests.ToString() +
                        "\r\nprepareToReleaseRequested:\t" + this._adapterForDebugInfo.PrepareToReleaseRequested.ToString() +
                        "\r\nRouterIpAddresses:\t" + this._adapterForDebugInfo.RouterIpAddresses +
                        "\r\nLogFilePath:\t" + this._adapterForDebugInfo.LogFilePath +
                        "\r\nLogFileName:\t" + this._adapterForDebugInfo.LogFileName + "\r\n";

                    // Released here, pairing with the successful TryEnter above.
                    Monitor.Exit(this);
                }
                else
                {
                    connInfo = "currently no info - semaphore not locked";
                    scanInfo = "currently no info - semaphore not locked";
                    gListenerStateInfo = "currently no info - semaphore not locked";
                }

                // hand info to VC
                try
                {
                    // Calls the public method OutputDebugInfo on the supplied instance by name;
                    // the seven arguments are positional: header, an empty string, connections,
                    // scan state, listener state, request event, channel event.
                    this._adapterForDebugInfo.VvoDebugInfoType.InvokeMember(
                        "OutputDebugInfo",
                        System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public,
                        null,
                        this._adapterForDebugInfo.VvoDebugInfoInstance,

                        new object[] { header, "", connInfo, scanInfo, gListenerStateInfo, reqEvent, chnEvent }
                    );
                }
                catch (Exception ex)
                {
                    // A failed output call is only written to the debugger output, so it does not
                    // propagate to the caller that reported the event.
                    System.Diagnostics.Debug.WriteLine("OutputDebugInfo, error occured: " + ex.Message);
                }
            } // endof 'lock (_semaphoreDebugInfo)'
        }
    }
}
