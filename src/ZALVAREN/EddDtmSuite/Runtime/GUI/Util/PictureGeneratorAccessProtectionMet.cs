/*
 * Builds a fixed-size PIN page picture for a meta device. It chooses an image file from the device
 * type id in the context and stretches it onto the 450 by 190 canvas, without drawing any labels.
 */
using System;
using System.Drawing;
using System.IO;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// Picture Generator for all Accessprotection-Meta-Dtms (such as MetV2AccessProtection)
    /// </summary>
    /// 
    public class PictureGeneratorAccessProtectionMet : PictureGenerator
    {

        /// <summary>
        /// Constructor
        /// </summary>
        /// 
        public PictureGeneratorAccessProtectionMet() { }

        /// <summary>
        /// Gets Picture 
        /// </summary>
        /// <param name="selectedItem">ID of selectedItem (Label)</param>
        /// <returns>The Picture</returns>
        /// 
        protected override Bitmap getPicture(String selectedItem)
        {
            Bitmap generatedPic = new Bitmap(standardPictureWidth, standardPictureHeight);
            Graphics graph = Graphics.FromImage(generatedPic);

            String pictureFilename = "Pages\\PgMET391_Inbetriebnahme.png";

            // context must be non-null here; device type ids not listed keep the
            // PgMET391_Inbetriebnahme.png default.
            switch (context.DeviceTypeId)
            {
                case "160391":
                case "161391":
                    pictureFilename = "Pages\\PgMET391_Pin.png";
                    break;
                case "160624":
                case "160625":
                    pictureFilename = "Pages\\PgMET6xx_Pin.png";
                    break;
                case "160693":
                    pictureFilename = "Pages\\PgMET69x_Pin.png";
                    break;
            }

            // The local variable shadows the field, so the field receives only the file name, e.g.
            // PgMET391_Pin.png for Pages\PgMET391_Pin.png.
            this.pictureFilename = Path.GetFileName(pictureFilename);
            Image defaultPic = PictureGenerator.LoadPictureFile(pictPath, pictureFilename);
            // A failed load gives a blank 1 by 1 image, which is stretched over the whole canvas.
            graph.DrawImage(defaultPic, 0, 0, standardPictureWidth, standardPictureHeight);
            return generatedPic;
        }
    }
}
