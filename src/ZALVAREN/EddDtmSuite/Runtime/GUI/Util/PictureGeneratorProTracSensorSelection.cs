/*
 * Draws the sensor-selection page picture stretched to the standard size. When loadPicInfo finds
 * label data for that picture, it writes each label on top, placed by its alignment, and
 * highlights the label whose ID matches the selected item. picInfoFound keeps the loadPicInfo
 * result, so IsLanguageDependant reflects the most recent getPicture call.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorProTracSensorSelection : PictureGenerator
    {
        public PictureGeneratorProTracSensorSelection()
        {
        }

        protected override Bitmap getPicture(string selectedItem)
        {
            Bitmap pict = new Bitmap(standardPictureWidth, standardPictureHeight);
            Graphics pictureGraphic = Graphics.FromImage(pict);

            // The picture file depends on both the instance data and the selected item.
            pictureFilename = PagePictureFiles.PictureGeneratorProTracSensorSelection(instData, selectedItem);
            string fname = Path.Combine(pictPath, "pages\\" + pictureFilename);
            Image img = LoadPictureFile(fname);
            pictureGraphic.DrawImage(img, 0, 0, standardPictureWidth, standardPictureHeight);

            picInfoFound = loadPicInfo("pages\\" + pictureFilename);

            // Labels are drawn only when loadPicInfo returns 2; any other result leaves the plain
            // picture.
            if (picInfoFound == 2)
            {
                SolidBrush blackBrush = new SolidBrush(Color.Black);

                foreach( PictureLabelInfo info in picInfos.Items)
                {
                    int labelX = 0;
                    // Font size shrinks as horizontal resolution grows, e.g. 900 / 96 dpi gives
                    // 9.375, truncated to 9.
                    int fontSize = (int)(900.0f / pict.HorizontalResolution);
                    Font arialFont = new Font("Arial", fontSize, FontStyle.Regular);
                    SizeF textSize = pictureGraphic.MeasureString(info.Text, arialFont);

                    switch (info.TextAlign)
                    {
                        case PictureLabelInfo.LabelAlignment.Center:
                            // Width is cast to int before halving, e.g. Left 100 and width 41.6
                            // give 100 - 41 / 2 = 80.
                            labelX = info.Left - (int)textSize.Width / 2;
                            break;
                        case PictureLabelInfo.LabelAlignment.Right:
                            labelX = info.Left - (int)textSize.Width;
                            break;
                        case PictureLabelInfo.LabelAlignment.Left:
                        default:
                            labelX = info.Left;
                            break;
                    }

                    // An empty selection never highlights, not even a label with an empty ID; the
                    // yellow box is filled first so the text sits on top of it.
                    if (info.ID == selectedItem && selectedItem != "")
                    {
                        pictureGraphic.FillRectangle(new SolidBrush(Color.Yellow), labelX, info.Top, textSize.Width, textSize.Height);
                    }

                    pictureGraphic.DrawString(info.Text, arialFont, blackBrush, labelX, info.Top);
                }
            }
            return pict;
        }

        public override bool IsLanguageDependant
        {
            get
            {
                return picInfoFound == 2;
            }
        }   
    }

}
