/*
 * Picks a relay page image for the current block from its AbType and local relay mode, loads it
 * from the pages folder and, on some device types, overlays a SIL label. AbType 6 always gets one
 * fixed image; otherwise a switch maps each listed mode value to a file, and two of those modes
 * also depend on the pump weather group check. A load failure is logged and returns a blank 10×10
 * bitmap before any overlay is attempted.
 */
using System;
using System.Drawing;
using System.IO;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorRelais : PictureGenerator
    {

        public PictureGeneratorRelais()
        {
        }

        override protected System.Drawing.Bitmap getPicture(string selectedItem)
        {
            bool silBitVisible = false;

            string relImagePath = "";

            DtmLibrary.MetScanPrMethods prMetScanMethods = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods();
            // Built with blockNo so the weather-group check looks at this block; only cases 15 and
            // 17 use it.
            DtmLibrary.DtmMethodArgument arg = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument(instData, context, dictionary, blockNo);

            if (instData.GetVariable("AbType", "AB", blockNo).ValueInt == 6)
            {
                relImagePath = @"PgMET6xx_StoermeldeRelais.png";
            }
            else
            {

                // A mode not listed here leaves relImagePath empty, so pictureFilename is empty
                // too and only the pages folder path is handed to the Bitmap constructor.
                switch (instData.GetVariable("AbRelaisModeLocalSel", "AB", blockNo).ValueInt)
                {
                    case 0:
                        relImagePath = "leer.bmp";
                        break;
                    case 2:
                        relImagePath = @"PgMET6xx_REL_Drp.png";
                        break;
                    case 12:
                        relImagePath = @"PgMET6xx_REL_FlowPulse.png";
                        break;
                    case 1:
                        relImagePath = @"PgMET6xx_REL_Ovp.png";
                        break;
                    case 13:
                        relImagePath = @"PgMET6xx_REL_ProbePulse.png";
                        break;
                    case 14:
                        // Modes 14 and 16 share this image, and modes 15 and 17 share the same
                        // weather-group choice.
                        relImagePath = @"PgMET6xx_REL_Pump1a.png";
                        break;
                    case 15:
                        if (prMetScanMethods.IsAbPumpWeatherGroup(arg))
                            relImagePath = @"PgMET_Pump_Weather.png";
                        else
                            relImagePath = @"PgMET6xx_REL_Pump2a.png";
                        break;
                    case 16:
                        relImagePath = @"PgMET6xx_REL_Pump1a.png";
                        break;
                    case 17:
                        if (prMetScanMethods.IsAbPumpWeatherGroup(arg))
                            relImagePath = @"PgMET_Pump_Weather.png";
                        else
                            relImagePath = @"PgMET6xx_REL_Pump2a.png";
                        break;

                    case 6:
                        relImagePath = @"PgMET6xx_REL_TendF.png";
                        break;
                    case 5:
                        relImagePath = @"PgMET6xx_REL_TendR.png";
                        break;
                    case 4:
                        relImagePath = @"PgMET6xx_REL_WinOff.png";
                        break;
                    case 3:
                        relImagePath = @"PgMET6xx_REL_WinOn.png";
                        break;
                }
            }
            // Set before loading, so it holds the chosen name even if the load then fails.
            pictureFilename = relImagePath;

            System.Drawing.Bitmap resultBitmap;

            try
            {
                resultBitmap = new System.Drawing.Bitmap(Path.Combine(pictPath, @"pages\" + relImagePath));
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debugger.Log(0, "err", relImagePath + " error" + ex.Message + ex.StackTrace);
                return new System.Drawing.Bitmap(10, 10);
            }

            // The label is considered only for these two device type ids, and only when IsSIL
            // reports true and the block maps to item number 3 or 4.
            if (context.DeviceTypeId == "160391" || context.DeviceTypeId == "161391")
            {
                DtmLibrary.MetScanPrMethods myMethodsClass = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods();
                if (myMethodsClass.IsSIL(new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument(instData, context, dictionary)))
                {
                    int itemNo = myMethodsClass.ItemNoFromBlockNo(blockNo, "AB", context.DeviceTypeId);

                    silBitVisible = itemNo == 3 || itemNo == 4;
                }
            }

            if (silBitVisible)
            {
                Graphics g = Graphics.FromImage(resultBitmap);
                Image silLabel = LoadPictureFile(pictPath, @"misc\SilLabel.png");
                // Placement uses the standard picture size, not the loaded bitmap's size: the
                // label is right-aligned with a 4-pixel margin and centred vertically. Example: a
                // standard size of 300×200 and a 40×20 label put it at x 256, y 90.
                g.DrawImage(silLabel, standardPictureWidth - silLabel.Width - 4, standardPictureHeight / 2 - silLabel.Height / 2, silLabel.Width, silLabel.Height);
            }

            return resultBitmap;
        }

        public override string PictureFile
        {
            get
            {
                return @"PgMET*_REL_*";
            }

        }

    }
}
