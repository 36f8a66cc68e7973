/*
 * Chooses the measured-trigger page image for the current block and leaves the drawing to the base
 * generator by setting PictureName before delegating.
 */
using System.IO;
using System.Drawing;
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{   
    public class PictureGeneratorMeasuredTrigger : PictureGenerator
    {
     
        public PictureGeneratorMeasuredTrigger()
            : base()
        {

        }

        protected override Bitmap getPicture(String selectedItem)
        {
            // Null and an empty string are passed here, in the positions where the V2 generators
            // pass context and an empty string.
            pictureFilename = PagePictureFiles.PictureGeneratorMeasuredTrigger(this.instData, null, "", blockNo);
            String fileName = Path.Combine(pictPath,"pages\\"+ pictureFilename);

            PictureName = "pages\\" + pictureFilename;
            return base.getPicture(selectedItem);
        }
    }
}
