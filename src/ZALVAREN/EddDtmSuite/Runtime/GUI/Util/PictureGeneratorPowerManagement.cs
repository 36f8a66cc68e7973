/*
 * Builds a standard-size bitmap, draws a background chosen from the instance data and context,
 * and, if label info loads for that file, draws each label in Arial. Each label is aligned around
 * item.Left and given a colSelect highlight when its ID equals the selected item.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorPowerManagement : PictureGenerator
    {
        protected override System.Drawing.Bitmap getPicture(string selectedItem)
        {
            Bitmap picture = new Bitmap(standardPictureWidth, standardPictureHeight);
            Graphics g = Graphics.FromImage(picture);
            pictureFilename = PagePictureFiles.PictureGeneratorPowerManagement(instData, context);
            string filePath = System.IO.Path.Combine(pictPath, "pages\\" + pictureFilename);
            Image background = LoadPictureFile(filePath);
            g.DrawImage(background, 0, 0, standardPictureWidth, standardPictureHeight);
            picInfoFound = loadPicInfo("pages\\" + pictureFilename);
            if (picInfoFound == (int)FileError.happyPath) //if there is labelInfo then draw the labels
            {
                SolidBrush b = new SolidBrush(Color.Black);
                foreach (PictureLabelInfo item in picInfos.Items)
                {
                    int left = 0;
                    // The point size scales inversely with the bitmap's horizontal DPI; at 96 DPI,
                    // 900 / 96 = 9.375, which truncates to 9.
                    int fontWidth = (int)(900f / picture.HorizontalResolution);
                    Font f = new Font("Arial", fontWidth, FontStyle.Regular);
                    System.Drawing.SizeF textSize = g.MeasureString(item.Text, f);
                    switch (item.TextAlign)
                    {
                        // Centre alignment moves the start left by half the measured width, and
                        // right alignment by the full width, so item.Left becomes the centre or
                        // the right edge.
                        case PictureLabelInfo.LabelAlignment.Center: { left = item.Left - (int)textSize.Width / 2; break; };
                        case PictureLabelInfo.LabelAlignment.Right: { left = item.Left - (int)textSize.Width; break; };
                        case PictureLabelInfo.LabelAlignment.Left:
                        default: { left = item.Left; break; }
                    }

                    // An empty selection never highlights, even if an item's ID is empty too.
                    if (item.ID == selectedItem && selectedItem != "")
                    {
                        g.FillRectangle(new SolidBrush(colSelect), left, item.Top, textSize.Width, textSize.Height);
                    }
                    g.DrawString(item.Text, f, b, left, item.Top);
                }
            }
            return picture;
        }
    }
}
