using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// PictureGeneratorFlowLinMcert
    /// </summary>
    public class PictureGeneratorFlowLinMcert : PictureGenerator
    {

        /// <summary>
        ///     is used to differentiate between standard and assistant picture
        /// </summary>
        protected string pictureType;

        /// <summary>
        ///		Standard constructor
        /// </summary>
        public PictureGeneratorFlowLinMcert()
        {
            // An empty picture type matches neither "Standard" nor "Assistant".
            this.pictureType = "";
        }

        /// <summary>
        /// getPicture
        /// </summary>
        /// <param name="selectedItem"></param>
        /// <returns></returns>
        protected override Bitmap getPicture(string selectedItem)
        {
            // The page image is stretched to the standard picture size, whatever its own
            // dimensions are.
            Bitmap bmp = new Bitmap(standardPictureWidth, standardPictureHeight);
            Graphics picGraph = Graphics.FromImage(bmp);

            //get Pagepicture
            pictureFilename = PagePictureFiles.PictureGeneratorFlowLinMcert(instData, context);
            // Only the file name depends on the device data; the folder is always "pages".
            string pictPathFile = System.IO.Path.Combine(pictPath, @"pages\" + pictureFilename);
            Image pagepic = LoadPictureFile(pictPathFile);

            picGraph.DrawImage(pagepic, 0, 0, standardPictureWidth, standardPictureHeight);

            return bmp;
        }
    }
}
