using System.Drawing;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// PictureGenerator für die Displayanzeige auf Dis80
	/// </summary>
	public class PictureGeneratorDisplayDis80 : PictureGenerator
	{ 
		/// <summary>
		/// Liefert das zu zeichnende Bild zurück
		/// </summary>
		/// <param name="selectedItem">ausgewähltes Menüpunkt</param>
		/// <returns>das erstelle Bild</returns>
		protected override Bitmap getPicture(string selectedItem)
		{
			// Only instData decides the file; the context is not used here.
			pictureFilename = PagePictureFiles.PictureGeneratorDisplayDis80(instData);
			string path = Path.Combine(pictPath, @"pages\" + pictureFilename);
			// Returned at the file's own size, without labels.
			Bitmap bm = LoadPictureFile(path);

            return bm;
		}
	}
}
