/*
 * Draws the background for the FlexP3 dielectric calculation. The file chosen from the instance
 * data and context is scaled onto a standard-size bitmap. Labels from its info file are then
 * written, and the label matching the selected item gets a yellow background.
 */
using System.IO;
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Erzeugt ein Hintergrundbild für Dielektrikumsberechung FlexP3
	/// </summary>
	public class PictureGeneratorDielectricCalcFlexP3 : PictureGenerator
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public PictureGeneratorDielectricCalcFlexP3 ()
		{}

		/// <summary>
		/// Liefert das zu zeichnende Bild zurück
		/// </summary>
		/// <param name="selectedItem">ausgewähltes Menüpunkt</param>
		/// <returns>das erstelle Bild</returns>
		protected override Bitmap getPicture(string selectedItem)
		{
			// The standard size fixes the coordinate space in which the info file's label
			// positions are read.
			Bitmap bm = new Bitmap(standardPictureWidth, standardPictureHeight);
			Graphics g = Graphics.FromImage(bm);

			pictureFilename = PagePictureFiles.PictureGeneratorDielectricCalcFlexP3(instData, context);

			string path = Path.Combine(pictPath, @"pages\" + pictureFilename);
			Image pict = LoadPictureFile(path);
			g.DrawImage(pict, 0, 0, standardPictureWidth, standardPictureHeight);

			// Only the return value 2 leads to label drawing; the value is also kept in
			// `picInfoFound`.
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
                    // At 96 dpi this gives 900 / 96 = 9.375, which truncates to 9 points.
                    int pictureLabelOffset = (int)(900 / (double)bm.HorizontalResolution);
                    drawFont = new Font("Arial", pictureLabelOffset, FontStyle.Regular);
					sizeF = g.MeasureString(pInfo.Text, drawFont);

					// An alignment value not listed here falls through to `default` and is treated
					// like left alignment.
					switch (pInfo.TextAlign)
					{
						case PictureLabelInfo.LabelAlignment.Center:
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

					// The empty-string check keeps a label with an empty ID from being highlighted
					// when nothing is selected.
					if ((pInfo.ID == selectedItem) && (selectedItem != ""))
					{
						// The highlight colour here is a fixed yellow rather than the `colSelect`
						// field the adjustment generators use.
						g.FillRectangle(new SolidBrush(Color.Yellow), left, pInfo.Top, sizeF.Width, sizeF.Height);						
					}
					// Text is anchored at the computed left edge and the label's top.
					g.DrawString(pInfo.Text, drawFont,
				brushBlack, left, pInfo.Top);				
				}
			}
			return bm;
		}
	}
}
