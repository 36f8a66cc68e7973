/*
 * Draws the page picture chosen from the instance data at standard size, then overlays labels from
 * its label info file when that file loads. Labels are aligned around item.Left and drawn at a
 * point, and the selected item gets a yellow background. The Assistant subclass differs only in
 * the pictureType value set by its constructor.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorProbeLenFlexP3 : PictureGenerator
    {
        /// <summary>
        /// Set to an empty string by this constructor and to "Assistant" by the subclass.
        /// </summary>
        protected string pictureType;

        public PictureGeneratorProbeLenFlexP3()
        {
            pictureType = "";
        }

        protected override System.Drawing.Bitmap getPicture(string selectedItem)
        {
            Bitmap picture = new Bitmap(standardPictureWidth,
                                        standardPictureHeight);
            Graphics g = Graphics.FromImage(picture);
            pictureFilename = PagePictureFiles.PictureGeneratorProbeLenFlexP3(instData);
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
                    // alignment by the full width; any other alignment starts at item.Left.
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
                    g.DrawString(item.Text, font, brush, left, item.Top);
                }
            }
            return picture;
        }
    }
    
    #region Assisatnt
    /// <summary>
    /// Inherits all drawing; only the pictureType value set in the constructor differs.
    /// </summary>
    public class PictureGeneratorProbeLenFlexP3Assistant : PictureGeneratorProbeLenFlexP3
    {
        public PictureGeneratorProbeLenFlexP3Assistant()
        {
            pictureType = "Assistant";
        }
    }
    #endregion
}
