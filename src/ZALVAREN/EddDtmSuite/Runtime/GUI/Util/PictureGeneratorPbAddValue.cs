/*
 * Renders the additional-value page. The file chosen from instance data and context is stretched
 * onto a standard-size canvas. When loadPicInfo returns 2 for it, labels are drawn in black and
 * the selected one is highlighted in yellow. updatePicInfo rewrites the OUT label to a dictionary
 * text followed by the unit of the selected additional value in parentheses.
 */
using System.IO;
using System.Drawing;
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{   
    public class PictureGeneratorPbAddValue : PictureGenerator
    {
        public PictureGeneratorPbAddValue()
            : base()
        {
        }

        protected override Bitmap getPicture(String selectedItem)
        {
            Bitmap pict = new Bitmap(standardPictureWidth, standardPictureHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Graphics gr = Graphics.FromImage(pict);
            pictureFilename = PagePictureFiles.PictureGeneratorPbAddValue(this.instData, this.context);
            String fileName = Path.Combine(pictPath,"pages\\"+ pictureFilename);
            Image img = LoadPictureFile(fileName);
            gr.DrawImage(img, 0, 0, standardPictureWidth, standardPictureHeight);

            // The label lookup uses the pages-relative path, while pictureFilename keeps only the
            // bare name.
            picInfoFound = loadPicInfo("pages\\" + pictureFilename);

           

            if (picInfoFound == 2)
            {
                SolidBrush brush = new SolidBrush(Color.Black);
                foreach (PictureLabelInfo item in picInfos.Items)
                {
                    SizeF textSize;
                    Font textFont;

                    int labelLeft = 0;
                    // The point size follows the same rule as the application page: 900 divided by
                    // the canvas's horizontal resolution, truncated, so 96 dpi gives 9 points.
                    Int32 fontSize = (int)(900.0f / pict.HorizontalResolution);
                    textFont = new System.Drawing.Font("Arial", fontSize, FontStyle.Regular);
                    textSize = gr.MeasureString(item.Text, textFont);

                    // Middle centres the text on Left and right ends it there; for example, Left
                    // 120 and a width 40.8 give 100 for middle and 80 for right.
                    switch (item.TextAlign)
                    {
                        case PictureLabelInfo.LabelAlignment.middle:
                            labelLeft = item.Left - (int)(textSize.Width / 2);
                            break;
                        case PictureLabelInfo.LabelAlignment.right:
                            labelLeft = item.Left - (int)textSize.Width;
                            break;
                        case PictureLabelInfo.LabelAlignment.left:
                        default:
                            labelLeft = item.Left;
                            break;
                    }
                    // An empty selectedItem never highlights anything; the box is filled before
                    // the text so the text stays readable.
                    if (item.ID == selectedItem && selectedItem != "")
                    {
                        gr.FillRectangle(new SolidBrush(Color.Yellow), labelLeft, item.Top, textSize.Width, textSize.Height);

                    }                
                    gr.DrawString(item.Text, textFont, brush, labelLeft, item.Top);
                }
            }

            return pict;
        }

        protected override void updatePicInfo()
        {
            string add = "";
            // The namespace's functions are taken as PlicsMethods because PaAddValueUnit, which
            // supplies the unit passed to UnitList, is called on that type.
            PlicsMethods functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as PlicsMethods;
            int unit;
            unit = this.instData.GetVariable("PaAddValueSelect").ValueInt;
            DtmMethodArgument arg = new DtmMethodArgument(this.instData, context, this.dictionary);
            UnitList unitList = new UnitList(2);
            // Example: if the unit list yields mm, the OUT label becomes the dictionary text for
            // key 3800 followed by " (mm)".
            add = unitList.Unit(functions.PaAddValueUnit(arg)); 


            // Only the label with ID OUT is rewritten; other labels keep their loaded text, and
            // nothing happens when no label collection exists.
            if (this.picInfos != null)
            {
                foreach (PictureLabelInfo item in picInfos.Items)
                {
                    switch (item.ID)
                    {
                        case "OUT":
                            item.Text = dictionary.Text("3800") + " (" + add + ")";
                            break;
                    }
                }
            }
        }
    }
}
