/*
 * Waits for the scan events that a NetCommWrapper raises for one scan request and turns them into
 * progress reports and a final scan response. The constructor subscribes to OnScanEvent, and the
 * caller sets the public Fdt121 and busCategory fields before events arrive, because they decide
 * which topic counts as the final answer. Progress events add to a running percentage. When the
 * final answer arrives, the handler passes the response data on according to the prefix of
 * invokeId, unsubscribes and raises OnFinished.
 */
using System;
using System.Linq;
using Jigfdt.Fdt100;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class ScanRequest
    {
        /// <summary>
        /// Selects which topics end the scan. When true, only "hart121" or "vvo121" are final, and
        /// when false only "hart" or "vvo". For a ScanByChannel request it also makes the handler
        /// write busCategory into the response XML.
        /// </summary>
        public bool Fdt121;
        /// <summary>
        /// Compared with one fixed GUID string. When it matches, the hart topics end the scan, and
        /// when it does not, the vvo topics do.
        /// </summary>
        public string busCategory;
        public string busType;
        public bool HardwareScan;
        /// <summary>
        /// Initialized to an empty string. No code in ScanRequest reads it.
        /// </summary>
        public string addressRange;
        public string invokeId;
        public string channelId;

        DtmContext context;
        NetCommWrapper commServer;
        ProgressManager progress;
        VvoCommWrapper.CommChannelClass channel;
        TextProvider dictionary;

        bool finished;
        int progressPercent;

        public event EventHandler OnFinished;

        /// <summary>
        /// Subscribes to the scan events only when commServer is not null. The ProgressManager is
        /// created from the context in every case, so context must not be null.
        /// </summary>
        public ScanRequest(string invokeId, NetCommWrapper commServer, DtmContext context, VvoCommWrapper.CommChannelClass channel, TextProvider dictionary)
        {
            this.commServer = commServer;

            this.context = context;

            this.invokeId = invokeId;
            this.channel = channel;

            this.dictionary = dictionary;

            addressRange = "";

            Fdt121 = false;
            busCategory = "";
            busType = "";
            HardwareScan = false;

            finished = false;

            progressPercent = 0;

            if (commServer != null) commServer.OnScanEvent += new NetCommWrapper.OnScanEventsDelegate(commServer_OnScanEvent);

            progress = new ProgressManager(context.SpecificFunctionContext.FdtContainer, context.DtmSystemTag);
        }

        #region Scan

        /// <summary>
        /// Handles every scan event until the final one. Topics that are not listed, and topics
        /// that do not match the current Fdt121 and busCategory settings, are ignored.
        /// </summary>
        private void commServer_OnScanEvent(object sender, string topic, string responseData)
        {
            bool finalResponse = false;

            switch (topic)
            {
                case "hart":
                    if (!Fdt121
                        && busCategory == "036D1498-387B-11D4-86E1-00E0987270B9")
                        finalResponse = true;
                    break;
                case "hart121":
                    if (Fdt121
                        && busCategory == "036D1498-387B-11D4-86E1-00E0987270B9")
                        finalResponse = true;
                    break;

                case "vvo":
                    if (!Fdt121
                        && busCategory != "036D1498-387B-11D4-86E1-00E0987270B9")
                        finalResponse = true;
                    break;
                case "vvo121":
                    if (Fdt121
                        && busCategory != "036D1498-387B-11D4-86E1-00E0987270B9")
                        finalResponse = true;
                    break;

                case "scanlist":  // must be evaluated separately
                    break;

                case "progress":
                    if (!finished)
                    {
                        // responseData is parsed as an integer increment, so non-numeric data
                        // throws here. When the running total reaches 100 or more it drops back to
                        // 5, for example 95 + 10 falls back to 5 rather than 105. Progress events
                        // are ignored once the scan has finished.
                        progressPercent += int.Parse(responseData);
                        if (progressPercent >= 100) progressPercent = 5;  // retry 
                        progress.NewProgress(
                            new ProgressInfo(CommJob.JobTypes.scanFdt, dictionary.Text("6140"),
                            progressPercent, true), true);
                    }
                    break;
            }

           
            // most of the time there are 2 responses expected: one from scanlist and one scanned from the bus
            if (finalResponse)
            {
                finished = true;
                // send progress to 100% if no retry happened before
                progress.NewProgress(
                           new ProgressInfo(CommJob.JobTypes.scanFdt, dictionary.Text("6140"),
                        100, false), true);

                // was the request supposed to add a device on the fly
                if (invokeId.StartsWith("ScanAddByInvokedFunction:")
                    || invokeId.StartsWith("ScanAddByUserControl"))
                {
                    // Add the scanned Devices to the tree
                    channel.EvalScanResponseAddChildren(responseData);
                }
                else
                    // or was the request a complete scan
                    if (invokeId.StartsWith("ScanByChannel:"))
                {
                    // The part after the prefix is passed on as the channel id. For
                    // "ScanByChannel:3" this is "3".
                    string channelIdFromMethod = invokeId.Substring("ScanByChannel:".Length);

                    if (Fdt121)
                    {
                        // Under FDT 1.2.1 the response is parsed as XML and passed as XML text to
                        // the container through IDtmScanEvents. If the container does not
                        // implement that interface, the response is dropped without a report.
                        FdtXmlDocument ResponseDoc = new FdtXmlDocument(responseData);

                        // Set busCategory in the Scan Response
                        ResponseDoc.SelectSingleElement("FDT/DevScanId:ScanIdentifications")
                            .SetAttribute("fdt:busCategory", busCategory);
                        
                        // return scan response to host
                        try
                        {
                            IDtmScanEvents events = context.SpecificFunctionContext.FdtContainer as IDtmScanEvents;
                            if (events != null)
                                events.OnScanResponse(channelIdFromMethod, ResponseDoc.Document.OuterXml);
                        }
                        catch (Exception exc)
                        {
                            // Errors raised by the host are only written to the debug output, so
                            // the handler still unsubscribes and raises OnFinished.
                            System.Diagnostics.Debug.WriteLine("+MainView ->DtmEvents.OnScanResponse Error:" + exc.Message);
                        }
                    }
                    else
                    {
                        // return scan response to host 
                        try
                        {
                            context.SpecificFunctionContext.DtmEvents.OnScanResponse(channelIdFromMethod, responseData);
                        }
                        catch (Exception exc)
                        {
                            System.Diagnostics.Debug.WriteLine("+MainView ->DtmEvents.OnScanResponse Error:" + exc.Message);
                        }
                    }
                }

                // Unsubscribing here means that later events, including a second final response,
                // are no longer handled.
                commServer.OnScanEvent -= commServer_OnScanEvent;

                if (OnFinished != null) OnFinished(this, new EventArgs());
            }
        }

        #endregion
    }
}
