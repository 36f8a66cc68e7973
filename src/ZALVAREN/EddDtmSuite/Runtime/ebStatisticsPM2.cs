/*
 * Reads the statistics for every STATISTIK node under DynValues in two polled phases. The first
 * call builds one upload packet with a parameter for each node and returns false. Each later call
 * polls that packet. Once the packet completes, the code copies the result strings into each
 * node's valueStr attribute and returns true. CommStatus is only meaningful after a true return.
 */
namespace ZALVAREN.EddDtmSuite.Runtime
{
    using System;
    using System.Xml;

    using ZALVAREN.EddDtmSuite.Runtime;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    using DtmLibrary;

    public class EbStatisticsPM2
    {
        // internal state for commstatistics
        public bool StateInitialized;

        // Commerror; if this function returns true, the value of CommStatus is valid
        public int CommStatus;

        // reference to DTM context
        private NetCommWrapper commServer;
        private InstanceVariables devData;
        private DtmContext context;

        // internal data
        private CommPacket comm;

        public EbStatisticsPM2(NetCommWrapper commServer, DtmContext context, InstanceVariables devData)
        {
            this.context = context;
            this.commServer = commServer;
            this.devData = devData;

            StateInitialized = false;

            CommStatus = 0;
        }

        public bool CommStatistics(XmlDocument dynVarList)
        {
            if (!StateInitialized)
            {
                int commandCount = 0;
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                foreach (XmlNode locNode in dynVarList.SelectNodes("DynValues/*/STATISTIK"))
                {
                    // The instance number is read from the last three characters of the parent
                    // element's name, so "XX_012" gives 12. A shorter name, or one that does not
                    // end in digits, throws.
                    int inst = Convert.ToInt32(locNode.ParentNode.Name.Substring(locNode.ParentNode.Name.Length - 3));
                    // Stores the packet's command index on the node so the second phase can find
                    // the matching result. The idx attribute must already exist.
                    locNode.Attributes.GetNamedItem("idx").Value = commandCount.ToString();
                    comm.AddParameter(commandCount++, 48, true, CommJob.IndexBytes("8,0," + inst.ToString() + ",2"));
                }
                // StateInitialized stays false when nothing was found, so the next call searches
                // for nodes again.
                if (commandCount == 0)
                {
                    // no commands added, nothing to read
                    return true;
                }

                StateInitialized = true;
                return false;
            }
            else
            {
                // A false result means the read is still running, and the caller must call again.
                if (comm.PollAsync())
                {
                    CommStatus = comm.GetCommStatus();
                    // A non-zero status leaves every attribute untouched but still returns true.
                    if (CommStatus == 0)
                    {
                        foreach (XmlNode locNode in dynVarList.SelectNodes("DynValues/*/STATISTIK"))
                        {
                            int inst = Convert.ToInt32(locNode.ParentNode.Name.Substring(locNode.ParentNode.Name.Length - 3));
                            // Nodes with an empty idx are skipped.
                            if (locNode.Attributes.GetNamedItem("idx").Value != "")
                            {
                                int cmdIdx = Convert.ToInt32(locNode.Attributes.GetNamedItem("idx").Value);
                                locNode.Attributes.GetNamedItem("valueStr").Value = comm.GetDataString(cmdIdx);
                            }
                        }
                    }
                    // StateInitialized is never reset, so a later call polls the same packet
                    // again.
                    return true;
                }
                else
                    return false;
            }
        }
    }
}
