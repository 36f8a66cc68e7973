/*
 * Builds the base-settings picture. The background file is scaled onto a standard-size bitmap. A
 * SIL label and a WHG label image may then be stamped at a fixed x position, each only when the
 * device functions resolved from the context's namespace report that feature. The WHG label's
 * vertical position is derived from the SIL label's height.
 */
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.IO;
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Erzeugt ein Bild für:
	/// Basiseinstellung
	/// MathFunktionen
	/// </summary>
	public class PictureGeneratorBaseSettings : PictureGenerator
	{ 
		/// <summary>
		/// Konstruktor
		/// </summary>
		public PictureGeneratorBaseSettings ()
		 	{}

		/// <summary>
		/// Liefert das zu zeichnende Bild zurück
		/// </summary>
		/// <param name="selectedItem">ausgewähltes Menüpunkt</param>
		/// <returns>das erstelle Bild</returns>
		protected override Bitmap getPicture(string selectedItem)
		{
			Bitmap bm = new Bitmap(standardPictureWidth, standardPictureHeight);
			Graphics g = Graphics.FromImage(bm);
			
			// Device functions are resolved from the context's namespace, so the SIL and WHG
			// checks depend on the device family.
			DtmMethodsBase curr = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
			// Bundles the state the checks below receive.
			DtmMethodArgument arg = new DtmMethodArgument(instData, context, dictionary, blockNo);

			pictureFilename = PagePictureFiles.PictureGeneratorBaseSettings(instData, context);

			string path = Path.Combine(pictPath, @"pages\" + pictureFilename);
			Image pict = LoadPictureFile(path);
			g.DrawImage(pict, 0, 0, standardPictureWidth, standardPictureHeight);

			// Moves both labels 30 units below the vertical centre.
			int offset = 30;

			// Loaded even when SIL is off, because its height also positions the WHG label.
			Image pictSil = LoadPictureFile(pictPath, @"misc\" + "SilLabel.png");
			if (curr.IsSIL(arg))
			{
				// For a height of 300 and a 40-high label, y = 150 - 20 + 30 = 160.
				g.DrawImage(pictSil, 260, standardPictureHeight / 2 - pictSil.Height / 2 + offset, pictSil.Width, pictSil.Height);
			}

			Image pictWhg = LoadPictureFile(pictPath, @"misc\" + "WhgLabel.png");
			if (curr.WhgActivated(arg))
			{
				// The WHG label sits 1.5 SIL heights lower: with both labels 40 high in a 300-high
				// picture, y = 150 - 20 + 60 + 30 = 220.
				g.DrawImage(pictWhg, 260, standardPictureHeight / 2 - pictWhg.Height / 2 + (3 * pictSil.Height / 2) + (offset), pictWhg.Width, pictWhg.Height);
			}
			return bm;
		}
	}
}
