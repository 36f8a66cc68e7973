/*
 * Provides a table-page variant of PictureGeneratorLinBar80: the constructor sets the inherited
 * layout fields, and Picname returns one of two fixed table pictures, chosen by whether
 * P3BarFunctions.IsDif is true for the current instance data, context and dictionary.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGeneratorLinBar80TablePage : PictureGeneratorLinBar80
    {
        public PictureGeneratorLinBar80TablePage()
            : base()
        {
            graphPosX = 115;
            graphWidth = 220;
            graphHeight = 180;
            tankPicWidth = 450;
            tankPicXOffset = 0;
        }

        /// <summary>
        /// The sel argument is not used; only the IsDif result decides which file is returned.
        /// </summary>
        protected override string Picname(string sel)
        {

            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument l_MethodArgument = new DtmLibrary.DtmMethodArgument(this.instData, this.context, this.dictionary);
            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3BarFunctions l_P3BarFunctions = new DtmLibrary.P3BarFunctions();
            bool isDIf = l_P3BarFunctions.IsDif(l_MethodArgument);
            string picname = pictPath + @"pages\PgBR_LIN_Tabelle_1.png";
            if (isDIf) picname = pictPath + @"pages\PgBR_LIN_Tabelle_1_DIF.png";

            return picname;
        }
    }
}
