using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.IO;
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Erstellt das Bild für die Anzeige im Menu Authenification
	/// </summary>
	public class PictureGeneratorAuthentification : PictureGenerator
	{ 
		/// <summary>
		/// Liefert das zu zeichnende Bild zurück
		/// </summary>
		/// <param name="selectedItem">ausgewähltes Menüpunkt</param>
		/// <returns>das erstelle Bild</returns>
		protected override Bitmap getPicture(string selectedItem)
		{
			// The file is returned as loaded, without labels or scaling.
			pictureFilename = PagePictureFiles.PictureGeneratorAuthentification(instData, context);

			string path = Path.Combine(pictPath, @"pages\" + pictureFilename);
			// Returned at the file's own size.
			Bitmap bm = LoadPictureFile(path);			

			return bm;
		}
	}
}
