/*
 * Resolves a page file name through PagePictureFiles from instance data and context, records it in
 * pictureFilename, then loads it from pictPath's pages subfolder through LoadPictureFile.
 */
using System.Drawing;
using System.IO;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorSensorMountingBar1x : PictureGenerator
    {
     
        override protected System.Drawing.Bitmap getPicture(string selectedItem)
        {
            pictureFilename = DtmLibrary.PagePictureFiles.PictureGeneratorSensorMountingBar1x(instData, context);
            string relImagePath = Path.Combine(pictPath, @"pages\" + pictureFilename);
            System.Drawing.Bitmap resultBitmap = LoadPictureFile(relImagePath);

            return resultBitmap;
        }

    }
}
