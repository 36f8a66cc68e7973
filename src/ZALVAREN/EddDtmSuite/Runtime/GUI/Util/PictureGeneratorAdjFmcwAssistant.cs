using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Erstellt spezifisches Bild für Assistenten bei FMCW-Technik
	/// </summary>
	public class PictureGeneratorAdjFmcwAssistant : PictureGeneratorAdjFmcw
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public PictureGeneratorAdjFmcwAssistant()
		{
			// Makes the inherited generator ask PagePictureFiles for the assistant variant of the
			// picture.
			pictureType = "Assistant";
		}
	}
}
