using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Drawing;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Erzeugt das Hintergrundbild bei Addressierung
	/// </summary>
	public class PictureGeneratorChangeAddress : PictureGenerator
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public PictureGeneratorChangeAddress ()
		{}

		/// <summary>
		/// Liefert das zu zeichnende Bild zurück
		/// </summary>
		/// <param name="selectedItem">ausgewähltes Menüpunkt</param>
		/// <returns>das erstelle Bild</returns>
		protected override Bitmap getPicture(string selectedItem)
		{
			Bitmap bm;
			//Puls2x
			if (P3Functions.IsPuls2x(context.DeviceTypeId))
			{
				// Puls2x devices use the generic overlay keyed "Adresse" instead of a page file.
				PictureGeneratorGenericOverlay pp = new PictureGeneratorGenericOverlay(@"Adresse");
				pp.Initialize(pictPath, viewSettings, instData, blockNo, dictionary, context);
				bm = pp.GetPicture();
            }
            //70x
            else
            {
				// All other devices get the page picture scaled to the standard canvas.
				bm = new Bitmap(standardPictureWidth, standardPictureHeight);
				Graphics g = Graphics.FromImage(bm);

				pictureFilename = PagePictureFiles.PictureGeneratorChangeAddress(instData, context);

				string path = Path.Combine(pictPath, @"pages\" + pictureFilename);
				Image pict = LoadPictureFile(path);
				g.DrawImage(pict, 0, 0, standardPictureWidth, standardPictureHeight);
			}

			return bm;
		}
	}
}
