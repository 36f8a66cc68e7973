/*
 * Renders the Puls2x adjustment menu picture. It picks the background file from the instance data
 * and context, scales it onto a fresh standard-size bitmap, and overlays the labels listed in the
 * picture's info file. The label that matches the selected menu item gets a coloured box behind
 * its text.
 */
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.IO;
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Erstellt spezifisches Bild für Abgleich-Menü bei PT2x
	/// </summary>
	public class PictureGeneratorAdjPuls2x : PictureGenerator
	{
		/// <summary>
		/// Liefert das zu zeichnende Bild zurück
		/// </summary>
		/// <param name="selectedItem">ausgewähltes Menüpunkt</param>
		/// <returns>das erstelle Bild</returns>
		protected override Bitmap getPicture(string selectedItem)
		{
			Bitmap bm = new Bitmap(standardPictureWidth, standardPictureHeight);
			Graphics g = Graphics.FromImage(bm);

			// This lookup takes no picture type, so the file depends only on the instance data and
			// context.
			pictureFilename = PagePictureFiles.PictureGeneratorAdjPuls2x(instData, context);

			string path = Path.Combine(pictPath, @"pages\" + pictureFilename);
			Image pict = LoadPictureFile(path);
			g.DrawImage(pict, 0, 0, standardPictureWidth, standardPictureHeight);

			// Only the value 2 counts as a loaded info file; for any other value the plain
			// background is returned unlabelled.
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
                    // For example, a 120 dpi bitmap gives 900 / 120 = 7.5, which truncates to a
                    // 7-point label font.
                    int pictureLabelOffset = (int)(900 / (double)bm.HorizontalResolution);
                    drawFont = new Font("Arial", pictureLabelOffset, FontStyle.Regular);
					sizeF = g.MeasureString(pInfo.Text, drawFont);

					switch (pInfo.TextAlign)
					{
						case PictureLabelInfo.LabelAlignment.Center:
							left = pInfo.Left - ((int)sizeF.Width / 2);
							break;
						case PictureLabelInfo.LabelAlignment.Right:
							// Right alignment treats `pInfo.Left` as the label's right edge: Left
							// 300 with width 80.4 gives left = 220.
							left = pInfo.Left - ((int)sizeF.Width);
							break;
						case PictureLabelInfo.LabelAlignment.Left:
						default:
							left = pInfo.Left;
							break;
					}

					// The highlight box uses the measured text size, so it covers exactly the area
					// `DrawString` fills next.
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
        /// True only after a `getPicture` call that drew labels; otherwise the picture carries no
        /// label text.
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
