/*
 * The same linearisation picture as its base class. The "Assistant" picture type makes P3 flex
 * devices use the file name ending in "_OhneDiagramm".
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// PictureGeneratorLinAssistant
    /// </summary>
    public class PictureGeneratorLinAssistant : PictureGeneratorLin
    {
        /// <summary>
        /// PictureGeneratorLinAssistant
        /// </summary>
        public PictureGeneratorLinAssistant()
        {
            this.pictureType = "Assistant";
        }
    }
}
