using Jigfdt.Fdt100;
using VVO.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Communication-specific extensions to FDT Channel class.
    /// </summary>
    public class FdtCommunicationChannel : FdtChannel
    {
        /// <summary>
        /// When communication-specific methods are called, this member gives access to Comm Library.
        /// </summary>
        public VvoCommWrapper.CommChannelClass channel;

        /// <summary>
        /// Initializes communication channel instance, internally calls the base class.
        /// </summary>
        public FdtCommunicationChannel(string channelId, string systemTag, int channelIndex, VVO.EddDtmSuite.Runtime.IDtmBo boCallback)
            : base(channelId, systemTag, channelIndex, boCallback)
        {
        }
    }
}
