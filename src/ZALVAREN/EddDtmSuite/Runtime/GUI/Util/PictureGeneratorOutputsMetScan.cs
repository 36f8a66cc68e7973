/*
 * Selects the outputs page picture by MET device type and leaves rendering to the base generator
 * through PictureName. Without instance data, or for an unlisted device ID, the MET62x picture is
 * used.
 */
using System.Drawing;
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{   
    public class PictureGeneratorOutputsMetScan : PictureGenerator
    {
        public PictureGeneratorOutputsMetScan()
            : base()
        {
        }
        protected override Bitmap getPicture(String selectedItem)
        {
            string strFile = "PgMET62x_Ausgaenge.png";

            if (this.instData != null)
            {
                switch (context.DeviceTypeId)
                {
                    case "160624":
                        strFile = "PgMET62x_Ausgaenge.png";
                        break;
                    case "160625":
                        strFile = "PgMET625_Ausgaenge.png";
                        break;
                    case "160693":
                        strFile = "PgMET69x_Ausgaenge.png";
                        break;
                    case "160662":
                        strFile = "PgMET662_Ausgaenge.png";
                        break;
                    case "160391":
                    case "161391":
                        // Any non-zero ApprovalSil selects the SIL variant here, whereas the setup
                        // page shows its SIL label only for the value 1.
                        if (instData.GetVariable("ApprovalSil").ValueInt != 0)
                        {
                            strFile = "PgMET391_SIL_Ausgaenge.png";
                        }
                        else
                        {
                            strFile = "PgMET391_Ausgaenge.png";
                        }
                        break;
                }
            }

            pictureFilename = strFile;
            // pictureFilename holds the bare name and PictureName the pages-relative path. Both
            // are set before delegating, because the base call receives only selectedItem.
            PictureName = "pages\\" + strFile;
            return base.getPicture(selectedItem);
        }
        /// <summary>
        /// Answers with the wildcard PgMET6* rather than the file chosen in getPicture.
        /// </summary>
        public override string PictureFile
        {
            get
            {
                return "PgMET6*";
            }
        }
    }
}
