/*
 * Gets the page file name from PagePictureFiles using instance data and context, keeps it in
 * pictureFilename, then loads it from pictPath's pages folder through LoadPictureFile.
 */
using System.Drawing;
using System.IO;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorResetPuls2x : PictureGenerator
    {

   
        override protected System.Drawing.Bitmap getPicture(string selectedItem)
        {
            pictureFilename = DtmLibrary.PagePictureFiles.PictureGeneratorResetPuls2x(instData, context);
            string relImagePath = Path.Combine(pictPath, @"pages\" + pictureFilename);
            System.Drawing.Bitmap resultBitmap = LoadPictureFile(relImagePath);

            return resultBitmap;
        }
    }
}
