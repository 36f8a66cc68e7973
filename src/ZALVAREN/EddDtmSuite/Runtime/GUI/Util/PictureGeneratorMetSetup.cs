/*
 * Draws the commissioning page for MET devices. A base picture chosen by device type is stretched
 * onto a standard-size canvas. Approval labels are then overlaid from instance variables: WHG for
 * any device, and SIL only for device IDs 160391 and 161391.
 */
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{   
    public class PictureGeneratorMetSetup : PictureGenerator
    {
        public PictureGeneratorMetSetup()
            : base()
        {
        }

        protected override Bitmap getPicture(String selectedItem)
        {
            Bitmap pict = new Bitmap(standardPictureWidth, standardPictureHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Graphics gr = Graphics.FromImage(pict);

            // Every ID except 160624 ends up with this MET391 picture; the 391 cases below only
            // reassign the same value.
            string strFile = "Pages\\PgMET391_Inbetriebnahme.png";

            switch (context.DeviceTypeId)
            {

                case "160391":
                case "161391":
                    strFile = "Pages\\PgMET391_Inbetriebnahme.png";
                    break;

                case "160624":
                    strFile = "Pages\\PgMET6xx_Inbetriebnahme.png";
                    break;
            }

            pictureFilename = Path.GetFileName(strFile);
            Image img = LoadPictureFile(pictPath,strFile);
            gr.DrawImage(img, 0, 0, standardPictureWidth, standardPictureHeight);

            Image imgWhg = LoadPictureFile(pictPath, "misc\\WhgLabel.png");
            if (instData.GetVariable("ApprovalWhg").ValueInt == 1)
            {
                // The label is right-aligned with a 4-pixel margin at y = 60 in its own size: a
                // 400-wide canvas and a 50-wide label put it at x = 346.
                gr.DrawImage(imgWhg, standardPictureWidth - imgWhg.Width - 4, 60, imgWhg.Width, imgWhg.Height);
            }

            if (context.DeviceTypeId == "160391" || context.DeviceTypeId == "161391")
            {
                Image imgSil = LoadPictureFile(pictPath, "misc\\SilLabel.png");
                // Unlike the WHG check, the SIL label needs both a 391 device ID and ApprovalSil
                // equal to 1.
                if (instData.GetVariable("ApprovalSil").ValueInt == 1)
                {
                    gr.DrawImage(imgSil, 260, standardPictureHeight / 2 - imgSil.Height / 2, imgSil.Width, imgSil.Height);
                }
            }
           
            return pict;
        }
        public override string PictureFile
        {
            get
            {
                return "Pages\\PgMET391_Inbetriebnahme.png";
            }
        }
    }
}
