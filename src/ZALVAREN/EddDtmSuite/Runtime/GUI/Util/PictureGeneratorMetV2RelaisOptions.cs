/*
 * Picks the V2 relay options picture for the current output block and loads it straight from the
 * pagesV2 folder. AbType 6 gets a fixed picture; otherwise the relay mode selects a base name and
 * the two delay flags add a suffix. A load failure returns a 10 x 10 bitmap instead of throwing.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorMetV2RelaisOptions : ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator
    {

        public PictureGeneratorMetV2RelaisOptions()
            : base()
        {
        }

        protected override Bitmap getPicture(String selectedItem)
        {
            String fileName = "";

          
            if (instData.GetVariable("AbType", "AB", blockNo).ValueInt == 6)
            {
                fileName = "PgMET6xx_StoermeldeRelais.png";

            }
                // Assignment    
            else
            {
                bool switchOnDelay = instData.GetVariable("AbSwitchOnDelay", "AB", blockNo).ValueInt != 0;
                bool switchOffDelay = instData.GetVariable("AbSwitchOffDelay", "AB", blockNo).ValueInt != 0;

                // A later check overwrites an earlier one: both delays set give -SND-SFD, one
                // alone gives -SND or -SFD, and neither gives no suffix.
                String delayFileName = "";
                if (switchOnDelay == true)
                    delayFileName = "-SND";
                if (switchOffDelay == true)
                    delayFileName = "-SFD";
                if (switchOnDelay == true && switchOffDelay == true)
                    delayFileName = "-SND-SFD";

                // Example: mode 1 with only the switch-off delay set gives M-REL-Ovp-SFD.png.
                // Modes 14 and 16 share the window-on picture, and 15 and 17 share the window-off
                // one. Mode 0 uses leer.bmp with no delay suffix. Any unlisted mode leaves
                // fileName empty, so only the folder path reaches the Bitmap constructor.
                switch (instData.GetVariable("AbRelaisModeLocalSel", "AB", blockNo).ValueInt)
                {
                    case 0: fileName = "leer.bmp";
                        break;
                    case 2:
                        fileName = "M-REL-Drp" + delayFileName + ".png";
                        break;
                    case 1:
                        fileName = "M-REL-Ovp" + delayFileName + ".png";
                        break;
                    case 4:
                        fileName = "M-REL-WinOff" + delayFileName + ".png";
                        break;
                    case 3:
                        fileName = "M-REL-WinOn" + delayFileName + ".png";
                        break;
                    case 14:
                    case 16:
                        fileName = "M-REL-WinOn" + delayFileName + ".png";
                        break;
                    case 15:
                    case 17:
                        fileName = "M-REL-WinOff" + delayFileName + ".png";
                        break;
                }
            }





            // This is set before loading, so pictureFilename names the chosen file even when
            // loading fails.
            pictureFilename = fileName;
            Bitmap pict;
            try
            {
                String fullName = Path.Combine(pictPath,"pagesV2\\"+fileName);
                pict = new Bitmap(fullName);
            }
            catch (Exception ex)
            {
                // The failure is only reported to an attached debugger; the caller gets a small
                // placeholder bitmap rather than an exception.
                Debugger.Log(0, "err", fileName + " error" + ex.Message + ex.StackTrace);
                return new Bitmap(10, 10);
            }
            return pict;

        }

        public override string PictureFile
        {
            get
            {
                return "PgMET*_REL_*";
            }
        }
    }
}
