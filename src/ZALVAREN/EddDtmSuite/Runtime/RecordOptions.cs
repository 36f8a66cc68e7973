/*
 * Holds one public flag, EchoCurve, as recording options.
 */
namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class RecordOptions
    {
        public bool EchoCurve;
    }
}
