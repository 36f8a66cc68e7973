/*
 * Renders the FlexP3 adjustment page picture. PagePictureFiles chooses a file from the instance
 * data, context and pictureType, and the image from the pages subfolder is stretched onto the 450
 * by 190 canvas. Labels found for that file are drawn with left, center or right alignment and an
 * optional highlight of the selected label. Unlike the Bar80 generator, labels are drawn for every
 * picture type, Assistant included. The three subclasses differ only in the pictureType they set,
 * and the base constructor defaults it to Level.
 */
using System;
using System.IO;
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// Standard Picture-Generator for Adjustment FlexP3
    /// </summary>
    /// 
    public class PictureGeneratorAdjFlexP3 : PictureGenerator
    {


        /// <summary>
        /// Passed unchanged to PagePictureFiles to choose the page image.
        /// </summary>
        protected String pictureType;


        /// <summary>
        /// Constructor
        /// </summary>
        /// 
        public PictureGeneratorAdjFlexP3()
        {
            // With this default, this class and PictureGeneratorAdjFlexP3Level produce the same
            // picture.
            pictureType = "Level";
        }

        /// <summary>
        /// Gets the  Picture
        /// </summary>
        /// <param name="selectedItem">ID of selectedItem (Label)</param>
        /// <returns>The Picture</returns>
        /// 
        protected override Bitmap getPicture(String selectedItem)
        {

            Bitmap generatedPic = new Bitmap(standardPictureWidth, standardPictureHeight);
            Graphics graph = Graphics.FromImage(generatedPic);

            // The chosen file name is stored for GetPictureFilename and reused below to find the
            // label set.
            this.pictureFilename = PagePictureFiles.PictureGeneratorAdjFlexP3(instData, context, pictureType);
            String pictureFile = Path.Combine(pictPath, "pages\\" + this.pictureFilename);
            // A missing file gives a blank 1 by 1 image, which is stretched over the canvas.
            Image defaultPic = PictureGenerator.LoadPictureFile(pictureFile);
            graph.DrawImage(defaultPic, 0, 0, standardPictureWidth, standardPictureHeight);


            // Sets picInfoFound without changing pictureName; labels are searched by bare file
            // name, then in pictPath\pages\<name>.xml.
            picInfoFound = loadPicInfo("pages\\" + this.pictureFilename);

            // No pictureType check here, so assistant pages also show labels.
            if (picInfoFound == 2)
            {
                SolidBrush brs = new SolidBrush(Color.Black);
                foreach (PictureLabelInfo lbl in picInfos.Items)
                {
                    SizeF size;
                    int x = 0;
                    // At 96 dpi this is 900 / 96 = 9.375, truncated to 9 points.
                    int emSize = (int)(900 / generatedPic.HorizontalResolution);
                    Font f = new Font("Arial", emSize, FontStyle.Regular);
                    size = graph.MeasureString(lbl.Text, f);
                    // For a label 61.7 pixels wide at Left 200, center gives 170 and right gives
                    // 139.
                    switch (lbl.TextAlign)
                    {
                        case PictureLabelInfo.LabelAlignment.center:
                            x = lbl.Left - ((int)size.Width) / 2;
                            break;
                        case PictureLabelInfo.LabelAlignment.right:
                            x = lbl.Left - ((int)size.Width);
                            break;
                        default:
                            x = lbl.Left;
                            break;
                    }
                    // Only a non-empty selection matching the label ID gets the highlight box,
                    // drawn before the text.
                    if (lbl.ID == selectedItem && selectedItem != "")
                    {
                        graph.FillRectangle(new SolidBrush(colSelect), x, lbl.Top, size.Width, size.Height);
                    }
                    graph.DrawString(lbl.Text, f, brs, x, lbl.Top);
                    f.Dispose();
                }
            }

            return generatedPic;
        }

        /// <summary>
        /// True if pictureLabels are set for currently setted languages in dictionary
        /// </summary>
        /// 
        public override bool IsLanguageDependant
        {
            // True only after this page's labels were found.
            get { return picInfoFound == 2; }
        }


    }

    /// <summary>
    /// Picture-Generator for Adjustment FlexP3 Level
    /// </summary>
    public class PictureGeneratorAdjFlexP3Level : PictureGeneratorAdjFlexP3
    {
        public PictureGeneratorAdjFlexP3Level()
        {
            pictureType = "Level";
        }
    }

    /// <summary>
    /// Picture-Generator for Adjustment FlexP3 Assistant
    /// </summary>
    public class PictureGeneratorAdjFlexP3Assistant : PictureGeneratorAdjFlexP3
    {
        public PictureGeneratorAdjFlexP3Assistant()
        {
            // Here Assistant only affects the file choice; labels are still drawn.
            pictureType = "Assistant";
        }
    }

    /// <summary>
    /// Picture-Generator for Adjustment FlexP3 Interface
    /// </summary>
    public class PictureGeneratorAdjFlexP3Interface : PictureGeneratorAdjFlexP3
    {
        public PictureGeneratorAdjFlexP3Interface()
        {
            // Interface selects a different page image through PagePictureFiles; drawing is
            // otherwise the same as for Level.
            pictureType = "Interface";
        }
    }
}
