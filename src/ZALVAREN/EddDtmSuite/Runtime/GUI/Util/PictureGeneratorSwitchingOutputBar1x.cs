/*
 * Takes a file name from PagePictureFiles based on instData, stores it in pictureFilename, and
 * returns the bitmap loaded from the pages folder under pictPath.
 */
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorSwitchingOutputBar1x : PictureGenerator
    {
        protected override Bitmap getPicture(string selectedItem)
        {
            pictureFilename = PagePictureFiles.PictureGeneratorSwitchingOutputBar1x(instData);

            string file = System.IO.Path.Combine(pictPath, "pages\\" + pictureFilename);
            
             Bitmap bmp = LoadPictureFile(file);
            return bmp;
        }
    }
}
