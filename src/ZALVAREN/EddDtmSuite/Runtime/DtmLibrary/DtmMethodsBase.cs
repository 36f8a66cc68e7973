using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
  public partial class DtmMethodsBase : IFunctionCall
  {
    // device independend functions here
    string _metrologyTestResultsSerialized = null;

    protected const string COLOR_TEST_OK = "#008000";
    protected const string COLOR_TEST_FAILED = "#ff0000";

    private int[] SiUnitListHART = { 7, 8, 11, 12, 17, 19, 21, 24, 28, 32, 35, 39, 41, 43, 45, 48, 49, 57, 60, 61, 62, 70, 71, 72, 73, 
                                     74, 75, 77, 78, 91, 92, 95, 96, 97, 119, 120, 131, 138, 153, 156, 237, 240, 241, 251 };  

    /// <summary>
    /// MetrologyTestResults auf die gekapselt zugegriffen wird
    /// </summary>
    protected MetrologyTestResults _metrologyTestResults = null;

    public DtmMethodsBase()
    {
    }
    /// <summary>
    /// Gibt den Parameter-Namen für die Modbus-Adresse zurück.
    /// </summary>
    /// <returns></returns>
    [DtmFunction("Parametername für Modbus Adresse")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public virtual string GetParNameModbusAddress()
    {
      return null;
    }

    /// <summary>
    /// Gibt den Parameter-Namen für die Levelmaster-Adresse zurück.
    /// </summary>
    /// <returns></returns>
    [DtmFunction("Parametername für Levelmaster Adresse")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public virtual string GetParNameLevelmasterAddress()
    {
      return null;
    }

    /// <summary>
    /// Gibt den Parameter-Namen der aktiven Modbus-Adresse zurück. Dies ist i.d.R. nur bei mehrere Schnittstellen ungleich GetParNameModbusAddress().
    /// </summary>
    /// <returns></returns>
    [DtmFunction("Parametername für die gültige Modbus Adresse")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public virtual string GetParNameEffectiveModbusAddress()
    {
      return null;
    }


    /// <summary>
    /// Gibt den Parameter-Namen der aktiven Levelmaster-Adresse zurück. Dies ist i.d.R. nur bei mehrere Schnittstellen ungleich GetParNameLevelmasterAddress().
    /// </summary>
    /// <returns></returns>
    [DtmFunction("Parametername für die gültige Levelmaster Adresse")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public virtual string GetParNameEffectiveLevelmasterAddress()
    {
      return null;
    }

    /// <summary>
    /// Gibt den Parameter-Namen der Geräteeinheit zurück (für Diagnose STD)
    /// </summary>
    /// <returns></returns>
    [DtmFunction("Parametername für Geräteeinheit zurückgeben")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public virtual string GetParNameDeviceUnit()
    {
      return "DeviceUnit";
    }

    /// <summary>
    /// Gibt die Parameter-Namen der Änderungszähler zurück
    /// </summary>
    /// <returns></returns>
    [DtmFunction("Parametername für Geräteeinheit zurückgeben")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public virtual List<string> GetParNameParameterChangeCounter()
    {
      return new List<string>();
    }


    /// <summary>
    /// DTM-Id ausgeben
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("DTM-Id ausgeben")]
    [UsedVariables("DeviceType")]
    [UsedFunctions("")]
    public string GetDtmId(DtmMethodArgument arg)
    {
      return arg.Context.DeviceTypeId;
    }

    /// <summary>
    /// Ändert eine Variable und führt alle zugehörigen Actions aus
    /// </summary>
    /// <param name="variableName">Variablenname</param>
    /// <param name="newValue">neuer Wert</param>
    /// <param name="arg">Kontext</param>
    /// <param name="parametersDef">DD-Definition der Variablen</param>
    /// <returns>Erfolg 1=erfolgreich 0= Fehler</returns>
    [DtmFunction("Ändert eine Variable und führt alle zugehörigen Actions aus")]
    [UsedVariables("*")]
    [ImplementationScope(ImplementationScope.Types.DtmLibrary)]
    public bool ChangeVariable(string variableName, string newValue, DtmMethodArgument arg, Parameters parametersDef)
    {
      // Device-level variant: empty block type, block 0, and the format is assumed valid, so only
      // validation or range checks decide.
      return ChangeVariable(variableName, "", 0, newValue, arg, parametersDef, true);
    }

    /// <summary>
    /// Ändert eine Variable und führt alle zugehörigen Actions aus
    /// </summary>
    /// <param name="variableName">Variablenname</param>
    /// <param name="blockType">Blocktype die Variable</param>
    /// <param name="blockNo">Blocknummer der Variable</param>
    /// <param name="newValue">neuer Wert</param>
    /// <param name="arg">Kontext</param>
    /// <param name="parametersDef">DD-Definition der Variablen</param>
    /// <returns>Erfolg 1=erfolgreich 0= Fehler</returns>
    [DtmFunction("Ändert eine Variable und führt alle zugehörigen Actions aus")]
    [UsedVariables("*")]
    public bool ChangeVariable(string variableName, string blockType, int blockNo, string newValue, DtmMethodArgument arg, Parameters parametersDef)
    {
      return ChangeVariable(variableName, blockType, blockNo, newValue, arg, parametersDef, true);
    }

    /// <summary>
    /// Ändert eine Variable und führt alle zugehörigen Actions aus
    /// </summary>
    /// <param name="variableName">Variablenname</param>
    /// <param name="blockType">Blocktype die Variable</param>
    /// <param name="blockNo">Blocknummer der Variable</param>
    /// <param name="newValue">neuer Wert</param>
    /// <param name="arg">Kontext</param>
    /// <param name="parametersDef">DD-Definition der Variablen</param>
    /// <param name="validFormat">gültigen Wert eingegeben ==true</param>
    /// <returns>Erfolg 1=erfolgreich 0= Fehler</returns>
    [DtmFunction("Ändert eine Variable und führt alle zugehörigen Actions aus")]
    [UsedVariables("*")]
    public bool ChangeVariable(string variableName, string blockType, int blockNo, string newValue, DtmMethodArgument arg, Parameters parametersDef, bool validFormat)
    {
      bool res = true;
      // RangeChecker is built from arg.ParameterList, so that list is filled here when the caller
      // supplied none. An existing list is kept even if it differs from parametersDef.
      if (arg.ParameterList == null) arg.ParameterList = parametersDef;

      // An unknown variable asserts in debug builds; in release builds it returns false without
      // changing anything.
      InstanceVariable dVar = arg.Variables.GetVariable(variableName, blockType, blockNo);
      if (dVar == null)
      {
        Debug.Assert(false, "Unknown Instance Variable:" + variableName);
        return false;
      }

      bool changeAccepted = true;
      RangeChecker rcheck = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
      Parameter param = parametersDef.Items.GetItemByName(variableName);
      if (param == null)
      {
        Debug.WriteLine("Parameterdefinition fehlt:" + variableName);
        return false;  // Modbus special
      }
      // A restore writes the value as valid and unmodified, with no pre-check, validation or range
      // check. Unit conversion and the post-edit action are skipped as well, because they run only
      // for user edits.
      if (arg.Cause == DtmMethodArgument.MethodCause.Restore)
      {
        dVar.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        dVar.Modified = 0;
      }
      else
      {

        // The pre-change check runs only on user edits and before anything is written. If it
        // returns false, the status, value and Modified flag stay untouched.
        if (arg.Cause == DtmMethodArgument.MethodCause.UserEdit)
        {
          //PreChangeCheck wird z.B. von Filter für KMA-Check verwendet
          ElementPropertyMethod eitem = param.PropertyList.GetItemByName("PreChangeCheck") as ElementPropertyMethod;
          if (eitem != null)
          {
            arg.ValueToCheck = newValue;
            bool okflag = (bool)eitem.GetValue(arg);
            if (okflag == false)
            {
              return false; //Abbruch
            }
          }
        }

        // A ValidationFunction replaces the range check completely and also overwrites
        // validFormat. A format error reported by the caller is therefore ignored for such
        // parameters.
        ElementPropertyMethod checkFunction = param.PropertyList.GetItemByName("ValidationFunction") as ElementPropertyMethod;
        if (checkFunction != null)
        {
          arg.ValueToCheck = newValue;
          changeAccepted = (bool)checkFunction.GetValue(arg);
          validFormat = changeAccepted;
        }
        else
        {
          changeAccepted = rcheck.CheckRanges(param, newValue);
          // Without a validation function, a format error reported by the caller rejects the value
          // even when it lies within range.
          if (!validFormat) changeAccepted = false;
        }
        ElementPropertyConst temporaryVar = param.PropertyList.GetItemByName("TemporaryVariable") as ElementPropertyConst;
        bool isTemporary = false;
        if (temporaryVar != null) isTemporary = temporaryVar.ConstValue == "1";


        // A rejected value is still written below, with status isInvalid and Modified=1, so the
        // input stays in the variable. Only the status and the return value show the rejection.
        if (changeAccepted)
        {
          dVar.Status = InstanceVariables.InstanceDataStatusTypes.validModified;

        }
        else
        {
          dVar.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
          res = false;
        }
        dVar.Modified = 1;
      }
      string oldValue = dVar.ValueStr;
      if (param.DtmDataType == InstanceVariables.InstanceDataTypes.Int)
      {
        int intValue = 0;
        // An integer that cannot be parsed is stored as 0 and no exception is raised. A float that
        // cannot be parsed is handled the same way below.
        try { intValue = Int32.Parse(newValue); }
        catch { }
        dVar.ValueInt = intValue;
      }
      else if (param.DtmDataType == InstanceVariables.InstanceDataTypes.Real)
      {
        double dblValue = 0;
        try { dblValue = DoubleParse(newValue); }
        catch {/*null value*/}
        dVar.ValueDbl = dblValue;
      }
      else
      {
        dVar.ValueStr = newValue;
      }
      if (changeAccepted)
      {
        if (arg.Cause == DtmMethodArgument.MethodCause.UserEdit)
        {
          // The old value is taken before any PB_FF-to-HART mapping, so a PostEditAction sees it
          // exactly as it was in the variable.
          arg.PostEditOldValue = oldValue;

          //Periodische Units  konvertieren
          InstanceVariable tempVar = null;
          // The density reference depends on the block. Device-level variables (blockType "none"
          // or "") use the platform-specific density variable, FB blocks use FbDensity of the same
          // block, and any other block type passes null.
          if (blockType == "none" || blockType == "")
          {
            if (arg.Context.Plattform == "P3")
            {
              tempVar = arg.Variables.GetVariable("ConfigLevelMeasuring_DensityConfigValue");
            }
            else
            {
              tempVar = arg.Variables.GetVariable("Density");
            }
            
          }
          else
          {
            if (blockType == "FB") tempVar = arg.Variables.GetVariable("FbDensity", blockType, blockNo);
          }
          ElementPropertyConst eitem = param.PropertyList.GetItemByName("UnitReferences") as ElementPropertyConst;
          if (eitem != null)
          {
            ZalvarenSubDeviceId sdid = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            // && binds tighter than ||, so this reads as (fieldbus, PROFINET or Ethernet bus on
            // platform P3) or sub-ID 10142. For these devices the old and new unit codes are
            // mapped from the PB_FF table to HART codes, so the comparison and the conversions
            // below work on HART codes.
            if ((sdid.BusType == ZalvarenSubDeviceId.BusTypes.ff || sdid.BusType == ZalvarenSubDeviceId.BusTypes.pb || sdid.BusType == ZalvarenSubDeviceId.BusTypes.profinet  || sdid.BusType == ZalvarenSubDeviceId.BusTypes.ethernet) && arg.Context.Plattform == "P3" || sdid.SubId == "10142")
            {//for "Profinet als PB+FF und ETH + Modbusgeräte muß gemappt werden
              UnitList legacyUnits = new UnitList(UnitList.Table.PB_FF);
              // Int32.Parse throws on a non-numeric value, so UnitReferences may only be set on
              // parameters whose values are integer unit codes. The same applies to every parse in
              // the loop below.
              newValue = legacyUnits.GetHartUnit(Int32.Parse(newValue)).ToString();
              oldValue = legacyUnits.GetHartUnit(Int32.Parse(oldValue)).ToString();
            }

            // UnitReferences holds a comma-separated list of dependent variable names, looked up
            // in the same block as the edited variable. The entries are not trimmed.
            string[] list = eitem.ConstValue.Split(new[] { ',' });
            for (int i = 0; i < list.Length; i++)
            {
              InstanceVariable temp = arg.Variables.GetVariable(list[i], blockType, blockNo);
              // A dependent value is converted only if it exists in this block and the unit code
              // actually changed.
              if (temp != null && newValue != oldValue)
              {
                bool isTemperatureDifference = false;
                // The difference conversion is used only when the new unit is a temperature unit
                // and the dependent parameter has IsTemperatureDifference=1. A span has no offset:
                // a span of 10 °C is 18 °F, whereas the temperature 10 °C is 50 °F.
                if (UnitConversionTable.IsTemperatureUnit(Int32.Parse(newValue)))
                {
                  Parameter tempParam = parametersDef.Items.GetItemByName(list[i]);
                  if (tempParam != null)
                  {
                    ElementPropertyConst tempDif = tempParam.PropertyList.GetItemByName("IsTemperatureDifference") as ElementPropertyConst;
                    if (tempDif != null)
                    {
                      if (tempDif.ConstValue == "1")
                      {
                        isTemperatureDifference = true;
                      }
                    }
                  }
                }
                if (isTemperatureDifference)
                {        
                    temp.ValueDbl = UnitConversionTable.ConvertTemperatureDifferenceUnit(temp.ValueDbl, Int32.Parse(newValue), Int32.Parse(oldValue));
                }
                else
                {
                  changeVariableUnit(temp, Int32.Parse(newValue), Int32.Parse(oldValue), tempVar, arg.Context.DeviceTypeId);
                }
                // On P3 and P2 the converted value is left as it is; on all other platforms it is
                // also marked as changed offline.
                if (arg.Context.Plattform == "P3" || arg.Context.Plattform == "P2")
                {
                  // nothing
                }
                else
                {  //PB-FF
                  temp.SetOfflineChanged();
                }
              }

            }
          }
          // The post-edit action runs after the dependent values were converted. It is invoked on
          // the function set for the context's namespace, not on this instance.
          ElementPropertyMethod mitem = param.PropertyList.GetItemByName("PostEditAction") as ElementPropertyMethod;
          if (mitem != null)   // PostEditAction-Methode
          {
            DtmMethodsBase f = GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            f.InvokeFunction(mitem.Function, arg, false);
          }
        }
      }
      // Returns false for a rejected value, and also earlier for an unknown name, a missing
      // definition or a failed pre-check.
      return res;
    }

    /// <summary>
    /// Prüft Typ des angeschlossenen Gerätes
    /// </summary>
    /// <param name="arg">DTM-Context</param>
    /// <param name="thisDeviceType">SubDeviceTypeStr der Instanz</param>
    /// <param name="lastCommError">voherige Kommunikationsfehler</param>
    /// <returns></returns>
    [DtmFunction("Prüft Typ des angeschlossenen Gerätes")]
    [UsedVariables("SubDeviceType,DeviceName")]
    [UsedFunctions("checkGenericDtmType")]
    public virtual string CheckDeviceType(DtmMethodArgument arg, VvoDeviceTypeInfo thisDeviceType, string lastCommError)
    {
      string errorString = "";
      // A missing OnlineInfo is reported as "not connected" instead of being compared.
      if (arg.Context.OnlineInfo == null) return arg.Dictionary.Text("10119"); //DTM not connected
      if (arg.Context.OnlineInfo.IsDeviceConnected)
      {
        // A sub-device type shorter than 5 characters is treated as a communication error.
        if (arg.Context.OnlineInfo.SubDeviceType == null ? arg.Context.OnlineInfo.Plattform != "P3" : arg.Context.OnlineInfo.SubDeviceType.Length < 5)
        {
          errorString = arg.Dictionary.Text("4217"); //Communication error
        }
        else
        {
          // No type comparison is made on P3.
          if (arg.Context.OnlineInfo.Plattform == "P3")
          {
            // alle ZALVAREN P3 Geräte haben SubDeviceType null here!
            
          }
          else
          {
            // A generic DTM only needs a matching bus family; any other DTM must match the scanned
            // sub-device type string exactly.
            if (!checkGenericDtmType(arg.Variables.GetVariable("SubDeviceType").ValueStr, arg.Context.OnlineInfo.SubDeviceType)) // generic DTM
            {
            if (arg.Variables.GetVariable("SubDeviceType").ValueStr != arg.Context.OnlineInfo.SubDeviceType)
            {
              errorString = arg.Dictionary.Text("4217") + "\n"
                          + arg.Dictionary.Text("4229", arg.Context.OnlineInfo.DeviceName, arg.Variables.GetVariable("DeviceName").ValueStr);
            }
          }
        }
      }
      }
      else
      {
        // When no device is connected, the previous communication error is returned unchanged (it
        // may be empty).
        errorString = lastCommError;
      }
      return errorString;
    }

    /// <summary>
    /// Prüft ob die Seriennummer des angeschlossenen Gerätes mit der Seriennummer der Instanzdaten übereinstimmt...
    /// Bei Seriennummer ungleich werden die Wertänderungszähler resetet, da offen bleiben und
    /// in den Instanzdaten als letzer Instanzdatenstand abgelegt werden. Sie dürfen neu bei der ersten onlineaktion nicht
    /// hochgezählt werden !
    /// </summary>
    /// <param name="devData">lokale Instanzdaten</param>
    /// <param name="deviceSerialNumber">Serialnummer des angeschlossenen Gerätest</param>
    /// <param name="context">DTM-Kontext</param>
    [DtmFunction("Prüft ob die Seriennummer des angeschlossenen Gerätes mit der Seriennummer der Instanzdaten übereinstimmt...")]
    [UsedVariables("Serialnumber")]
    [UsedFunctions("ResetChangeCountersAndParameterStates")]
    [ImplementationScope(ImplementationScope.Types.DtmLibrary)]
    public static void PrepareForChangedSerialnumber(InstanceVariables devData, string deviceSerialNumber, DtmContext context)
    {
      InstanceVariable serialVar = devData.GetVariable("Serialnumber");
      // If the instance has no Serialnumber variable, nothing is reset.
      if (serialVar != null)
      {
        if (serialVar.ValueStr != deviceSerialNumber)
        {
          // The argument is built without a text provider, so the reset must not need dictionary
          // texts.
          DtmMethodArgument arg = new DtmMethodArgument(devData, context, null);
          ResetChangeCountersAndParameterStates(arg);
        }
      }
    }

    /// <summary>
    /// prüft ob generischer DTM (placeholder DTM) zum angeschlossenen Gerät passt
    /// </summary>
    /// <param name="dtmType">aktueller Gerätetyp</param>
    /// <param name="scannedType">gescannter Gerätetyp</param>
    /// <returns></returns>
    [DtmFunction("prüft ob generischer DTM (placeholder DTM) zum angeschlossenen Gerät passt")]
    [UsedVariables("")]
    [UsedFunctions("ZalvarenSubDeviceId.IsHartDevice" )]
    private bool checkGenericDtmType(string dtmType, string scannedType)
    {
      bool ok = false;
      ZalvarenSubDeviceId scannedSD = new ZalvarenSubDeviceId(scannedType);
      // Only the four generic type codes match by bus family. Any other dtmType returns false, so
      // the caller falls back to an exact sub-device-type comparison.
      switch (dtmType)
      {
        case "90000"://ZALVAREN generic Lagergeräte
          if (scannedSD.BusType == ZalvarenSubDeviceId.BusTypes.bluetooth)
            ok = true;
          break;
        case "91000": // HART
          if (scannedSD.IsHartDevice())
          ok = true;
          break;
        case "92000": // PB
          if (scannedSD.BusType == ZalvarenSubDeviceId.BusTypes.pb)
          ok = true;
          break;
        case "94000": // FF
          if (scannedSD.BusType == ZalvarenSubDeviceId.BusTypes.ff)
            ok = true;
          break;
      }
      return ok;
    }

    [DtmFunction("")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public virtual DtmContext.DeviceLockStates MappingDeviceLockStatesToP3(int deviceLockStateP2, int approvalSil)
    {
      DtmContext.DeviceLockStates retState = DtmContext.DeviceLockStates.parameterizationNotSIL;
      // Undefined, commit, rebootError and any value outside the enum all map to Unlocked. Verify
      // always locks. The userEdit and measuring states depend on whether SIL approval is 1.
      switch ((SilFunctions.SafeParamState)deviceLockStateP2)
      {
        case SilFunctions.SafeParamState.undefined:
          break;
        case SilFunctions.SafeParamState.userEdit:
          if (approvalSil == 1) retState = DtmContext.DeviceLockStates.parameterizationSIL;
          else retState = DtmContext.DeviceLockStates.parameterizationNotSIL;
          break;
        case SilFunctions.SafeParamState.commit:
          break;
        case SilFunctions.SafeParamState.rebootError:
          break;
        case SilFunctions.SafeParamState.measuring:
          if (approvalSil == 1) retState = DtmContext.DeviceLockStates.safeOperatingModeSIL;
          else retState = DtmContext.DeviceLockStates.parameterizationNotSIL;
          break;
        case SilFunctions.SafeParamState.verify:
          retState = DtmContext.DeviceLockStates.verifySIL;
          break;
      }
      return retState;
    }

    [DtmFunction("")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [ImplementationScope(ImplementationScope.Types.None)]
    public virtual bool MeasurementValueRangeMinMax(DtmMethodArgument arg,Parameter par, ref double min, ref double max)
    {
      return false;
    }

    /// <summary>
    ///  
    /// HART Standard-Betrieb (Adresse 0)
    /// und VEGADIF:spezielle Kurven
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("HART Standard-Betrieb (Adresse 0)und VEGADIF:spezielle Kurven")]
    [UsedVariables("HartAddress,CurrentModeSel,LinearisationTypeSel")]
    [UsedFunctions("")]
    public bool CheckMaxCurrentVisible(DtmMethodArgument arg)
    {

      bool ret = true;
      int hartAdd = arg.Variables.GetVariableOrDefault("HartAddress", "0").ValueInt;
      if (hartAdd != 0) ret = false;

      // The maximum current is hidden in multidrop and when CurrentModeSel is 39 with
      // linearisation type 9 or 10. LinearisationTypeSel is read without a default, so it must
      // exist whenever CurrentModeSel is 39.
      if (arg.Variables.GetVariableOrDefault("CurrentModeSel", "0").ValueInt == 39)
      {
        if ((arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 9) || (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 10))
        {
          ret = false;
        }
      }
      return ret;
    }

    /// <summary>
    /// HART Standard-Betrieb (Adresse 0)
    /// und VEGADIF:spezielle Kurven
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("HART Standard-Betrieb (Adresse 0)und VEGADIF:spezielle Kurven")]
    [UsedVariables("HartAddress,CurrentModeSel,LinearisationTypeSel")]
    [UsedFunctions("")]
    public bool CheckMinCurrentVisible(DtmMethodArgument arg)
    {

      bool ret = true;

      int hartAdd = arg.Variables.GetVariableOrDefault("HartAddress", "0").ValueInt;
      if (hartAdd != 0) ret = false;
      // Same rule as CheckMaxCurrentVisible, but with CurrentModeSel 40.
      if (arg.Variables.GetVariableOrDefault("CurrentModeSel", "0").ValueInt == 40)
      {
        if ((arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 9) || (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 10))
        {
          ret = false;
        }
      }
      return ret;
    }


    /// <summary>
    /// Prüft ob das Gerät im HART Standard-Betrieb 
    /// (Arbeitet das Gerät mit dem analogen Stromausgang (4 … 20 mA))
    /// Typischerweise für Menüpunkte die nur im "Standardbetrieb" sichtbar sind
    /// </summary>
    /// <param name="arg"></param>
    /// <returns>true, wenn im Hart Standard - Betrieb, sonst false (z.B für PA-Geräte)</returns>
    [DtmFunction("Prüft ob das Gerät im HART Standard-Betrieb (Arbeitet das Gerät mit dem analogen Stromausgang (4\u00A0…\u00A020\u00A0mA))")]
    [UsedVariables("HartAddress,LoopCurrentMode")]
    [UsedFunctions("")]
    public bool CheckHartStandard(DtmMethodArgument arg)
    {

      bool isStandardMode = false;

      // A non-HART device is never in standard mode.
      if (IsHart(arg))
      {
        if (arg.Variables.GetVariable("HartAddress") != null)
        {
          // If LoopCurrentMode exists, it decides on its own (1 = standard). Otherwise address 0
          // decides, and a device without a HartAddress variable counts as standard.
          if (arg.Variables.GetVariable("LoopCurrentMode") == null)
          {
            if (arg.Variables.GetVariableOrDefault("HartAddress", "0").ValueInt == 0) isStandardMode = true;
          }
          else
          {
            if (arg.Variables.GetVariable("LoopCurrentMode").ValueInt == 1)
            {
              isStandardMode = true;
            }
          }
        }
        else
        {
          isStandardMode = true;
        }
      }
      return isStandardMode;
    }

    /// <summary>
    /// Prüft ob das Gerät im HART Multidrop-Betrieb (Adresse!= 0) arbeitet
    /// </summary>
    /// <param name="arg"></param>
    /// <returns>true, wenn im Hart Muldrop - Betrieb, sonst false (z.B für PA-Geräte)</returns>
    [DtmFunction("Prüft ob das Gerät im HART Multidrop-Betrieb (Adresse!= 0) arbeitet")]
    [UsedVariables("HartAddress")]
    [UsedFunctions("")]
    public bool CheckHartMultidrop(DtmMethodArgument arg)
    {
      bool isMultiDrop = false;
      // A missing HartAddress defaults to 0, which means not multidrop.
      int hartAdd = arg.Variables.GetVariableOrDefault("HartAddress", "0").ValueInt;
      if (hartAdd != 0)
      {
        isMultiDrop = true;
      }
      return isMultiDrop;
    }
    /// <summary>
    /// Prüft ob das Gerät WHG unterstützt
    /// </summary>
    /// <param name="Context"></param>
    /// <returns></returns>
    [DtmFunction("Prüft ob das Gerät WHG unterstützt")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [ImplementationScope(ImplementationScope.Types.None)]
    public virtual bool CheckWhg(DtmContext Context, int version)
    {
      return false;
    }

    /// <summary>
    /// Prüft ob das Gerät Sil unterstützt
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("Prüft ob das Gerät Sil unterstützt")]
    [UsedVariables("")]
    [UsedFunctions("CheckSilVersion")]
    public bool CheckSil(DtmMethodArgument arg)
    {
      return CheckSilVersion(arg);
    }

    /// <summary>
    /// Zur Kontrolle der SIL-Zulässigkeit bei  ParameterDownload müssen die OnlineParameter für FirmwareVersion,FirmwareVersionBoot
    /// ausgelesen werden, falls SIL aktiv ist, daher muss die OnlineKommunikation (GeschäftsProzesse) im Vorfeld bereitengestellt werden !!!!
    /// </summary>
    /// <param name="arg"></param>
    /// <returns> Beinhaltet mindestens die OnlineParameter FirmwareVersion,FirmwareVersionBoot</returns>
    [DtmFunction("Zur Kontrolle der SIL-Zulässigkeit bei  ParameterDownload müssen die OnlineParameter für FirmwareVersion,FirmwareVersionBoot")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [ImplementationScope(ImplementationScope.Types.None)]
    public virtual bool CheckSilVersion(DtmMethodArgument arg)
    {
      return false;
    }

    /// <summary>
    /// Prüft ob das Gerät schon die Begrenzung auf SI-Einheiten unterstützt 
    /// </summary>
    /// <param name="arg"></param>
    /// <returns> Return true wenn schon Firmwarebasis erreicht. Dann wird die Begrenzung auf SI-Einheiten zugelassen. Bei false wird der gesamte Bereich für die Einheiten bereitgestellt </returns>
    [DtmFunction("Prüft ob das Gerät schon die Begrenzung auf SI-Einheiten unterstützt")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [ImplementationScope(ImplementationScope.Types.None)]
    public virtual bool CheckSiUnit(DtmMethodArgument arg)
    {
      return false;  
    }


    /// <summary>
    /// SIL darf nur bei Adresse 0 einschaltbar sein && SIL Sperre nicht aktiviert
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("SIL darf nur bei Adresse 0 einschaltbar sein && SIL Sperre nicht aktiviert")]
    [UsedVariables("HartAddress,ApprovalSilLock")]
    [UsedFunctions("")]
    public bool CheckSilEnabled(DtmMethodArgument arg)
    {
      int hartAdd = arg.Variables.GetVariableOrDefault("HartAddress", "0").ValueInt;
      // A non-zero address blocks SIL only when its status is isValid, so an edited, unconfirmed
      // address does not block.
      if (hartAdd != 0 && arg.Variables.GetVariable("HartAddress").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) return false;

      InstanceVariable silLockVar = arg.Variables.GetVariable("ApprovalSilLock");
      // Without an ApprovalSilLock variable, SIL stays enabled.
      if (silLockVar != null)
      {
        return silLockVar.ValueInt == 0;
      }
      return true;
    }

    /// <summary>
    /// Abschaltung der Bluetooth-Verschlüsselung überprüfen
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("Abschaltung der Bluetooth-Verschlüsselung überprüfen")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public bool CheckEnableVvoEncryption(DtmMethodArgument arg, uint devTypeId)
    {
      string vendor = arg.Context.DtmVendor.ShortName;
      // Reads dtm.ini under the common application data folder, in a subfolder named after the
      // vendor's short name.
      string basePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
      basePath = Path.Combine(basePath, vendor);
      basePath = Path.Combine(basePath, "dtm.ini");
      IniFile ini=new IniFile(basePath);
      // A missing file or key yields "1", so encryption can only be switched off by an explicit
      // "0".
      ini.DefaultReturn = "1";
      string ret = ini.GetIniValue("BluetoothLE", "EnableVvoEncryption");
      // Even with "0", true is returned only for these two device type IDs.
      if (ret == "0" && (devTypeId == 260000u || devTypeId == 160765u)) return true;
      return false;
    }

    /// <summary>
    /// Prüft das Eingabeformat hh:mm
    /// </summary>
    /// <param name="tstr"></param>
    /// <param name="hr"></param>
    /// <param name="min"></param>
    /// <returns></returns>
    [DtmFunction("Prüft das Eingabeformat hh:mm")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public bool CheckSendingTime(string tstr, ref int hr, ref int min)
    {
      bool ret = true;
      // hr and min are preset to -1 so that a wrong part count leaves them out of range.
      hr = -1;
      min = -1;
      string[] tempArr = tstr.Split(new char[] { ':' });
      if (tempArr.Length == 2)
      {
        try
        {
          hr = Int32.Parse(tempArr[0]);
          min = Int32.Parse(tempArr[1]);
        }
        catch { ret = false; }
        // After a parse failure, a part already parsed keeps its value. For example, "25:10" sets
        // hr=25 and min=10 but returns false, so callers must check the return value. "7:05" gives
        // 7 and 5 with true; "12:30:00" is rejected because it has three parts.
        if (hr >= 0 && hr <= 23 && min >= 0 && min <= 59)
        {
        }
        else
        {
          ret = false;
        }
      }
      else ret = false;
      return ret;
    }

    [DtmFunction("Post Edit Methode für SIL")]
    [UsedVariables("ApprovalSil")]
    [UsedFunctions("checkSilParameter")]
    public void PostEditChangeSil(DtmMethodArgument arg)
    {
#pragma warning disable 168
      // Runs after the value has been written, so ApprovalSil already holds the new value; only
      // here are the SIL values actually applied.
      if (arg.Variables.GetVariable("ApprovalSil").ValueInt == 1) 
      {
        checkSilParameter(arg, true);
      }
    }
#pragma warning restore 168


    [DtmFunction("Pre Edit Methode für SIL")]
    [UsedVariables("")]
    [UsedFunctions("checkSilParameter")]
    public bool PreChangeCheckSil(DtmMethodArgument arg)
    {
      // Switching SIL on asks for confirmation, then only checks the parameters
      // (changeParameters=false). If they are not SIL-compatible, a second question decides
      // whether the edit still goes through. Switching off asks just once.
      if (arg.ValueToCheck == "1")
      {
        VvoMessageBox.VvoDialogResult res = arg.Context.VvoFdtQuestionBox(arg.Dictionary.Text("3412"), VvoMessageBox.VvoMessageBoxButtons.OKCancel);
        if (res == VvoMessageBox.VvoDialogResult.OK)
        {
          if (checkSilParameter(arg, false)) //SIL check, if valid 
          {
            res = VvoMessageBox.VvoDialogResult.OK;
          }
          else
          {
            res = arg.Context.VvoFdtQuestionBox(arg.Dictionary.Text("2918"), VvoMessageBox.VvoMessageBoxButtons.OKCancel);//SIL check, if RESTORE sil params 
          }
          if (res == VvoMessageBox.VvoDialogResult.OK)
          {
            return true;
          }
          else
          {
            return false;
          }
        }
        else
        {
          return false;
        }
      }
      else
      {
        VvoMessageBox.VvoDialogResult res = arg.Context.VvoFdtQuestionBox(arg.Dictionary.Text("3413"), VvoMessageBox.VvoMessageBoxButtons.OKCancel);
        if (res == VvoMessageBox.VvoDialogResult.OK)
        {
          return true;
        }
        else
        {
          return false;
        }
      }
    }
/// <summary>
/// prüft und ändert SIL Parameter
/// </summary>
/// <param name="arg"></param>
/// <param name="changeParameters">== true, dann werden die Parameter auf die SIL Werte gesetzt. 
/// Ansonsten nur auf SIL Verträglichkeit geprüft </param>
/// <returns></returns>
    [DtmFunction("Prüft und ändert SIL Parameter")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [ImplementationScope(ImplementationScope.Types.None)]
    protected virtual bool checkSilParameter(DtmMethodArgument arg, bool changeParameters)
    {
      return true;
    }

    /// <summary>
    /// setzen der DeviceDetails Variablen für den Reset der DTM-Instanzvariablen
    /// </summary>
    /// <param name="devData"></param>
    /// <param name="xml"></param>
    [DtmFunction("")]
    [UsedVariables("DeviceDetailsColA,DeviceDetailsColB")]
    [UsedFunctions("")]
    public static void SetDeviceDetails(InstanceVariables devData, string xml)
    {
      InstanceVariableArray ColAInstance = (InstanceVariableArray)devData.GetVariable("DeviceDetailsColA");
      InstanceVariableArray ColBInstance = (InstanceVariableArray)devData.GetVariable("DeviceDetailsColB");

      XmlDocument doc = new XmlDocument();
      // With no resolver, external resources referenced by the XML are not fetched while loading.
      doc.XmlResolver = null;
      doc.LoadXml(xml);
      // The root element must be DeviceDetails, otherwise elmNode is null and the loop throws.
      XmlElement elmNode = (XmlElement)doc.SelectSingleNode("DeviceDetails");
      // Always fills exactly 20 slots (0 … 19). A missing ColAn or ColBn attribute gives an empty
      // string, which is still stored as valid.
      for (int i = 0; i < 20; i++)
      {

        string valA = elmNode.GetAttribute("ColA" + i);
        string valB = elmNode.GetAttribute("ColB" + i);
        ColAInstance.Variables.GetItemByID("DeviceDetailsColA" + i).ValueStr = valA;
        ColAInstance.Variables.GetItemByID("DeviceDetailsColA" + i).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        ColBInstance.Variables.GetItemByID("DeviceDetailsColB" + i).ValueStr = valB;
        ColBInstance.Variables.GetItemByID("DeviceDetailsColB" + i).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

      }
    }

    [DtmFunction("")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [ImplementationScope(ImplementationScope.Types.None)]
    public virtual string GetChangeCounterList(DtmMethodArgument arg)
    {
      Debug.Assert(false, "Functions Error: GetChangeCounterList not defined");
      return "";
    }


    /// <summary>
    /// Erzeugt formatierte Firmware-Version
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("Erzeugt formatierte Firmware-Version")]
    [UsedVariables("FirmwareVersion")]
    [UsedFunctions("")]
    public virtual string GetFirmwareVersionAscii(DtmMethodArgument arg)
    {
      string retVers = "";
      InstanceVariable fwiV = arg.Variables.GetVariable("FirmwareVersion");
      if (fwiV != null)
      {
        // A missing variable gives an empty string; a variable that is present but not valid gives
        // "---".
        if (fwiV.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
        {
          DeviceVersionInfo version = new DeviceVersionInfo(fwiV.ValueInt, arg.Context.Plattform=="P3");
          retVers = version.ToString();
        }
        else retVers = "---";
      }
      return retVers;
    }

    /// <summary>
    /// Prüft ob SIL aktiviert ist
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("Prüft ob SIL aktiviert ist")]
    [UsedVariables("ApprovalSil")]
    [UsedFunctions("")]
    public virtual bool IsSIL(DtmMethodArgument arg)
    {
      InstanceVariable silVar = arg.Variables.GetVariable("ApprovalSil");
      if (silVar != null)
      {
        // Any non-zero value counts as active, and a missing variable counts as inactive, so
        // IsNotSIL is true in that case.
        return silVar.ValueInt != 0;
      }
      return false;
    }


    /// <summary>
    /// Prüft ob SIL nicht aktiviert ist
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("Prüft ob SIL nicht aktiviert ist")]
    [UsedVariables("")]
    [UsedFunctions("IsSIL")]
    public virtual bool IsNotSIL(DtmMethodArgument arg)
    {
      return !IsSIL(arg);
    }


    /// <summary>
    /// Prüft ob WHG aktiviert ist
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("Prüft ob WHG aktiviert ist")]
    [UsedVariables("ApprovalWhg")]
    [UsedFunctions("")]
    public virtual bool IsWHG(DtmMethodArgument arg)
    {
      InstanceVariable whgVar = arg.Variables.GetVariable("ApprovalWhg");
      if (whgVar != null)
      {
        // Same rule as IsSIL: non-zero means active, and a missing variable means inactive.
        return whgVar.ValueInt != 0;
      }
      return false;
    }


    /// <summary>
    /// Prüft ob WHG nicht aktiviert ist
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("Prüft ob SIL nicht aktiviert ist")]
    [UsedVariables("")]
    [UsedFunctions("IsWHG")]
    public virtual bool IsNotWHG(DtmMethodArgument arg)
    {
      return !IsWHG(arg);
    }


    /// <summary>
    /// Prüft ob SIL oder WHG aktiviert ist
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("Prüft ob SIL nicht aktiviert ist")]
    [UsedVariables("")]
    [UsedFunctions("IsSIL,IsWHG")]
    public virtual bool IsSilOrWhg(DtmMethodArgument arg)
    {
      if (IsSIL(arg) || IsWHG(arg) ) return true;
      return false;
    }


    /// <summary>
    /// Prüft ob weder SIL noch WHG aktiviert ist
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("Prüft ob SIL nicht aktiviert ist")]
    [UsedVariables("")]
    [UsedFunctions("IsSilOrWhg")]
    public virtual bool IsNotSilOrWhg(DtmMethodArgument arg)
    {
      return !IsSilOrWhg(arg);
    }

    /// <summary>
    /// Check ob Modbus-Adresse auf die Hardware HST zugegriffen wird
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("Prüft ob bei Modbusgerät eine Hardware-Adresse einstellbar ist")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public virtual bool IsHardwareModbusAddressValid(DtmMethodArgument arg)
    {
      // A hardware Modbus address is offered only on platform P3.
      return arg.Context.Plattform=="P3";
    }

    /// <summary>
    /// Prüft ob die Diagnose-/Messwertdarstellung mit generischen Seiten dargestellt wird (Lagergeräte) 
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("Prüft ob die Diagnose-/Messwertdarstellung mit generischen Seiten dargestellt wird (Lagergeräte)")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public virtual bool IsDiagnosisPagesGeneric(DtmMethodArgument arg)
    {
      return false;
    }

    /// <summary>
    /// Prüft ob das Gerät über Meldungsblöcke(Mb) verfügt
    /// </summary>
    /// <param name="arg"></param>
    /// <returns>true==hat Bloecke</returns>
    [DtmFunction("Prüft ob das Gerät über Meldungsblöcke(Mb) verfügt")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [ImplementationScope(ImplementationScope.Types.None)]
    public virtual bool CheckIfMbExist(DtmMethodArgument arg)
    {
      return false;
    }

    /// <summary>
    /// /// Prüft ob das Gerät über Compareblöcke(CB) verfügt
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    [DtmFunction("Prüft ob das Gerät über Compareblöcke(CB) verfügt")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [ImplementationScope(ImplementationScope.Types.None)]
    public virtual bool CheckIfCbExist(DtmMethodArgument arg)
    {
      return false;
    }
  }
}
