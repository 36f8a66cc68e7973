/*
 * Looks up the page file name with PagePictureFiles from instance data and context, stores it in
 * pictureFilename first, then loads the file from the pages subfolder of pictPath.
 */
using System.Drawing;
using System.IO;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorStateSignalsPuls2x : PictureGenerator
    {
      
        override protected System.Drawing.Bitmap getPicture(string selectedItem)
        {
            pictureFilename = DtmLibrary.PagePictureFiles.PictureGeneratorStateSignalsPuls2x(instData, context);
            string relImagePath = Path.Combine(pictPath, @"pages\" + pictureFilename);
           
            System.Drawing.Bitmap resultBitmap = LoadPictureFile(relImagePath);

            return resultBitmap;
        }

     
    }
}
