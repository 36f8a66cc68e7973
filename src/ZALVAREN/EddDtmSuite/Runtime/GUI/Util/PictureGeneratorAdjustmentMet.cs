/*
 * Chooses the file name of a METxxx adjustment picture from the instance data and delegates the
 * actual rendering to the base generator. The hardware code from the FB block selects a branch.
 * Within some branches, the sensor type and, for certain sensors, the EB sensor type id refine the
 * choice between Level and Flow variants. Any combination that no case matches keeps the universal
 * picture. `PictureFile` exposes a name pattern rather than one file.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// Erzeugt ein Bild für:
	/// Abgleich
	/// </summary>
	public class PictureGeneratorAdjustmentMet : PictureGenerator
	{ 
		/// <summary>
		/// Konstruktor
		/// </summary>
		public PictureGeneratorAdjustmentMet ()
		 	{}


		/// <summary>
		/// Liefert das zu zeichnende Bild zurück
		/// </summary>
		/// <param name="selectedItem">ausgewähltes Menüpunkt</param>
		/// <returns>das erstelle Bild</returns>
		protected override Bitmap getPicture(string selectedItem)
		{
			// Default used when `instData` is missing, the hardware code is unmatched, or a sensor
			// type has no case in its branch.
			string picName = "PgMETxxx_ADJ_Universal.png";

			if (instData != null)
			{
				// Every variable lookup reads from block `blockNo`, so the picture reflects the
				// block this generator was initialised for.
				switch (instData.GetVariable("FbType","FB", blockNo).ValueInt)
				{
					case (int)DtmFunctions.FbHardwareCodes.HC_RSS:
						switch (instData.GetVariable("FbSensorType","FB", blockNo).ValueInt)
						{
							// The Level file set here stays in effect when the EB sensor type id
							// variable is absent.
							case (int)DtmFunctions.FbSensorIds.SI_AD_GAIN:
								picName = "PgMETxxx_ADJ_MM_5xxxx_Level.png";
								InstanceVariable tmp = instData.GetVariable("EbSensorTypeId","EB", blockNo);
								if (tmp != null)
								{
									// Sensor types `ST_05215` and `ST_05235` share one picture;
									// any other id falls back to the same file already set above.
									if (tmp.ValueInt == (int)DSCLib.DscDtmFunctions.DSCSensorTypes.ST_05287) //Kondesat
										picName = "PgMetxxx_ADJ_MM_8xxxx_Level.png";
									else if (tmp.ValueInt == (int)DSCLib.DscDtmFunctions.DSCSensorTypes.ST_05215)
										picName = "PgMETxxx_ADJ_MM_5x15x_Level.png";
									else if (tmp.ValueInt == (int)DSCLib.DscDtmFunctions.DSCSensorTypes.ST_05235)
										picName = "PgMETxxx_ADJ_MM_5x15x_Level.png";
									else
										picName = "PgMETxxx_ADJ_MM_5xxxx_Level.png";
								}
								break;
							case (int)DtmFunctions.FbSensorIds.SI_CL_PLICS_DSP200://PliCS DSP200
								picName = "PgMETxxx_ADJ_6x06x_Level.png";
								break;
							case (int)DtmFunctions.FbSensorIds.SI_UR_200:
								picName = "PgMETxxx_ADJ_Level.png";
								break;
							case (int)DtmFunctions.FbSensorIds.SI_VR_PHASE:
								picName = "PgMETxxx_ADJ_3x06x_Level.png";
								break;
							case (int)DtmFunctions.FbSensorIds.SI_CL_FMCW_52X:
								picName = "PgFX_ADJ_3x067.png";
								break;
							case (int)DtmFunctions.FbSensorIds.SI_VR030U_CONNECTOR:
								// `tmp` was declared in the `SI_AD_GAIN` section; switch sections
								// share one scope, so the variable is visible here but must be
								// assigned again, because no value carries over between cases.
								tmp = instData.GetVariable("EbSensorTypeId","EB", blockNo);
								if (tmp != null)
								{
									// `ST_25287` selects the 1x17x file; all other ids, and a
									// missing variable, select the 1x06x file.
									if (tmp.ValueInt == (int)DSCLib.DscDtmFunctions.DSCSensorTypes.ST_25287)
										picName = "PgMETxxx_ADJ_1x17x_Level.png";
									else
										picName = "PgMETxxx_ADJ_1x06x_Level.png";
								}
								else
									picName = "PgMETxxx_ADJ_1x06x_Level.png";
								break;
							case (int)DtmFunctions.FbSensorIds.SI_VR130_RAW_PHASE:
								picName = "PgMETxxx_ADJ_2x06x_Level.png";
								break;
							case (int)DtmFunctions.FbSensorIds.SI_CL_FMCW_ASTERIX: //FMCW						
							case (int)DtmFunctions.FbSensorIds.SI_CP_SOLITEL:  //solitel
								picName = "PgMETxxx_ADJ_Level.png";
								break;
						}
						break;

					// Both sensor groups in this branch map to the same pressure picture; other
					// sensor types keep the universal default.
					case (int)DtmFunctions.FbHardwareCodes.HC_RPT: //DS2 RPT
						switch (instData.GetVariable("FbSensorType","FB", blockNo).ValueInt)
						{
							case (int)DtmFunctions.FbSensorIds.SI_AD_GAIN:
							case (int)DtmFunctions.FbSensorIds.SI_PIEZO:
								picName = "PgMETxxx_ADJ_Prozessdruck_5xxxx.png";
								break;
							case (int)DtmFunctions.FbSensorIds.SI_CL_FMCW_ASTERIX:
							case (int)DtmFunctions.FbSensorIds.SI_CP_SOLITEL:
								picName = "PgMETxxx_ADJ_Prozessdruck_5xxxx.png";
								break;
						}
						break;

					// These hardware codes ignore the sensor type and always use a fixed file.
					case (int)DtmFunctions.FbHardwareCodes.HC_T0:
						picName = "PgMETxxx_ADJ_Universal.png";
						break;
	
					case (int)DtmFunctions.FbHardwareCodes.HC_3CHIP:
						picName = "PgFX_ADJ_3x067.png";
						break;

					case (int)DtmFunctions.FbHardwareCodes.HC_SOLITEL1: //solitel
						picName = "PgMETxxx_ADJ_Universal.png";
						break;
					case (int)DtmFunctions.FbHardwareCodes.HC_OCTAVA10: //Octava10
						picName = "PgMETxxx_ADJ_Universal.png";
						break;

					// Parallels the RSS branch, but with Flow files; here a missing EB variable
					// falls back explicitly to the 5x06x Flow file.
					case (int)DtmFunctions.FbHardwareCodes.HC_EFLOW:
						switch (instData.GetVariable("FbSensorType","FB", blockNo).ValueInt)
						{
							case (int)DtmFunctions.FbSensorIds.SI_AD_GAIN:
								InstanceVariable EbSensorTypeId = instData.GetVariable("EbSensorTypeId","EB", blockNo);
								if (EbSensorTypeId != null)
								{
									if (EbSensorTypeId.ValueInt == (int)DSCLib.DscDtmFunctions.DSCSensorTypes.ST_05287) //Kondesat
										picName = "PgMetxxx_ADJ_8xxxx_Flow.png";
									else if (EbSensorTypeId.ValueInt == (int)DSCLib.DscDtmFunctions.DSCSensorTypes.ST_05215)
										picName = "PgMETxxx_ADJ_5x15x_Flow.png";
									else if (EbSensorTypeId.ValueInt == (int)DSCLib.DscDtmFunctions.DSCSensorTypes.ST_05235)
										picName = "PgMETxxx_ADJ_5x15x_Flow.png";
									else
										picName = "PgMETxxx_ADJ_5x06x_Flow.png";
								}
								else
									picName = "PgMETxxx_ADJ_5x06x_Flow.png";
								break;
							case (int)DtmFunctions.FbSensorIds.SI_CL_PLICS_DSP200: //PliCS DSP200
								picName = "PgMETxxx_ADJ_6x06x_Flow.png";
								break;
							case (int)DtmFunctions.FbSensorIds.SI_UR_200:
								picName = "PgMETxxx_ADJ_Universal.png";
								break;
							case (int)DtmFunctions.FbSensorIds.SI_VR_PHASE:
								picName = "PgMETxxx_ADJ_3x06x_Flow.png";
								break;
							case (int)DtmFunctions.FbSensorIds.SI_VR030U_CONNECTOR:
								// Reassigns the variable declared in the `SI_AD_GAIN` section, for
								// the same scoping reason as in the RSS branch.
								EbSensorTypeId = instData.GetVariable("EbSensorTypeId","EB", blockNo);
								if (EbSensorTypeId != null)
								{
									if (EbSensorTypeId.ValueInt == (int)DSCLib.DscDtmFunctions.DSCSensorTypes.ST_25287)
										picName = "PgMETxxx_ADJ_1x17x_Flow.png";
									else
										picName = "PgMETxxx_ADJ_1x06x_Flow.png";
								}
								else
									picName = "PgMETxxx_ADJ_1x06x_Flow.png";
								break;
							case (int)DtmFunctions.FbSensorIds.SI_VR130_RAW_PHASE: //MagIllusc100
								picName = "PgMETxxx_ADJ_2x06x_Flow.png";
								break;
							case (int)DtmFunctions.FbSensorIds.SI_CL_FMCW_ASTERIX: //FMCW							
							case (int)DtmFunctions.FbSensorIds.SI_CP_SOLITEL:  //solitel
								picName = "PgMETxxx_ADJ_Flow.png";
								break;
						}
						break;
				}
			}

			// `PictureName` keeps the `pages\` prefix while `pictureFilename` holds only the bare
			// name; both are set before the base call that renders the picture.
			pictureFilename = picName;
			PictureName = @"pages\" + picName;

			// The base implementation does the drawing, so this override only influences which
			// file is used.
			return base.getPicture(selectedItem);
		}

		/// <summary>
		/// Returns a wildcard covering files that start with this prefix, instead of the single
		/// name chosen in `getPicture`.
		/// </summary>
		public override string PictureFile
		{
			get
			{
				return "PgMETxxx_ADJ_*";
			}
		}
	}
}
