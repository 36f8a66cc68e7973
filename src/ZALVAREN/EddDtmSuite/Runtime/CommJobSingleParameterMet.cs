/*
 * Reads a device-state value in two rounds of uploads and turns it into one diagnosis value for
 * the "$DeviceState" item. initSpecialFunction builds the first packet, which fetches a status
 * number and a bit mask, and doSpecialFunction is then polled until it returns true. When the
 * first read completes, it keeps the status number, picks the mask and sends a second packet with
 * one slot for each set bit. When the second read completes, it takes the highest status icon
 * index over those slots and the status number, converts it and stores it in the item. If either
 * read fails, the item is marked as a communication error.
 */
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class CommJobSingleParameterMet : CommJobSingleParameter
    {
        /// <summary>
        /// Step of the two-round read; it stays uninitialized until initSpecialFunction sees
        /// "$DeviceState".
        /// </summary>
        private enum funcStates
        {
            uninitialized,
            upload1,
            upload2
        }

        private funcStates funcState;
        private string specialFunctionId;
        /// <summary>
        /// Status number read from slot 0 in the first round, kept so the second round can rank it
        /// against the per-bit values.
        /// </summary>
        private int devStat;
        /// <summary>
        /// Bit mask chosen in the first round; the second round walks the same bits to find the
        /// slots it filled.
        /// </summary>
        private ByteArray ba;

        public CommJobSingleParameterMet(JobRequestData initData, NetCommWrapper commServer, TextProvider dictionary,
            Transactions transactionsList, Parameters parameterList,
            DtmContext context, FdtSingleDeviceParameter singleDeviceParameterHandler)
            :
            base(initData, commServer, dictionary, transactionsList, parameterList, context,
                singleDeviceParameterHandler)
        {
            specialFunctionId = "";
            funcState = funcStates.uninitialized;
            devStat = 0;
        }

        protected override bool initSpecialFunction(string funcId)
        {
            specialFunctionId = funcId;
            // Every id is accepted and true is returned. Only "$DeviceState" builds a packet and
            // moves to upload1; any other id leaves funcState as it was.
            switch (specialFunctionId)
            {
                case "$DeviceState":
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    // Slot 0 is read back later as an integer and slot 1 as a byte array.
                    comm.AddParameter(0, 72, true, CommJob.IndexBytes("1,0"));
                    comm.AddParameter(1, 156, true, CommJob.IndexBytes("2,1,0"));

                    funcState = funcStates.upload1;
                    break;
            }

            return true;
        }

        protected override bool doSpecialFunction()
        {
            bool ret = false;
            switch (funcState)
            {
                case funcStates.upload1:
                    // PollAsync is false while the packet is pending, so the method returns false
                    // and is polled again.
                    if (comm.PollAsync())
                    {
                        this.commStatus = comm.GetCommStatus();
                        DtmItemListItem dtmItem = this.getItemFromList(specialFunctionId, itemList);
                        if (this.commStatus == 0)
                        {
                            devStat = comm.GetDataInt(0);

                            // For these device type ids a fixed one-byte mask replaces the array
                            // read from slot 1.
                            switch(this.context.DeviceTypeId)
                            {
                                case "160624":
                                case "160391":
                                case "161391":
                                    ba = new ByteArray(new byte[] { 0x01 });
                                    break;
                                case "160625":
                                    ba = new ByteArray(new byte[] { 0x05 });
                                    break;

                                default:
                                    ba = new ByteArray(comm.GetDataArray(1));
                                    break;
                            }

                            comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                            // The bit index runs to four times the length of StringValue. Each set
                            // bit i gets slot i+1 with index i+1, so a mask with bits 0 and 2 set
                            // asks for slots 1 and 3.
                            for (int i = 0; i < ba.StringValue.Length * 4; i++)
                            {
                                if (ba.GetBit(i))
                                {
                                    comm.AddParameter(i + 1, 157, true, CommJob.IndexBytes((i + 1).ToString()));
                                }
                            }

                            funcState = funcStates.upload2;
                        }
                        else
                        {
                            // No new packet; the function ends here with the item marked failed.
                            comm = null;
                            dtmItem.Value = "4";
                            dtmItem.ParameterStatus = 128;
                            dtmItem.CommError = true;
                            ret = true;
                        }
                    }
                    break;

                case funcStates.upload2:
                    if (comm.PollAsync())
                    {
                        this.commStatus = comm.GetCommStatus();
                        DtmItemListItem dtmItem = this.getItemFromList(specialFunctionId, itemList);
                        if (this.commStatus == 0)
                        {
                            DtmMethodsBase m = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                            DtmMethodArgument args = new DtmMethodArgument(null, context, dictionary);
                            int stat = 0;
                            // This walks the same bits as the request loop, so slot i+1 holds the
                            // string for bit i. The highest icon index wins: slots ranked 1 and 3
                            // give 3.
                            for (int i = 0; i < ba.StringValue.Length * 4; i++)
                            {
                                if (ba.GetBit(i))
                                {
                                    int curr = (int)m.GetNamurStatusIconIndex(args, comm.GetDataString(i + 1));
                                    if (curr > stat) stat = curr;
                                }
                            }

                            // The first-round status number is ranked as well, so it decides the
                            // result when it maps higher than every slot.
                            int stat2 = (int)m.GetNamurStatusIconIndex(args, devStat.ToString());
                            if (stat2 > stat) stat = stat2;

                            dtmItem.Value = m.GetDiagnoseStatusForPactware((DtmMethodsBase.StatusIconId)stat);
                        }
                        else
                        {
                            dtmItem.Value = "4";
                            dtmItem.ParameterStatus = 128;
                            dtmItem.CommError = true;
                        }

                        // Both branches drop the packet and return true; the caller reads
                        // commStatus to decide whether the read succeeded.
                        comm = null;
                        ret = true;
                    }
                    break;
            }

            return ret;
        }
    }
}
