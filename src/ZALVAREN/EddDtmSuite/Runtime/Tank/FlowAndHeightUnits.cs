/*
 * Numeric codes for flow and height units, fixed by explicit enum values.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    public enum FlowUnit
    {
        LpS = 24,
        CMpH = 19,
        CFpS = 26,
        GpM = 16,
        MGpD = 23
    }

    public enum HeightUnit
    {
        m = 45,
        ft = 44
    }
}
