/*
 * Loads the null-rate page picture, whose file name PagePictureFiles picks from the instance data,
 * from the pages folder under pictPath.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorProTracNullRate : PictureGenerator
    {
        public PictureGeneratorProTracNullRate()
        {
        }

        protected override Bitmap getPicture(string selectedItem)
        {
            // The chosen name is stored in pictureFilename before loading, so it names the picture
            // this call returns.
            pictureFilename = PagePictureFiles.PictureGeneratorProTracNullRate(instData);

            string fname = Path.Combine(pictPath, "pages\\" + pictureFilename);
            Bitmap pict = LoadPictureFile(fname);
            return pict;
        }
    }

}
