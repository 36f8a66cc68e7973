using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Erstellt das Bild für die Anzeige im Applikationsassistenten FMCW
	/// </summary>
	public class PictureGeneratorApplicFmcwAssistant : PictureGeneratorApplicFmcw
	{ 
		/// <summary>
		/// Konstruktor
		/// </summary>
		public PictureGeneratorApplicFmcwAssistant ()
		{
			// The assistant variant never draws the lock notice.
			pictureType = "Assistant";
		}
	}
}
