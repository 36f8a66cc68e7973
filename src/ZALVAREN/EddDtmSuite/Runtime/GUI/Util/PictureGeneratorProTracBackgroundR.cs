/*
 * Loads one page picture chosen from the instance data and returns it as it is; selectedItem has
 * no effect and no labels are drawn.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorProTracBackgroundR : PictureGenerator
    {

        public PictureGeneratorProTracBackgroundR()
        {

        }

        protected override System.Drawing.Bitmap getPicture(string selectedItem)
        {
            pictureFilename = PagePictureFiles.PictureGeneratorProTracBackgroundR(instData);
            string filePath = System.IO.Path.Combine(pictPath, "pages\\" + pictureFilename);
            Bitmap picture = LoadPictureFile(filePath);
            return picture;
        }
    }
}
