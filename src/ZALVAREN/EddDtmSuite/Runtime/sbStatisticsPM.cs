/*
 * Reads one statistics value in two polled calls. The first builds an upload packet and returns
 * false. Later calls poll it and, once it completes with status 0, write the result into a single
 * fixed node. CommStatus is only meaningful after a true return.
 */
namespace ZALVAREN.EddDtmSuite.Runtime
{
    using System.Xml;

    using ZALVAREN.EddDtmSuite.Runtime;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    using DtmLibrary;

    public class SbStatisticsPM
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

        public SbStatisticsPM(NetCommWrapper commServer, DtmContext context, InstanceVariables devData)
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
                comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                // The command index 1 set here is the same index read back below.
                comm.AddParameter(1, 48, true, CommJob.IndexBytes("8,0,1,0"));
                StateInitialized = true;
                return false;
            }
            else
            {
                // A false result means the read is still running, and the caller must call again.
                if (comm.PollAsync())
                {
                    CommStatus = comm.GetCommStatus();
                    if (CommStatus == 0)
                    {
                        // This path is fixed. If the node is missing, SelectSingleNode returns
                        // null and the next line throws.
                        XmlNode locNode = dynVarList.SelectSingleNode("DynValues/SB_001/STATISTIK");
                        locNode.Attributes.GetNamedItem("valueStr").Value = comm.GetDataString(1);
                    }
                    // StateInitialized is never reset here, so a later call keeps polling the same
                    // packet.
                    return true;
                }
                else
                    return false;
            }
        }
    }
}
