
/*
 * Adds no behaviour of its own: every member, including how the picture is produced, comes
 * unchanged from PictureGenerator.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorStandard : PictureGenerator
    {
        public PictureGeneratorStandard()
        {
        }
    }
}
