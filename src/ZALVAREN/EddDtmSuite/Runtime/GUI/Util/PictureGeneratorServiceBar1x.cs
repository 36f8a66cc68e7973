/*
 * Takes the page file name that PagePictureFiles returns for instance data and context, saves it
 * in pictureFilename, and loads that file from the pages folder under pictPath.
 */
using System.Drawing;
using System.IO;
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorServiceBar1x : PictureGenerator
    {
        override protected System.Drawing.Bitmap getPicture(string selectedItem)
        {
            pictureFilename = DtmLibrary.PagePictureFiles.PictureGeneratorServiceBar1x(instData, context);
            string relImagePath = Path.Combine(pictPath, @"pages\" + pictureFilename);
            System.Drawing.Bitmap resultBitmap = LoadPictureFile(relImagePath);

            return resultBitmap;
        }
    }
}
