/*
 * Picks a relay page picture for block blockNo from its AB variables and loads it from the pages
 * folder. Type 6 gets the fault-relay picture. Otherwise the relay mode picks a base name, and the
 * switch-on and switch-off delay flags add a suffix. The chosen name goes into pictureFilename
 * before loading. A failed load is logged and returns a 10x10 blank bitmap.
 */
using System;
using System.Drawing;
using System.IO;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// Like the relay picture, but the file name carries suffixes for switch-on and switch-off
    /// delays.
    /// </summary>
    public class PictureGeneratorRelaisOptions : PictureGenerator
    {

        public PictureGeneratorRelaisOptions()
        {
        }

        override protected System.Drawing.Bitmap getPicture(string selectedItem)
        {
            string relImagePath = "";

            // Type 6 skips the delay check, so its picture never has a suffix.
            if (instData.GetVariable("AbType", "AB", blockNo).ValueInt == 6)
            {
                relImagePath = @"PgMET6xx_StoermeldeRelais.png";
            }
            else
            {

                // Any nonzero value, negative included, counts as a configured delay.
                bool sndVisible = instData.GetVariable("AbSwitchOnDelay", "AB", blockNo).ValueInt != 0;
                bool sfdVisible = instData.GetVariable("AbSwitchOffDelay", "AB", blockNo).ValueInt != 0;

                string extension = "";
                // A nonzero delay adds its suffix; both delays together give "_SND_SFD", so "_SFD"
                // alone never stands for both.
                if (sndVisible) extension = "_SND";
                if (sfdVisible) extension = "_SFD";
                if (sndVisible & sfdVisible) extension = "_SND_SFD";

                switch (instData.GetVariable("AbRelaisModeLocalSel", "AB", blockNo).ValueInt)
                {
                    // Mode 0 ignores the suffix and always gives leer.bmp.
                    case 0:
                        relImagePath = "leer.bmp";
                        break;
                    case 2:
                        // For example, mode 2 with only a switch-off delay gives
                        // PgMET6xx_REL_Drp_SFD.png.
                        relImagePath = @"PgMET6xx_REL_Drp" + extension + ".png";
                        break;
                    case 1:
                        relImagePath = @"PgMET6xx_REL_Ovp" + extension + ".png";
                        break;
                    case 4:
                        relImagePath = @"PgMET6xx_REL_WinOff" + extension + ".png";
                        break;
                    case 3:
                        relImagePath = @"PgMET6xx_REL_WinOn" + extension + ".png";
                        break;
                    // Modes 14/16 reuse the WinOn picture and 15/17 the WinOff picture; unlisted
                    // modes leave the path empty and the load falls back to the blank bitmap.
                    case 14:
                    case 16:
                        relImagePath = @"PgMET6xx_REL_WinOn" + extension + ".png";
                        break;
                    case 15:
                    case 17:
                        relImagePath = @"PgMET6xx_REL_WinOff" + extension + ".png";
                        break;

                }

            }
            // Set before loading, so a failed load still reports the requested name, even an empty
            // one.
            pictureFilename = relImagePath;
            System.Drawing.Bitmap resultBitmap;

            try
            {
                // An empty relImagePath resolves to the pages folder itself, so the Bitmap
                // constructor throws and the catch returns the blank bitmap.
                resultBitmap = new System.Drawing.Bitmap(Path.Combine(pictPath, @"pages\" + relImagePath));
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debugger.Log(0, "err", relImagePath + " error" + ex.Message + ex.StackTrace);
                return new System.Drawing.Bitmap(10, 10);
            }
            return resultBitmap;
        }

        public override string PictureFile
        {
            get
            {
                // PgMET6xx_REL_WinOn_SND.png matches this pattern, but leer.bmp and the
                // fault-relay file do not.
                return @"PgMET*_REL_*";
            }

        }

    }
}
