/*
 * Loads the relay page image whose file name PagePictureFiles derives from instance data and
 * context, recording that name in pictureFilename before loading the file from the pages folder.
 */
using System.Drawing;
using System.IO;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorRelaisProTrac : PictureGenerator
    {

        public PictureGeneratorRelaisProTrac()
        {
        }

        override protected System.Drawing.Bitmap getPicture(string selectedItem)
        {
            pictureFilename = DtmLibrary.PagePictureFiles.PictureGeneratorRelaisProTrac(instData, context);
            string relImagePath = Path.Combine(pictPath, @"pages\" + pictureFilename);
            
            System.Drawing.Bitmap resultBitmap = LoadPictureFile(relImagePath);

            return resultBitmap;
        }


    }
}
