/*
 * Loads the Plics application picture for the flyout or the assistant, then may overlay a lock
 * notice. Whether the notice applies depends on the measuring type, which is derived from the
 * device type id, and on the platform. On P2, pulse and flex devices check `ServiceFlag`. On P3,
 * pulse and barRel devices check `ApplicationLocked`. The assistant never shows the notice.
 */
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.IO;
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Erstellt das Bild für die Anzeige im Applikationsflyout Plics
	/// </summary>
	public class PictureGeneratorApplicPlics : PictureGenerator
	{
		/// <summary>
		/// Read by the file lookup and by the overlay condition; the assistant subclass sets it to
		/// "Assistant".
		/// </summary>
		protected string pictureType = "";

		/// <summary>
		/// Konstruktor
		/// </summary>
		public PictureGeneratorApplicPlics ()
		{}

		/// <summary>
		/// Liefert das zu zeichnende Bild zurück
		/// </summary>
		/// <param name="selectedItem">ausgewähltes Menüpunkt</param>
		/// <returns>das erstelle Bild</returns>
		protected override Bitmap getPicture(string selectedItem)
		{

			// The file is chosen before any lock check, so the lock state only adds an overlay and
			// never changes the base picture.
			pictureFilename = PagePictureFiles.PictureGeneratorApplicPlics(instData, context, pictureType);

			string path = Path.Combine(pictPath, @"pages\" + pictureFilename);
			Bitmap bm = LoadPictureFile(path);

			// Without instance data, neither flag is read and the picture is returned as loaded.
			bool lockIconEnabled = false;
			if (instData != null)
			{
			    // The measuring type comes from the context's device type id, not from the
			    // instance data.
			    ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId(context.DeviceTypeId);
			    // For example, a flex device on P2 with a non-zero `ServiceFlag` gets the notice,
			    // while the same device on P3 is never checked.
			    if ((subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls ||
			        subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex) &&
                    context.Plattform == "P2")
                {
                    if (instData.GetVariable("ServiceFlag").ValueInt != 0)
                    {
                        lockIconEnabled = true;
                    }
                }
                // A pulse device matches either block depending on platform; barRel devices are
                // checked only on P3.
                if ((subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls ||
			        subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel) &&
                    context.Plattform == "P3")
                {
                     //Wenn geplombt, dann Bild darüber legen
                    if (instData.GetVariable("ApplicationLocked").ValueInt != 0)
                        lockIconEnabled = true;
                }
			}

			// Both flags are needed: a matching lock flag still adds no notice to the assistant
			// picture.
			if(lockIconEnabled && pictureType != "Assistant")
			{
				Graphics g = Graphics.FromImage(bm);
				SolidBrush brushBlack = new SolidBrush(Color.Black);
				float pictureLabelOffset = (float)(800 / (double)bm.HorizontalResolution);
                Font drawFont = new Font("Arial", pictureLabelOffset, FontStyle.Regular);

				// The notice band is inset 30 units from both sides and 10 from the top, with a
				// border one unit outside it.
				RectangleF recF = new RectangleF(30, 10, standardPictureWidth - 60, 50);
				g.FillRectangle(new SolidBrush(Color.White), recF);
				g.DrawRectangle(new Pen(Color.Black), recF.Left - 1, recF.Top - 1, recF.Width + 2, recF.Height + 2);

                // The key is chosen by platform alone, independent of which flag triggered the
                // notice.
                if (context.Plattform == "P3")
                {
                    g.DrawString(dictionary.Text("editor_sId_428"), drawFont, brushBlack, recF);
                }
                else
                {
                    g.DrawString(dictionary.Text("4508"), drawFont, brushBlack, recF);
                }
				
			}
			return bm;
		}
	}
}
