/*
 * Exposes a document string with flags for read and connected state.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public interface IDocument
    {
        string Document { get; set; }

        bool DocumentReaded { get; set; }

        bool Connected { get; set; }
    }
}
