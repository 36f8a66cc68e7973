using System;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
   /// <summary>
   /// Summary description for P3BarFunctions.
   /// </summary>
   public partial class P3BarFunctions : P3Functions
   {
      #region SetLabelChannel and SetLabelValue* functions

      /// <summary>
      /// Set Label of physical variable.
      /// Must be always the same value as set in the member FUNC in P3FenvazaP8QuickSetup.fenvaza.
      /// </summary>
      [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
      [UsedFunctions("IsElDif,IsDif,IsDistanceUnit")]
      [DtmFunction("Label für den physikalischen Messwert")]
      public string SetLabelValuePhys(DtmMethodArgument arg)
      {
         bool isEldif = IsElDif(arg);
         bool isDif = IsDif(arg);
         string retVal = "0";

         // The label id set depends on the bus type. HART returns numeric ids; pb and ff return
         // "dev1_sId_..." ids. Any other bus type keeps "0".
         ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId( arg.Context.DeviceTypeId );
         switch (subId.BusType)
         {
            case ZalvarenSubDeviceId.BusTypes.hart4L:
            case ZalvarenSubDeviceId.BusTypes.hart2L1:
            case ZalvarenSubDeviceId.BusTypes.hart2L2:
               // An application value not matched below leaves retVal at "0".
               switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
               {
                  case (int)Application.Level:
                     retVal = "2913";
                     break;
                  case (int)Application.Interface:
                     retVal = "131";
                     break;
                  case (int)Application.DiffPressure:
                     retVal = "10139";
                     break;
                  case (int)Application.Density:
                     retVal = "2914";
                     break;
                  case (int)Application.Flow:
                     // Flow shares the DiffPressure label when a Dif or ElDif sensor pair measures
                     // it. Otherwise it uses the single-sensor label.
                     if (isEldif | isDif) retVal = "10139";
                     else retVal = "10144";
                     break;
                  case (int)Application.DensityCompHeight:
                     retVal = "2003";
                     break;
                  case (int)Application.Pressure:
                     // In Pressure mode a distance unit switches to the DensityCompHeight label.
                     // The Dif/ElDif choice applies only when the unit is not a distance.
                     if (IsDistanceUnit(arg))
                     {
                        retVal = "2003";
                     }
                     else 
                     {
                        if (isEldif | isDif) retVal = "10139";
                        else retVal = "10144";
                     }
                     break;
               }
               break;
            case ZalvarenSubDeviceId.BusTypes.pb:
            case ZalvarenSubDeviceId.BusTypes.ff:
               switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
               {
                  case (int)Application.Level:
                     retVal = "dev1_sId_140206_154738";
                     break;
                  case (int)Application.Interface:
                     retVal = "dev1_sId_131030_141706";
                     break;
                  case (int)Application.DiffPressure:
                     retVal = "dev1_sId_131030_141205";
                     break;
                  case (int)Application.Density:
                     retVal = "dev1_sId_131030_142123";
                     break;
                  case (int)Application.Flow:
                     if (isEldif | isDif) retVal = "dev1_sId_131030_141205";
                     else retVal = "dev1_sId_131030_134730";
                     break;
                  case (int)Application.DensityCompHeight:
                     retVal = "dev1_sId_131030_140649";
                     break;
                  case (int)Application.Pressure:
                     // Same branching as the HART block above, mapped to the fieldbus label ids.
                     if (IsDistanceUnit(arg))
                     {
                        retVal = "dev1_sId_131030_140649";
                     }
                     else 
                     {
                        if (isEldif | isDif) retVal = "dev1_sId_131030_141205";
                        else retVal = "dev1_sId_131030_134730";
                     }
                     break;
               }
               break;
         }
         return retVal;
      }

      /// <summary>
      /// Set Label of percent variable.
      /// Must be always the same value as set in the member FUNC in P3FenvazaP8QuickSetup.fenvaza.
      /// </summary>
      [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
      [UsedFunctions("IsElDif,IsDif,IsDistanceUnit")]
      [DtmFunction("Label für den physikalischen Messwert")]
      public string SetLabelValuePercent(DtmMethodArgument arg)
      {
         bool isEldif = IsElDif(arg);
         bool isDif = IsDif(arg);
         string retVal = "0";

         ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId( arg.Context.DeviceTypeId );
         switch (subId.BusType)
         {
            case ZalvarenSubDeviceId.BusTypes.hart4L:
            case ZalvarenSubDeviceId.BusTypes.hart2L1:
            case ZalvarenSubDeviceId.BusTypes.hart2L2:
               // HART uses one fixed percent label for every application. Only pb and ff
               // distinguish by application.
               retVal = "9";
               break;
            case ZalvarenSubDeviceId.BusTypes.pb:
            case ZalvarenSubDeviceId.BusTypes.ff:
               switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
               {
                  case (int)Application.Level:
                     retVal = "dev1_sId_140207_085245";
                     break;
                  case (int)Application.Interface:
                     retVal = "dev1_sId_140123_081823";
                     break;
                  case (int)Application.DiffPressure:
                     retVal = "dev1_sId_131030_141341";
                     break;
                  case (int)Application.Density:
                     retVal = "dev1_sId_140123_081702";
                     break;
                  case (int)Application.Flow:
                     if (isEldif | isDif) retVal = "dev1_sId_131030_141341";
                     else retVal = "dev1_sId_131030_140254";
                     break;
                  case (int)Application.DensityCompHeight:
                     retVal = "dev1_sId_131030_140916";
                     break;
                  case (int)Application.Pressure:
                     if (IsDistanceUnit(arg))
                     {
                        retVal = "dev1_sId_131030_140916";
                     }
                     else 
                     {
                        if (isEldif | isDif) retVal = "dev1_sId_131030_141341";
                        else retVal = "dev1_sId_131030_140254";
                     }
                     break;
               }
               break;
         }
         return retVal;
      }

      /// <summary>
      /// Set Label of percent variable for linearized unit.
      /// Must be always the same value as set in the member FUNC in P3FenvazaP8QuickSetup.fenvaza.
      /// </summary>
      [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
      [UsedFunctions("IsElDif,IsDif,IsDistanceUnit")]
      [DtmFunction("Label für den physikalischen Messwert")]
      public string SetLabelValueLinPercent(DtmMethodArgument arg)
      {
         bool isEldif = IsElDif(arg);
         bool isDif = IsDif(arg);
         string retVal = "0";

         ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId( arg.Context.DeviceTypeId );
         switch (subId.BusType)
         {
            case ZalvarenSubDeviceId.BusTypes.hart4L:
            case ZalvarenSubDeviceId.BusTypes.hart2L1:
            case ZalvarenSubDeviceId.BusTypes.hart2L2:
               // HART uses one fixed linearized-percent label for every application.
               retVal = "11";
               break;
            case ZalvarenSubDeviceId.BusTypes.pb:
            case ZalvarenSubDeviceId.BusTypes.ff:
               switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
               {
                  case (int)Application.Level:
                     retVal = "dev1_sId_140207_085835";
                     break;
                  case (int)Application.Interface:
                     retVal = "dev1_sId_131030_142039";
                     break;
                  case (int)Application.DiffPressure:
                     retVal = "dev1_sId_131030_141517";
                     break;
                  case (int)Application.Density:
                     retVal = "dev1_sId_140123_081626";
                     break;
                  case (int)Application.Flow:
                     if (isEldif | isDif) retVal = "dev1_sId_131030_141517";
                     else retVal = "dev1_sId_131030_140349";
                     break;
                  case (int)Application.DensityCompHeight:
                     retVal = "dev1_sId_131030_141023";
                     break;
                  case (int)Application.Pressure:
                     if (IsDistanceUnit(arg))
                     {
                        retVal = "dev1_sId_131030_141023";
                     }
                     else 
                     {
                        if (isEldif | isDif) retVal = "dev1_sId_131030_141517";
                        else retVal = "dev1_sId_131030_140349";
                     }
                     break;
               }
               break;
         }
         return retVal;
      }

      /// <summary>
      /// Parametername des aktuellen physikalischen Messwerts
      /// </summary>
      [UsedVariables("PhysicalPressureAndHeightValues_Value1")]
      [UsedFunctions("")]
      [DtmFunction("Parametername des physikalischen Messwerts")]
      public string GetParNameMWPhysicalValue(DtmMethodArgument arg)
      {
         return "PhysicalPressureAndHeightValues_Value1";
      }

      /// <summary>
      /// Parametername der Einheit des physikalischen Messwerts
      /// </summary>
      [UsedVariables("DeviceUnits_PhysicalValueUnit")]
      [UsedFunctions("")]
      [DtmFunction("Parametername der Einheit des physikalischen Messwerts")]
      public string GetParNameMWPhysicalValueUnit(DtmMethodArgument arg)
      {
         return "DeviceUnits_PhysicalValueUnit";
      }

      /// <summary>
      /// Parametername des Status des physikalischen Messwerts
      /// </summary>
      [UsedVariables("PhysicalPressureAndHeightValues_Status1")]
      [UsedFunctions("")]
      [DtmFunction("Parametername des Status des physikalischen Messwerts")]
      public string GetParNameMWPhysicalValueStatus(DtmMethodArgument arg)
      {
         return "PhysicalPressureAndHeightValues_Status1";
      }

      /// <summary>
      /// Set Peak Label
      /// </summary>
      [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
      [UsedFunctions("IsDistanceUnit")]
      [DtmFunction("Label für den physikalischen Wert des oberen Abgleichpunkts")]
      public string SetLabelIdPeak(DtmMethodArgument arg)
      {
         string retVal = "0";
         switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt) 
            {
               case (int)Application.Level:
                  retVal = "dev1_sId_130611_140612";
                  break;
               case (int)Application.DiffPressure:
               case (int)Application.Flow:
                  retVal = "dev1_sId_130611_140627";
                  break;
               case (int)Application.Interface:
                  retVal = "dev1_sId_130925_075336";
                  break;
               case (int)Application.Density:
                  retVal = "dev1_sId_130925_075800";
                  break;
               case (int)Application.DensityCompHeight:
                  retVal = "dev1_sId_130708_113843";
                  break;
               case (int)Application.Pressure:
                  // Pressure with a distance unit shares the DensityCompHeight label.
                  if (IsDistanceUnit(arg))
                     retVal = "dev1_sId_130708_113843";
                  else
                     retVal = "dev2_sId_130604_155335";
                  break;
            }

         return retVal;
      }

      /// <summary>
      /// Set upper intercept point Label text
      /// </summary>
      [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
      [UsedFunctions("IsElDif,IsDistanceUnit")]
      [DtmFunction("Label für den physikalischen Wert des oberen Abgleichpunkts")]
      public string SetLabelIdPeakActual(DtmMethodArgument arg)
      {
         string retVal = "0";
         switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt) 
         {
            case (int)Application.Level:
               retVal = "dev1_sId_130611_140830";
               break;
            case (int)Application.DiffPressure:
            case (int)Application.Flow:
               retVal = "dev1_sId_130611_140846";
               break;
            case (int)Application.Interface:
               retVal = "dev1_sId_130924_160428";
               break;
            case (int)Application.Density:
               retVal = "dev1_sId_130924_160610";
               break;
            case (int)Application.DensityCompHeight:
               retVal = "dev1_sId_130322_161050";
               break;
            case (int)Application.Pressure:
               // Pressure with a distance unit shares the DensityCompHeight label.
               if (IsDistanceUnit(arg))
                  retVal = "dev1_sId_130322_161050";
               else
                  retVal = "dev1_sId_130611_140815";
               break;
         }

         return retVal;
      }

      /// <summary>
      /// Set the label of physical top value depending from application
      /// and connected sensors in Pressure or DiffPressure or Button-Adjustment
      /// </summary>
      /// <param name="arg">the Parameter Arguments like variables and functions.</param>
      /// <returns>The right Label-ID of physical top value</returns>
      [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
      [UsedFunctions("IsDistanceUnit")]
      [DtmFunction("Label für den physikalischen Wert des oberen Abgleichpunkts")]
      public string SetAdjustLabelIdMaxPhys(DtmMethodArgument arg)
      {
         string retVal = "0";
         switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
         {
            case (int)Application.Level:
            case (int)Application.DiffPressure:
            case (int)Application.Flow:
               retVal = "dev1_sId_46";
               break;
            case (int)Application.Pressure:
               // Pressure without a distance unit uses the same label as Level, DiffPressure and
               // Flow. With a distance unit it uses the DensityCompHeight label.
               if (IsDistanceUnit(arg))
                  retVal = "dev1_sId_130611_103650";
               else
                  retVal = "dev1_sId_46";
               break;
            case (int)Application.Density:
               retVal = "dev1_sId_130605_133108";
               break;
            case (int)Application.Interface:
               retVal = "dev1_sId_130527_103738";
               break;
            case (int)Application.DensityCompHeight:
               retVal = "dev1_sId_130611_103650";
               break;
         }

         return retVal;
      }

      /// <summary>
      /// Set the label of physical lower value depending from application
      /// and connected sensors in Pressure or DiffPressure or Button-Adjustment
      /// </summary>
      /// <param name="arg">the Parameter Arguments like variables and functions.</param>
      /// <returns>The right Label-ID of physical lower value</returns>
      [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
      [UsedFunctions("IsDistanceUnit")]
      [DtmFunction("Label für den physikalischen Wert des unteren Abgleichpunkts")]
      public string SetAdjustLabelIdMinPhys(DtmMethodArgument arg)
      {
         string retVal = "0";
         switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
         {
            case (int)Application.Level:
            case (int)Application.DiffPressure:
            case (int)Application.Flow:
               retVal = "dev1_sId_47";
               break;
            case (int)Application.Pressure:
               // Mirrors SetAdjustLabelIdMaxPhys with the lower-value ids.
               if (IsDistanceUnit(arg))
                  retVal = "dev1_sId_130611_103304";
               else
                  retVal = "dev1_sId_47"; ;
               break;
            case (int)Application.Density:
               retVal = "dev1_sId_130605_133539";
               break;
            case (int)Application.Interface:
               retVal = "dev1_sId_130527_105550";
               break;
            case (int)Application.DensityCompHeight:
               retVal = "dev1_sId_130611_103304";
               break;
         }

         return retVal;
      }

      /// <summary>
      /// Returns the label id of the maximal physical value for the min_max min max pointer.
      /// Must be always the same value as set in the member FUNC in P3FenvazaP8QuickSetup.fenvaza.
      /// </summary>
      [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
      [UsedFunctions("IsDistanceUnit")]
      [DtmFunction("Label für den max. physikalischen Wert des Schleppzeigers")]
      public string SetMinMaxMaxPhysLabelId(DtmMethodArgument arg)
      {
         string retVal = "0";

         switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
         {
            case (int)Application.Level:
               retVal = "dev1_sId_130611_142739"; 
               break;
            case (int)Application.Pressure:
               // The Pressure and DensityCompHeight ids match those in SetAdjustLabelIdMaxPhys.
               // Level and DiffPressure/Flow have their own drag-pointer ids here.
               if (IsDistanceUnit(arg))
                  retVal = "dev1_sId_130611_103650";
               else
                  retVal = "dev1_sId_46";
               break;
            case (int)Application.DiffPressure:
            case (int)Application.Flow:
               retVal = "dev1_sId_130611_142833"; 
               break;
            case (int)Application.Density:
               retVal = "dev1_sId_130605_133108";
               break;
            case (int)Application.Interface:
               retVal = "dev1_sId_130605_133406";
               break;
            case (int)Application.DensityCompHeight:
               retVal = "dev1_sId_130611_103650";
               break;
         }

         return retVal;
      }

      /// <summary>
      /// Returns the label id of the minimal physical  value for the min_max min max pointer.
      /// Must be always the same value as set in the member FUNC in P3FenvazaP8QuickSetup.fenvaza.
      /// </summary>
      [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
      [UsedFunctions("IsDistanceUnit")]
      [DtmFunction("Label für den min. physikalischen Wert des Schleppzeigers")]
      public string SetMinMaxMinPhysLabelId(DtmMethodArgument arg)
      {
         string retVal = "0";
         
         switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
         {
            case (int)Application.Level:
               retVal = "dev1_sId_130611_142931";
               break;
            case (int)Application.Pressure:
               // The Pressure and DensityCompHeight ids match those in SetAdjustLabelIdMinPhys.
               if (IsDistanceUnit(arg))
                  retVal = "dev1_sId_130611_103304";
               else
                  retVal = "dev1_sId_47";
               break;
            case (int)Application.DiffPressure:
            case (int)Application.Flow:
               retVal = "dev1_sId_130611_142946"; 
               break;
            case (int)Application.Density:
               retVal = "dev1_sId_130605_133539";
               break;
            case (int)Application.Interface:
               retVal = "dev1_sId_130605_133554"; 
               break;
            case (int)Application.DensityCompHeight:
               retVal = "dev1_sId_130611_103304";
               break;
         }

         return retVal;
      }

      /// <summary>
      /// Returns the label id of the min min time  for the min_max min max pointer.
      /// Must be always the same value as set in the member FUNC in P3FenvazaP8QuickSetup.fenvaza.
      /// </summary>
      [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
      [UsedFunctions("IsDistanceUnit,IsElDif")]
      [DtmFunction("Label für das Datum min. physikalischen Wert des Schleppzeigers")]
      public string SetMinMaxMinTimeLabelId(DtmMethodArgument arg)
      {
         string retVal = "0";

         switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
         {
            case (int)Application.Level:
               retVal = "dev1_sId_130611_143101";
               break;
            case (int)Application.Pressure:
               if (IsDistanceUnit(arg))
                  retVal = "dev1_sId_130611_103434";
               else
                  retVal = "dev2_sId_130604_162859"; ;
               break;
            case (int)Application.DiffPressure:
            case (int)Application.Density:
            case (int)Application.Interface:
               retVal = "dev1_sId_130611_143116"; 
               break;
            case (int)Application.Flow:
               // Flow uses the DiffPressure label only when the slave sensor is active. Mechanical
               // Dif alone is not checked here and falls to the Pressure label.
               if (IsElDif(arg))
                  retVal = "dev1_sId_130611_143116";
               else
                  retVal = "dev2_sId_130604_162859"; ;
               break;
            case (int)Application.DensityCompHeight:
               retVal = "dev1_sId_130611_103434";
               break;
         }

         return retVal;
      }

      /// <summary>
      /// Returns the label id of the max max time  for the min_max min max pointer.
      /// Must be always the same value as set in the member FUNC in P3FenvazaP8QuickSetup.fenvaza.
      /// </summary>
      [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
      [UsedFunctions("IsDistanceUnit,IsElDif")]
      [DtmFunction("Label für das Datum max. physikalischen Wert des Schleppzeigers")]
      public string SetMinMaxMaxTimeLabelId(DtmMethodArgument arg)
      {
         string retVal = "0";

         switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
         {
            case (int)Application.Level:
               retVal = "dev1_sId_130611_143215"; 
               break;
            case (int)Application.Pressure:
               if (IsDistanceUnit(arg))
                  retVal = "dev1_sId_130611_103601";
               else
                  retVal = "dev2_sId_130604_162929"; 
               break;
            case (int)Application.DiffPressure:
            case (int)Application.Density:
            case (int)Application.Interface:
               retVal = "dev1_sId_130611_143229"; 
               break;
            case (int)Application.Flow:
               // As in SetMinMaxMinTimeLabelId, only ElDif, not Dif, selects the DiffPressure
               // label for Flow.
               if (IsElDif(arg))
                  retVal = "dev1_sId_130611_143229";
               else
                  retVal = "dev2_sId_130604_162929";
               break;
            case (int)Application.DensityCompHeight:
               retVal = "dev1_sId_130611_103601";
               break;
         }

         return retVal;
      }
      #endregion SetLabelChannel and SetLabelValue* functions

      /// <summary>
      /// Hart Parameter für Zweikanalgerät
      /// </summary>
      /// <param name="arg">the Parameter Arguments like variables and functions.</param>
      /// <returns>true, wenn Gerät El Dif</returns>
      [UsedVariables("SensorSystemConfig_IsSlaveActive")]
      [UsedFunctions("")]
      [DtmFunction("Werden für die Differenzdruckmessung zwei Sensoren verwendet?")]
      public bool IsElDif(DtmMethodArgument arg)
      {
         bool retValue = false;
         // Only the value 1 counts as active. Any other value, including 0, means a single sensor.
         if (arg.Variables.GetVariable("SensorSystemConfig_IsSlaveActive").ValueInt == 1)
            retValue = true;
         return retValue;

      }

      /// <summary>
      /// Hart Parameter für Zweikanalgerät
      /// </summary>
      /// <param name="arg">the Parameter Arguments like variables and functions.</param>
      /// <returns>true, wenn Gerät nicht El Dif</returns>
      [DtmFunction("Werden für die Differenzdruckmessung zwei Sensoren verwendet?")]
      [UsedFunctions("IsElDif")]
      [UsedVariables("")]
      public bool IsNotElDif(DtmMethodArgument arg)
      {
         return !IsElDif(arg);
      }

      /// <summary>
      /// Returns true if device type is VEGABAR 84, otherwhise false
      /// </summary>
      /// <param name="arg">the Parameter Arguments like variables and functions.</param>
      /// <returns>true if is Dif</returns>
      [DtmFunction("Gerätetyp Dif")]
      [UsedFunctions("")]
      [UsedVariables("")]
      public bool IsDif(DtmMethodArgument arg)
      {
         // These are the device type ids treated as mechanical Dif. Any other id, including
         // unknown ones, returns false.
         switch (arg.Context.DeviceTypeId)
         {
            case "80180":
            case "81180":
            case "81181":
            case "82180":
            case "84180": return (true);
            // VEGABAR 84 vorhanden?
            default: return (false);
         }
      }

      /// <summary>
      /// Returns true if NOT device type is VEGABAR 84, (otherwhise false)
      /// </summary>
      /// <param name="arg">the Parameter Arguments like variables and functions.</param>
      /// <returns>true if is NOT Dif</returns>
      [DtmFunction("Gerätetyp Dif")]
      [UsedFunctions("IsDif")]
      [UsedVariables("")]
      public bool IsNotDif(DtmMethodArgument arg)
      {
         return !IsDif(arg);
      }

      /// <summary>
      /// Returns true wenn Gerät El Dif oder Dif 
      /// </summary>
      /// <param name="arg">the Parameter Arguments like variables and functions.</param>
      /// <returns>true wenn Gerät El Dif oder Dif </returns>
      [DtmFunction("mechanischer oder elektronischer Dif Sensor")]
      [UsedFunctions("IsDif,IsElDif")]
      [UsedVariables("")]
      public bool IsDifOrEldif(DtmMethodArgument arg)
      {
         // Dif is tested first. ElDif reads a variable only when the device type is not Dif.
         return IsDif(arg) || IsElDif(arg);
      }

      /// <summary>
      /// Returns true wenn NOT Gerät El Dif oder Dif 
      /// </summary>
      /// <param name="arg">the Parameter Arguments like variables and functions.</param>
      /// <returns>True if device type is NOT Dif and not ElDif</returns>
      [DtmFunction("mechanischer oder elektronischer Dif Sensor")]
      [UsedFunctions("IsDif,IsElDif")]
      [UsedVariables("")]
      public bool IsNotDifOrEldif(DtmMethodArgument arg)
      {
         // Same as !IsDifOrEldif. It is true only for a single-sensor device.
         return !IsDif(arg) && !IsElDif(arg);
      }

      /// <summary>
      /// Is VEGABAR/VEGADIF 80 series (four to 20 mA) device
      /// </summary>
      /// <param name="arg">the Parameter Arguments like variables and functions.</param>
      /// <returns>true if VEGABAR/VEGADIF 80 series</returns>
      [DtmFunctionAttribute("VEGABAR/VEGADIF 80 series")]
      [UsedVariables("")]
      [UsedFunctions("")]
      public bool Is4_20mADevice(DtmMethodArgument arg)
      {
         // Uses the same two ids for which HartVisible returns false.
         return ((arg.Context.DeviceTypeId == "50180") || (arg.Context.DeviceTypeId == "80180"));
      }

      /// <summary>
      /// El. Differenzdruck nicht möglich bei Klimakompensierte Druckmesszelle
      /// </summary>
      /// <param name="arg">the Parameter Arguments like variables and functions.</param>
      /// <returns>true, wenn eingebauter Barometer</returns>
      [UsedVariables("SensorSystemTopology_IsBarometerConnected")]
      [UsedFunctions("")]
      [DtmFunction("El. Differenzdruck nicht möglich bei Klimakompensierte Druckmesszelle")]
      public bool IsBarometerConnected(DtmMethodArgument arg)
      {
         bool retValue = false;
         // Only the value 1 counts as connected.
         if (arg.Variables.GetVariable("SensorSystemTopology_IsBarometerConnected").ValueInt == 1)
            retValue = true;
         return retValue;
      }

      /// <summary>
      /// Check if Device is Bar 81, Bar 82 or Bar 83 (Only in Online Mode). It is necessary to have access to some flow related properties only.
      /// </summary>
      /// <param name="arg">the Parameter Arguments like variables and functions.</param>
      /// <returns>False, if Device is Bar 81, Bar 82 or Bar 83 in online mode</returns>
      [UsedVariables("SensorSystemInfoMaster_Type")]
      [UsedFunctions("IsOnline,IsNotDifOrEldif")]
      [DtmFunction("Gerätetyp Bar 81 oder Bar 82 (nur im Online-Mode) ")]
      public bool IsBarIdFlow(DtmMethodArgument arg)
      {
         bool retValue = true;
         if (this.IsNotDifOrEldif(arg) && this.IsOnline(arg))
         {
            // This reduces to: type is 81, 82 or 83. Such a sensor, on a device that is neither
            // Dif nor ElDif and is online, yields false. In every other case, including offline,
            // the result stays true.
            if (!((arg.Variables.GetVariable("SensorSystemInfoMaster_Type").ValueInt != 81) &&
               (arg.Variables.GetVariable("SensorSystemInfoMaster_Type").ValueInt != 82)) ||
               (arg.Variables.GetVariable("SensorSystemInfoMaster_Type").ValueInt == 83))

            {
               retValue = false;
            }
         }
         return retValue;
      }

      /// <summary>
      /// Check if Device is Bar 86 or Bar 87 (Only in Online Mode). It is necessary to have access to some flow related properties only.
      /// </summary>
      /// <param name="arg">the Parameter Arguments like variables and functions.</param>
      /// <returns>True if device type is NOT DIF or NOT Eldif and Bar 86 or Bar 87 (nur im Online-Mode)</returns>
      [DtmFunction("Gerätetyp Bar 86 oder Bar 87 (nur im Online-Mode) ")]
      [UsedFunctions("IsOnline,IsNotDifOrEldif")]
      [UsedVariables("SensorSystemInfoMaster_Type")]
      public bool IsBarIdPressure(DtmMethodArgument arg)
      {
         bool retValue = false;
         if (IsNotDifOrEldif(arg))
         {
            retValue = true;
            if (this.IsOnline(arg))
            {
               // Only types 86 and 87 clear the flag, and only when online. Offline, any non-Dif,
               // non-ElDif device yields true. A Dif or ElDif device always yields false.
               if ((arg.Variables.GetVariable("SensorSystemInfoMaster_Type").ValueInt == 86) ||
                   (arg.Variables.GetVariable("SensorSystemInfoMaster_Type").ValueInt == 87))
               {
                  retValue = false;
               }
            }
         }
         return retValue;
      }

      /// <summary>
      /// Is current selected display unit a distance unit
      /// </summary>
      /// <param name="arg">the Parameter Arguments like variables and functions.</param>
      /// <returns>True is selected unit is a distance unit</returns>
      [UsedVariables("DeviceUnits_PhysicalValueUnit")]
      [UsedFunctions("")]
      [DtmFunction("Distanzeinheit ausgewählt")]
      public bool IsDistanceUnit(DtmMethodArgument arg)
      {
         bool unitSelected = false;
         ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId( arg.Context.DeviceTypeId);
         switch (subId.BusType)
         {
            case ZalvarenSubDeviceId.BusTypes.hart4L:
            case ZalvarenSubDeviceId.BusTypes.hart2L1:
            case ZalvarenSubDeviceId.BusTypes.hart2L2:
               switch(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt)
               {
                  // For HART bus types the unit codes 44, 45, 47, 48 and 49 count as distance
                  // units.
                  case 44:
                  case 45:
                  case 47:
                  case 48:
                  case 49: unitSelected = true; break;
                  default: unitSelected = false; break;
               }
               break;
            // Every non-HART bus type, not only pb and ff, is checked against the 1010..1019 code
            // set.
            default :
               switch(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt)
               {
               case 1010:
               case 1012:
               case 1013:
               case 1018:
               case 1019: unitSelected = true; break;
               default: unitSelected = false; break;
               }
               break;
         }

         return unitSelected;
      }

      /// <summary>
      /// Funktionserweiterungen für Bar implementiert
      /// </summary>
      /// <param name="arg">the Parameter Arguments like variables and functions.</param>
      [DtmFunction("Funktionserweiterungen für Bar implementiert")]
      [UsedVariables("FirmwareVersion")]
      [UsedFunctions("")]
      public bool IsBarRevision2(DtmMethodArgument arg)
      {
         // The default applies to any device type not listed below. The comparison is against
         // DeviceVersionInfo.Composite built from FirmwareVersion, so minRev must use the same
         // composite scale. Types 51181/81181, 52180/82180 and 54180/84180 need a lower composite
         // value than 50180/51180/80180/81180.
         int minRev = 1020001;
         switch(arg.Context.DeviceTypeId)
         {
            case "50180": 
            case "51180": 
            case "80180": 
            case "81180": minRev = 1020001; break;
            case "51181": 
            case "81181": minRev = 1010001; break;
            case "52180": 
            case "82180": minRev = 1010001; break;
            case "54180": 
            case "84180": minRev = 1010001; break;
         }
         DeviceVersionInfo vInfo = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
         return (vInfo.Composite >= minRev);
      }

      /// <summary>
      /// Funktionserweiterungen für Bar implementiert
      /// </summary>
      /// <param name="arg">the Parameter Arguments like variables and functions.</param>
      public bool IsBarRevision3(DtmMethodArgument arg)
      {
         // Same scheme as IsBarRevision2, with each threshold one step higher. Unlisted device
         // types fall back to the default set here.
         int minRev = 1030001;
         switch(arg.Context.DeviceTypeId)
         {
            case "50180": 
            case "51180": 
            case "80180": 
            case "81180": minRev = 1030001; break;
            case "51181": 
            case "81181": minRev = 1020001; break;
            case "52180": 
            case "82180": minRev = 1020001; break;
            case "54180": 
            case "84180": minRev = 1020001; break;
         }
         DeviceVersionInfo vInfo = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
         return (vInfo.Composite >= minRev);
      }

      /// <summary>
      /// Überprüft, ob der aktuelle Device-Type tauschbar ist
      /// </summary>
      /// <param name="context">Device-Type-Objekt</param>
      [DtmFunctionAttribute("Elektroniktausch existiert für diesen Device-Type")]
      [UsedVariables("")]
      [UsedFunctions("")]
      public override bool HardwareExchangeSupported(ZALVAREN.EddDtmSuite.Runtime.DtmContext context)
      {
         // The result comes from the vendor setting in the context, not from the device type.
         return context.DtmVendor.HardwareExchangeFunction;
      }

      /// <summary>
      /// Abbildung aller Statusmeldungen
      /// Enthaltet der DetailedState-Code einen dieser Codes, soll der Messwertanzeigeschalter bzw. Ausgabe-Schalter nicht zur Verfügung stehen
      /// </summary>
      /// <param name="arg">the Parameter Arguments like variables and functions.</param>
      /// <param name="detailedState">Detailed State code as string</param>
      [DtmFunction("Ist der Detailstatus für die jeweilige Geräteausführung gültig?")]
      [UsedVariables("")]
      [UsedFunctions("")]
      public override bool IsValidMetrologieStateNo(DtmMethodArgument arg, string detailedState)
      {
         // A code not listed below is always valid. Codes 4039/4040/4052 are valid only while
         // SlaveLabelVisible holds. Codes 21001/21002/21006 are valid only while
         // CurrentOutput2Visible holds.
         switch (detailedState)
         {
            case "4039":
            case "4040":
            case "4052":
               {
                  if (!this.SlaveLabelVisible(arg))
                     return false;

                  break;
               }
            case "21001":
            case "21002":
            case "21006":
               if(this.CurrentOutput2Visible(arg))
                  break;
               else
                  return false;
         }
         return true;
      }

      /// <summary>
      /// Applicationmode Pressure activ
      /// </summary>
      /// <param name="arg">DTM Functions and Variables</param>
      [DtmFunction("Prozessdruckmessung")]
      [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
      [UsedFunctions("")]
      public bool IsPressureApplication(DtmMethodArgument arg)
      {
         // The raw int is cast without a range check. A value outside the enum simply compares
         // unequal.
         Application activeApp = (Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
         return (activeApp == Application.Pressure);
      }

      /// <summary>
      /// Applicationmode DiffPressure activ
      /// </summary>
      /// <param name="arg">DTM Functions and Variables</param>
      [DtmFunction("Differenzdruckmessung")]
      [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
      [UsedFunctions("")]
      public bool IsDiffPressureApplication(DtmMethodArgument arg)
      {
         Application activeApp = (Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
         return (activeApp == Application.DiffPressure);
      }

      /// <summary>
      /// Applicationmode Level activ
      /// </summary>
      /// <param name="arg">DTM Functions and Variables</param>
      [DtmFunctionAttribute("Füllstandmessung")]
      [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
      public bool IsLevelApplication(DtmMethodArgument arg)
      {
         Application activeApp = (Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
         return (activeApp == Application.Level);
      }

      /// <summary>
      /// Applicationmode Density activ
      /// </summary>
      /// <param name="arg">DTM Functions and Variables</param>
      [DtmFunction("Dichtemessung")]
      [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
      [UsedFunctions("")]
      public bool IsDensityApplication(DtmMethodArgument arg)
      {
         Application activeApp = (Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
         return (activeApp == Application.Density);
      }

      /// <summary>
      /// Applicationmode Interface activ
      /// </summary>
      /// <param name="arg">DTM Functions and Variables</param>
      [DtmFunction("Trennschichtmessung")]
      [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
      [UsedFunctions("")]
      public bool IsInterfaceApplication(DtmMethodArgument arg)
      {
         Application activeApp = (Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
         return (activeApp == Application.Interface);
      }

      /// <summary>
      /// Applicationmode Flow mass activ
      /// </summary>
      /// <param name="arg">DTM Functions and Variables</param>
      [DtmFunction("Durchflussmessung:Massflow")]
      [UsedVariables("FlowUnitGroupSel")]
      [UsedFunctions("")]
      public bool IsFlowMassFlow(DtmMethodArgument arg)
      {
         int selGroup = arg.Variables.GetVariable("FlowUnitGroupSel").ValueInt;
         // FlowUnitGroupSel value 8 selects the mass flow unit group.
         return (selGroup == 8);
      }

      /// <summary>
      /// Applicationmode Flow volume activ
      /// </summary>
      /// <param name="arg">DTM Functions and Variables</param>
      [DtmFunction("Durchflussmessung:Volumeflow")]
      [UsedVariables("FlowUnitGroupSel")]
      [UsedFunctions("")]
      public bool IsFlowVolumeFlow(DtmMethodArgument arg)
      {
         int selGroup = arg.Variables.GetVariable("FlowUnitGroupSel").ValueInt;
         // FlowUnitGroupSel value 9 selects the volume flow unit group.
         return (selGroup == 9);
      }

      /// <summary>
      /// Applicationmode Flow activ
      /// </summary>
      /// <param name="arg">DTM Functions and Variables</param>
      [DtmFunction("Durchflussmessung")]
      [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
      [UsedFunctions("")]
      public bool IsFlowApplication(DtmMethodArgument arg)
      {
         Application activeApp = (Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
         return (activeApp == Application.Flow);
      }

      /// <summary>
      /// Applicationmode Flow activ with differentialsensor(mechanisch or elektronisch Diff Sensor)
      /// </summary>
      /// <param name="arg">DTM Functions and Variables</param>
      [DtmFunction("Durchflussmessung mit Differenzdrucksensor (mechanischer oder elektronischer Diff Sensor)")]
      [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
      [UsedFunctions("IsElDif,IsDif")]
      public bool IsFlowApplicationWithDifferentialSensor(DtmMethodArgument arg)
      {
         bool isEldif = IsElDif(arg);
         bool isDif = IsDif(arg);
         Application activeApp = (Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
         // Non-short-circuit | is used, but both flags are already evaluated, so this matches ||.
         return ((activeApp == Application.Flow) && (isEldif | isDif));
      }

      /// <summary>
      /// Applicationmode Flow activ single Sensor
      /// </summary>
      /// <param name="arg">DTM Functions and Variables</param>
      [DtmFunction("Durchflussmessung mit Einfachsensor")]
      [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
      [UsedFunctions("IsElDif,IsDif")]
      public bool IsFlowApplicationWithSingleSensor(DtmMethodArgument arg)
      {
         bool isEldif = IsElDif(arg);
         bool isDif = IsDif(arg);
         Application activeApp = (Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
         // True only for Flow when neither Dif nor ElDif applies. This is the complement of
         // IsFlowApplicationWithDifferentialSensor within Flow.
         return ((activeApp == Application.Flow) && !(isEldif | isDif));
      }

      /// <summary>
      /// Applicationmode Level, Pressure or Diff.Pressure activ
      /// </summary>
      /// <param name="arg">DTM Functions and Variables</param>
      [DtmFunction("Anwendung Füllstand oder Druck oder Differenzdruck")]
      [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
      public bool IsLevelOrPressureOrDiffPressureApplication(DtmMethodArgument arg)
      {
         Application activeApp = (Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
         // DensityCompHeight also counts here, although the method name lists only Level, Pressure
         // and DiffPressure.
         return ((activeApp == Application.Level) ||
                 (activeApp == Application.Pressure) ||
                 (activeApp == Application.DiffPressure) ||
                 (activeApp == Application.DensityCompHeight));
      }

      /// <summary>
      /// Applicationmode Density Compensated Height activ
      /// </summary>
      /// <param name="arg">DTM Functions and Variables</param>
      [DtmFunction("Dichte kompensierte Füllstandmessung")]
      [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
      [UsedFunctions("")]
      public bool IsDensityCompHeightApplication(DtmMethodArgument arg)
      {
         Application activeApp = (Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
         return (activeApp == Application.DensityCompHeight);
      }

      /// <summary>
      /// Returns the index of the picture for the sensor type
      /// 0 = P9 Pressure ranges
      /// 1 = P9 Vacuum ranges
      /// 2 = P9 Diff. pressure ranges
      /// </summary>
      /// <param name="arg">DTM Functions and Variables</param>
      /// <param name="sensorType">MDC sensor type</param>
      [DtmFunction("Unterscheidung Druckmessumformer/Hängedruckmessumformer")]
      [UsedVariables("")]
      [UsedFunctions("IsDif")]
      public int PictureSensorType(DtmMethodArgument arg, int sensorType)
      {
         int retIndex = 0;
         // A Dif device type always gets index 2, whatever sensorType is passed. For other
         // devices, an unlisted sensorType keeps index 0, the pressure picture.
         if (this.IsDif(arg))
            retIndex = 2;
         else
            switch (sensorType)
         {
            // Pressure 
            case 81: // VEGABAR 81
            case 82: // VEGABAR 82
            case 83: // VEGABAR 83
               retIndex = 0;
               break;
            // Vacuum
            case 86: // VEGABAR 86
            case 87: // VEGABAR 87
               retIndex = 1;
               break;
         }
         return retIndex;
      }

      /// <summary>
      /// Returns true when Application is Flow and LinearisationTypeSel is bidirectional
      /// </summary>
      /// <param name="arg">DTM Functions and Variables</param>
      /// <returns>True if Application is Flow and LinearisationTypeSel is bidirectional</returns>
      [DtmFunction("Bei Anwendung Durchfluss und Linearisierung bidirektional Strom-Ausgangskennlinie von -100 ...+100%")]
      [UsedVariables("ApplicationConfigPressure_ActiveApplication,LinearisationTypeSel")]
      [UsedFunctions("")]
      public bool IsFlowBidirectional(DtmMethodArgument arg)
      {
         bool retValue = false;
         if (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt == (int)Application.Flow)
         {
            // LinearisationTypeSel values 9 and 10 are the bidirectional selections. Any other
            // application returns false without reading this variable.
            if (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 9 || arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 10)
               retValue = true;
         }
         return retValue;
      }

      /// <summary>
      /// Returns true when Application is not Flow and LinearisationTypeSel is bidirectional
      /// </summary>
      /// <param name="arg">DTM Functions and Variables</param>
      /// <returns>True if Application is not Flow or LinearisationTypeSel is not bidirectional</returns>
      [UsedVariables("")]
      [UsedFunctions("IsFlowBidirectional")]
      [DtmFunction("Bei Anwendung Durchfluss und Linearisierung bidirektional Strom-Ausgangskennlinie von -100 ...+100%")]
      public bool IsNotFlowBidirectional(DtmMethodArgument arg)
      {
         return !IsFlowBidirectional(arg);
      }

      /// <summary>
      /// Is HART/FB Channel: Differenzdruck anzeigen visible.
      /// </summary>
      /// <param name="arg">the Parameter Arguments like variables and functions.</param>
      [DtmFunction("HART/FB Channel: Differenzdruck anzeigen")]
      [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
      [UsedFunctions("")]
      public bool ChannelDiffPressureVisible(DtmMethodArgument arg)
      {
         bool retValue = false;
         // An application value not listed leaves the result false.
         switch (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
         {
            case (int)Application.DensityCompHeight:
            case (int)Application.Interface:
            case (int)Application.Density:
               retValue = true; break;
            case (int)Application.Level:
            case (int)Application.Pressure:
            case (int)Application.Flow:
            case (int)Application.DiffPressure:
               retValue = false; break;
         }
         return retValue;
      }

      /// <summary>
      /// Returns true if "Seriennummer des Slave-Gerätes anzeigen" is visible
      /// </summary>
      /// <param name="arg">the Parameter Arguments like variables and functions.</param>
      [DtmFunction("Seriennummer des Slave-Gerätes anzeigen")]
      [UsedVariables("SensorSystemConfig_IsSlaveActive")]
      [UsedFunctions("")]
      public bool SlaveInfosVisible(DtmMethodArgument arg)
      {
         return (arg.Variables.GetVariable("SensorSystemConfig_IsSlaveActive").ValueInt == 1);
      }

      /// <summary>
      /// Returns true if "2. Displaywert anzeigen" is visible
      /// </summary>
      /// <param name="arg">the Parameter Arguments like variables and functions.</param>
      [DtmFunction("2. Displaywert anzeigen")]
      [UsedVariables("DisplayConfig_PictureSelection")]
      [UsedFunctions("")]
      public override bool DisplayValue2Visible(DtmMethodArgument arg)
      {
         // Only picture selection 10003 shows the second display value.
         return (arg.Variables.GetVariable("DisplayConfig_PictureSelection").ValueInt == 10003);
      }

      /// <summary>
      /// Feldbusadressierung
      /// </summary>
      /// <param name="arg">the Parameter Arguments like variables and functions.</param>
      [DtmFunction("Gerät mit HART")]
      [UsedVariables("")]
      [UsedFunctions("")]
      public override bool HartVisible(DtmMethodArgument arg)
      {
         // 50180 and 80180 are the devices without HART. All other ids, including unknown ones,
         // return true.
         if ((arg.Context.DeviceTypeId == "50180") || (arg.Context.DeviceTypeId == "80180"))
            return (false);
         else
            return (true);
      }

      /// <summary>
      /// Service-Schleppzeiger und Messtellenbeschreibung anzeigen
      /// </summary>
      /// <param name="arg">the Parameter Arguments like variables and functions.</param>
      [DtmFunction("Gerät mit Feldbus")]
      [UsedVariables("")]
      [UsedFunctions("")]
      public bool BusVisible(DtmMethodArgument arg)
      {
         // Only the character at index 1 of the device type id is tested: a "0" there means no
         // fieldbus. For example "50180" and "80180" return false, "51180" returns true. An id
         // shorter than two characters makes Substring throw.
         if (arg.Context.DeviceTypeId.Substring(1,1) == ("0"))
            return (false);
         else
            return (true);
      }

      /// <summary>
      /// Service-Schleppzeiger und Messtellenbeschreibung anzeigen
      /// </summary>
      /// <param name="arg">the Parameter Arguments like variables and functions.</param>
      [DtmFunction("Service-Schleppzeiger anzeigen")]
      [UsedVariables("")]
      [UsedFunctions("IsZalvarenService,HartVisible")]
      public virtual bool ServiceMinMaxValueTimeVisible(DtmMethodArgument arg)
      {
         // Both service mode and a HART-capable device are required.
         return IsZalvarenService(arg) && HartVisible(arg);
      }

      /// <summary>
      /// Service-Schleppzeiger, userdefined min max pressure time anzeigen
      /// </summary>
      /// <param name="arg">the Parameter Arguments like variables and functions.</param>
      [DtmFunction("Datum/Zeit für Schleppzeiger anzeigen")]
      [UsedVariables("")]
      [UsedFunctions("StaticPressureVisible,HartVisible")]
      public virtual bool UserMinMaxStaticPressureTimeVisible(DtmMethodArgument arg)
      {
         // Hidden on devices without HART, even when static pressure is shown.
         return StaticPressureVisible(arg) && HartVisible(arg);
      }

      /// <summary>
      /// Schleppzeiger Statischer Druck nur im Service-Mode anzeigen
      /// </summary>
      /// <param name="arg">the Parameter Arguments like variables and functions.</param>
      [DtmFunction("Schleppzeiger Statischer Druck nur im Service-Mode anzeigen")]
      [UsedVariables("")]
      [UsedFunctions("IsZalvarenService,StaticPressureVisible")]
      public virtual bool ServiceMinMaxStaticPressureVisible(DtmMethodArgument arg)
      {
         // Requires service mode in addition to visible static pressure.
         return IsZalvarenService(arg) && StaticPressureVisible(arg);
      }
   }
}
