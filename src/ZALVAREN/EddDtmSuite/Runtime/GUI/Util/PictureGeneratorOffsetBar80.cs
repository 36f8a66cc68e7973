/*
 * Loads the Bar80 offset page image chosen from instance data and context, and returns it unscaled
 * and without labels.
 */
using System.IO;
using System.Drawing;
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{   
    public class PictureGeneratorOffsetBar80 : PictureGenerator
    {
        protected string pictureType;
        public PictureGeneratorOffsetBar80()
            : base()
        {

        }

        protected override Bitmap getPicture(String selectedItem)
        {
            pictureFilename = PagePictureFiles.PictureGeneratorOffsetBar80(this.instData, this.context);
            String fileName = Path.Combine(pictPath, "pages\\" + pictureFilename);

            Bitmap pict = LoadPictureFile(fileName);
          
         
            return pict;
        }

        /// <summary>
        /// Reports language dependence from picInfoFound. This class's getPicture never sets that
        /// value, so the result reflects whatever the inherited state holds.
        /// </summary>
        public override bool IsLanguageDependant
        {
            get { return picInfoFound == 2; }
        }
    }
}
