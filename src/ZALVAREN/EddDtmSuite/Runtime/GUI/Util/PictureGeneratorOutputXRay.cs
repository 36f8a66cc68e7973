/*
 * Returns the XRay output page image, chosen from instance data alone, exactly as loaded from the
 * pages folder, without resizing or labels.
 */
using System.IO;
using System.Drawing;
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{   
    public class PictureGeneratorOutputXRay : PictureGenerator
    {
     
        public PictureGeneratorOutputXRay()
            : base()
        {

        }

        protected override Bitmap getPicture(String selectedItem)
        {
            // pictureFilename keeps only the bare name; the pages folder is added just for
            // loading.
            pictureFilename = PagePictureFiles.PictureGeneratorOutputXRay(this.instData);
            String fileName = Path.Combine(pictPath,"pages\\"+ pictureFilename);

            Bitmap pict = LoadPictureFile(fileName);

            return pict;
        }
    }
}
