using System;
using System.IO;
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// Generator for Accu-State-Visualisation-Dtms (such as FlexP3AsiaExtensions)
    /// </summary>
    /// 
    public class PictureGeneratorAccuStateVis : PictureGenerator
    {

        /// <summary>
        /// Gets the  Picture
        /// </summary>
        /// <param name="selectedItem">ID of selectedItem (Label)</param>
        /// <returns>The Picture</returns>
        /// 
        protected override Bitmap getPicture(string selectedItem)
        {

            this.pictureFilename = PagePictureFiles.PictureGeneratorAccuStateVis(instData, null, "", blockNo);
            String pictureFile = Path.Combine(pictPath, "pages\\" + this.pictureFilename);
            // Setting PictureName loads the label infos for this image before base.getPicture
            // draws them.
            this.PictureName = @"pages\" + this.pictureFilename;

            return base.getPicture(selectedItem);
        }

    }
}
