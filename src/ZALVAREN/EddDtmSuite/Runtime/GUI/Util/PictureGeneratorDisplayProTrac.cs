/*
 * Draws a page picture with text labels for this view. The file name comes from PagePictureFiles
 * for the current instance data and context, and the image is scaled onto a new bitmap of the
 * standard size. If loadPicInfo finds legacy label info for the same file, each label's text is
 * drawn over the picture in black. Text is placed from its Left/Top anchor and alignment, and the
 * label whose ID equals a non-empty selectedItem gets a selection-colour background.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// PictureGeneratorDisplayProTrac
    /// </summary>
    public class PictureGeneratorDisplayProTrac : PictureGenerator
    {
        /// <summary>
        /// getPicture
        /// </summary>
        /// <param name="selectedItem"></param>
        /// <returns></returns>
        protected override Bitmap getPicture(string selectedItem)
        {
            Bitmap bmp = new Bitmap(standardPictureWidth, standardPictureHeight);
            Graphics picGraph = Graphics.FromImage(bmp);

            //get Pagepicture
            pictureFilename = PagePictureFiles.PictureGeneratorDisplayProTrac(instData, context);
            string pictPathFile = System.IO.Path.Combine(pictPath, @"pages\" + pictureFilename);
            Image pagepic = LoadPictureFile(pictPathFile);

            picGraph.DrawImage(pagepic, 0, 0, standardPictureWidth, standardPictureHeight);

           // The search result is stored in picInfoFound as it is tested. Labels are drawn only
           // for the legacy result; any other result returns just the scaled picture.
           if ((base.picInfoFound = base.loadPicInfo(@"pages\" + pictureFilename)) == PicInfoSearchResult.FoundLegancyPicInfo)
            {

                SolidBrush brush = new SolidBrush(Color.Black);

                foreach (PictureLabelInfo label in base.picInfos.Items)
                {
                    SizeF stringsize;
                    Font FontLabelinfo;
                    int uiPosX = 0;
                    // The size is computed from the bitmap's resolution. At 96 dpi, 900 / 96 =
                    // 9.375, which is cut to 9; at 72 dpi it gives 12.5, cut to 12.
                    int uiLabelFontSize = (int)(9 * (long)100 / bmp.HorizontalResolution);

                    FontLabelinfo = new Font(@"Arial", uiLabelFontSize, FontStyle.Regular); // in Pixel

                    stringsize = picGraph.MeasureString(label.Text, FontLabelinfo);

                    switch (label.TextAlign)
                    {
                        case PictureLabelInfo.LabelAlignment.Center:
                            // Left is the anchor point. With 60-pixel-wide text anchored at 100,
                            // centre alignment starts the text at 70 and right alignment starts it
                            // at 40.
                            uiPosX = label.Left - ((int)stringsize.Width / 2);
                            break;
                        case PictureLabelInfo.LabelAlignment.Right:
                            uiPosX = label.Left - ((int)stringsize.Width);
                            break;
                        case PictureLabelInfo.LabelAlignment.Left:
                        default:
                            uiPosX = label.Left;
                            break;
                    }

                    if (label.ID == selectedItem && selectedItem != "")
                    {
                        picGraph.FillRectangle(new SolidBrush(colSelect), uiPosX, label.Top, stringsize.Width, stringsize.Height);
                    }

                    picGraph.DrawString(label.Text, FontLabelinfo, brush, uiPosX, label.Top);

                }
            }
            return (bmp);
        }
    }
}
