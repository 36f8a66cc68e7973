/*
 * Builds the FMCW adjustment picture in three steps. It looks up a background file from the
 * instance data, the context and `pictureType`, and scales that file onto a blank standard-size
 * bitmap. If a label info file for the same picture loads, it then draws each label in black at
 * its aligned position, filling the selected label's box with the selection colour first. The
 * assistant subclass reuses all of this and only changes `pictureType`.
 */
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.IO;
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Erstellt spezifisches Bild für Abgleich-Menü bei FMCW-Technik
	/// </summary>
	public class PictureGeneratorAdjFmcw : PictureGenerator
	{
		/// <summary>
		/// Passed to the file lookup so that one drawing routine serves both the menu picture and
		/// the assistant picture.
		/// </summary>
		protected string pictureType;

		/// <summary>
		/// Konstruktor
		/// </summary>
		public PictureGeneratorAdjFmcw()
		{
			// Base constructors run before derived ones, so a subclass that assigns this field in
			// its own constructor replaces this default.
			pictureType = "Level";
		}

		/// <summary>
		/// Liefert das zu zeichnende Bild zurück
		/// </summary>
		/// <param name="selectedItem">ausgewähltes Menüpunkt</param>
		/// <returns>das erstelle Bild</returns>
		protected override Bitmap getPicture(string selectedItem)
		{
			Bitmap bm = new Bitmap(standardPictureWidth, standardPictureHeight);
			Graphics g = Graphics.FromImage(bm);
			
			pictureFilename = PagePictureFiles.PictureGeneratorAdjFmcw(instData, context, pictureType);

			string path = Path.Combine(pictPath, @"pages\" + pictureFilename);
			Image pict = LoadPictureFile(path);
			g.DrawImage(pict, 0, 0, standardPictureWidth, standardPictureHeight);

			// The result is stored in the shared field that `IsLanguageDependant` reads later; 2
			// is the only value that enables label drawing.
			picInfoFound = this.loadPicInfo(@"pages\" + pictureFilename);
			if (picInfoFound == 2) //picInfo File found
			{
				//Menue-Ueberschriften schreiben
				SolidBrush brushBlack = new SolidBrush(Color.Black);
				foreach (PictureLabelInfo pInfo in picInfos.Items)
				{
					SizeF sizeF;
					Font drawFont;
					int left = 0;
					// Font size comes from the horizontal resolution: at 96 dpi, 900 / 96 = 9.375,
					// which truncates to a 9-point font.
					int pictureLabelOffset = (int)(900 / (double)bm.HorizontalResolution);
                    drawFont = new Font("Arial", pictureLabelOffset, FontStyle.Regular);
					sizeF = g.MeasureString(pInfo.Text, drawFont);

					switch (pInfo.TextAlign)
					{
						case PictureLabelInfo.LabelAlignment.Center:
							// The width is truncated before the integer halving: with Left 200 and
							// width 61.7, left = 200 - 61 / 2 = 170.
							left = pInfo.Left - ((int)sizeF.Width / 2);
							break;
						case PictureLabelInfo.LabelAlignment.Right:
							left = pInfo.Left - ((int)sizeF.Width);
							break;
						case PictureLabelInfo.LabelAlignment.Left:
							default:
							left = pInfo.Left;
							break;
					}

					// An empty selection never highlights, even when a label's ID is itself empty.
					if ((pInfo.ID == selectedItem) && (selectedItem != ""))
					{
						g.FillRectangle(new SolidBrush(colSelect), left, pInfo.Top, sizeF.Width, sizeF.Height);						
					}
					g.DrawString(pInfo.Text, drawFont, brushBlack, left, pInfo.Top);
					drawFont.Dispose();
				}
			}
			return bm;
		}

        /// <summary>
        /// Reports whether the most recent `getPicture` call drew labels from an info file, so the
        /// answer can change between calls.
        /// </summary>
        public override bool IsLanguageDependant
        {
            get
            {
                return picInfoFound == 2;
            }
        }
	}
}
