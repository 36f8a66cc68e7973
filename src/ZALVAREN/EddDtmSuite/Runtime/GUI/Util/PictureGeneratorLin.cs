/*
 * Builds the linearisation picture for a device or function block. If there is no instance data,
 * it loads lin_0.bmp. A linearisation type of 128 or more means a user table: the curve is drawn
 * from LinTabX/LinTabY by LintabGraph. Lower types are mapped to a picture file name. That name
 * depends on the measuring type from the sub-device id, the curve, and, for measuring type 160,
 * the block's FbType, FbSensorType and EB sensor type id. The chosen name is kept in
 * pictureFilename and loaded from disk. If loading fails, a 10x10 bitmap is returned. PictureFile
 * exposes a wildcard pattern for these names.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// ApplicationTypeSel of a differential pressure sensor, as PagePictureFiles reads it (0 level, 1 difference, 2 flow).
    /// </summary>
    public enum OpcApplicationMode { Hydrostatic = 0, HydrostaticDiffPressure = 1, LevelDiffPressure = 2 }

    /// <summary>
    /// FbLinearisationTypeSel/LinearisationTypeSel: 3 is the square-root ("Rad") curve.
    /// </summary>
    public enum LinarisationCurves { Radiziert = 3 }

    /// <summary>
    /// PictureGeneratorLin
    /// </summary>
    public class PictureGeneratorLin : PictureGenerator
    {

        /// <summary>
        ///     is used to differentiate between standard and assistant picture
        /// </summary>
        protected string pictureType;

        /// <summary>
        ///		Standard constructor
        /// </summary>
        public PictureGeneratorLin()
        {
            // The flex/P3 naming branch compares this value with "Assistant". A subclass replaces
            // it there to get the picture variant without a diagram.
            this.pictureType = "Standard";
        }

        /// <summary>
        /// getPicture
        /// </summary>
        /// <param name="selectedItem"></param>
        /// <returns></returns>
        protected override Bitmap getPicture(string selectedItem)
        {
            // These are the default name parts. Each one stays in place when the switch that would
            // replace it matches no case. For example, sMessPictPart stays "1x06x" for a measuring
            // type that the switch does not list.
            string sMessTypName = "PS";
            string sMessPictPart = "1x06x";
            string sPictName = "Linear";
            Bitmap bmp = null;
            #region Variablendeklaration
            // Plain string concatenation is used, so pictPath must end with a directory separator.
            // This path is the one loaded when instData is null, because all of the selection
            // below is skipped.
            string piPath = pictPath + @"pages\lin_0.bmp";
            #endregion
            if (this.instData != null)
            {
                // The parsed sub-device id provides the platform, measuring type, type picture key
                // and device type number used in the name choices below.
                ZalvarenSubDeviceId sdid = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);

                InstanceVariable variableLinearisationTypeSel;
                // With a block number, the curve type is read from that function block ("FB").
                // Without one, the device-wide variable is used.
                if (this.blockNo > 0)
                {
                    variableLinearisationTypeSel = this.instData.GetVariable("FbLinearisationTypeSel", "FB", this.blockNo);
                }
                else
                {
                    variableLinearisationTypeSel = this.instData.GetVariable("LinearisationTypeSel");
                }


                // Below 128, a file name is built. At 128 and above, a graph is drawn. lin_128.bmp
                // is loaded only if the tables turn out not to be arrays, because bmp then stays
                // null.
                if (variableLinearisationTypeSel.ValueInt >= 128)    // no standard linearisation
                {
                    piPath = pictPath + @"pages\lin_128.bmp";

                    InstanceVariableArray varLinTabX;
                    InstanceVariableArray varLinTabY;
                    if (this.blockNo > 0)
                    {
                        // In block mode, the tables are addressed under "LT" with the
                        // linearisation type value itself as the index. For example, type 130
                        // reads table 130.
                        varLinTabX = (InstanceVariableArray)this.instData.GetVariable("LinTabX", "LT", variableLinearisationTypeSel.ValueInt);
                        varLinTabY = (InstanceVariableArray)this.instData.GetVariable("LinTabY", "LT", variableLinearisationTypeSel.ValueInt);
                    }
                    else
                    {
                        varLinTabX = (InstanceVariableArray)this.instData.GetVariable("LinTabX");
                        varLinTabY = (InstanceVariableArray)this.instData.GetVariable("LinTabY");
                    }

                    // The graph is built only when both variables really are InstanceVariableArray
                    // instances. Otherwise bmp stays null and the file at piPath is loaded.
                    if (varLinTabY.GetType().ToString().EndsWith("InstanceVariableArray") && varLinTabX.GetType().ToString().EndsWith("InstanceVariableArray"))
                    {
                        //GetLintabDimensions
                        double height;

                        // get the height of the container from the third tab-point
                        height = varLinTabY.Variables["LinTabY0"].ValueDbl;

                        // The loop reads keys "LinTabX0", "LinTabY0", "LinTabX1" and so on, up to
                        // the X table's count. The Y table must therefore hold at least as many
                        // points as the X table.
                        double[] linTabX = new double[varLinTabX.Variables.Count];
                        double[] linTabY = new double[varLinTabY.Variables.Count];

                        for (int i = 0; i < varLinTabX.Variables.Count; i++)
                        {
                            linTabX[i] = varLinTabX.Variables["LinTabX" + i.ToString()].ValueDbl;
                            linTabY[i] = varLinTabY.Variables["LinTabY" + i.ToString()].ValueDbl;
                        }

                        // The settings file is read from the DTM path on every call. It supplies
                        // the standard graph background colour and a neutral colour for flex
                        // devices on platform "P3".
                        ViewSettings _vs = ViewSettings.LoadFromFile(context.DtmPath + @"\xml\ViewSettings.xml");
                        Color col = _vs.LinearisationBackgroundColorStandard;

                        if (sdid.Plattform=="P3" && sdid.MeasType== ZalvarenSubDeviceId.MeasuringTypes.flex)
                            col= _vs.LinearisationBackgroundColorNeutral;

                        // create the linearisation graph picture out of the y values of the table y
                        if (selectedItem != "")
                        {
                            // selected item is the point the cursor is over
                            int mousePointIndex = 0;
                            // selectedItem carries the index of the point under the cursor, as
                            // text. Non-numeric text such as "abc" fails to parse and falls back
                            // to point 0.
                            try
                            {
                                mousePointIndex = System.Int32.Parse(selectedItem);
                            }
                            catch
                            {
                                mousePointIndex = 0;
                            }
                            // The graph is 250 by 200 pixels. The overload with mousePointIndex
                            // highlights that point; the other overload draws the curve without a
                            // highlight.
                            bmp = LintabGraph.GetBitmap(linTabX, linTabY, 250, 200, mousePointIndex, col);
                        }
                        else
                        {
                            bmp = LintabGraph.GetBitmap(linTabX, linTabY, 250, 200, col);
                        }
                    }
                }
                else
                {
                    #region Behaelter und Radic

                    // The type key becomes the middle part of the "Pg<key>_LIN_..." name used in
                    // the normal branch.
                    sMessTypName = sdid.TypePictureNameKey;

                    // Measuring type 160 names the picture from the function block's application
                    // and sensor type instead of the device's own measuring type.
                    if ((int)sdid.MeasType == 160)
                    {

                        #region Behaelter + Radic
                        // SekName is the curve suffix, including ".png". Types that are not
                        // listed, such as 4, 7, 9 or 10, leave it empty.
                        string SekName = "";

                        switch (variableLinearisationTypeSel.ValueStr)
                        {
                            case "0":
                                SekName = "_Linear.png";
                                break;
                            case "1":
                                SekName = "_LiegenderRundtank.png";
                                break;
                            case "2":
                                SekName = "_Kugeltank.png";
                                break;
                            case "3":
                                SekName = "_Radiziert.png";
                                break;
                            case "5":
                                SekName = "_Venturi.png";
                                break;
                            case "6":
                                SekName = "_Palmer.png";
                                break;
                            case "8":
                                SekName = "_VNotch.png";
                                break;
                        }

                        // Cleared so that the sensor-type cases start from an empty base. The
                        // pages folder is prefixed only once, after the switch.
                        piPath = "";

                        switch (this.instData.GetVariable("FbType", "FB", this.blockNo).ValueInt)
                        {
                            case (int)BlockDefFB.FbApplications.MassFlowByVelocity:
                            case (int)BlockDefFB.FbApplications.Flow:
                            case (int)BlockDefFB.FbApplications.MassFlow:
                            case (int)BlockDefFB.FbApplications.FlowVolumeCompensated:

                                // The EB sensor type variable may be missing. Every use below
                                // checks it for null and falls back to a default name.
                                ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable ebSensorType = instData.GetVariable("EbSensorTypeId", "EB", blockNo);
                                switch (this.instData.GetVariable("FbSensorType", "FB", this.blockNo).ValueInt)
                                {
                                    // For bar sensors, EB id 225 chooses by curve, ids 221 and 235
                                    // share the 5x150 picture, and any other id or a missing
                                    // variable gives 5x06x.
                                    case (int)BlockDefFB.SensorTypes.Bar:

                                        if (ebSensorType != null)
                                        {
                                            if (ebSensorType.ValueInt == 225)
                                            {
                                                // For EB id 225, type 0 gives the linear picture and
                                                // types 1 and 2 give the level picture. Other types
                                                // give the universal picture, with SekName appended
                                                // later.
                                                switch (variableLinearisationTypeSel.ValueStr)
                                                {
                                                    case "0":
                                                        piPath = piPath + "PgBR_LIN_8xxxx";
                                                        break;
                                                    case "1":
                                                    case "2":
                                                        piPath = piPath + "PgBR_LIN_Level_8xxxx";
                                                        break;
                                                    default:
                                                        piPath = piPath + "PgMETxxx_LIN_Universell";
                                                        break;
                                                }
                                            }
                                            else if (ebSensorType.ValueInt == 221)
                                                piPath = piPath + "PgBR_LIN_5x150";
                                            else if (ebSensorType.ValueInt == 235)
                                                piPath = piPath + "PgBR_LIN_5x150";
                                            else
                                                piPath = piPath + "PgBR_LIN_5x06x";
                                        }
                                        else
                                            piPath = piPath + "PgBR_LIN_5x06x";

                                        break;
                                    // The remaining sensor types assign a fixed base name. Sensor
                                    // types that are not listed leave piPath empty, which leads to
                                    // the universal fallback below.
                                    case (int)BlockDefFB.SensorTypes.Cap:
                                        piPath = @"PgCL_LIN_6x06x";
                                        break;
                                    case (int)BlockDefFB.SensorTypes.Dif:
                                        piPath = @"PgBr_LIN_8xxxx";
                                        break;
                                    case (int)BlockDefFB.SensorTypes.Flex:
                                    case (int)BlockDefFB.SensorTypes.InterfaceFlex:
                                        piPath = @"PgFX_LIN_3x06x";
                                        break;
                                    case (int)BlockDefFB.SensorTypes.Puls:

                                        // For pulse sensors, EB id 25287 selects the PSWL variant.
                                        // Any other id, or a missing variable, selects the plain
                                        // PS picture.
                                        if (ebSensorType != null)
                                        {
                                            if (ebSensorType.ValueInt == 25287)
                                                piPath = @"PgPSWL_LIN_1x06x";
                                            else
                                                piPath = @"PgPS_LIN_1x06x";
                                        }
                                        else
                                        {
                                            piPath = @"PgPS_LIN_1x06x";
                                        }

                                        break;
                                    case (int)BlockDefFB.SensorTypes.Son:
                                        piPath = @"PgSN_LIN_2x06x";
                                        break;
                                }

                                //Sonderbehandlung für FBs, die SensorTyp 1 verwenden (Vegamip und Vegamet)

                                if (variableLinearisationTypeSel.ValueInt == (int)LinarisationCurves.Radiziert)       //Radiziert: keine Entscheidung XX oder METxxx
                                {
                                    if (ebSensorType != null)
                                    {
                                        if (ebSensorType.ValueInt == 225)
                                            piPath = @"PgMETxxx_LIN_Universell_Radiziert.png";
                                        else
                                            piPath = @"PgXX_LIN_Universell_Radiziert.png";

                                    }
                                    else piPath = @"PgXX_LIN_Universell_Radiziert.png";
                                }
                                else if (piPath != "")    //wenn in Abhängigkeit Sensortyp bestimmt wurde, Sekundärname anfügen
                                {
                                    // Example: a capacitive sensor with type "1" becomes
                                    // PgCL_LIN_6x06x_LiegenderRundtank.png.
                                    piPath = piPath + SekName;
                                }
                                else     // Beliebige Hüllkurve mit FB1-4, 6, 7 und 14
                                {
                                    // Reached when the sensor type matched no case above. An
                                    // example result is PgMETxxx_LIN_Universell_Kugeltank.png for
                                    // type "2".
                                    piPath = @"PgMETxxx_LIN_Universell" + SekName;
                                }

                                break;
                            case (int)BlockDefFB.FbApplications.Level:
                            case (int)BlockDefFB.FbApplications.Pressure:
                            case (int)BlockDefFB.FbApplications.Density:
                                // Level, pressure and density blocks use the XX universal picture
                                // plus the curve suffix, whatever the sensor type.
                                piPath = @"PgXX_LIN_Universell" + SekName;
                                break;
                            default:
                                piPath = @"PgMETxxx_LIN_Universell" + SekName;
                                break;
                        }

                        // Example result: pictPath followed by pages\PgSN_LIN_2x06x_Kugeltank.png
                        // for a sonar sensor with curve type "2".
                        piPath = pictPath + @"pages\" + piPath;
                        #endregion
                    }
                    else
                    {
                        //selection picture based for PSR - additionals to mess
                        //picture design string = <baureihe>_<Kurve>

                        if (sdid.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif && this.instData.GetVariable("ApplicationTypeSel").ValueInt == (int)OpcApplicationMode.LevelDiffPressure)
                        {

                            // This application only offers pictures for curve types 0, 3, 9 and
                            // 10.
                            switch (variableLinearisationTypeSel.ValueStr)
                            {
                                case "0":
                                    sPictName = "PgBr_Lin_8xxxx_linear";
                                    break;
                                case "3":
                                    sPictName = "PgBr_Lin_8xxxx_Rad";
                                    break;
                                case "9":
                                    sPictName = "PgBr_Lin_8xxxx_BiLinear";
                                    break;
                                case "10":
                                    sPictName = "PgBr_Lin_8xxxx_BiRad";
                                    break;
                            }
                            piPath = pictPath + "pages\\" + sPictName + ".png";
                        }
                        else if (sdid.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif && this.instData.GetVariable("ApplicationTypeSel").ValueInt == (int)OpcApplicationMode.HydrostaticDiffPressure)
                        {
                            // The preset DIFF name is kept when the curve type is not 0, 1 or 2.
                            sPictName = "PgBr_Lin_8xxxx_DIFF";

                            switch (variableLinearisationTypeSel.ValueStr)
                            {
                                case "0":
                                    sPictName = "PgBr_LIN_8xxxx_DIFF";
                                    break;
                                case "1":
                                    sPictName = "PgBr_LIN_8xxxx_DIFF_liegenderRundtank";
                                    break;
                                case "2":
                                    sPictName = "PgBr_LIN_8xxxx_DIFF_Kugeltank";
                                    break;
                            }
                            piPath = pictPath + "pages\\" + sPictName + ".png";
                        }
                        else if (sdid.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif && this.instData.GetVariable("ApplicationTypeSel").ValueInt == (int)OpcApplicationMode.Hydrostatic)
                        {

                            switch (variableLinearisationTypeSel.ValueStr)
                            {
                                case "0":
                                    sPictName = "PgBr_Lin_8xxxx_Level";
                                    break;
                                case "1":
                                    sPictName = "PgBr_Lin_Level_8xxxx_LiegenderRundtank";
                                    break;
                                case "2":
                                    sPictName = "PgBr_Lin_Level_8xxxx_Kugeltank";
                                    break;
                            }
                            piPath = pictPath + "pages\\" + sPictName + ".png";
                        }
                        else // normal handling
                        {
                            // BehName stays empty except for P3 flex devices in assistant mode,
                            // where it selects the variant without a diagram.
                            string BehName = "";
                            switch (variableLinearisationTypeSel.ValueStr)
                            {
                                case "0":
                                    sPictName = "Linear";
                                    break;
                                case "1":
                                    sPictName = "LiegenderRundtank";
                                    break;
                                case "2":
                                    sPictName = "Kugeltank";
                                    break;
                                case "3":
                                    sPictName = "Rad";
                                    break;
                                case "5":
                                    sPictName = "Venturi";
                                    break;
                                case "6":
                                    sPictName = "Palmer";
                                    break;
                                case "8":
                                    sPictName = "VNotch";
                                    break;
                                case "9":
                                    sPictName = "BiLinear";
                                    break;
                                case "10":
                                    sPictName = "BiRad";
                                    break;
                                default:
                                    piPath = "Linear";
                                    break;
                            }

                            // This switch picks the series part of the name. Measuring types that
                            // are not listed keep the initial "1x06x".
                            switch (sdid.MeasType)
                            {
                                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                                    sMessPictPart = "1x06x";
                                    break;
                                case ZalvarenSubDeviceId.MeasuringTypes.son:
                                    sMessPictPart = "2x06x";
                                    break;
                                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                                    // Flex devices on platform "P3" use the 3x08x pictures. Other
                                    // platforms use 3x06x.
                                    if (sdid.Plattform == "P3")
                                    {
                                        sMessPictPart = "3x08x";
                                        if (this.pictureType == "Assistant") BehName = "_OhneDiagramm";
                                    }
                                    else
                                        sMessPictPart = "3x06x";
                                    break;
                                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                                    sMessPictPart = "5x06x";
                                    // Device type "150" switches to 5x150. Types "66" and "67"
                                    // switch to 5x066, and that check comes second, so it wins. It
                                    // applies only for the linear, horizontal-cylinder and sphere
                                    // curves.
                                    if (sdid.DeviceTypeNo == "150")
                                    {
                                        sMessPictPart = "5x150";
                                    }
                                    //stellt sonderlocke dar: picturename is “PGBR_LIN_5x066_…”  
                                    //nur für die gewählten Kurven
                                    if ((sdid.DeviceTypeNo == "66" || sdid.DeviceTypeNo == "67") && (sPictName == "Linear" || sPictName == "LiegenderRundtank" || sPictName == "Kugeltank"))
                                    {
                                        sMessPictPart = "5x066";
                                    }
                                    break;
                                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                                    sMessPictPart = "8xxxx";
                                    break;
                                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                                    sMessPictPart = "6x06x";
                                    break;
                            }
                            // Example: a pulse device whose type key is "PS", with curve "2",
                            // gives pictPath followed by pages\PgPS_LIN_1x06x_Kugeltank.png.
                            piPath = pictPath + "pages\\" + "Pg" + sMessTypName + "_LIN_" + sMessPictPart + "_" + sPictName + BehName + ".png";
                        }
                    }

                    #endregion
                }
            }

            // Set from piPath even when a graph was drawn. In that case it records lin_128.bmp.
            pictureFilename = System.IO.Path.GetFileName(piPath);

            //get Pagepicture
            try
            {
                // The file is loaded only when no graph was produced. A missing or unreadable file
                // is logged to the attached debugger, and a 10x10 bitmap is returned in its place.
                if (bmp == null) bmp = new Bitmap(piPath);
            }
            catch (Exception bex)
            {
                System.Diagnostics.Debugger.Log(0, @"err", piPath + @" error" + bex.Message + bex.StackTrace);
                return new Bitmap(10, 10);
            }

            return bmp;

        }

        /// <summary>
        /// PictureFile
        /// </summary>
        public override string PictureFile
        {
            get
            {
                // The exact name depends on device data, so a wildcard covering the
                // "Pg..._LIN_..." names in the pages folder is returned. The lin_0 and lin_128
                // bitmaps do not match this pattern.
                return "pages\\Pg*_LIN_*";
            }
        }
    }
}
