using System.Drawing;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Erzeugt ein  Bild für Bar1x
	/// </summary>
	public class PictureGeneratorDeviceBar1x : PictureGenerator
	{ 
		/// <summary>
		/// Konstruktor
		/// </summary>
		public PictureGeneratorDeviceBar1x ()
		 	{}

		/// <summary>
		/// Liefert das zu zeichnende Bild zurück
		/// </summary>
		/// <param name="selectedItem">ausgewähltes Menüpunkt</param>
		/// <returns>das erstelle Bild</returns>
		protected override Bitmap getPicture(string selectedItem)
		{

			// The file is returned as loaded, without labels.
			pictureFilename = PagePictureFiles.PictureGeneratorDeviceBar1x(instData, context);

			string path = Path.Combine(pictPath, @"pages\" + pictureFilename);
			// Returned at the file's own size, not scaled.
			Bitmap bm = LoadPictureFile(path);

			return bm;
		}
	}
}
