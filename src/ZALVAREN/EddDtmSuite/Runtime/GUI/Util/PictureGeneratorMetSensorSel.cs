/*
 * Chooses the sensor selection picture by joining a device type prefix to a file name picked from
 * FbSensorType and, for some sensor types, EbSensorTypeId, then scales it onto the standard canvas
 * and draws translated labels over it. The resulting relative path serves both to load the image
 * and to look up its label data. picInfoFound carries the lookup result from getPicture to
 * IsLanguageDependant, so the property reflects the last picture drawn. When instance data is
 * missing, picInfoFound keeps its earlier value.
 */
using System.IO;
using System.Drawing;
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{   
    /// <summary>
    /// Builds the sensor selection picture from the device type and FbSensorType, then draws
    /// translated labels when label data exists.
    /// </summary>
    public class PictureGeneratorMetSensorSel : PictureGenerator
    {
        public PictureGeneratorMetSensorSel()
            : base()
        {
            // Starting at zero keeps IsLanguageDependant false until getPicture has loaded label
            // data.
            picInfoFound = 0;
            picInfos = new PictureLabelInfos();
        }

        protected override Bitmap getPicture(String selectedItem)
        {
            Bitmap pict = new Bitmap(standardPictureWidth, standardPictureHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Graphics gr = Graphics.FromImage(pict);

            // This value is always replaced, because the switch below has a default.
            String strFile = "Pages\\Fuellstand_Universell.png";

            // Every device type ends with a prefix that the sensor switch completes. For example
            // "160763" with FbSensorType 10 gives "Pages\PgPMobile2_App_Universell_4_20.png".
            switch (context.DeviceTypeId)
            {

                case "160624":
                case "160625":
                case "160693":
                case "160662":
                    strFile = "Pages\\PgMET6xx_App_";
                    break;
                case "160391":
                case "161391":
                    strFile = "Pages\\PgMET391_App_";
                    break;
                case "160763":
                    strFile = "Pages\\PgPMobile2_App_";
                    break;
                // An unknown device type uses the MET6xx prefix.
                default:
                    strFile = "Pages\\PgMET6xx_App_";
                    break;
            }

            // Without instance data nothing is drawn, and the blank transparent canvas is
            // returned.
            if (this.instData != null)
            {
                // FbSensorType is read without a null check. Any unlisted value maps to the HART
                // picture.
                switch (instData.GetVariable("FbSensorType", "FB", blockNo).ValueInt)
                {
                    // Differential Pressure
                    case 1:
                        InstanceVariable sensorType;
                        // EbSensorTypeId may be missing. A null value falls through to the
                        // hydrostatic picture.
                        sensorType = instData.GetVariable("EbSensorTypeId", "EB", blockNo);
                        if (sensorType != null &&
                                sensorType.ValueInt == 225)  // Envelope curve evaluaton 
                        {
                            strFile += "Universell_8xxxx.png";
                        }
                        else if (sensorType != null &&
                                sensorType.ValueInt == 221) // PMC51
                        {
                            // Sensor types 221 and 235 share the same picture.
                            strFile += "Universell_5x15x.png";
                        }
                        else if (sensorType != null &&
                                sensorType.ValueInt == 235) //PMC21
                        {
                            strFile += "Universell_5x15x.png";
                        }
                        else
                        {
                            strFile += "Universell_5xxxx.png";  // PMD: Hydrostatic pressure
                        }
                        break;
                    // PMC
                    case 6:
                            strFile += "Universell_6x06x.png";
                        break;
                    // Endevelope curve evaluation
                    case 2:
                            strFile += "Universell_8xxxx.png";
                        break;
                    // PMS
                    case 5:
                    // 14 shares the picture of 5.
                    case 14:
                        strFile += "Universell_3x06x.png";
                        break;
                    // PMP
                    case 4:
                        // The variable declared under case 1 is in scope for the whole switch
                        // block and gets a fresh value here. Only 25287 selects the 1x17x picture,
                        // and a missing variable gives 1x06x.
                        sensorType = instData.GetVariable("EbSensorTypeId","EB",blockNo);
                        if ( sensorType != null &&
                                sensorType.ValueInt == 25287)  // PMP 17
                        {
                            strFile += "Universell_1x17x.png";
                        }
                        else
                        {
                            strFile += "Universell_1x06x.png";  // PMP 11,41, 46 66, 71
                        }
                        break;
                    // PS   
                    case 3:
                            strFile += "Universell_2x06x.png";
                        break;
                    // 4-20 mA
                    case 10:
                        strFile += "Universell_4_20.png";
                        break;
                    // HART
                    case 13:
                        strFile += "Universell_HART.png";
                        break;
                    // An unlisted sensor type gets the same picture as HART.
                    default:
                        strFile += "Universell_HART.png";
                        break;
                }

                // pictureFilename keeps only the file name, so
                // "Pages\PgMET6xx_App_Universell_HART.png" becomes
                // "PgMET6xx_App_Universell_HART.png".
                pictureFilename = Path.GetFileName(strFile);
                Image img = LoadPictureFile(pictPath, strFile);
                // The image is stretched to the standard canvas size, whatever the size of the
                // source file.
                gr.DrawImage(img, 0, 0, standardPictureWidth, standardPictureHeight);
                // The label lookup uses the same relative path as the image file.
                picInfoFound = loadPicInfo(strFile);



                // Labels are drawn only when the lookup returned 2. Any other result leaves the
                // plain picture.
                if (picInfoFound == 2)
                {
                    SolidBrush brush = new SolidBrush(Color.Black);
                    foreach (PictureLabelInfo item in picInfos.Items)
                    {
                        SizeF textSize;
                        Font textFont;

                        int labelLeft = 0;
                        // Same scaling as elsewhere: 900 divided by the horizontal dpi, truncated.
                        // At 96 dpi this gives 9.
                        Int32 fontSize = (int)(900.0f / pict.HorizontalResolution);
                        // A new font is created for each label, but every label gets the same
                        // size.
                        textFont = new System.Drawing.Font("Arial", fontSize, FontStyle.Regular);
                        textSize = gr.MeasureString(item.Text, textFont);

                        // Left is the anchor point. With Left 200 and a measured width of 60,
                        // middle alignment starts the text at 170 and right alignment starts it at
                        // 140.
                        switch (item.TextAlign)
                        {
                            case PictureLabelInfo.LabelAlignment.middle:
                                labelLeft = item.Left - (int)(textSize.Width / 2);
                                break;
                            case PictureLabelInfo.LabelAlignment.right:
                                labelLeft = item.Left - (int)textSize.Width;
                                break;
                            case PictureLabelInfo.LabelAlignment.left:
                            default:
                                labelLeft = item.Left;
                                break;
                        }
                        // The highlight rectangle matches the measured text size and is filled
                        // before the text is drawn over it.
                        if (item.ID == selectedItem && selectedItem != "")
                        {
                            gr.FillRectangle(new SolidBrush(Color.Yellow), labelLeft, item.Top, textSize.Width, textSize.Height);

                        }                
                        // The text is drawn in black at the computed left edge and the label's own
                        // Top, over any highlight.
                        gr.DrawString(item.Text, textFont, brush, labelLeft, item.Top);
                    }
                }

            }

            return pict;
        }

        /// <summary>
        /// True only when the most recent getPicture call loaded label data.
        /// </summary>
        public override bool IsLanguageDependant
        {
            get { return picInfoFound == 2; }
        }

        public override string PictureFile
        {
            get
            {
                // This returns a wildcard pattern over the MET application pictures, matching the
                // one the application generator returns.
                return "Pages\\PgMET*_App_*";
            }
        }
    }
}
