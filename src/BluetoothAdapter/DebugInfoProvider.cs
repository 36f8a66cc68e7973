using System;
using System.Threading;
using System.Diagnostics;
using Communication.Data;

using TemporaryInterfaces;
using System.Collections.Concurrent;

namespace BluetoothAdapter
{
  internal class DebugInfoProvider : IDebugInfoProvider
  {
    // container for access to communication state info
    private ICommAdapterForDebugInfo _adapterForDebugInfo;

    /// <summary>
    /// Off by default, so NotifyDebugEvent returns at once until this is set.
    /// </summary>
    internal bool GenerateDebugInfo { get; set; } = false;
    /// <summary>
    /// -1 has all 32 bits set, so masking with it leaves the elapsed tick value unchanged.
    /// </summary>
    private const int tickCountBitMask = -1;
    private object _semaphoreDebugInfo = new object();
    private string _debugDtmName = String.Empty;

    internal DebugInfoProvider (string debugDtmName, ICommAdapterForDebugInfo adapterForDebugInfo)
    {
      // parameters
      _debugDtmName = debugDtmName;
      _adapterForDebugInfo = adapterForDebugInfo;
    }  // end DebugInfoProvider ()

    // method NotifyDebugEvent ()
    public void NotifyDebugEvent (string reqEvent="", string chnEvent="")
    {
      // only generate debug info, if this is required
      if (!GenerateDebugInfo)
        return;

      // Serializes concurrent notifications so each snapshot is built by one thread at a time.
      lock (_semaphoreDebugInfo)
      {
        // this function will be called, whenever any request or any channel event occurs
        // to collect comm info, all communication state variables MUST NOT be modifed in parallel by any other thread
        //   - during acquisition of values for all connections
        string thisAdapterName = "EthernetAdapter " + _debugDtmName;
        string connList = "";
        string scanInfo = "";
        string allTimers = "";
        // Time of day only, with milliseconds, such as 14:03:07.042.
        string timeInfo = string.Format ("{0:HH}:{0:mm}:{0:ss}.{0:fff}", DateTime.Now);

        // complete info on request or channel event
        if (reqEvent != "")
        {
          // complete - already contains "\r\n"
          if (reqEvent.Length >= 3 && reqEvent.EndsWith ("\r\n"))
            reqEvent = reqEvent.Substring(0, reqEvent.Length - 2);
          // add timeStamp
          reqEvent = timeInfo + " " + reqEvent;
        }
        // Channel events always end with "\r\n", unlike request events, whose trailing "\r\n" is
        // stripped.
        if (chnEvent != "")
        {
          // complete - not yet contains "\r\n"
          if (!chnEvent.EndsWith ("\r\n"))
            chnEvent = chnEvent + "\r\n";
          // add timeStamp
          chnEvent = timeInfo + " " + chnEvent;
        }

        // call methods exposed in main thread to obtain info on all communication state
        if (Monitor.TryEnter(this))
        {
          // Ticks are read once so every connection's elapsed time is measured against the same
          // moment.
          int currTicks = Environment.TickCount;
          connList = "";
          // call method exposed by main thread
          foreach (Communication.Data.ConnectionData connData in _adapterForDebugInfo.Connections.Values)
          {
            // Environment.TickCount wraps after about 24.9 days. Unchecked int subtraction still
            // gives the right gap across the wrap: start 2147483600 and now -2147483600 give 96
            // ms.
            int timeElapsed = (currTicks - connData.StartTime);
            connList += String.Format ("{0}timeElapsed: {1}\r\n\r\n", connData.ToString(), timeElapsed & tickCountBitMask);
          }

          // call method exposed by main thread
          scanInfo  = "scanState: " + _adapterForDebugInfo.StateOfScan.ToString () + "\r\n";
          scanInfo += "cancelScan: " + _adapterForDebugInfo.CancelScan.ToString () + "\r\n";

          Monitor.Exit(this);
        }
        else
        {
          // TryEnter does not block. If another thread holds the lock on this instance,
          // placeholder text is recorded instead of waiting for it.
          connList   = "currently no info - semaphore not locked";
          scanInfo   = "currently no info - semaphore not locked";
          allTimers  = "currently no info - semaphore not locked";
        }

        try
        {
        }
        catch (Exception ex) 
        { 
          Debug.WriteLine ("OutputDebugInfo, error occured: " + ex.Message);
        }
      }
    }  // end NotifyDebugEvent ()
  }
}
