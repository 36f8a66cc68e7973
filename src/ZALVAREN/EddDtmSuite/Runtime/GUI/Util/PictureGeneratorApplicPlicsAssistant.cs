using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Erstellt das Bild für die Anzeige im Applikationsassistenten Plics
	/// </summary>
	public class PictureGeneratorApplicPlicsAssistant : PictureGeneratorApplicPlics
	{ 
		/// <summary>
		/// Konstruktor
		/// </summary>
		public PictureGeneratorApplicPlicsAssistant ()
		{
			// Selects the assistant picture and turns off the lock notice.
			pictureType = "Assistant";
		}
	}
}
