/*
 * Resolves the V2 relay pump picture for the current block from instance data and context. The
 * pagesV2-relative name is put into PictureName so that the base getPicture, called last, produces
 * the bitmap.
 */
using System.IO;
using System.Drawing;
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{   
    public class PictureGeneratorMetV2AssiOutputsRelayPumpWeatherPoint : PictureGenerator
    {
     
        public PictureGeneratorMetV2AssiOutputsRelayPumpWeatherPoint()
            : base()
        {

        }

        protected override Bitmap getPicture(String selectedItem)
        {
            pictureFilename = PagePictureFiles.PictureGeneratorMetV2AssiOutputsRelayPumpWeatherPoint(this.instData, this.context, "", blockNo);
            String fileName = Path.Combine(pictPath,"pagesV2\\"+ pictureFilename);


            PictureName = "pagesV2\\" + pictureFilename;
            return base.getPicture(selectedItem);
        }
    }
}
