/*
 * Shows a totalizer page picture whose file name PagePictureFiles picks from instData and the
 * variable name held in parameter. The base constructor sets CountDirectionComplete, and each
 * subclass constructor runs after it and overwrites parameter with its own variable name. All
 * classes share getPicture, so they differ only in which variable decides the picture.
 */
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorTotalizer : PictureGenerator
    {
        /// <summary>
        /// Variable name passed to PagePictureFiles; each constructor shown sets it.
        /// </summary>
        protected string parameter;

        public PictureGeneratorTotalizer()
            : base()
        {
            this.parameter = "CountDirectionComplete";
        }

        protected override Bitmap getPicture(string selectedItem)
        {

            // The returned name is kept in pictureFilename before the file is loaded from the
            // pages folder under pictPath.
            pictureFilename = PagePictureFiles.PictureGeneratorTotalizer(instData, this.parameter);
            
            string file = System.IO.Path.Combine(pictPath, "pages\\" + pictureFilename);
            Bitmap bmp = LoadPictureFile(file);

            return bmp;

        }
    }

    public class PictureGeneratorTotalizerComplete : PictureGeneratorTotalizer
    {
        public PictureGeneratorTotalizerComplete()
            : base()
        {
            // Keeps the same name the base constructor already set.
            this.parameter = "CountDirectionComplete";
        }
    }

    public class PictureGeneratorTotalizerPart : PictureGeneratorTotalizer
    {
        public PictureGeneratorTotalizerPart()
            : base()
        {
            this.parameter = "CountDirectionPart";
        }
    }
    public class PictureGeneratorTotalizer1Bar80 : PictureGeneratorTotalizer
    {
        public PictureGeneratorTotalizer1Bar80()
            : base()
        {
            this.parameter = "ConfigTotalizer1_CountMode";
        }
    }

    public class PictureGeneratorTotalizer2Bar80 : PictureGeneratorTotalizer
    {
        public PictureGeneratorTotalizer2Bar80()
            : base()
        {
            this.parameter = "ConfigTotalizer2_CountMode";
        }
    }

}
