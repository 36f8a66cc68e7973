/*
 * Picks the low-flow page image from the instance data alone and returns it exactly as loaded from
 * the pages folder, without a standard-size canvas, scaling or labels.
 */
using System.IO;
using System.Drawing;
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{   
    public class PictureGeneratorLowFlowSupBar80 : PictureGenerator
    {
        public PictureGeneratorLowFlowSupBar80()
            : base()
        {

        }

        protected override Bitmap getPicture(String selectedItem)
        {
            pictureFilename = PagePictureFiles.PictureGeneratorLowFlowSupBar80(this.instData);
            String fileName = Path.Combine(pictPath, "pages\\" + pictureFilename);

            Bitmap pict = LoadPictureFile(fileName);
          
         
            return pict;
        }
    }
}
