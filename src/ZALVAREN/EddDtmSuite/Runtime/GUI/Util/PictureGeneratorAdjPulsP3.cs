/*
 * Produces the adjustment picture for the P3 pulse variant. The file lookup receives
 * `pictureType`, which defaults to "Level" here, so the same code can serve other picture types
 * through subclasses. After the background is scaled onto a standard-size bitmap, labels from the
 * matching info file are placed by their alignment, and the selected one is highlighted.
 */
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.IO;
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Erstellt spezifisches Bild für Abgleich-Menü bei PTP3
	/// </summary>
	public class PictureGeneratorAdjPulsP3 : PictureGenerator
	{
		/// <summary>
		/// Assigned in the constructor and read on every `getPicture` call to choose the background
		/// file.
		/// </summary>
		protected string pictureType;

		/// <summary>
		/// Konstruktor
		/// </summary>
		public PictureGeneratorAdjPulsP3()
		{
			// Any derived constructor assignment runs later and so takes precedence over "Level".
			pictureType = "Level";
		}

		/// <summary>
		/// Liefert das zu zeichnende Bild zurück
		/// </summary>
		/// <param name="selectedItem">ausgewähltes Menüpunkt</param>
		/// <returns>das erstelle Bild</returns>
		protected override Bitmap getPicture(string selectedItem)
		{
			// The canvas always has the standard size, whatever the size of the source image.
			Bitmap bm = new Bitmap(standardPictureWidth, standardPictureHeight);
			Graphics g = Graphics.FromImage(bm);
			
			pictureFilename = PagePictureFiles.PictureGeneratorAdjPulsP3(instData, context, pictureType);

			string path = Path.Combine(pictPath, @"pages\" + pictureFilename);
			Image pict = LoadPictureFile(path);
			// Stretching to the standard size keeps label coordinates from the info file aligned
			// with the drawn background, whatever size the source file has.
			g.DrawImage(pict, 0, 0, standardPictureWidth, standardPictureHeight);

			// The path given here matches the one the background was loaded from, so labels and
			// picture belong to the same file.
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
                    // The size is recomputed for every label even though it depends only on the
                    // bitmap, so all labels share the same size.
                    int pictureLabelOffset = (int)(900 / (double)bm.HorizontalResolution);
                    drawFont = new Font("Arial", pictureLabelOffset, FontStyle.Regular);
					sizeF = g.MeasureString(pInfo.Text, drawFont);

					switch (pInfo.TextAlign)
					{
						case PictureLabelInfo.LabelAlignment.Center:
							// Centre alignment: Left 150 with width 41.9 gives 150 - 41 / 2 = 130.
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

					if ((pInfo.ID == selectedItem) && (selectedItem != ""))
					{	
						// Drawn before the text so the highlight lies underneath it.
						g.FillRectangle(new SolidBrush(colSelect), left, pInfo.Top, sizeF.Width, sizeF.Height);						
					}
					g.DrawString(pInfo.Text, drawFont, brushBlack, left, pInfo.Top);
					drawFont.Dispose();
				}
			}
			return bm;
		}

        /// <summary>
        /// Mirrors the outcome of the last `loadPicInfo` call made in `getPicture`.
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
