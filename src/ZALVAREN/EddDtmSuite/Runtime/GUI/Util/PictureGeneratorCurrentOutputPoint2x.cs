using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Erzeugt ein Bild bei Stromausgangspunkten Puls2x
	/// </summary>
	public class PictureGeneratorCurrentOutputPoint2x : PictureGenerator
	{ 
		/// <summary>
		/// Konstruktor
		/// </summary>
		public PictureGeneratorCurrentOutputPoint2x ()
		 	{}

		/// <summary>
		/// Liefert das zu zeichnende Bild zurück
		/// </summary>
		/// <param name="selectedItem">ausgewähltes Menüpunkt</param>
		/// <returns>das erstelle Bild</returns>
		protected override Bitmap getPicture(string selectedItem)
		{
			// This picture comes from the "pagesV2" folder, not "pages".
			pictureFilename = PagePictureFiles.PictureGeneratorCurrentOutputPoint2x(instData, context);
			string path = Path.Combine(pictPath, @"pagesV2\" + pictureFilename);
			// Returned at the file's own size.
			Bitmap bm = LoadPictureFile(path);

			return bm;
		}
	}
}
