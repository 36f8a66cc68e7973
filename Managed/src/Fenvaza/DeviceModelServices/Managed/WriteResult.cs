/*
 * Holds a write's outcome as a status code plus inner error details, set by the internal
 * constructor; the private setters leave outside code read-only access.
 */
using Fenvaza.DeviceModelServices.Infrastructure.Exceptions;

namespace Fenvaza.DeviceModelServices.Managed
{
    public class WriteResult
    {
        internal WriteResult(StatusCode statusCode,
            InnerErrorInfo innerErrorInfo)
        {
            this.StatusCode = statusCode;
            this.InnerErrorInfo = innerErrorInfo;
        }

        public StatusCode StatusCode { get; private set; }
        public InnerErrorInfo InnerErrorInfo { get; private set; }
    }
}
