/*
 * Returns the PinPuls2x page image chosen from instance data and context, loaded from the pages
 * folder and returned as is, with no standard-size canvas or labels.
 */
using System.IO;
using System.Drawing;
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{   
    public class PictureGeneratorPinPuls2x : PictureGenerator
    {
     
        public PictureGeneratorPinPuls2x()
            : base()
        {

        }

        protected override Bitmap getPicture(String selectedItem)
        {
            pictureFilename = PagePictureFiles.PictureGeneratorPinPuls2x(this.instData, this.context);
            String fileName = Path.Combine(pictPath,"pages\\"+ pictureFilename);

            Bitmap pict = LoadPictureFile(fileName);


            return pict;
        }
    }
}
