/*
 * Renders the lock/unlock page picture. A blank 32-bit ARGB canvas of the standard size receives
 * the page image that PagePictureFiles chooses from the instance data and context, stretched to
 * fill the canvas. When instance data exists and the namespace's functions report SIL for this
 * block, a SIL label is overlaid at x = 260.
 */
using System.IO;
using System.Drawing;
using System;
using System.IO.Compression;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{   
    public class PictureGeneratorLockUnlock : PictureGenerator
    {
        public PictureGeneratorLockUnlock()
            : base()
        {

        }

        protected override Bitmap getPicture(String selectedItem)
        {
            Bitmap pict = new Bitmap(standardPictureWidth, standardPictureHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Graphics gr = Graphics.FromImage(pict);
            pictureFilename = PagePictureFiles.PictureGeneratorLockUnlock(this.instData, this.context);
            String fileName = Path.Combine(pictPath, "pages\\" + pictureFilename);
            Image img = LoadPictureFile(fileName);
            gr.DrawImage(img, 0, 0, standardPictureWidth, standardPictureHeight);

            if (this.instData != null)
            {
                DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                DtmMethodArgument arg = new DtmMethodArgument(instData, context,dictionary, blockNo);
                if (functions.IsSIL(arg))
                {
                    Image imgSil = LoadPictureFile(pictPath, "misc\\SilLabel.png");
                    // The label keeps its own size and is centred vertically using integer halves:
                    // a 300-pixel-high page and a 40-pixel label give y = 150 - 20 = 130.
                    gr.DrawImage(imgSil, 260, standardPictureHeight / 2 - imgSil.Height / 2, imgSil.Width, imgSil.Height);
                }
            }
       
            return pict;
        }
    }
}
