/*
 * Renders the Bar80 adjustment page picture. PagePictureFiles picks a file name from the instance
 * data, context and pictureType; the image from the pages subfolder is stretched onto the 450 by
 * 190 canvas, and the label set for that file is loaded and drawn. Labels are skipped for the
 * Assistant variant unless GetPictureEx asks for them. They are drawn from the dictionary-resolved
 * label text directly rather than through DrawLabel, so function labels and the font hook do not
 * apply here.
 */
using System;
using System.IO;
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// Standard Picture-Generator for Adjustment Bar80
    /// </summary>
    /// 
    public class PictureGeneratorAdjBar80 : PictureGenerator
    {
        /// <summary>
        /// Null in this class and "Assistant" in the assistant subclass; it steers both the file
        /// choice and whether labels are suppressed.
        /// </summary>
        protected String pictureType;

        /// <summary>
        /// Constructor
        /// </summary>
        /// 
        public PictureGeneratorAdjBar80()
        {
        }


        /// <summary>
        /// Gets the  Picture
        /// </summary>
        /// <param name="selectedItem">ID of selectedItem (Label)</param>
        /// <returns>The Picture</returns>
        /// 


        protected override Bitmap getPicture(String selectedItem)
        {
            // Passing false hides labels on assistant pages.
            return GetPictureEx(selectedItem, false);
        }

        /// <summary>
        /// Public so that callers can ask for labels even on the assistant variant.
        /// </summary>
        public Bitmap GetPictureEx(String selectedItem, bool withLabels)
        {

            Bitmap generatedPic = new Bitmap(standardPictureWidth, standardPictureHeight);
            Graphics graph = Graphics.FromImage(generatedPic);

            this.pictureFilename = PagePictureFiles.PictureGeneratorAdjBar80(instData, context, pictureType);
            String pictureFile = Path.Combine(pictPath, "pages\\" + this.pictureFilename);
            Image defaultPic = PictureGenerator.LoadPictureFile(pictureFile);
            graph.DrawImage(defaultPic, 0, 0, standardPictureWidth, standardPictureHeight);

            // Sets picInfoFound directly rather than through PictureName, so pictureName is left
            // unchanged. The lookup uses the bare file name in the catalogue and
            // pictPath\pages\<name>.xml on disk.
            picInfoFound = loadPicInfo("pages\\" + this.pictureFilename);

            // With pictureType "Assistant" and withLabels false, only the image is drawn; every
            // other type draws labels whenever they were found.
            if (picInfoFound == 2 &&
                (pictureType != "Assistant" ||
                withLabels))
            {
                SolidBrush brs = new SolidBrush(Color.Black);
                foreach (PictureLabelInfo lbl in picInfos.Items)
                {
                    SizeF size;
                    int x = 0;
                    // Same DPI-based point size as the base class, recomputed for each label: 9 at
                    // 96 dpi.
                    int emSize = (int)(900 / generatedPic.HorizontalResolution);
                    Font f = new Font("Arial", emSize, FontStyle.Regular);
                    size = graph.MeasureString(lbl.Text, f);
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
                    if (lbl.ID == selectedItem && selectedItem != "")
                    {
                        graph.FillRectangle(new SolidBrush(colSelect), x, lbl.Top, size.Width, size.Height);
                    }
                    // lbl.Text holds the text set by loadPicInfo, drawn in the same font it was
                    // measured with.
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
            // Same rule as the base class: true only after this page's labels were found.
            get { return picInfoFound == 2; }
        }


    }

    /// <summary>
    /// Picture-Generator for Adjustment Bar80 (Assistant)
    /// </summary>
    /// 
    public class PictureGeneratorAdjBar80Assistant : PictureGeneratorAdjBar80
    {
        public PictureGeneratorAdjBar80Assistant()
        {
            pictureType = "Assistant";
        }
    }
}
