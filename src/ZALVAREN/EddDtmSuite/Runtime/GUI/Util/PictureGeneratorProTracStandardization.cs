/*
 * Loads the standardization page picture from the pages folder, using the file name
 * PagePictureFiles picks from the instance data and storing that name in pictureFilename.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorProTracStandardization : PictureGenerator
    {
        public PictureGeneratorProTracStandardization()
        {
        }

        protected override Bitmap getPicture(string selectedItem)
        {

            pictureFilename = PagePictureFiles.PictureGeneratorProTracStandardization(instData);

            string fname = Path.Combine(pictPath, "pages\\" + pictureFilename);
            Bitmap pict = LoadPictureFile(fname);
            return pict;
        }
    }

}
