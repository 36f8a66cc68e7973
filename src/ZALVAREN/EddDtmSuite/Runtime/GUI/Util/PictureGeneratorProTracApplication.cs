/*
 * Loads one page picture as it is, with the file chosen from the instance data, context and
 * selected item, so a different selection shows a different file instead of a highlight.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorProTracApplication : PictureGenerator
    {

        public PictureGeneratorProTracApplication()
        {
        }

        protected override System.Drawing.Bitmap getPicture(string selectedItem)
        {
            pictureFilename = PagePictureFiles.PictureGeneratorProTracApplication(instData, context, selectedItem);

            string filePath = System.IO.Path.Combine(pictPath, "pages\\" + pictureFilename);
            Bitmap picture = LoadPictureFile(filePath);
            return picture;
        }
    }
}
