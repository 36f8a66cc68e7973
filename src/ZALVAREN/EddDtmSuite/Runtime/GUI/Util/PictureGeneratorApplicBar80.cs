using System.Drawing;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Erstellt das Bild für die Anzeige im Applikationsflyout Bar80
	/// </summary>
	public class PictureGeneratorApplicBar80 : PictureGenerator
	{
		/// <summary>
		/// Passed to PagePictureFiles; only the assistant subclass sets it.
		/// </summary>
		protected string pictureType;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public PictureGeneratorApplicBar80()
		{}

		/// <summary>
		/// Liefert das zu zeichnende Bild zurück
		/// </summary>
		/// <param name="selectedItem">ausgewähltes Menüpunkt</param>
		/// <returns>das erstelle Bild</returns>
		protected override Bitmap getPicture(string selectedItem)
		{
			// The picture name depends on pictureType, so the assistant gets a different file.
			pictureFilename = PagePictureFiles.PictureGeneratorApplicBar80(instData, context, pictureType);

			string path = Path.Combine(pictPath, @"pages\" + pictureFilename);
			Bitmap bm = LoadPictureFile(path);

            return bm;
		}

        public override bool IsLanguageDependant
        {
            get
            {
                // No labels are loaded here, so this result depends on picInfoFound as other code
                // leaves it.
                return picInfoFound == 2;
            }
        }
	}
}
