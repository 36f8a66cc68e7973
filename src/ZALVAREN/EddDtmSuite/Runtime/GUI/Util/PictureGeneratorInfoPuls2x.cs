/*
 * Looks up the file name for this view from PagePictureFiles using instance data and context, and
 * saves it in pictureFilename. It hands back the bitmap loaded from pictPath's pages folder,
 * unmodified.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// PictureGeneratorInfoPuls2x
    /// </summary>
    public class PictureGeneratorInfoPuls2x : PictureGenerator
    {
        /// <summary>
        /// getPicture
        /// </summary>
        /// <param name="selectedItem"></param>
        /// <returns></returns>
        protected override Bitmap getPicture(string selectedItem)
        {
            pictureFilename = PagePictureFiles.PictureGeneratorInfoPuls2x(instData, context);
            string pictPathFile = System.IO.Path.Combine(pictPath, @"pages\" + pictureFilename);
            Bitmap b = PictureGenerator.LoadPictureFile(pictPathFile);
            return b;
        }
    }
}
