/*
 * Asks PagePictureFiles for a page file name based on instance data and context, stores it in
 * pictureFilename, and loads that file from the pages subfolder of pictPath.
 */
using System.Drawing;
using System.IO;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorResetBar1x : PictureGenerator
    {
        override protected System.Drawing.Bitmap getPicture(string selectedItem)
        {
            pictureFilename = DtmLibrary.PagePictureFiles.PictureGeneratorResetBar1x(instData, context);
            string relImagePath = Path.Combine(pictPath, @"pages\" + pictureFilename);
            System.Drawing.Bitmap resultBitmap = LoadPictureFile(relImagePath);

            return resultBitmap;
        }
    }
}
