/*
 * Chooses the info picture shown beside each linearization-assistant page: subclasses of
 * PictureGeneratorLinCalcBase override GetInfoPictureFilename to build a path from picturePath or
 * pictPath. The choice is driven by the tank definition's type, its end cap types, the selected
 * item text, or instance variables such as vessel type, inclination angle and sensor type. Some
 * subclasses also adjust the highlight id or maximum height, or clear showTankDrawing in their
 * constructors. PictureGeneratorLinCalcTable instead renders its own 800×190 bitmap, pairing a
 * percent linearization curve with a TankPict drawing that carries the adjustment lines.
 */
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using System.Drawing;
using System.Drawing.Drawing2D;
using static ZALVAREN.EddDtmSuite.Runtime.GUI.LinTable;
using ZALVAREN.EddDtmSuite.Runtime.GUI;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
   public class PictureGeneratorLinCalcCenter : PictureGeneratorLinCalcBase
   {
      protected override string GetInfoPictureFilename()
      {
         string p = string.Empty;
         // The tank's runtime type picks the picture, and an unrecognized type falls back to the
         // standard vertical picture.
         if (tank is TankDefinitionLy)
         {
            p = picturePath + "tankCLy.png";
         }
         else if (tank is TankDefinitionSphere)
         {
            p = picturePath + "spherical.png";
         }
         else if (tank is TankDefinitionSt)
         {
            // An OptionHeight of zero selects the alternate vertical picture, and every other
            // value uses tankCSt.png.
            if ((tank as TankDefinitionSt).OptionHeight == 0)
               p = picturePath + "tankCSt2.png";
            else
               p = picturePath + "tankCSt.png";

         }
         else
         {
            p = picturePath + "tankCSt.png";
         }
         return p;
      }
   }
   /// <summary>
   /// Builds the top-end picture name from a cap-shape prefix plus a suffix that depends on the
   /// tank type. For example, a cone top on a TankDefinitionSt gives picturePath + "coneTop.png",
   /// and on a TankDefinitionLy gives picturePath + "conetop.png".
   /// </summary>
   public class PictureGeneratorLinCalcUpperEnd : PictureGeneratorLinCalcBase
   {
      protected override string GetInfoPictureFilename()
      {
         string p = "";
         TankEnd.CapType endType;
         // Only St and Ly tanks are expected here, because any other type goes through the
         // TankDefinitionLy cast.
         if (tank is TankDefinitionSt)
         {
            endType = (tank as TankDefinitionSt).top.Bodentyp;
         }
         else
         {
            endType = (tank as TankDefinitionLy).top.Bodentyp;
         }
         switch (endType)
         {
            // All four dished head types share one "kloepper" image.
            case TankEnd.CapType.Dkloepper:
            case TankEnd.CapType.Dkorb:
            case TankEnd.CapType.D6608:
            case TankEnd.CapType.D6618:
               p = "kloepper";
               break;
            case TankEnd.CapType.Dflach:
               p = "flat";
               break;
            case TankEnd.CapType.Dkugel:
               p = "sphere";
               break;
            case TankEnd.CapType.Dkegel:
               p = "cone";
               break;
            case TankEnd.CapType.DSchraeg:
               p = "slope";
               break;
            // An unlisted cap type leaves the prefix empty, so the result is only the suffix, for
            // example picturePath + "Top.png".
            default:
               break;
         }
         if (tank is TankDefinitionSt)
         {
            p += "Top.png";
         }
         else
         {
            p += "top.png";
         }
         p = picturePath + p;
         return p;
      }
   }
   /// <summary>
   /// Mirrors the upper-end generator, but reads the bottom end. For example, a flat bottom gives
   /// picturePath + "flatBottom.png".
   /// </summary>
   public class PictureGeneratorLinCalcLowerEnd : PictureGeneratorLinCalcBase
   {
      protected override string GetInfoPictureFilename()
      {
         string p = "";
         TankEnd.CapType endType;
         if (tank is TankDefinitionSt)
         {
            endType = (tank as TankDefinitionSt).bottom.Bodentyp;
         }
         else
         {
            endType = (tank as TankDefinitionLy).bottom.Bodentyp;
         }
         switch (endType)
         {
            case TankEnd.CapType.Dkloepper:
            case TankEnd.CapType.Dkorb:
            case TankEnd.CapType.D6608:
            case TankEnd.CapType.D6618:
               p = "kloepper";
               break;
            case TankEnd.CapType.Dflach:
               p = "flat";
               break;
            case TankEnd.CapType.Dkugel:
               p = "sphere";
               break;
            case TankEnd.CapType.Dkegel:
               p = "cone";
               break;
            case TankEnd.CapType.DSchraeg:
               p = "slope";
               break;
            default:
               break;
         }
         // Both tank types get the same suffix here.
         if (tank is TankDefinitionSt)
         {
            p += "Bottom.png";
         }
         else
         {
            p += "Bottom.png";
         }
         p = picturePath + p;
         return p;
      }
   }

   public class PictureGeneratorLinCalcSphere : PictureGeneratorLinCalcBase
   {
      protected override string GetInfoPictureFilename()
      {
         // Null means this page has no info picture.
         return null; // no picture anymore, IOSD-320
      }
   }
   // used in level FCMW for segments
   public class PictureGeneratorLinCalcSegmented : PictureGeneratorLinCalcBase
   {
      /// <summary>
      /// Everything after the third character of selectedItem names the segment shape. For example,
      /// a selectedItem that ends in "cone_up" after three leading characters maps to segCone2.png.
      /// </summary>
      protected override string GetInfoPictureFilename()
      {
            string p = string.Empty;
            // A null value, a value of three characters or fewer, or an unknown shape leaves p
            // empty, so Path.Combine returns picturePath unchanged.
            if (selectedItem != null && selectedItem.Length > 3)
            {
                string param = selectedItem.Substring(3);
                switch(param)
                {
                    case "box":
                        p = "segBox.png";
                        break;
                    case "cone_dn":
                        p = "segCone.png";
                        break;
                    case "cone_up":
                        p = "segCone2.png";
                        break;
                    case "cylinder":
                        p = "segCyl.png";
                        break;
                    case "pyramid_up":
                        p = "segPyr.png";
                        break;
                    case "pyramid_dn":
                        p = "segPyr2.png";
                        break;
                }
            }
            // Path.Combine adds a directory separator if picturePath lacks one, unlike the string
            // concatenation used by the other generators.
            p = Path.Combine(picturePath, p);
            return p;
         
      }

      /// <summary>
      /// Segment ids can arrive zero-padded, while TankPict compares the highlight with the plain
      /// segment index. Only ids of two or more characters that start with "0" change, and then
      /// only the second character is kept: "03" becomes "3", "012" becomes "1", and "7" and "10"
      /// stay as they are.
      /// </summary>
      protected override string GetHighlightId(string highlight)
      {
         // in this type of image the id is "0.. n"
         // transform it
         string tmp = highlight;
         if (highlight.Length > 1)
         {
            if (highlight.Substring(0, 1) == "0")
            {
               tmp = highlight.Substring(1, 1);
            }
         }
         return tmp;
      }

      protected override int GetMaxHeigth()
      {
         // Reserves 40 pixels of imageHeight, so the drawing gets less than the full height.
         return (imageHeight - 40);
      }
   }

   public class PictureGeneratorLinCalcFadingOutLinMode2 : PictureGeneratorLinCalcFadingOut
   {
      /// <summary>
      /// The base constructor runs first, so this assignment overrides whatever default it sets.
      /// The page then shows the fading-out picture without a tank drawing.
      /// </summary>
      public PictureGeneratorLinCalcFadingOutLinMode2()
      {
         showTankDrawing = false;
      }
   }

   public class PictureGeneratorLinCalcFadingOut : PictureGeneratorLinCalcBase
   {
      protected override string GetInfoPictureFilename()
      {
         string retVal = string.Empty;

         // The generic picture applies unless the vessel is horizontal. A positive inclination
         // angle then selects the inclined variant, while zero or a negative angle selects the
         // not-inclined variant.
         retVal = pictPath + @"Pages\PgXX_Fading_out_range_Assi.png";
         if (instData.GetVariable("LinAssist_VesselType").ValueInt == (int)DtmMethodsBase.VesselType.Horizontal)
         {
            if (instData.GetVariable("LinAssist_VesselSizeInclinationAngle").ValueDbl > 0)
            {
               retVal = pictPath + @"Pages\PgXX_Inclined_Fading_out_range_Assi_.png";
            }
            else
            {
               retVal = pictPath + @"Pages\PgXX_NotInclined_Fading_out_range_Assi.png";
            }
         }

         return retVal;
      }
      protected override string GetHighlightId(string highlight)
      {
         // Every highlight maps to "adjustment", which makes TankPict.GetBitmap draw the 0 % and
         // 100 % adjustment lines.
         return "adjustment";
      }
   }
    
   public class PictureGeneratorLinCalcEmptyDistance : PictureGeneratorLinCalcBase
   {
       public PictureGeneratorLinCalcEmptyDistance()
       {
           showTankDrawing = false;
       }
      protected override string GetInfoPictureFilename()
      {
         string retVal = string.Empty;
         bool sphere = (instData.GetVariable("LinAssist_VesselType").ValueInt == (int)DtmMethodsBase.VesselType.Sphere);
         int devType = 4; // standard in default
         DtmMethodArgument la = new DtmMethodArgument(this.instData, this.context, this.dictionary);
         DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(la.Context.FunctionNameSpace);
         // Met8xx devices read the sensor type from the FB block, and all other devices are
         // treated as Standard.
         if (functions.IsMet8xx(la))
            devType = instData.GetVariable("FbSensorType", "FB", this.blockNo).ValueInt;
         else
            devType = (int)TankDefinitionBase.SensorTypes.Standard;
         // Close and Far sensors share one picture, and Standard and FMCW sensors pick a sphere
         // variant when the vessel is spherical. FlexOff and any unlisted value return the empty
         // string.
         switch (devType)
         {
             case (int)TankDefinitionBase.SensorTypes.Close:
             case (int)TankDefinitionBase.SensorTypes.Far:
               retVal = pictPath + @"Pages\PgBR_LIN_5xx8x_Kugeltank_OhneDiagramm.png";
               break;
            case (int)TankDefinitionBase.SensorTypes.Standard:
               retVal = pictPath + @"Pages\" + (sphere ? @"PgPS_ADJ_1x169_EmptyDist_Sph_Assi.png" : @"PgPS_ADJ_1x169_EmptyDist_Assi.png");               
               break;
            case (int)TankDefinitionBase.SensorTypes.VestaFMCW: 
            case (int)TankDefinitionBase.SensorTypes.P80FMCW:
               retVal = pictPath + @"Pages\" + (sphere ? @"PgFX_ADJ_3x08x_EmptyDist_Sph_Assi.png" : @"PgFX_ADJ_3x08x_EmptyDist_Assi.png");
               break;
            case (int)TankDefinitionBase.SensorTypes.FlexOff: // from type selection level, when level is not selected
               break;
         }
          return retVal;
      }
   }

   public class PictureGeneratorLinCalcSocketCorrection : PictureGeneratorLinCalcBase
   {
      protected override string GetInfoPictureFilename()
      {
         string retVal = string.Empty;
         // Always returns the same picture that PictureGeneratorLinCalcEmptyDistance uses for
         // Close and Far sensors.
         retVal = pictPath + @"Pages\PgBR_LIN_5xx8x_Kugeltank_OhneDiagramm.png";
         return retVal;
      }
   }

   public class PictureGeneratorLinCalcHorizontalTankLevel : PictureGeneratorLinCalcBase
   {
      protected override string GetInfoPictureFilename()
      {
         string p = string.Empty;
         p = pictPath + @"Pages\PgXX_Inclined_Level_Assi.png";
         return p;
      }
   }

   public class PictureGeneratorLinCalcHorizontalTankPressure : PictureGeneratorLinCalcBase
   {
      protected override string GetInfoPictureFilename()
      {
         string p = string.Empty;
         p = pictPath + @"Pages\PgXX_Inclined_Pressure_Assi.png";
         return p;
      }
   }

   public class PictureGeneratorLinCalcVesselType : PictureGeneratorLinCalcBase
   {
      protected override string GetInfoPictureFilename()
      {
         // The empty string means no info picture is shown.
         return string.Empty; // previously returned picture for VestaFMCW, crashes if file does not exist. Also w8 if no picture in use
      }
   }
   #region linCalc table
   /// <summary>
   /// Renders the linearization table page as one bitmap: the percent curve on the left and the
   /// tank drawing on the right.
   /// </summary>
   public class PictureGeneratorLinCalcTable : PictureGenerator
   {
      protected TankDefinitionBase tank;
      private int imageWidth = 800;
      private int imageHeight = 190;
      /// <summary>
      /// The tank is rebuilt from the instance variables and recalculated on every call. If
      /// Validate fails, the blank 800×190 bitmap is returned.
      /// </summary>
      protected override Bitmap getPicture(string selectedItem)
      {
         Bitmap image = new Bitmap(imageWidth, imageHeight);
         // Declare a Graphics object
         Graphics g = Graphics.FromImage(image);
         tank = TankDefinitionBase.GetTankFromVariables(this.instData, true, this.context);
         tank.Calculate();
         if (tank.Validate())
         {
            int scalingUnit, deviceUnit;
            bool isFmcw = false;
            UnitList ul = new UnitList(context.TypeData.UnitTableSelection);
            DtmMethodArgument ma = new DtmMethodArgument(this.instData, this.context, this.dictionary);
            DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(ma.Context.FunctionNameSpace);
            // Met8xx devices read both units and the sensor type from the FB block, and only Close
            // and Far sensors count as FMCW. Other devices take the parameter names from
            // P3Functions, so in that branch the functions object must be a P3Functions.
            if (functions.IsMet8xx(ma))
            {
               scalingUnit = instData.GetVariable("FbScalingUnitSel", "FB", this.blockNo).ValueInt;
               deviceUnit = instData.GetVariable("FbUnitSel", "FB", this.blockNo).ValueInt;
               switch (instData.GetVariable("FbSensorType", "FB", this.blockNo).ValueInt)
               {
                  case (int)TankDefinitionBase.SensorTypes.Close:
                  case (int)TankDefinitionBase.SensorTypes.Far:
                     isFmcw = true;
                     break;
               }
            }
            else
            {
               P3Functions tmp = functions as P3Functions;
               scalingUnit = instData.GetVariable(tmp.GetParNameScalingUnit(ma)).ValueInt;
               deviceUnit = instData.GetVariable(tmp.GetParNameDeviceUnit()).ValueInt;
            }
            string prsUnit = ul.Unit(scalingUnit);
            int levelUnitVessel = instData.GetVariable("LinAssist_VesselTypeUnit").ValueInt;
            // For Flex, FMCW and Bar80 device types, isFmcw is reassigned to whether the device is
            // a Bar80. This replaces any value set above.
            if (P3Functions.IsFlex(ma.Context.DeviceTypeId) || P3Functions.IsFmcw(ma.Context.DeviceTypeId) || P3Functions.IsBar80(ma.Context.DeviceTypeId))
            {
                isFmcw = P3Functions.IsBar80(ma.Context.DeviceTypeId);//IOSD-422
            }
            // levelFactor converts the tank's volume unit into the scaling unit. lengthFactor is
            // the size of one vessel length unit in the device unit. Together they scale the total
            // height and the 100 % volume passed to the manager.
            double levelFactor = TankDefinitionBase.VolumeFactor(tank.Unit, prsUnit);
            double lengthFactor = ul.ConvertUnit(1.0, levelUnitVessel, deviceUnit, 1.0);
            LinTabManagerPlicsLightBase liman = LinTabManagerPlicsLightBase.GetManagerFromParameters(tank.Xp, tank.Yp, 0, tank.HTotal * lengthFactor, tank.Vol_100 * levelFactor, 0, 0, isFmcw);
            int countPoints = liman.PercentTable.Pts.Count;
            double[] xp = new double[countPoints];
            double[] yp = new double[countPoints];
            // The percent table points are copied into plain arrays for the graph renderer.
            for (int i = 0; i < xp.Length; i++)
            {
                xp[i] = liman.PercentTable.Pts[i].X;
                yp[i] = liman.PercentTable.Pts[i].Y;
            }
            // table
            Bitmap table = LintabGraphFlex80.GetBitmap(xp, yp, 272, 184, Color.White, false, 0, 0, "%", "Lin%");
            // The 272×184 curve is drawn at (1,1). The tank drawing of the same size sits right of
            // it, starting at x = table.Width.
            g.DrawImage(table, new Rectangle(1, 1, table.Width, table.Height), 0, 0, table.Width, table.Height, GraphicsUnit.Pixel);
            // tank
            TankPict tp = new TankPict(this.tank, 272, 184);
            Bitmap tankpict = tp.GetBitmap("adjustment");
            // A light gray backing is filled first, then the tank drawing is laid over it. The
            // drawing is centered vertically: (190 − 184) / 2 = 3 pixels from the top.
            g.FillRectangle(new SolidBrush(Color.FromArgb(0xf0, 0xf0, 0xf0)), new Rectangle(
               table.Width, (image.Height - tankpict.Height) / 2, tankpict.Width, tankpict.Height));
            g.DrawImage(tankpict, new Rectangle(table.Width, (image.Height - tankpict.Height) / 2, tankpict.Width, tankpict.Height), 0, 0, tankpict.Width, tankpict.Height, GraphicsUnit.Pixel);
         }
         return image;
      }
   }
   #endregion
}
