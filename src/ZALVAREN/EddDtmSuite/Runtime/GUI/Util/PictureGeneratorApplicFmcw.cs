/*
 * Loads the FMCW application picture chosen from the instance data, the context and `pictureType`.
 * When the instance data reports the application as locked and the picture is not for the
 * assistant, it adds a white, black-framed notice band near the top. The band's text comes from
 * the dictionary, with the key chosen by platform.
 */
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.IO;
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Erstellt das Bild für die Anzeige im Applikationsflyout FMCW
	/// </summary>
	public class PictureGeneratorApplicFmcw : PictureGenerator
	{
		/// <summary>
		/// Empty for the flyout; the assistant subclass sets "Assistant", which both changes the
		/// file lookup and suppresses the lock notice.
		/// </summary>
		protected string pictureType = "";

		/// <summary>
		/// Konstruktor
		/// </summary>
		public PictureGeneratorApplicFmcw ()
		{}

		/// <summary>
		/// Liefert das zu zeichnende Bild zurück
		/// </summary>
		/// <param name="selectedItem">ausgewähltes Menüpunkt</param>
		/// <returns>das erstelle Bild</returns>
		protected override Bitmap getPicture(string selectedItem)
		{
			pictureFilename = PagePictureFiles.PictureGeneratorApplicFmcw(instData, context, pictureType);

			string path = Path.Combine(pictPath, @"pages\" + pictureFilename);
			// Unlike the adjustment generators, the loaded image is returned at its own size
			// rather than scaled onto a standard canvas.
			Bitmap bm = LoadPictureFile(path);

			// Stays false when `instData` is null, so no notice is drawn without instance data.
			bool lockIconEnabled = false;
			if (instData != null)
            {
                //Wenn geplombt, dann Bild darüber legen
                if (instData.GetVariable("ApplicationLocked").ValueInt != 0)
                    lockIconEnabled = true;
			}

			// Both conditions are required: a locked application shows no notice in the assistant
			// picture.
			if(lockIconEnabled && pictureType != "Assistant")
			{
				Graphics g = Graphics.FromImage(bm);
				SolidBrush brushBlack = new SolidBrush(Color.Black);
				// At 96 dpi this gives 800 / 96 ≈ 8.33 points, kept as a float rather than
				// truncated.
				float pictureLabelOffset = (float)(800 / (double)bm.HorizontalResolution);
                Font drawFont = new Font("Arial", pictureLabelOffset, FontStyle.Regular);

				// For a standard width of 400, the band is 340 wide and 50 high at (30, 10); the
				// frame is drawn one unit outside it.
				RectangleF recF = new RectangleF(30, 10, standardPictureWidth - 60, 50);
				g.FillRectangle(new SolidBrush(Color.White), recF);
				g.DrawRectangle(new Pen(Color.Black), recF.Left - 1, recF.Top - 1, recF.Width + 2, recF.Height + 2);

                // Only the platform decides which dictionary key supplies the notice text.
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
