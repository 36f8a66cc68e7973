// Stands in for the native comm server's interop (VvoCommWrapper): its status values, as the DTM's
// comm jobs compare them with what a comm object's GetCommStatus / GetParameterStatus returns.
namespace VvoCommWrapper
{
    public static class VvoCommWrapperDefines
    {
        /// <summary>Status of a whole comm object (same values as NetCommWrapper.VVOCommState).</summary>
        public enum VvoCommCommStatusDefines
        {
            VvoCommstatusOk = 0,
            /// <summary>The device answered, but with an error status for one or more parameters.</summary>
            VvoCommstatusErr = 1,
            VvoCommstatusBusy = 2,
            VvoCommstatusRespFormat = 3,
            VvoCommstatusNoResp = 4,
            VvoCommstatusReqFormat = 5,
            VvoCommstatusUnconnected = 6
        }

        /// <summary>Status of one parameter: the status byte the device put in front of its data.</summary>
        public enum VvoCommParameterStatusDefines
        {
            /// <summary>No record for the parameter came back.</summary>
            VvoCommparameterstatusNoResp = -1,
            VvoCommparameterstatusOk = 0
        }
    }

    /// <summary>The comm object status values under the names the comm jobs use.</summary>
    public static class CommStatus
    {
        public const int Ok = (int)VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusOk;
        /// <summary>Single parameters of the packet came back with an error status.</summary>
        public const int SinglePaket = (int)VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusErr;
    }
}
