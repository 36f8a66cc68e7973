/*
 * Read-only view of adapter state used to build debug reports: it adds scan, network-adapter and
 * listener fields to the data-provision interface, plus the type and instance that receive the
 * late-bound output call.
 */
using System;
using System.Collections.Generic;

namespace EthernetAdapter.Interfaces
{
    internal interface ICommAdapterForDebugInfo : Communication.Interfaces.ICommAdapterForDataProvision
    {
        int IdxNetworkAdapter { get; }
        int BroadcastRetryCnt { get; }
        ZALVAREN.EddDtmSuite.Runtime.Communication.EthernetAdapter.NetworkAdapter_t[] NetworkAdapters { get; }
        List<ZALVAREN.EddDtmSuite.Runtime.Communication.EthernetAdapter.extVvoDeviceScanData> ScanFoundDevices { get; }
        bool ReadyForIncomingRequests { get; }
        string RouterIpAddresses { get; }
        Type VvoDebugInfoType { get; }
        object VvoDebugInfoInstance { get; }
    }
}
