/*
 * Draws the page picture chosen from the instance data at standard size, then overlays labels from
 * its label info file when that file loads. Labels are drawn at a point, aligned around item.Left,
 * and the selected item gets a yellow background of the measured text size. Unlike the
 * rectangle-based pages, nothing here clips a label that starts left of zero.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorProTracAdjPoint : PictureGenerator
    {
        public PictureGeneratorProTracAdjPoint()
        {
        }

        protected override System.Drawing.Bitmap getPicture(string selectedItem)
        {
            Bitmap picture = new Bitmap(standardPictureWidth,
                                        standardPictureHeight);
            Graphics g = Graphics.FromImage(picture);

            pictureFilename = PagePictureFiles.PictureGeneratorProTracAdjPoint(instData);
            string filePath = System.IO.Path.Combine(pictPath, "pages\\" + pictureFilename);
            Image background = LoadPictureFile(filePath);
            g.DrawImage(background, 0, 0, standardPictureWidth,
                                          standardPictureHeight);

            picInfoFound = loadPicInfo("pages\\" + pictureFilename);
            if (picInfoFound == (int)FileError.happyPath)
            {
                SolidBrush brush = new SolidBrush(Color.Black);
                foreach (PictureLabelInfo item in picInfos.Items)
                {
                    int left = 0;
                    // At 96 DPI this gives 900 / 96 = 9.375, truncated to a 9-point font.
                    int fontWidth = (int)(900f / picture.HorizontalResolution);
                    Font font = new Font("Arial", fontWidth, FontStyle.Regular);
                    System.Drawing.SizeF textSize = g.MeasureString(item.Text, font);

                    // Centre alignment moves the start left by half the measured width, and right
                    // alignment by the full width.
                    switch (item.TextAlign)
                    {
                        case PictureLabelInfo.LabelAlignment.Center:
                            {
                                left = item.Left - (int)textSize.Width / 2;
                                break;
                            }
                        case PictureLabelInfo.LabelAlignment.Right:
                            {
                                left = item.Left - (int)textSize.Width;
                                break;
                            }
                        case PictureLabelInfo.LabelAlignment.Left:
                        default:
                            {
                                left = item.Left;
                                break;
                            }
                    }

                    // An empty selection never highlights. The highlight matches the measured text
                    // size at the aligned start.
                    if (item.ID == selectedItem && selectedItem != "")
                    {
                        g.FillRectangle(new SolidBrush(Color.Yellow), left, item.Top,
                                        textSize.Width, textSize.Height);
                    }
                    // Text is drawn at a point, so it does not wrap, and a negative left simply
                    // starts off the picture.
                    g.DrawString(item.Text, font, brush, left, item.Top);
                }
            }
            return picture;
        }

        /// <summary>
        /// True only when the last getPicture call loaded label info for this page.
        /// </summary>
        public override bool IsLanguageDependant
        {
            get
            {
                return (picInfoFound == (int)FileError.happyPath);
            }
        }
    }
}
