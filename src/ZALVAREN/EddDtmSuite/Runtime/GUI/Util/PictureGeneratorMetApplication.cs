/*
 * Composes the application page picture for MET devices. The device type ID picks a file-name
 * prefix, and FbType and FbSensorType pick the suffix, with EbSensorTypeId from the EB block
 * deciding some sensor cases. The page image is stretched onto a blank standard-size canvas. When
 * loadPicInfo returns 2 for that file, each label is measured, aligned on its anchor and drawn in
 * black, and the label matching selectedItem is highlighted in yellow. The same result makes the
 * picture language dependent.
 */
using System.IO;
using System.Drawing;
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{   
    public class PictureGeneratorMetApplication : PictureGenerator
    {
        

        /// <summary>
        /// Starts with no label data (picInfoFound 0) and an empty label collection, so
        /// IsLanguageDependant is false until getPicture has loaded label info.
        /// </summary>
        public PictureGeneratorMetApplication()
            : base()
        {
            picInfoFound = 0;
            picInfos = new PictureLabelInfos();
        }

        protected override Bitmap getPicture(String selectedItem)
        {
            // Everything is drawn onto this fresh canvas, so the result has the standard size
            // whatever the size of the source image.
            Bitmap pict = new Bitmap(standardPictureWidth, standardPictureHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Graphics gr = Graphics.FromImage(pict);

            // This default stays when the device type ID matches none of the cases below, and the
            // suffix chosen later is appended to it as well.
            String strFile = "Pages\\Fuellstand_Universell.png";
            // Only these device IDs set a prefix ending in _App_, which the FbType switch then
            // completes. 160391 and 161391 share the MET391 prefix; the other four IDs share the
            // MET6xx prefix.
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
            }

            
            // FbType selects the measurement branch; any value not listed falls to the default
            // Fuellstand_Universell suffix.
            InstanceVariable fbType = instData.GetVariable("FbType", "FB", blockNo);
            Image img;
            switch (fbType.ValueInt)
            {
                // FbType 7 depends only on FbDifferenceOrder: the value 1 selects the 1-2 picture,
                // and any other value selects the 2-1 picture.
                case 7:
                    if (instData.GetVariable("FbDifferenceOrder","FB",blockNo).ValueInt == 1)
                        strFile += "Differenzmessstelle_1-2.png";
                    else
                        strFile += "Differenzmessstelle_2-1.png";
                    break;
                // For FbType 8, an FbSensorType outside the listed cases gets the universal flow
                // picture.
                case 8:
                    // This variable is declared once here but is also assigned in the FbType 2, 3
                    // and 6 branches, because the whole switch body is one scope. Moving the
                    // declaration into this case would break those branches.
                    InstanceVariable sensorType;
                    switch(instData.GetVariable("FbSensorType","FB",blockNo).ValueInt)
                    {
                        // Differential Pressure
                        case 1:
                            // EbSensorTypeId is read from the EB block, not FB. A missing variable
                            // (null) fails every check and falls through to the 5xxxx picture.
                            sensorType = instData.GetVariable("EbSensorTypeId","EB",blockNo);
                            if ( sensorType != null &&
                                    sensorType.ValueInt == 225)  // Envelope curve evaluaton 
                            {
                                strFile += "Durchfluss_8xxxx.png";
                            }
                            else if  (sensorType != null &&
                                    sensorType.ValueInt == 221) // PMC51
                            {
                                strFile += "Durchfluss_5x15x.png";
                            }
                            else if  (sensorType != null &&
                                    sensorType.ValueInt == 235) //PMC21
                            {
                                strFile += "Durchfluss_5x15x.png";
                            }
                            else
                            {
                                strFile += "Durchfluss_5xxxx.png";  // PMD: Hydrostatic pressure
                            }
                            break;
                        // PMC
                        case 6:
                            strFile += "Durchfluss_6x06x.png";
                            break;
                        // Endevelope curve evaluation
                        case 2:
                            strFile += "Durchfluss_8xxxx.png";
                            break;
                        // PMS
                        case 5:
                            strFile += "Durchfluss_3x06x.png";
                            break;
                        // PMP
                        case 4:
                            // Only EbSensorTypeId 25287 picks the 1x17x variant; a null variable
                            // or any other ID gets 1x06x.
                            sensorType = instData.GetVariable("EbSensorTypeId","EB",blockNo);
                            if ( sensorType != null &&
                                    sensorType.ValueInt == 25287)  // PMP 17
                            {
                                strFile += "Durchfluss_1x17x.png";
                            }
                            else
                            {
                                strFile += "Durchfluss_1x06x.png";  // PMP 11,41, 46 66, 71
                            }
                            break;
                        // PS   
                        case 3:
                            strFile += "Durchfluss_2x06x.png";
                            break;
                        // unversal
                        case 10:
                            strFile += "Durchfluss_Universell.png";
                            break;
                        // HART
                        case 13:
                            // HART under FbType 8 uses the shared Universell_HART picture rather
                            // than a Durchfluss one, as FbType 1, 2 and 3 also do.
                            strFile += "Universell_HART.png";
                            break;
                        default:
                            strFile += "Durchfluss_Universell.png";
                            break;
                    }
                    break;
                // For FbType 1, sensor types 1 to 6, 13 and 14 all map to Universell_HART, 10 maps
                // to the 4-20 picture, and anything else maps to the plain Universell picture.
                case 1:
                    switch (instData.GetVariable("FbSensorType", "FB", blockNo).ValueInt)
                    {
                        case 10:
                            strFile += "Universell_4_20.png";
                            break;
                        case 13:
                            strFile += "Universell_HART.png";
                            break;
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 14:
                            strFile += "Universell_HART.png";
                            break;
                        default:
                            strFile += "Universell.png";
                            break;
                    }
                    break;
                // FbType 5 ignores the sensor type and always uses the 3x06x interface picture.
                case 5:
                    strFile += "Trennschicht_3x06x.png";
                    break;
                // FbType 2 follows the FbType 8 mapping with Fuellstand pictures and adds sensor
                // type 14. It differs in the EbSensorTypeId 221 case, which yields a Universell
                // picture.
                case 2:
                    switch (instData.GetVariable("FbSensorType", "FB", blockNo).ValueInt)
                    {
                        // Differential Pressure
                        case 1:
                            // Example: device 160391 with FbType 2, FbSensorType 1 and
                            // EbSensorTypeId 235 builds Pages\PgMET391_App_Fuellstand_5x15x.png.
                            sensorType = instData.GetVariable("EbSensorTypeId","EB",blockNo);
                            if ( sensorType != null &&
                                    sensorType.ValueInt == 225)  // Envelope curve evaluaton 
                            {
                                strFile += "Fuellstand_8xxxx.png";
                            }
                            else if  (sensorType != null &&
                                    sensorType.ValueInt == 221) // PMC51
                            {
                                strFile += "Universell_5x15x.png";
                            }
                            else if  (sensorType != null &&
                                    sensorType.ValueInt == 235) //PMC21
                            {
                                strFile += "Fuellstand_5x15x.png";
                            }
                            else
                            {
                                strFile += "Fuellstand_5xxxx.png";  // PMD: Hydrostatic pressure
                            }
                            break;
                        // PMC
                        case 6:
                            strFile += "Fuellstand_6x06x.png";
                            break;
                        // Endevelope curve evaluation
                        case 2:
                            strFile += "Fuellstand_8xxxx.png";
                            break;
                        // PMS
                        case 5:
                            strFile += "Fuellstand_3x06x.png";
                            break;
                        // Interface Plicsremote
                        case 14:
                            strFile += "Trennschicht_3x06x.png";
                            break;
                        // PMP
                        case 4:
                            sensorType = instData.GetVariable("EbSensorTypeId","EB",blockNo);
                            if ( sensorType != null &&
                                    sensorType.ValueInt == 25287)  // PMP 17
                            {
                                strFile += "Fuellstand_1x17x.png";
                            }
                            else
                            {
                                strFile += "Fuellstand_1x06x.png";  // PMP 11,41, 46 66, 71
                            }
                            break;
                        // PS   
                        case 3:
                            strFile += "Fuellstand_2x06x.png";
                            break;
                        // unversal
                        case 10:
                            strFile += "Fuellstand_Universell.png";
                            break;
                        // HART
                        case 13:
                            strFile += "Universell_HART.png";
                            break;
                        default:
                            strFile += "Fuellstand_Universell.png";
                            break;
                   }                
                    break;
                // FbType 3 distinguishes only differential pressure, universal and HART sensors;
                // every other sensor type gets the Prozessdruck universal picture.
                case 3:
                    switch (instData.GetVariable("FbSensorType", "FB", blockNo).ValueInt)
                    {
                        // Differential Pressure
                        case 1:
                            sensorType = instData.GetVariable("EbSensorTypeId","EB",blockNo);
                            if ( sensorType != null &&
                                    sensorType.ValueInt == 225)  // Envelope curve evaluaton 
                            {
                                strFile += "Prozessdruck_8xxxx.png";
                            }
                            else if  (sensorType != null &&
                                    sensorType.ValueInt == 221) // PMC51
                            {
                                strFile += "Prozessdruck_5x15x.png";
                            }
                            else if  (sensorType != null &&
                                    sensorType.ValueInt == 235) //PMC21
                            {
                                strFile += "Prozessdruck_5x15x.png";
                            }
                            else
                            {
                                strFile += "Prozessdruck_5xxxx.png";  // PMD: Hydrostatic pressure
                            }
                            break;
                        // unversal
                        case 10:
                            strFile += "Prozessdruck_Universell.png";
                            break;
                        // HART
                        case 13:
                            strFile += "Universell_HART.png";
                            break;
                        default:
                            strFile += "Prozessdruck_Universell.png";
                            break;
                    }                
                    break;
                // FbType 6 yields Universell_5xxxx for every sensor type except differential
                // pressure with EbSensorTypeId 225, 221 or 235.
                case 6:
                    switch (instData.GetVariable("FbSensorType", "FB", blockNo).ValueInt)
                    {
                        // Differential Pressure
                        case 1:
                            sensorType = instData.GetVariable("EbSensorTypeId","EB",blockNo);
                            if ( sensorType != null &&
                                    sensorType.ValueInt == 225)  // Envelope curve evaluaton 
                            {
                                strFile += "Universell_8xxxx.png";
                            }
                            else if  (sensorType != null &&
                                    sensorType.ValueInt == 221) // PMC51
                            {
                                strFile += "Universell_5x15x.png";
                            }
                            else if  (sensorType != null &&
                                    sensorType.ValueInt == 235) //PMC21
                            {
                                strFile += "Universell_5x15x.png";
                            }
                            else
                            {
                                strFile += "Universell_5xxxx.png";  // PMD: Hydrostatic pressure
                            }
                            break;
                        default:
                            strFile += "Universell_5xxxx.png";  // PMD: Hydrostatic pressure

                            break;
                    }                
                    break;
                default:
                    strFile += "Fuellstand_Universell.png";
                    break;
            }

            // Path.GetFileName drops the Pages folder, so pictureFilename holds only the name, for
            // example PgMET6xx_App_Durchfluss_6x06x.png. Loading and the label lookup both use the
            // full relative path.
            pictureFilename = Path.GetFileName(strFile);
            // The image is loaded relative to pictPath and stretched over the whole canvas, so an
            // image of another size is scaled rather than cropped.
            img = LoadPictureFile(pictPath,strFile);
            gr.DrawImage(img, 0, 0, standardPictureWidth, standardPictureHeight);
            // The returned code is kept in picInfoFound. Only 2 leads to label drawing here and
            // makes IsLanguageDependant true; any other value leaves the bare image.
            picInfoFound = loadPicInfo(strFile);



            if (picInfoFound == 2)
            {
                // One black brush serves every label; the font is rebuilt for each label, but its
                // size is the same for all of them.
                SolidBrush brush = new SolidBrush(Color.Black);
                foreach (PictureLabelInfo item in picInfos.Items)
                {
                    SizeF textSize;
                    Font textFont;

                    int labelLeft = 0;
                    // The point size scales inversely with the canvas resolution and is truncated:
                    // at 96 dpi, 900 / 96 = 9.375 gives a 9-point font.
                    Int32 fontSize = (int)(900.0f / pict.HorizontalResolution);
                    textFont = new System.Drawing.Font("Arial", fontSize, FontStyle.Regular);
                    // The measured size drives both the alignment offset and the highlight box, so
                    // both match the drawn text.
                    textSize = gr.MeasureString(item.Text, textFont);

                    // Left is an anchor: middle centres the text on it and right ends the text
                    // there. With Left 200 and a text 61.6 wide, middle starts at 200 - 30 = 170
                    // and right at 200 - 61 = 139, because the float values are truncated.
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
                    // A label is highlighted only when its ID equals selectedItem; an empty
                    // selectedItem never highlights anything, even a label whose ID is empty.
                    if (item.ID == selectedItem && selectedItem != "")
                    {
                        // The yellow box is filled before the text is drawn, so the text stays
                        // visible on top of it.
                        gr.FillRectangle(new SolidBrush(Color.Yellow), labelLeft, item.Top, textSize.Width, textSize.Height);

                    }                
                    gr.DrawString(item.Text, textFont, brush, labelLeft, item.Top);
                }
            }

            return pict;
        }

        /// <summary>
        /// This is true only after getPicture has found label data (code 2), that is, when label
        /// texts were drawn into the picture.
        /// </summary>
        public override bool IsLanguageDependant
        {
            get { return picInfoFound == 2; }
        }

        /// <summary>
        /// Returns a wildcard pattern covering the PgMET..._App_ names that getPicture builds,
        /// rather than one fixed file.
        /// </summary>
        public override string PictureFile
        {
            get
            {
                return "Pages\\PgMET*_App_*";
            }
        }
    }
}
