/*
 * Loads the units page picture whose name PagePictureFiles picks from instData and context, keeps
 * that name in pictureFilename and reads the file from the pages folder under pictPath.
 */
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorUnitsPuls2x : PictureGenerator
    {
        protected override Bitmap getPicture(string selectedItem)
        {
            pictureFilename = PagePictureFiles.PictureGeneratorUnitsPuls2x(instData, context);

            string file = System.IO.Path.Combine(pictPath, "pages\\" + pictureFilename);
            Bitmap bmp = LoadPictureFile(file);
            return bmp;
        }
    }
}
