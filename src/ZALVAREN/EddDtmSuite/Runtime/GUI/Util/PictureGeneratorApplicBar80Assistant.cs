using ZALVAREN.EddDtmSuite.Runtime.Variables;
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Erstellt das Bild für die Anzeige im Applikationsassistenten Bar80
	/// </summary>
	public class PictureGeneratorApplicBar80Assistant : PictureGeneratorApplicBar80
	{ 
		/// <summary>
		/// Konstruktor
		/// </summary>
		public PictureGeneratorApplicBar80Assistant ()
		{
			// Selects the assistant variant of the Bar80 picture.
			pictureType = "Assistant";
		}
	}
}
