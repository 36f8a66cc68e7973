/*
 * Draws the page picture chosen from the instance data at standard size, then overlays its labels
 * when the label info file loads. Each label is measured, aligned around item.Left, and drawn into
 * a layout rectangle. A label that would start left of zero is clipped to x 0 and given twice the
 * height so it can wrap. The selected item gets a yellow background, and PictureFile always
 * reports a fixed wildcard pattern rather than the file actually loaded.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorProTracAutoStandardization : PictureGenerator
    {
        public PictureGeneratorProTracAutoStandardization()
        {
        }

        protected override System.Drawing.Bitmap getPicture(string selectedItem)
        {
            Bitmap picture = new Bitmap(standardPictureWidth,
                                        standardPictureHeight);
            Graphics g = Graphics.FromImage(picture);

            pictureFilename = PagePictureFiles.PictureGeneratorProTracAutoStandardization(instData);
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

                    // The width is one pixel more than the truncated measured width, because the
                    // int cast drops the fraction.
                    int height = (int)textSize.Height;
                    int width = (int)textSize.Width + 1;

                    // For example, left -20 with width 101 becomes left 0 with width 81, and the
                    // height is doubled so the wrapped text gets a second line.
                    if (left < 0)
                    {
                        height = (int)textSize.Height * 2;
                        width = width + left;
                        left = 0;
                    }

                    // The highlight covers the same possibly clipped rectangle that the text is
                    // drawn into.
                    if (item.ID == selectedItem && selectedItem != "")
                    {
                        g.FillRectangle(new SolidBrush(Color.Yellow), left, item.Top,
                                        width, height);
                    }

                    Rectangle layoutRectangle = new Rectangle(left, item.Top, width, height);


                    // Drawing into the rectangle lets text wrap inside width and height.
                    g.DrawString(item.Text, font, brush, layoutRectangle);
                }
            }
            return picture;
        }

        /// <summary>
        /// A constant pattern with a trailing wildcard; it does not depend on the instance data or
        /// on pictureFilename.
        /// </summary>
        public override string PictureFile
        {
            get
            {
                return "pages\\PgPRO_Istwertkorrektur_Density_Manuell_*";
            }
        }
    }
}
