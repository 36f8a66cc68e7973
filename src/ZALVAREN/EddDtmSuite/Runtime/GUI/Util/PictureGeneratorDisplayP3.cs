using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.IO;
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Erzeugt ein Hintergrundbild das DisplayMenü P3
	/// </summary>
	public class PictureGeneratorDisplayP3 : PictureGenerator
	{ 
		/// <summary>
		/// Liefert das zu zeichnende Bild zurück
		/// </summary>
		/// <param name="selectedItem">ausgewähltes Menüpunkt</param>
		/// <returns>das erstelle Bild</returns>
		protected override Bitmap getPicture(string selectedItem)
		{
			// The picture is returned as loaded, without labels or scaling.
			pictureFilename = PagePictureFiles.PictureGeneratorDisplayP3(instData, context);

            string path = Path.Combine(pictPath, @"pages\" + pictureFilename);
            // Returned at the file's own size.
            Bitmap bm = LoadPictureFile(path);
			return bm;
		}
	}
}
