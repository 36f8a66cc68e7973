/*
 * Supplies device-method functions that read and write named instance variables through each
 * DtmMethodArgument: composing tag descriptors, mapping channel numbers and NAMUR status codes,
 * and building selection lists for the device trend. Trend entries are single-bit values:
 * TrendRecordedValuesList defines the bits, GetTrendRecordedValuesNames turns a mask back into
 * labels, and TrendTriggeredValueList offers as triggers only the bit positions set in the stored
 * recorded-values mask. Unit resolution is layered: GetProcessValueUnit handles application codes
 * 4 and 5 with its own tables and otherwise defers to GetAdjustmentUnit, which picks the density,
 * weigh or level unit by application. The post-edit handlers copy the edited adjust unit into
 * DeviceUnit, convert the calibration table Y points from the old unit to the new one, and then
 * recompute PvUnit through GetProcessValueUnit.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class ProTracFunctions : PlicsMethods
    {
      [DtmFunction("PaFb2TagDescriptor zusammengesetzt aus PaFb2Tag0 u. PaFb2Tag1")]
      [UsedVariables("PaFb2TagDescriptor, PaFb2Tag0, PaFb2Tag1")]
      [UsedFunctions("")]
      public void  SetPaFb2Tag( DtmMethodArgument arg)
      {
        // The two parts are concatenated with no separator or trimming, so Tag0 "AB" and Tag1 "CD"
        // give "ABCD" and the descriptor's length is the sum of both parts.
        arg.Variables.GetVariable("PaFb2TagDescriptor").ValueStr = 
            arg.Variables.GetVariable("PaFb2Tag0").ValueStr + arg.Variables.GetVariable("PaFb2Tag1").ValueStr;
        // Only the combined descriptor is marked validModified, and the two source parts keep
        // whatever status they had.
        arg.Variables.GetVariable("PaFb2TagDescriptor").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
      }


      [DtmFunction("PaFb3TagDescriptor zusammengesetzt aus PaFb3Tag0 u. PaFb3Tag1")]
      [UsedVariables("PaFb3TagDescriptor, PaFb3Tag0, PaFb3Tag1")]
      [UsedFunctions("")]
      public void  SetPaFb3Tag(DtmMethodArgument arg)
      {
          // Same rule as SetPaFb2Tag, applied to the PaFb3 variables: the parts are joined without
          // a separator.
          arg.Variables.GetVariable("PaFb3TagDescriptor").ValueStr = 
            arg.Variables.GetVariable("PaFb3Tag0").ValueStr + arg.Variables.GetVariable("PaFb3Tag1").ValueStr;
        arg.Variables.GetVariable("PaFb3TagDescriptor").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
      }
      
      [DtmFunction("")]
      [UsedVariables("")]
      [UsedFunctions("")]
      public string  GetChannelName(string channel, Text.TextProvider dictionary)
      {
        string retVal = "";
        // Channel keys are matched as exact strings, so "01" or " 1" fall to the default. Channels
        // 1 to 10 share their numbering with GetChannelParaName, and anything else, including 11
        // to 16, yields an empty string.
        switch (channel)
        {
          case "1": retVal = dictionary.Text("7688"); break;
          case "2": retVal = dictionary.Text("hugo_sId_110921_152600"); break;
          case "3": retVal = dictionary.Text("7689"); break;
          case "4": retVal = dictionary.Text("2914"); break;
          case "5": retVal = dictionary.Text("hugo_sId_54"); break;
          case "6": retVal = dictionary.Text("hugo_sId_808"); break;
          case "7": retVal = dictionary.Text("hugo_sId_732"); break;
          case "8": retVal = dictionary.Text("petra_sId_205"); break;
          case "9": retVal = dictionary.Text("hugo_sId_452"); break;
          case "10": retVal = dictionary.Text("hugo_sId_110927_090726"); break;
          //Reserve1 Cha 11  bis
          //Reserve1 Cha 16
          default: retVal = ""; break;
        }
        return retVal;
      }

      [DtmFunction("")]
      [UsedVariables("")]
      [UsedFunctions("")]
      public string  GetChannelParaName(string channel)
      {
        string retVal = "";
        // Maps the same channel strings as GetChannelName to fixed parameter names. Unmatched
        // keys, including the reserve channels 11 to 16, return an empty string.
        switch (channel)
        {
          case "1": retVal = "Ch01ProcessValue"; break;
          case "2": retVal = "Ch02VaporDensity"; break;
          case "3": retVal = "Ch03ProcessTemperature"; break;
          case "4": retVal = "Ch04Density"; break;
          case "5": retVal = "Ch05VolumetricFlow"; break;
          case "6": retVal = "Ch06Weight"; break;
          case "7": retVal = "Ch07BeltSpeed"; break;
          case "8": retVal = "Ch08GaugeTemperature"; break;
          case "9": retVal = "Ch09CountRate"; break;
          case "10": retVal = "Ch10Load"; break;
          //Reserve1 Cha 11  bis
          //Reserve1 Cha 16
          default: retVal = ""; break;
        }
        return retVal;
      }

      [DtmFunction("")]
      [UsedVariables("")]
      [UsedFunctions("")]
      public bool IsChannelActiv(int channelList, int channelNo)
      {
        bool retVal = false;
        // channelList is a bit mask with bit n for channel n, starting at bit 0. For channelList
        // 10 (binary 1010), channelNo 1 gives mask 2 and 10 & 2 = 2, so the result is true.
        // channelNo 2 gives mask 4 and 10 & 4 = 0, so the result is false.
        int count = 1 << channelNo;
        if ((channelList & count) != 0)
        {
          retVal = true;
        }
        return retVal;
      }
      [DtmFunction("Einheit für den Channel 10(Beladung) ermitteln")]
      [UsedVariables("")]
      [UsedFunctions("MassLayerMeterVisible")]
      public int  Ch10LoadUnitCode(DtmMethodArgument arg)
      {
        // The result depends only on MassLayerMeterVisible: 248 when it is true and 247 otherwise.
        // Both branches assign, so the initial 248 is always replaced.
        int retVal = 248;
        if (MassLayerMeterVisible(arg))
          retVal =  248;
        else
          retVal = 247;
        return retVal;
      }
      
      [DtmFunction("Namur-Icon für Statusanzeige aus P3 Namur-Status")]
      [UsedVariables("")]
      [UsedFunctions("")]
      public override DtmMethodsBase. StatusIconId GetNamurStatusIconIndex(DtmMethodArgument arg, string statusNo)
      {
        // An empty status string hides the icon before any parsing is attempted.
        if (statusNo == "")
          return DtmMethodsBase. StatusIconId.unvisible;
        else
        {
          int statNo = IntParse(statusNo);
          // Codes 0 to 4 map in ascending order from ok to error. Any other parsed value hides the
          // icon, the same as the empty case.
          switch (statNo)
          {
            case 0 : return DtmMethodsBase. StatusIconId.ok;
            case 1 : return DtmMethodsBase. StatusIconId.temporarilyInvalid;
            case 2 : return DtmMethodsBase. StatusIconId.maintenance;
            case 3 : return DtmMethodsBase. StatusIconId.warning;
            case 4 : return DtmMethodsBase. StatusIconId.error;
            default : return DtmMethodsBase. StatusIconId.unvisible;
          }
        }
      }

      [DtmFunction("")]
      [UsedVariables("")]
      [UsedFunctions("")]
      public static System.Xml.XmlElement GetChildForAddress(int address, System.Xml.XmlDocument childList)
      {
        // get sensor element for communication address from channel child list
        System.Xml.XmlElement actChild = childList.SelectSingleNode(string.Format(
          "Sensors/offline/sensor[@address=\"{0}\"]", address.ToString())) as System.Xml.XmlElement;

        // The path is relative to the document node, so the root element must be Sensors.
        // SelectSingleNode returns the first match in document order, so with duplicate addresses
        // only the first sensor is found. The as cast yields null when the match is not an
        // element, and null is returned when nothing matches.
        if (actChild != null)
        {
          return actChild;
        }
        return null;
      }

      [DtmFunction("Adjustment nur bei bestimmten Anwendungen laden")]
      [UsedVariables("ApplicationTypeSel")]
      [UsedFunctions("")]
      public int UploadAdjustment(DtmMethodArgument arg)
      {
        int retVal = 0;
        // Application codes 1, 2, 4, 5, 6, 9 and 10 return 1. Every other code, including 0, 3, 7
        // and 8, matches no case and returns 0.
        switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
        {
          case 1:
          case 2:
          case 4:
          case 5:
          case 6:
          case 9:
          case 10:
            retVal = 1;
            break;
        }
        return retVal;
      }

      [DtmFunction("Vorbelegung bei Umschaltung auf 2 Punkt-Abgleich")]
      [UsedVariables("PointLevelAdjustMode,PointLevelCountRateMin,PointLevelPercentDeltai,PointLevelCountRateMax")]
      [UsedFunctions("")]
      public bool PostEditPointLevelAdjustMode(DtmMethodArgument arg)
      {
        // Abgleich auf 2 Punkt umgeschaltet
        if (arg.Variables.GetVariable("PointLevelAdjustMode").ValueInt == 1)
        {
          // The divisor 100f forces float arithmetic, so an integer percentage is not truncated.
          // For example, CountRateMin 1000 and PercentDeltai 20 give 1000 * (1 - 0.2) = 800, which
          // is stored as the max count rate. Both inputs are read as integers.
          double newval = arg.Variables.GetVariable("PointLevelCountRateMin").ValueInt *
            (1f - arg.Variables.GetVariable("PointLevelPercentDeltai").ValueInt / 100f);
          arg.Variables.GetVariable("PointLevelCountRateMax").ValueDbl = newval;
          // Only the derived max is marked as changed offline. For any mode other than 1 nothing
          // is written, and true is still returned.
          arg.Variables.GetVariable("PointLevelCountRateMax").SetOfflineChanged();
        }

        return true;
      }

      [DtmFunction("")]
      [UsedVariables("")]
      [UsedFunctions("")]
      [DDExportableList()]
     public override SelectionList StromausgangStoerverhalten(DtmMethodArgument arg)
      {
         // Keys 1 and 6 are the values stored for the choice, and the order of Add sets the order
         // in which the entries are listed.
         SelectionList retVal = new SelectionList();
         retVal.Items.Add(new SelctionListItem("1", "22 mA"));
         retVal.Items.Add(new SelctionListItem("6", "< 3.6 mA"));
         return retVal;
      }
      
      [DtmFunction("Mode (activ/not acktiv) for the used table points")]
      [UsedVariables("")]
      [UsedFunctions("")]
      public int GetLinActivIdx(Applications application)
      {
        int retVal = 0;

        // Returns a fixed index per application group: 109 for level and summationSlave, 173 for
        // weighScale and weighScaleSumSlave, and 141 for every other application.
        switch (application)
        {
          case Applications.level:
          case Applications.summationSlave:
            retVal += 109;
            break;
          case Applications.weighScale :
          case Applications.weighScaleSumSlave: 
            retVal += 173;
            break;
          default:
            retVal += 141;
            break;
        }

        return retVal;
      }
  
      
		
      
      [DtmFunction("")]
      [UsedVariables("ApplicationTypeSel,SsSlaveOutput,VaporSlaveOutput,WeighScaleSumSlaveOutput")]
      [UsedFunctions("IsHart,IsPa")]
      [DDExportableList()]
      public SelectionList TrendRecordedValuesList(DtmMethodArgument arg)
      {
        ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
        ZalvarenSubDeviceId.BusTypes busType = zalvarenSubDeviceId.BusType;
        ZalvarenSubDeviceId.MeasuringTypes measType = zalvarenSubDeviceId.MeasType;
        SelectionList retVal = new SelectionList();
        
        // With GenerateMaxEnumList, all eight entries are returned without consulting the
        // application or the bus. Each value is a single bit (1, 2, 32, 64, 128, 256, 512, 1024),
        // so selections combine as a mask that GetTrendRecordedValuesNames and
        // TrendTriggeredValueList decode.
        if (arg.GenerateMaxEnumList)
        {
          retVal.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("hugo_sId_452")));
          retVal.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("7688")));
          retVal.Items.Add(new SelctionListItem(32, arg.Dictionary.Text("3502"))); 
          retVal.Items.Add(new SelctionListItem(512, arg.Dictionary.Text("hugo_sId_140130_100901")));
          retVal.Items.Add(new SelctionListItem(1024, arg.Dictionary.Text("petra_sId_205")));
          retVal.Items.Add(new SelctionListItem(64, arg.Dictionary.Text("hugo_sId_429")));
          retVal.Items.Add(new SelctionListItem(128, arg.Dictionary.Text("hugo_sId_430")));
          retVal.Items.Add(new SelctionListItem(256, arg.Dictionary.Text("hugo_sId_431")));
        }
        else
        {
          // Entry 1 is offered for every application. Entries 2 and 32 depend on the application
          // branch below, and 32 also requires IsHart.
          retVal.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("hugo_sId_452")));

          // Codes 0 to 2, 4 and 5 always add entry 2, while 3, 7 and 8 add only the HART entry.
          // Codes outside 0 to 10 add neither entry.
          switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
          {
            case 0:
            case 1:
            case 2:
            case 4:
            case 5:
              retVal.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("7688")));
              if (IsHart(arg))
                retVal.Items.Add(new SelctionListItem(32, arg.Dictionary.Text("3502")));
              break;
            case 3:
              if (IsHart(arg))
                retVal.Items.Add(new SelctionListItem(32, arg.Dictionary.Text("3502")));
              break;
            // Like codes 9 and 10, entries 2 and HART 32 appear only when SsSlaveOutput is 1.
            case 6:
              if (arg.Variables.GetVariable("SsSlaveOutput").ValueInt == 1)
              {
                retVal.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("7688")));
                if (IsHart(arg))
                  retVal.Items.Add(new SelctionListItem(32, arg.Dictionary.Text("3502")));
              }
              break;
            case 7:
              if (IsHart(arg))
                retVal.Items.Add(new SelctionListItem(32, arg.Dictionary.Text("3502")));
              break;
            case 9:
              if (arg.Variables.GetVariable("VaporSlaveOutput").ValueInt == 1)
              {
                retVal.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("7688")));
                if (IsHart(arg))
                  retVal.Items.Add(new SelctionListItem(32, arg.Dictionary.Text("3502")));
              }
              break;
            
            case 8:
              if (IsHart(arg))
                retVal.Items.Add(new SelctionListItem(32, arg.Dictionary.Text("3502")));
              break;
            
            case 10:
              if (arg.Variables.GetVariable("WeighScaleSumSlaveOutput").ValueInt == 1)
              {
                retVal.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("7688")));
                if (IsHart(arg))
                  retVal.Items.Add(new SelctionListItem(32, arg.Dictionary.Text("3502")));
              }
              break;
          }

          // Entries 1024 and 512 are added for every application, in reverse order compared with
          // the max list.
          retVal.Items.Add(new SelctionListItem(1024, arg.Dictionary.Text("petra_sId_205")));
          retVal.Items.Add(new SelctionListItem(512, arg.Dictionary.Text("hugo_sId_140130_100901")));

          // Entries 64, 128 and 256 appear only for PA, and TrendTriggeredValueList has no trigger
          // counterpart for them.
          if (IsPa(arg))
          {
            retVal.Items.Add(new SelctionListItem(64, arg.Dictionary.Text("hugo_sId_429")));
            retVal.Items.Add(new SelctionListItem(128, arg.Dictionary.Text("hugo_sId_430")));
            retVal.Items.Add(new SelctionListItem(256, arg.Dictionary.Text("hugo_sId_431")));
          }
        }
        return retVal;
      }
      
      [DtmFunction("Messwerte die im Gerätetrend aufgezeichnet werden können")]
      [UsedVariables("TrendBaseRecordSettings_RecordedValues")]
      [UsedFunctions("checkIfTriggerValueInRecordedValues")]
      [DDExportableList()]
      public SelectionList TrendTriggeredValueList(DtmMethodArgument arg)
      {

        // 0xFFFFFFF sets the low 28 bits, so in max-list mode every trigger checked below passes.
        int recordedValues = 0xFFFFFFF;
        if (!arg.GenerateMaxEnumList)
        {
          // Otherwise the stored recorded-values mask limits the triggers to values that are
          // actually recorded.
          recordedValues = arg.Variables.GetVariable("TrendBaseRecordSettings_RecordedValues").ValueInt;
        }
        
        SelectionList retVal = new SelectionList();
        // Trigger values are bit positions, while TrendRecordedValuesList uses bit values.
        // Triggers 0, 1, 5, 9 and 10 match entries 1, 2, 32, 512 and 1024 and use the same text
        // keys. For example, a mask of 3 yields only triggers 0 and 1.
        if (checkIfTriggerValueInRecordedValues(0, recordedValues))
          retVal.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("hugo_sId_452")));
        if (checkIfTriggerValueInRecordedValues(1, recordedValues))
          retVal.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("7688")));
        if (checkIfTriggerValueInRecordedValues(5, recordedValues))
          retVal.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("3502")));
        if (checkIfTriggerValueInRecordedValues(9, recordedValues))
          retVal.Items.Add(new SelctionListItem(9, arg.Dictionary.Text("hugo_sId_140130_100901")));
        if (checkIfTriggerValueInRecordedValues(10, recordedValues))
          retVal.Items.Add(new SelctionListItem(10, arg.Dictionary.Text("petra_sId_205")));
        return retVal;
      }
      
      [DtmFunction("")]
      [UsedVariables("")]
      [UsedFunctions("")]
      public bool checkIfTriggerValueInRecordedValues(int triggerValue, int recordedValues)
      {
        bool retVal = false;
          
        // triggerValue 5 gives mask 32, and recordedValues 33 & 32 = 32, so the result is true. A
        // shift on int uses only the low five bits of the count, so a triggerValue of 32 behaves
        // like 0.
        int count = 1 << triggerValue;
        retVal = ((recordedValues & count) != 0);
        
        return retVal;
      }
      
      [DtmFunction("Liste der Namen der ausgewählten Messwerte")]
      [UsedVariables("")]
      [UsedFunctions("TrendRecordedValuesList")]
      public string GetTrendRecordedValuesNames(int selection, bool linebreaks, DtmMethodArgument arg)
      {
        // The list is rebuilt from the current variables, so the names follow the present
        // application and bus.
        SelectionList selList = TrendRecordedValuesList(arg);
        string retVal = "";
        for (int i=0; i<selList.Items.Count; i++)
        {
          // Each entry is tested against the selection mask, and the labels are joined in list
          // order. Selection 3 with labels A and B gives "A, B", or "A, \nB" with linebreaks,
          // where the newline follows the comma and space. A selection that matches no entry
          // returns an empty string.
          if ((selList.Items[i].NumValue & selection) != 0)
          {
            if (retVal != "")
            {
              retVal += ", ";
              if (linebreaks)
                retVal += "\n";
            }
            retVal += selList.Items[i].Label;
          }
        }
        return retVal;
      }

      [DtmFunction("Liste der Messwerte die auf der Trend-Page angezeigt werden")]
      [UsedVariables("")]
      [UsedFunctions("MeasValueList")]
      public override MvItemInfoList MeasValueTrendList(DtmMethodArgument arg)
      {
        // Starts from the base measured-value list and appends four trend-only entries after it.
        MvItemInfoList retVal = MeasValueList(arg);
        retVal.Items.Add(new MvItemInfo("PmtVoltageActual", arg.Dictionary.Text("hugo_sId_140130_100901")));
        retVal.Items.Add(new MvItemInfo("CountRateUnfiltered", arg.Dictionary.Text("hugo_sId_110824_143349")));

        // The last two entries are marked with content type Status, and the NAMUR entry uses a
        // literal caption instead of a dictionary text.
        MvItemInfo mvInfo =  new MvItemInfo("DeviceState", arg.Dictionary.Text("3606"));
                      mvInfo.ContentType = "Status";
        retVal.Items.Add(mvInfo);
        mvInfo =  new MvItemInfo("NamurState", "NAMUR");
                      mvInfo.ContentType = "Status";
        retVal.Items.Add(mvInfo);
        return retVal;
      }
      
      
      [DtmFunction("")]
      [UsedVariables("ApplicationTypeSel,DensityAdjustUnit,LevelAdjustUnit")]
      [UsedFunctions("CheckForDensityApp")]
      public int  GetAdjustmentUnit(DtmMethodArgument arg)
      {
        // The checks run in order, so a density application takes precedence over the weigh-scale
        // check, and anything matching neither uses LevelAdjustUnit. One branch always assigns, so
        // 251 is never returned.
        int retVal = 251;
        if (CheckForDensityApp((Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt))
          retVal =  arg.Variables.GetVariable("DensityAdjustUnit").ValueInt;
        else
        if (CheckForWeighScaleApp((Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt))
          retVal =  arg.Variables.GetVariable("WeighAdjustUnit").ValueInt;
        else
          retVal =  arg.Variables.GetVariable("LevelAdjustUnit").ValueInt;
        return retVal;
      }
  
      [DtmFunction("")]
      [UsedVariables("ApplicationTypeSel,DensityAdjustUnit,WeighCalibrationMode,WeighAdjustUnit,WeighCalibrationUnit,WeighAdjustUnit,LevelAdjustUnit")]
      [UsedFunctions("WeighAdjustUnitMassFlow,MassLayerUnit")]
      public  int  GetLinTableUnit(DtmMethodArgument arg)
      {
        int retVal = 251;
        // density, pointLevel, massFlow, xRayAlarm, stdSlave and vaporCompensation take
        // DensityAdjustUnit. weighScale and weighScaleSumSlave take a weigh unit, and every other
        // code takes LevelAdjustUnit, so 251 is never returned.
        switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
        {
          case ((int)Applications.density):              
          case ((int)Applications.pointLevel):              
          case ((int)Applications.massFlow):              
          case ((int)Applications.xRayAlarm):              
          case ((int)Applications.stdSlave):              
          case ((int)Applications.vaporCompensation):              
            retVal = arg.Variables.GetVariable("DensityAdjustUnit").ValueInt;
            break;
          case ((int)Applications.weighScale):
          case ((int)Applications.weighScaleSumSlave):
            // When WeighAdjustUnitMassFlow holds, calibration mode 0 returns WeighAdjustUnit, and
            // any other mode converts WeighCalibrationUnit through MassLayerUnit. Otherwise
            // WeighAdjustUnit is returned for either mode.
            if (WeighAdjustUnitMassFlow(arg))
            {
              if (arg.Variables.GetVariable("WeighCalibrationMode").ValueInt == 0)
              retVal =  arg.Variables.GetVariable("WeighAdjustUnit").ValueInt;  // MassFlow
              else
              retVal =  MassLayerUnit(arg.Variables.GetVariable("WeighCalibrationUnit").ValueInt); // MassLayer
            }
            else
            {
              if (arg.Variables.GetVariable("WeighCalibrationMode").ValueInt == 1)
                  retVal =  arg.Variables.GetVariable("WeighAdjustUnit").ValueInt; // Flow
              else
                  retVal =  arg.Variables.GetVariable("WeighAdjustUnit").ValueInt;  // Mass
            }
            break;
          default:
              retVal =  arg.Variables.GetVariable("LevelAdjustUnit").ValueInt;
            break;
        }
      return retVal;
    }

      [DtmFunction("Anzeige der Process-Value-Einheit (Abhängig von der Anwendung)")]
      [UsedVariables("ApplicationTypeSel,MassFlowUnit,FlowUnit,DensityAdjustUnit")]
      [UsedFunctions("GetAdjustmentUnit")]
      public  int  GetProcessValueUnit(DtmMethodArgument arg)
      {
        // Application codes 4 and 5 use the tables below. Every other code delegates to
        // GetAdjustmentUnit, so the initial 57 is always replaced.
        int retVal = 57;
        // FlowUnit is read once here and reused for the 105 cases inside each table.
        int unit = arg.Variables.GetVariable("FlowUnit").ValueInt;

        switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
        {
          case 4:
          case 5:
            // MassFlowUnit is the result when FlowUnit matches none of the four groups below.
            retVal =  arg.Variables.GetVariable("MassFlowUnit").ValueInt;
            // FlowUnit picks a group and DensityAdjustUnit picks a code within it. For example,
            // FlowUnit 26 with DensityAdjustUnit 105 gives 80, FlowUnit 24 with 105 gives 73, and
            // FlowUnit 24 with 99 gives 84.
            switch (arg.Variables.GetVariable("FlowUnit").ValueInt)
            {
              case 22:
              case 24:
              case 26:
              case 28:
                switch (arg.Variables.GetVariable("DensityAdjustUnit").ValueInt)
                {
                  case 90:
                  case 91:
                  case 92:
                  case 95:
                  case 96:
                  case 97:
                    retVal = 73; break;
                  // For 105, only two of the group's four FlowUnit codes select the alternate
                  // result. The same pattern repeats in each group.
                  case 105:
                    if (unit == 26 || unit == 22)
                      retVal = 80;
                    else
                      retVal = 73;
                    break;
                  case 93:
                  case 94:
                  case 98:
                    retVal =  80; break;
                  case 99:
                    retVal =  84; break;
                  default:
                    retVal = 73; break;
                }
                break;//Flow
              case 15:
              case 16:
              case 17:
              case 131:
                // Same layout as the first group, with results 74, 81 and 84. For example,
                // FlowUnit 16 with DensityAdjustUnit 93 gives 81.
                switch (arg.Variables.GetVariable("DensityAdjustUnit").ValueInt)
                {
                  case 90:
                  case 91:
                  case 92:
                  case 95:
                  case 96:
                  case 97:
                    retVal =  74; break;
                  case 105:                    
                    if (unit == 15 || unit == 16)
                      retVal =  81;
                    else
                      retVal =  74;
                    break;
                  case 93:
                  case 94:
                  case 98:
                    retVal =  81; break;
                  case 99:
                    retVal =  84; break;
                  default:
                    retVal = 74; break;
                }
                break;//Flow/a
              case 19:
              case 130:
              case 136:
              case 138:
                // This group yields 75, 82 or 85. FlowUnit 130 with 105 gives 82, while FlowUnit
                // 19 with 105 gives 75.
                switch (arg.Variables.GetVariable("DensityAdjustUnit").ValueInt)
                {
                  case 90:
                  case 91:
                  case 92:
                  case 95:
                  case 96:
                  case 97:
                    retVal =  75; break;
                  case 105:
                    if (unit == 130 || unit == 136)
                      retVal =  82;
                    else
                      retVal =  75;
                    break;
                  case 93:
                  case 94:
                  case 98:
                    retVal =  82; break;
                  case 99:
                    retVal =  85; break;
                  default:
                    retVal = 75; break;
                }
                break;//Flow/h
              case 27:
              case 29:
              case 235:
                // This group yields 76, 83 or 86. FlowUnit 235 with 105 gives 83, while FlowUnit
                // 29 with 105 gives 76.
                switch (arg.Variables.GetVariable("DensityAdjustUnit").ValueInt)
                {
                  case 90:
                  case 91:
                  case 92:
                  case 95:
                  case 96:
                  case 97:
                    retVal =  76; break;
                  case 105:
                    if (unit == 27 || unit == 235)
                      retVal =  83;
                    else
                      retVal =  76;
                    break;
                  case 93:
                  case 94:
                  case 98:
                    retVal =  83; break;
                  case 99:
                    retVal =  86; break;
                  default:
                    retVal = 76; break;
                }
                break;//Flow/d                
              default:
                break;
            }
            break;
          default:
            retVal = GetAdjustmentUnit(arg);
            break;
        }//switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
        return retVal;
      }
      
      [DtmFunction("Abgleicheinheit abhängig von der Anwendung übernehmen (Für DTM nicht mehr verwendet)")]
      [UsedVariables("ApplicationTypeSel,DeviceUnit,DensityAdjustUnit,DensityAdjustOutMax,DensityAdjustOutMin,LevelAdjustUnit,LevelAdjustOutMax,LevelAdjustOutMin,WeighCalibrationPoints,WeighCalibrationMode,WeighAdjustOutMax,WeighAdjustOutMin,LevelCalibrationPoints,DensityCalibrationPoints,LevelCalibrationPointX,LevelCalibrationPointY,DensityCalibrationPointX,DensityCalibrationPointY,PvUnit")]
      [UsedFunctions("WeighAdjustUnitMassFlow,ConvertUnit")]
      public bool PostEditAdjustUnit(DtmMethodArgument arg)
      {
        string type = "";

        // Codes 2, 4 and 9 are handled as density, 1 and 6 as level, and 5 and 10 as weigh scale.
        // Any other code changes no unit variable and skips the table conversion, but PvUnit is
        // still recomputed.
        switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
        {
          case 2:
          case 4:
          case 9:
            arg.Variables.GetVariable("DeviceUnit").ValueInt = arg.Variables.GetVariable("DensityAdjustUnit").ValueInt;
            arg.Variables.GetVariable("DeviceUnit").SetOfflineChanged();
            arg.Variables.GetVariable("DensityAdjustOutMax").SetOfflineChanged();
            arg.Variables.GetVariable("DensityAdjustOutMin").SetOfflineChanged();
            type = "Density";
            break; // Density
          case 1:
          case 6:
            arg.Variables.GetVariable("DeviceUnit").ValueInt = arg.Variables.GetVariable("LevelAdjustUnit").ValueInt;
            arg.Variables.GetVariable("DeviceUnit").SetOfflineChanged();
            arg.Variables.GetVariable("LevelAdjustOutMax").SetOfflineChanged();
            arg.Variables.GetVariable("LevelAdjustOutMin").SetOfflineChanged();
            type = "Level";
            break; // Level
          case 5:
          case 10:
            // Only the density and level branches set type, so the weigh-scale branch never
            // reaches the calibration table conversion below.
            arg.Variables.GetVariable("DeviceUnit").ValueInt = arg.Variables.GetVariable("WeighAdjustUnit").ValueInt;
            arg.Variables.GetVariable("DeviceUnit").SetOfflineChanged();
            // The mode is realigned only when no calibration points exist. A mass-flow unit forces
            // mode 0 and any other unit forces mode 1, and the variable is marked changed only
            // when it actually differs.
            if (arg.Variables.GetVariable("WeighCalibrationPoints").ValueInt == 0)
            {
              if (WeighAdjustUnitMassFlow(arg))
              {
                // change Mode to mass if not in mass Mode
                if (arg.Variables.GetVariable("WeighCalibrationMode").ValueInt != 0)
                {
                  arg.Variables.GetVariable("WeighCalibrationMode").ValueInt = 0;
                  arg.Variables.GetVariable("WeighCalibrationMode").SetOfflineChanged();
                }
              }
              else
              {
                // change Mode to flow if not in flow Mode
                if (arg.Variables.GetVariable("WeighCalibrationMode").ValueInt != 1)
                {
                  arg.Variables.GetVariable("WeighCalibrationMode").ValueInt = 1;
                  arg.Variables.GetVariable("WeighCalibrationMode").SetOfflineChanged();
                }
              }
            }
            arg.Variables.GetVariable("DeviceUnit").SetOfflineChanged();
            arg.Variables.GetVariable("WeighAdjustOutMax").SetOfflineChanged();
            arg.Variables.GetVariable("WeighAdjustOutMin").SetOfflineChanged();
            break; // Weigh Scale
        }

        if (type != "")
        {
          // Variable names are built from type, for example "Density" + "CalibrationPoints". With
          // zero points the table is left as it is.
          int lincount = arg.Variables.GetVariable(type + "CalibrationPoints").ValueInt;
          if (lincount != 0)
          {
            UnitList unitList = new UnitList(UnitList.Table.HART);
            int newval = arg.Variables.GetVariable(type + "AdjustUnit").ValueInt;
            // PostEditOldValue is parsed as the unit code before the edit. Int32.Parse throws on
            // null or non-numeric text, which ends the method after DeviceUnit is written but
            // before any point is converted.
            int oldval = Int32.Parse(arg.PostEditOldValue);
            InstanceVariable array = arg.Variables.Variables[type + "CalibrationPointY"];

            // Only the Y values are converted, from oldval to newval through the HART unit table,
            // and X is only marked changed. The first lincount items are addressed by name via
            // GetLinTableItemName, so with 3 points, items 0, 1 and 2 are rewritten.
            for (int i = 0; i < lincount; i++)
            {
              InstanceVariable iv = ((InstanceVariableArray)array).Variables.GetItemByID(GetLinTableItemName(((InstanceVariableArray)array).ID, i));
              double newUnit = unitList.ConvertUnit(iv.ValueDbl, oldval, newval);
              iv.ValueDbl = newUnit;
              iv.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            }
            arg.Variables.GetVariable(type + "CalibrationPointX").SetOfflineChanged();
            arg.Variables.GetVariable(type + "CalibrationPointY").SetOfflineChanged();
          }
        }
        
        // PvUnit is recomputed from the current application and unit variables, and it is marked
        // changed whether or not its value differs.
        ChangeVariable("PvUnit", GetProcessValueUnit(arg).ToString(), arg, arg.ParameterList);
        arg.Variables.GetVariable("PvUnit").SetOfflineChanged();

        return true;
      }

      [DtmFunction("Abgleicheinheit abhängig von der Level-Anwendung übernehmen,")]
      [UsedVariables("DeviceUnit,LevelAdjustUnit,LevelAdjustOutMax,LevelAdjustOutMin,LevelCalibrationPoints,LevelCalibrationPointX,LevelCalibrationPointY,PvUnit")]
      [UsedFunctions("ConvertUnit")]
      public bool PostEditAdjustLevelUnit(DtmMethodArgument arg)
      {
        // Follows the same steps as the level branch of PostEditAdjustUnit, but without checking
        // ApplicationTypeSel first.
        arg.Variables.GetVariable("DeviceUnit").ValueInt = arg.Variables.GetVariable("LevelAdjustUnit").ValueInt;
        arg.Variables.GetVariable("DeviceUnit").SetOfflineChanged();
        arg.Variables.GetVariable("LevelAdjustOutMax").SetOfflineChanged();
        arg.Variables.GetVariable("LevelAdjustOutMin").SetOfflineChanged();

        int lincount = arg.Variables.GetVariable("LevelCalibrationPoints").ValueInt;
        if (lincount != 0)
        {
          UnitList unitList = new UnitList(UnitList.Table.HART);
          int newval = arg.Variables.GetVariable("LevelAdjustUnit").ValueInt;
          // The old unit comes from PostEditOldValue. Int32.Parse throws on null or non-numeric
          // text after DeviceUnit has already been written.
          int oldval = Int32.Parse(arg.PostEditOldValue);
          InstanceVariable array = arg.Variables.Variables["LevelCalibrationPointY"];

          // Each of the first lincount Y points is converted from the old unit to the new one in
          // place and flagged validModified.
          for (int i = 0; i < lincount; i++)
          {
            InstanceVariable iv = ((InstanceVariableArray)array).Variables.GetItemByID(GetLinTableItemName(((InstanceVariableArray)array).ID, i));
            double newUnit = unitList.ConvertUnit(iv.ValueDbl, oldval, newval);
            iv.ValueDbl = newUnit;
            iv.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
          }
          arg.Variables.GetVariable("LevelCalibrationPointX").SetOfflineChanged();
          arg.Variables.GetVariable("LevelCalibrationPointY").SetOfflineChanged();
        }

        // GetProcessValueUnit still branches on ApplicationTypeSel, so for codes 4 and 5 PvUnit
        // follows the FlowUnit tables rather than LevelAdjustUnit.
        ChangeVariable("PvUnit", GetProcessValueUnit(arg).ToString(), arg, arg.ParameterList);
        arg.Variables.GetVariable("PvUnit").SetOfflineChanged();

        return true;
      }

    }
}
