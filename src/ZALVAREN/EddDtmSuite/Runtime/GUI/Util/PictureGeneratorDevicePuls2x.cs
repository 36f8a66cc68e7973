using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.IO;
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Erzeugt ein  Bild für Puls2x
	/// </summary>
	public class PictureGeneratorDevicePuls2x : PictureGenerator
	{ 
		/// <summary>
		/// Konstruktor
		/// </summary>
		public PictureGeneratorDevicePuls2x ()
		 	{}

		/// <summary>
		/// Liefert das zu zeichnende Bild zurück
		/// </summary>
		/// <param name="selectedItem">ausgewähltes Menüpunkt</param>
		/// <returns>das erstelle Bild</returns>
		protected override Bitmap getPicture(string selectedItem)
		{
			// The file is returned as loaded, without labels.
			pictureFilename = PagePictureFiles.PictureGeneratorDevicePuls2x(instData, context);

			string path = Path.Combine(pictPath, @"pages\" + pictureFilename);
			// Returned at the file's own size.
			Bitmap bm = LoadPictureFile(path);

			return bm;
		}
	}
}
