/*
 * Allows at most one retry per instance, and only for a HART connection whose packet reports a
 * RespFormat status.
 */
namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class RetryManager
    {
        NetCommWrapper commServer;
        int retryCount;

         public bool RetryFlag = false;

        public RetryManager(NetCommWrapper commServer)
        {
            this.commServer = commServer;
        }

        public bool RetryCheck(CommPacket comm)
        {
            // retryCount is never reset, so once it reaches 1 every later call returns false.
            if (retryCount == 0 && commServer.ConnectedViaHart())
            {
                if (comm.GetCommStatus() == (int)NetCommWrapper.VVOCommState.RespFormat)
                {
                    System.Diagnostics.Debug.WriteLine( "HART-Comm: 1. Retry"); 
                    retryCount++;
                    RetryFlag = true;
                    return true;
                }
            }
            return false;
        }
    }
}
