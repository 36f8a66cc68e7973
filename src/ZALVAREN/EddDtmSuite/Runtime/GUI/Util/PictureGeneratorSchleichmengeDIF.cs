/*
 * Gets its page file name from PagePictureFiles using instance data alone, with no context, stores
 * it in pictureFilename and loads the file from the pages subfolder of pictPath.
 */
using System.Drawing;
using System.IO;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorSchleichmengeDIF : PictureGenerator
    {

        public PictureGeneratorSchleichmengeDIF()
        {
        }

        override protected System.Drawing.Bitmap getPicture(string selectedItem)
        {
            
            pictureFilename = DtmLibrary.PagePictureFiles.PictureGeneratorSchleichmengeDIF(instData);
            string relImagePath = Path.Combine(pictPath, @"pages\" + pictureFilename);
           
            System.Drawing.Bitmap resultBitmap = LoadPictureFile(relImagePath);

            return resultBitmap;
        }

 

    }
}
