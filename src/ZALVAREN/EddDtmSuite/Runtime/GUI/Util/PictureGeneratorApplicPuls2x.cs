/*
 * Loads the Puls2x application picture and, for the flyout only, covers its top with a framed
 * notice when `ApplicationLocked` is non-zero. The picture type chosen by the constructor decides
 * both the file and whether the notice can appear; the assistant subclass sets it to "Assistant".
 */
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Erstellt das Bild für die Anzeige im Applikationsflyout Puls2x
	/// </summary>
    public class PictureGeneratorApplicPuls2x : PictureGenerator
    {
        /// <summary>
        /// An empty string marks the flyout variant, for which the lock notice is allowed.
        /// </summary>
        protected string pictureType = "";

		/// <summary>
		/// Konstruktor
		/// </summary>
        public PictureGeneratorApplicPuls2x()
        {
        }

        /// <summary>
        /// The returned bitmap is the loaded file, drawn on directly when the notice applies.
        /// </summary>
        protected override Bitmap getPicture(string selectedItem)
		{
			pictureFilename = PagePictureFiles.PictureGeneratorApplicPuls2x(instData, context, pictureType);

			string path = Path.Combine(pictPath, @"pages\" + pictureFilename);
			Bitmap bm = LoadPictureFile(path);

			bool lockIconEnabled = false;
			// The lock check is skipped when `instData` is null, leaving the flag false.
			if (instData != null)
            {
                //Wenn geplombt, dann Bild darüber legen
                if (instData.GetVariable("ApplicationLocked").ValueInt != 0)
                    lockIconEnabled = true;
			}

			// The string comparison is exact; only the value "Assistant" suppresses the notice.
			if(lockIconEnabled && pictureType != "Assistant")
			{
				Graphics g = Graphics.FromImage(bm);
				SolidBrush brushBlack = new SolidBrush(Color.Black);
				// The notice font scales with resolution; at 96 dpi, 800 / 96 gives about 8.33
				// points.
				float pictureLabelOffset = (float)(800 / (double)bm.HorizontalResolution);
                Font drawFont = new Font("Arial", pictureLabelOffset, FontStyle.Regular);

				// Fixed band of 50 units high starting 10 units from the top; the white fill hides
				// the picture underneath before the text is written.
				RectangleF recF = new RectangleF(30, 10, standardPictureWidth - 60, 50);
				g.FillRectangle(new SolidBrush(Color.White), recF);
				g.DrawRectangle(new Pen(Color.Black), recF.Left - 1, recF.Top - 1, recF.Width + 2, recF.Height + 2);

                // The platform selects the dictionary key; any value other than "P3" uses the
                // second key.
                if (context.Plattform == "P3")
                {
                    g.DrawString(dictionary.Text("editor_sId_428"), drawFont, brushBlack, recF);
                }
                else
                {
                    g.DrawString(dictionary.Text("4508"), drawFont, brushBlack, recF);
                }
			}
			return bm;
		}
	}
}
