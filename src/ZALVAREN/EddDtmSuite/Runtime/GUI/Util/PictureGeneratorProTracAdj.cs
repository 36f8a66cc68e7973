/*
 * Draws the page picture chosen from the instance data at standard size, then overlays its labels
 * if the label info file loads. Each label is measured, aligned around item.Left, and drawn into a
 * layout rectangle. A label pushed past the left edge is clipped to x 0 and given twice the
 * height. The selected item gets a yellow background, and the picture counts as language dependent
 * only when labels were loaded.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorProTracAdj : PictureGenerator
    {
        public PictureGeneratorProTracAdj()
        {
        }

        protected override System.Drawing.Bitmap getPicture(string selectedItem)
        {
            Bitmap picture = new Bitmap(standardPictureWidth,
                                        standardPictureHeight);
            Graphics g = Graphics.FromImage(picture);

            pictureFilename = PagePictureFiles.PictureGeneratorProTracAdj(instData);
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

                    // Keeps the text inside the picture: for example, left -10 with width 81
                    // becomes left 0 with width 71. The doubled height leaves room for a second
                    // line, since the narrower rectangle can wrap the text.
                    if(left < 0)
                    {
                        height = (int)textSize.Height * 2;
                        width = width + left;
                        left = 0;
                    }

                    if (item.ID == selectedItem && selectedItem != "")
                    {
                        // The highlight uses the same rectangle as the text, so it covers the
                        // clipped, possibly two-line area.
                        g.FillRectangle(new SolidBrush(Color.Yellow), left, item.Top,
                                        width, height);
                    }

                    Rectangle layoutRectangle = new Rectangle(left, item.Top, width, height);

                    // Drawing into a rectangle instead of at a point lets the text wrap inside
                    // width and height.
                    g.DrawString(item.Text, font, brush, layoutRectangle);
                }
            }
            return picture;
        }

        /// <summary>
        /// Reflects the label load result from the most recent getPicture call.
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
