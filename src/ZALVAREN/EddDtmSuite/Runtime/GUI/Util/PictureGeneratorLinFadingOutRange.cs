/*
 * Renders the fading-out-range page picture. The image file from
 * PagePictureFiles.PictureGeneratorLinFadingOutRange is drawn stretched over a standard-size
 * bitmap. If loadPicInfo gives 2 for that path, each picInfos entry is written in black Arial at
 * its Top and at an X derived from Left and alignment, and a matching non-empty selectedItem gets
 * a yellow box behind it.
 */
using System.Drawing;
using System.IO;

using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// draws the picture for the fading out range
    /// </summary>
    public class PictureGeneratorLinFadingOutRange : PictureGenerator
    {
        /// <summary>
        /// type of the picture
        /// </summary>
        protected string pictureType = "";

        /// <summary>
        /// constructor
        /// </summary>
        public PictureGeneratorLinFadingOutRange()
            : base()
        {
           
        }

        /// <summary>
        /// draws the picture
        /// </summary>
        /// <returns>the drawn picture</returns>
        protected override Bitmap getPicture(string selectedItem)
        {
            // get the picture size
            Size imageSize;
            imageSize = new Size(standardPictureWidth, standardPictureHeight);

            // create a bitmap and a graphic to show ist
            Bitmap img = new Bitmap(imageSize.Width, imageSize.Height);
            Graphics g = Graphics.FromImage(img);

                // The file name is stored in pictureFilename before the full path is built from
                // pictPath and the pages folder.
                this.pictureFilename = DtmLibrary.PagePictureFiles.PictureGeneratorLinFadingOutRange(this.instData, this.context);
                string l_PicturePath = Path.Combine(this.pictPath, @"pages\" + this.pictureFilename);
                Image picture = LoadPictureFile(l_PicturePath);
                g.DrawImage(picture, 0, 0, imageSize.Width, standardPictureHeight);

                //get some label position
                this.picInfoFound = loadPicInfo(l_PicturePath);
                // Labels are drawn only for a result of 2; otherwise the method returns the image
                // alone.
                if (this.picInfoFound == 2)
                {
                    SolidBrush blackBrush = new SolidBrush(Color.Black);

                    foreach (var item in this.picInfos.Items)
                    {
                        SizeF textSize;
                        Font textFont;
                        int posX = 0;

                        // The point size is 900 divided by the bitmap's horizontal resolution,
                        // cast down to an integer, so 96 dpi gives 9 and 72 dpi gives 12.
                        int fontSize = (int)(900f / img.HorizontalResolution);

                        textFont = new Font("Arial", fontSize);
                        textSize = g.MeasureString(item.Text, textFont);

                        // For centred text posX moves left by half the measured width, and for
                        // right-aligned text by the whole width; Left and any other value keep
                        // Left unchanged.
                        switch (item.TextAlign)
                        {
                            case PictureLabelInfo.LabelAlignment.Center:
                                posX = item.Left - (int)textSize.Width / 2;
                                break;
                            case PictureLabelInfo.LabelAlignment.Right:
                                posX = item.Left - (int)textSize.Width;
                                break;
                            case PictureLabelInfo.LabelAlignment.Left:
                            default:
                                posX = item.Left;
                                break;
                        }

                        // mark the selected item
                        if (item.ID == selectedItem && selectedItem != "")
                        {
                            // The box is drawn first so the label text lands on top of it; it is
                            // sized to the measured text.
                            g.FillRectangle(new SolidBrush(Color.Yellow), posX, item.Top, textSize.Width, textSize.Height);
                        }

                        g.DrawString(item.Text, textFont, blackBrush, posX, item.Top);
                    }
                }

            return img;
        }
    }
}
