using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Erstellt das Bild für die Anzeige im Applikationsassistent Puls2x
	/// </summary>
    public class PictureGeneratorApplicPuls2xAssistant : PictureGeneratorApplicPuls2x
    {

		/// <summary>
		/// Konstruktor
		/// </summary>
        public PictureGeneratorApplicPuls2xAssistant()
        {
            // Selects the assistant picture and turns off the lock notice.
            pictureType = "Assistant";
        }

	}
}
