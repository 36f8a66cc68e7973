/*
 * Supplies the selection lists and visibility checks behind a device's display, relay,
 * device-variable and unit parameters. Most methods read the application type from
 * ApplicationTypeSel in arg.Variables and pick items by its Applications value. Some items are
 * attached with AddExt together with a predicate and arg, and the list is then passed through
 * FilterVisibleItems with the GenerateMaxEnumList flag. Unit lists pick an array of HART unit
 * codes, sometimes by IsCompatibleVersion, narrow it with CheckSiLimited and map each code to its
 * text through UnitList.Unit. Dispatcher methods choose a per-application sub-list, or a MaxEnum
 * superset when GenerateMaxEnumList is set.
 */
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
  public partial class ProTracFunctions:PlicsMethods
  {
    /// <summary>
    /// HART-Gerätevariablencodes der dynamischen Variablen (PV, SV, TV, QV)
    /// </summary>
    public enum PVCode { Level = 0 }
    /// <summary>
    /// SV, TV and QV codes are used only as their int value turned into a string item key, so
    /// SVCode.Level becomes "1", while PVCode.Level is passed as the int 0.
    /// </summary>
    public enum SVCode { Level = 1 }
    public enum TVCode { DensityContentration = 2 }
    public enum QVCode { Density = 3 }

    #region Display

    /// <summary>
    /// Decides whether the process value item is shown; the two blocks below are independent, and
    /// the second can only set true, so the result is the OR of both checks.
    /// </summary>
    [DtmFunctionAttribute("Prüft ob DisplayValueItem sichtbar")]
    [UsedVariables("")]
    [UsedFunctions("IsApplicationDensiy,IsApplicationLevel,IsApplicationMassFlow,IsApplicationWeighScale,IsApplicationVaporCompensation,IsApplicationSummationSlave," +
      "IsApplicationWeighScaleSumSlave,IsApplicationXRayAlarm,OutputVisible,IsApplicationPointLevel,IsApplicationStdSlave")]
  public virtual bool IsDisplayValueItemProcessValueVisible(DtmMethodArgument arg)
    {
      bool blnRetVal = false;

	    // Density, level, mass flow and weigh scale always qualify, while summation slave, vapor
	    // compensation and weigh-scale sum slave qualify only when OutputVisible also holds; a
	    // summation slave with OutputVisible false fails here and fails the fallback too, so the
	    // item stays hidden.
	    if (IsApplicationDensity(arg) || IsApplicationLevel(arg) || IsApplicationMassFlow(arg) ||
		      (IsApplicationSummationSlave(arg) && OutputVisible(arg)) ||
		      (IsApplicationVaporCompensation(arg) && OutputVisible(arg)) ||
		      (IsApplicationWeighScale(arg) || (IsApplicationWeighScaleSumSlave(arg) && OutputVisible(arg))))
      {
        blnRetVal = true;
      }

      // Darstellung in allen anderen Fällen
	    if (!IsApplicationDensity(arg) && !IsApplicationLevel(arg) && !IsApplicationMassFlow(arg) &&
	      !IsApplicationSummationSlave(arg) && !IsApplicationVaporCompensation(arg) && !IsApplicationWeighScale(arg) &&
	      !IsApplicationWeighScaleSumSlave(arg) && !IsApplicationXRayAlarm(arg) && !IsApplicationPointLevel(arg) &&
	      !IsApplicationStdSlave(arg))
	    {
		    // Fallback for an application that none of the ten predicates recognises; such a
		    // device shows the item, and xRayAlarm, pointLevel and stdSlave, which fail both
		    // blocks, do not.
		    blnRetVal = true;
	    }
    return blnRetVal;
	  }

    /// <summary>
    /// Shows process temperature only for density with OptTempcomp nonzero, or through the same
    /// unknown-application fallback used by the other DisplayValueItem checks.
    /// </summary>
    [DtmFunctionAttribute("Prüft ob DisplayValueItem sichtbar")]
    [UsedVariables("OptTempcomp")]
    [UsedFunctions("IsApplicationDensiy,IsApplicationLevel,IsApplicationMassFlow,IsApplicationWeighScale,IsApplicationVaporCompensation,IsApplicationSummationSlave," +
      "IsApplicationWeighScaleSumSlave,IsApplicationXRayAlarm,OutputVisible,IsApplicationPointLevel,IsApplicationStdSlave")]
    public virtual bool IsDisplayValueItemProcessTemperatureVisible(DtmMethodArgument arg)
    {
      bool blnRetVal = false;

	    // With density and OptTempcomp 0, this block fails and the fallback fails because density
	    // is recognised, so the result is false.
	    if ((0 != arg.Variables.GetVariable("OptTempcomp").ValueInt) && IsApplicationDensity(arg))
      {
        blnRetVal = true;
      }

      // Darstellung in allen anderen Fällen
	    if (!IsApplicationDensity(arg) && !IsApplicationLevel(arg) && !IsApplicationMassFlow(arg) &&
	      !IsApplicationSummationSlave(arg) && !IsApplicationVaporCompensation(arg) && !IsApplicationWeighScale(arg) &&
	      !IsApplicationWeighScaleSumSlave(arg) && !IsApplicationXRayAlarm(arg) && !IsApplicationPointLevel(arg) &&
	      !IsApplicationStdSlave(arg))
	    {
		    blnRetVal = true;
	    }
    return blnRetVal;
	  }

    /// <summary>
    /// True for mass flow, or for an application none of the ten predicates matches; every other
    /// recognised application yields false. Mass flow is among the fallback's negations, so the two
    /// blocks never both fire.
    /// </summary>
    [DtmFunctionAttribute("Prüft ob DisplayValueItem sichtbar")]
    [UsedVariables("")]
    [UsedFunctions("IsApplicationDensiy,IsApplicationLevel,IsApplicationMassFlow,IsApplicationWeighScale,IsApplicationVaporCompensation,IsApplicationSummationSlave," +
      "IsApplicationWeighScaleSumSlave,IsApplicationXRayAlarm,OutputVisible,IsApplicationPointLevel,IsApplicationStdSlave")]
    public virtual bool IsDisplayValueItemFlowRateVisible(DtmMethodArgument arg)
    {
      bool blnRetVal = false;

	    if (IsApplicationMassFlow(arg))
      {
        blnRetVal = true;
      }

      // Darstellung in allen anderen Fällen
	    if (!IsApplicationDensity(arg) && !IsApplicationLevel(arg) && !IsApplicationMassFlow(arg) &&
	      !IsApplicationSummationSlave(arg) && !IsApplicationVaporCompensation(arg) && !IsApplicationWeighScale(arg) &&
	      !IsApplicationWeighScaleSumSlave(arg) && !IsApplicationXRayAlarm(arg) && !IsApplicationPointLevel(arg) &&
	      !IsApplicationStdSlave(arg))
	    {
		    blnRetVal = true;
	    }
    return blnRetVal;
	  }

    /// <summary>
    /// True for mass flow, or through the unknown-application fallback; all other recognised
    /// applications give false.
    /// </summary>
    [DtmFunctionAttribute("Prüft ob DisplayValueItem sichtbar")]
    [UsedVariables("")]
    [UsedFunctions("IsApplicationDensiy,IsApplicationLevel,IsApplicationMassFlow,IsApplicationWeighScale,IsApplicationVaporCompensation,IsApplicationSummationSlave," +
      "IsApplicationWeighScaleSumSlave,IsApplicationXRayAlarm,OutputVisible,IsApplicationPointLevel,IsApplicationStdSlave")]
    public virtual bool IsDisplayValueItemDensityVisible(DtmMethodArgument arg)
    {
      bool blnRetVal = false;

	    if (IsApplicationMassFlow(arg))
      {
        blnRetVal = true;
      }

      // Darstellung in allen anderen Fällen
	    if (!IsApplicationDensity(arg) && !IsApplicationLevel(arg) && !IsApplicationMassFlow(arg) &&
	      !IsApplicationSummationSlave(arg) && !IsApplicationVaporCompensation(arg) && !IsApplicationWeighScale(arg) &&
	      !IsApplicationWeighScaleSumSlave(arg) && !IsApplicationXRayAlarm(arg) && !IsApplicationPointLevel(arg) &&
	      !IsApplicationStdSlave(arg))
	    {
		    blnRetVal = true;
	    }
    return blnRetVal;
	  }

    /// <summary>
    /// Display mode list with string keys 10001 to 10004 and Size "2"; the first two items are
    /// always present, 10003 depends on IsRelaisStatusVisible and 10004 on
    /// IsDisplayTwoValuesVisible, each evaluated with arg.
    /// </summary>
    [DtmFunctionAttribute("17 --2b--")]
    [UsedVariables("")]
    [UsedFunctions("IsRelaisStatusVisible")]
    [DDExportableList]
    public override SelectionList DisplayDarstellung(DtmMethodArgument arg)
{
	    SelectionList retval = new SelectionList();
      retval.Size = "2";
      retval.Items.Add(new SelctionListItem("10001", arg.Dictionary.Text("38")));
      retval.Items.Add(new SelctionListItem("10002", arg.Dictionary.Text("alex_sId_131128_132405")));
      retval.Items.AddExt(new SelctionListItem("10003", arg.Dictionary.Text("alex_sId_363")), IsRelaisStatusVisible, arg);
      retval.Items.AddExt(new SelctionListItem("10004", arg.Dictionary.Text("alex_sId_131128_132538")), IsDisplayTwoValuesVisible, arg);
	    // The returned list is what FilterVisibleItems yields from the four items, with the
	    // GenerateMaxEnumList flag passed through.
	    return retval.FilterVisibleItems(arg.GenerateMaxEnumList);
	  }

    #endregion

    #region Generelles

    /// <summary>
    /// Relay status is visible for pointLevel and stdSlave, and for xRayAlarm only with a matching
    /// XRaySlaveOutput; every other application value, including unknown ones, leaves it false.
    /// </summary>
    [DtmFunctionAttribute("Prüft ob Relais-Status angezeigt wird")]
    [UsedVariables("ApplicationTypeSel,XRaySlaveOutput")]
    [UsedFunctions("")]
    public virtual bool IsRelaisStatusVisible(DtmMethodArgument arg)
    {
      bool retval = false;

	    switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
      {
        case (int)Applications.pointLevel:
        case (int)Applications.stdSlave:
          retval = true;
          break;

        case (int)Applications.xRayAlarm:
          // Only the exact value 1 counts; 2 or any other nonzero value keeps the result false.
          if (1 == arg.Variables.GetVariable("XRaySlaveOutput").ValueInt)
            retval = true;
          break;
		  }
		  return retval;
	  }

    [DtmFunctionAttribute("Prüft ob 2 Messwerte im Display dargestellt werden können")]
    [UsedVariables("")]
    [UsedFunctions("IsCompatibleVersion")]
    public virtual bool IsDisplayTwoValuesVisible(DtmMethodArgument arg)
    {      
      // The result is exactly IsCompatibleVersion for "J", which gates item 10004 of
      // DisplayDarstellung.
      return IsCompatibleVersion("J", arg.Variables);
    }

    #endregion

    #region DeviceVariableCodePVList


    /// <summary>
    /// Relay value list with int keys 0 to 5, every item gated by a predicate, so an application
    /// for which all predicates fail yields an empty list.
    /// </summary>
    [DtmFunctionAttribute("22 --2--")]
    [UsedVariables("")]
    [UsedFunctions("IsApplicationNotStdSlaveOrPointLevel,IsApplicationMassFlow,IsApplicationNotMassFlow,IsRelayValueListItemDensityVisible,IsRelayValueListItemVolumeFlowRateVisible")]
    [DDExportableList]
    public SelectionList RelayValueList(DtmMethodArgument arg)
    {
      SelectionList retval = new SelectionList();

      retval.Items.AddExt(new SelctionListItem(0, arg.Dictionary.Text("6178")), IsApplicationNotStdSlaveOrPointLevel, arg);
      retval.Items.AddExt(new SelctionListItem(1, arg.Dictionary.Text("chris_sId_205")), IsApplicationNotStdSlaveOrPointLevel, arg);
      // Key 2 is added twice with different texts; IsApplicationNotMassFlow and
      // IsApplicationMassFlow decide which text, if either, remains after filtering.
      retval.Items.AddExt(new SelctionListItem(2, arg.Dictionary.Text("7688")), IsApplicationNotMassFlow, arg);
      retval.Items.AddExt(new SelctionListItem(2, arg.Dictionary.Text("7605")), IsApplicationMassFlow, arg);
      retval.Items.AddExt(new SelctionListItem(3, arg.Dictionary.Text("2914")), IsRelayValueListItemDensityVisible, arg);
      retval.Items.AddExt(new SelctionListItem(4, arg.Dictionary.Text("alex_sId_54")), IsRelayValueListItemVolumeFlowRateVisible, arg);
      // Key 5 depends only on the version check in IsRelayValueListItemXrayAlarmVisible, not on
      // the application.
      retval.Items.AddExt(new SelctionListItem(5, arg.Dictionary.Text("ZZ_Generator_sId_20190312_113715_16")), IsRelayValueListItemXrayAlarmVisible, arg);

      return retval.FilterVisibleItems(arg.GenerateMaxEnumList);
    }

    /// <summary>
    /// Gates key 4 of RelayValueList: true only for mass flow when IsCompatibleVersion accepts "H".
    /// </summary>
    [DtmFunctionAttribute("Prüft ob RelayValueListItem Dichte vorhanden")]
    [UsedVariables("")]
    [UsedFunctions("IsApplicationMassFlow,IsCompatibleVersion")]
    public virtual bool IsRelayValueListItemVolumeFlowRateVisible(DtmMethodArgument arg)
    {
      bool retval = false;

      if (IsApplicationMassFlow(arg) && IsCompatibleVersion("H", arg.Variables)) retval = true;

      return retval;
    }

    /// <summary>
    /// Gates key 3 with the same two conditions as IsRelayValueListItemVolumeFlowRateVisible, so
    /// keys 3 and 4 appear or vanish together.
    /// </summary>
    [DtmFunctionAttribute("Prüft ob RelayValueListItem Volumendurchfluss vorhanden")]
    [UsedVariables("")]
    [UsedFunctions("IsApplicationMassFlow,IsCompatibleVersion")]
    public virtual bool IsRelayValueListItemDensityVisible(DtmMethodArgument arg)
    {
      bool retval = false;

      if (IsApplicationMassFlow(arg) && IsCompatibleVersion("H", arg.Variables)) retval = true;
                
      return retval;
    }

    /// <summary>
    /// Gates key 5 on IsCompatibleVersion for "L" alone, for every application.
    /// </summary>
    [DtmFunctionAttribute("Prüft ob RelayValueListItem Fremdstrahlung vorhanden")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public virtual bool IsRelayValueListItemXrayAlarmVisible(DtmMethodArgument arg)
    {
      bool retval = false;

      if (IsCompatibleVersion("L", arg.Variables)) retval = true;

      return retval;
    }

    #endregion

    #region RelayModeList


    /// <summary>
    /// Two fixed relay modes with keys 1 and 2, returned without any filtering.
    /// </summary>
    [DtmFunctionAttribute("11 --2--")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [DDExportableList]
    public SelectionList RelayModeList(DtmMethodArgument arg)
    {
	    SelectionList retval = new SelectionList();
      retval.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("6077")));
      retval.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("6078")));
	    return retval;
    }

    /// <summary>
    /// Same two texts as RelayModeList, but the second maps to key 0 instead of 2, so a stored mode
    /// value must be read against the list that matches the application.
    /// </summary>
    [DtmFunctionAttribute("Gilt nur für PointLevel u. Standardization Slave")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [DDExportableList]
    public SelectionList RelayModePointLevelList(DtmMethodArgument arg)
    {
      SelectionList retval = new SelectionList();
      retval.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("6077")));
      retval.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6078")));
      return retval;
    }

    #endregion

    #region DeviceVariable 1-5

    /// <summary>
    /// PV device-variable list holding at most one item, always keyed by the int 0 from
    /// PVCode.Level; only its text depends on ApplicationTypeSel.
    /// </summary>
    [DtmFunctionAttribute("0 --2--")]
    [UsedVariables("ApplicationTypeSel")]
    [UsedFunctions("GetSlaveOutput")]
    public SelectionList DeviceVariableCodePVList(DtmMethodArgument arg)
    {
      // GetSlaveOutput is asked once for the current application; only the slave-type cases below
      // consult the result.
      bool xRayOutput = this.GetSlaveOutput((ProTracFunctions.Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt, arg);

        SelectionList retval = new SelectionList();

      switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
      {
        case (int)Applications.level:
          retval.Items.Add(new SelctionListItem((int)PVCode.Level, arg.Dictionary.Text("4331")));
          break;
        case (int)Applications.pointLevel:
        case (int)Applications.stdSlave:
          retval.Items.Add(new SelctionListItem((int)PVCode.Level, arg.Dictionary.Text("alex_sId_111102_171959")));
          break;
        case (int)Applications.density:
          retval.Items.Add(new SelctionListItem((int)PVCode.Level, arg.Dictionary.Text("2914")));
          break;
        case (int)Applications.massFlow:
        case (int)Applications.weighScale:
          retval.Items.Add(new SelctionListItem((int)PVCode.Level, arg.Dictionary.Text("alex_sId_715")));             
          break;
        // For weighScaleSumSlave, xRayAlarm, vaporCompensation and summationSlave the item exists
        // only when GetSlaveOutput returned true; a summationSlave without slave output gets zero
        // items.
        case (int)Applications.weighScaleSumSlave:
          if (xRayOutput) retval.Items.Add(new SelctionListItem((int)PVCode.Level, arg.Dictionary.Text("alex_sId_715")));
          break;
        case (int)Applications.xRayAlarm:
          if (xRayOutput) retval.Items.Add(new SelctionListItem((int)PVCode.Level, arg.Dictionary.Text("alex_sId_111110_100750")));
          break;
        case (int)Applications.vaporCompensation:
          if (xRayOutput) retval.Items.Add(new SelctionListItem((int)PVCode.Level, arg.Dictionary.Text("2914")));
          break;
        case (int)Applications.summationSlave:
          if (xRayOutput) retval.Items.Add(new SelctionListItem((int)PVCode.Level, arg.Dictionary.Text("4331")));
          break;        
      }      
	    // Application values without a case pass through the switch untouched and return an empty
	    // list.
	    return retval;
	  }

    /// <summary>
    /// SV list always holds the single key "1", independent of the application.
    /// </summary>
    [DtmFunctionAttribute("12 --2--")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [DDExportableList]
    public SelectionList DeviceVariableCodeSVList(DtmMethodArgument arg)
    {
	    SelectionList retval = new SelectionList();
      retval.Items.Add(new SelctionListItem(((int)SVCode.Level).ToString(), arg.Dictionary.Text("chris_sId_205")));
	    return retval;
    }

    /// <summary>
    /// TV list with key "2": for level only when OptVaporcomp is nonzero, for density only when
    /// OptTempcomp is nonzero, always for massFlow and weighScale, and empty for every other
    /// application.
    /// </summary>
    [DtmFunctionAttribute("17 --2b--")]
    [UsedVariables("ApplicationTypeSel,OptVaporcomp,OptTempcomp")]
    [UsedFunctions("GetSlaveOutput")]
    public SelectionList DeviceVariableCodeTVList(DtmMethodArgument arg)
    {
      bool xRayOutput = this.GetSlaveOutput((ProTracFunctions.Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt, arg);
	    SelectionList retval = new SelectionList();
      switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
      {
        case (int)Applications.level:
          if (arg.Variables.GetVariable("OptVaporcomp").ValueInt != 0) retval.Items.Add(new SelctionListItem(((int)TVCode.DensityContentration).ToString(), arg.Dictionary.Text("alex_sId_110921_152600")));
          break;
        case (int)Applications.density:
          if (arg.Variables.GetVariable("OptTempcomp").ValueInt != 0) retval.Items.Add(new SelctionListItem(((int)TVCode.DensityContentration).ToString(), arg.Dictionary.Text("7689")));                    
          break;
        case (int)Applications.massFlow:
          retval.Items.Add(new SelctionListItem(((int)TVCode.DensityContentration).ToString(), arg.Dictionary.Text("2914")));          
          break;
        case (int)Applications.weighScale:
          retval.Items.Add(new SelctionListItem(((int)TVCode.DensityContentration).ToString(), arg.Dictionary.Text("alex_sId_110927_090726")));
          break;        
      }
	    return retval;
	  }

    /// <summary>
    /// QV list with key "3" and a text chosen by application; level, density, pointLevel and
    /// stdSlave share one text, and the slave-type cases add it only when GetSlaveOutput is true.
    /// </summary>
    [DtmFunctionAttribute("22 --2--")]
    [UsedVariables("ApplicationTypeSel")]
    [UsedFunctions("GetSlaveOutput")]
    public SelectionList DeviceVariableCodeQVList(DtmMethodArgument arg)
    {
      bool xRayOutput = this.GetSlaveOutput((ProTracFunctions.Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt, arg);
      SelectionList retval = new SelectionList();
      switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
      {
        case (int)Applications.level:
        case (int)Applications.density:
        case (int)Applications.pointLevel:
        case (int)Applications.stdSlave:
          retval.Items.Add(new SelctionListItem(((int)QVCode.Density).ToString(), arg.Dictionary.Text("alex_sId_452")));
          break;
        case (int)Applications.massFlow:
          retval.Items.Add(new SelctionListItem(((int)QVCode.Density).ToString(), arg.Dictionary.Text("alex_sId_54")));
          break;
        case(int)Applications.weighScale:
          retval.Items.Add(new SelctionListItem(((int)QVCode.Density).ToString(), arg.Dictionary.Text("alex_sId_352")));
          break;
        case (int)Applications.summationSlave:
          if (xRayOutput) retval.Items.Add(new SelctionListItem(((int)QVCode.Density).ToString(), arg.Dictionary.Text("alex_sId_452")));
          break;

        case (int)Applications.xRayAlarm:
          if (xRayOutput) retval.Items.Add(new SelctionListItem(((int)QVCode.Density).ToString(), arg.Dictionary.Text("alex_sId_452")));
          break;
        case (int)Applications.vaporCompensation:
          if (xRayOutput) retval.Items.Add(new SelctionListItem(((int)QVCode.Density).ToString(), arg.Dictionary.Text("alex_sId_452")));
          break;
      }
	    // weighScaleSumSlave has no case in this switch, so it always gets an empty QV list,
	    // unlike the PV list.
	    return retval;
	  }

    #endregion

    #region Einheitenlisten
    /// <summary>
    /// Temperature compensation units from two fixed codes, with no version or application check.
    /// </summary>
    [DtmFunctionAttribute("Einheitenliste für den Tempereraturkompensation")]
    [UsedVariables("")]
    [UsedFunctions("CheckSiLimited")]
    [DDExportableUnitList]
    public SelectionList TempCompUnitList(DtmMethodArgument arg)
    {
      // Device without configuration will only contain (MaxEnum)Units with SI
      SelectionList retval = new SelectionList();

      int[] aUnitCodes = new int[0];
	    aUnitCodes = new int[] {0x20, 0x21};
      aUnitCodes = this.CheckSiLimited(aUnitCodes, arg);
      // The HART table here is built without DeviceTypeId, unlike the adjustment lists, which pass
      // arg.Context.DeviceTypeId.
      UnitList ul = new UnitList(UnitList.Table.HART);
      for (int i = 0; i < aUnitCodes.Length; i++)
      {
        // Each code becomes the int item key, and its text comes from ul.Unit; the loop runs over
        // the array CheckSiLimited returned, which may differ in length from the input.
        retval.Items.Add(new SelctionListItem(aUnitCodes[i], ul.Unit(aUnitCodes[i])));
      }
	    return retval;
	  }

    /// <summary>
    /// In MaxEnum generation it returns the full superset from AdjustmentUnitListMaxEnum, otherwise
    /// the sub-list for ApplicationTypeSel; either way the result then passes CheckListSiLimited.
    /// </summary>
    [DtmFunctionAttribute("Einheitenliste für alle Anwendungen")]
    [UsedVariables("ApplicationTypeSel")]
    [UsedFunctions("AdjustmentUnitListMaxEnum,LevelAdjustUnitList,DensityAdjustUnitList,MassFlowAdjustUnitList,WeighScaleAdjustUnitList,VaporCompensationAdjustUnitList")]
    [DDExportableUnitList]
    public SelectionList AdjustmentUnitList(DtmMethodArgument arg)
	{
      SelectionList retval = new SelectionList();

      if (arg.GenerateMaxEnumList)
      {
        retval = AdjustmentUnitListMaxEnum(arg);           
      }
      else
      {
        // pointLevel shares the density units and summationSlave the level units; xRayAlarm,
        // stdSlave and unmatched values keep the empty list created above.
        switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
        {
          case (int)Applications.level:
          case (int)Applications.summationSlave:
            retval = this.LevelAdjustUnitList(arg);
            break;
          case (int)Applications.density:
          case (int)Applications.pointLevel:
            retval = this.DensityAdjustUnitList(arg);
            break;
          case (int)Applications.massFlow:
            retval = this.MassFlowAdjustUnitList(arg);
            break;
          case (int)Applications.weighScale:
          case (int)Applications.weighScaleSumSlave:
            retval = this.WeighScaleAdjustUnitList(arg);
            break;
          case (int)Applications.vaporCompensation:
            retval = this.VaporCompensationAdjustUnitList(arg);
            break;
		    }
      }
      // Runs after the sub-list's own CheckSiLimited on its code array, so SI limiting is applied
      // both to the codes and to the finished list.
      retval = this.CheckListSiLimited(retval, arg);
      return retval;
	  }

    /// <summary>
    /// Level-only variant: same MaxEnum switch and CheckListSiLimited step as AdjustmentUnitList,
    /// but always the level sub-list.
    /// </summary>
    [DtmFunctionAttribute("Einheitenliste für Level-Anwendungen")]
    [UsedVariables("")]
    [UsedFunctions("AdjustmentUnitListMaxEnum,LevelAdjustUnitList")]
    [DDExportableUnitList]
    public SelectionList AdjustmentLevelUnitList(DtmMethodArgument arg)
    {
      SelectionList retval;

      if (arg.GenerateMaxEnumList)
      {
        retval = AdjustmentUnitListMaxEnum(arg);
      }
      else
      {
        retval = LevelAdjustUnitList(arg);
      }
      retval = this.CheckListSiLimited(retval, arg);

      return retval;
    }

    /// <summary>
    /// Covers density, pointLevel, massFlow and vaporCompensation, and gives every other
    /// application an empty list; the result is returned as the sub-list built it, so its only SI
    /// step is the CheckSiLimited inside that sub-list.
    /// </summary>
    [DtmFunctionAttribute("Einheitenliste für Density-Anwendungen")]
    [UsedVariables("ApplicationTypeSel")]
    [UsedFunctions("AdjustmentUnitListMaxEnum,DensityAdjustUnitList,MassFlowAdjustUnitList,VaporCompensationAdjustUnitList")]
    [DDExportableUnitList]
    public SelectionList AdjustmentDensityUnitList(DtmMethodArgument arg)
    {
      SelectionList retval = new SelectionList();

      if (arg.GenerateMaxEnumList)
      {
        retval = AdjustmentUnitListMaxEnum(arg);           
      }
      else
      {
        switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
        {
          case (int)Applications.density:
          case (int)Applications.pointLevel:
            retval = this.DensityAdjustUnitList(arg);
            break;
          case (int)Applications.massFlow:
            retval = this.MassFlowAdjustUnitList(arg);
            break;
          case (int)Applications.vaporCompensation:
            retval = this.VaporCompensationAdjustUnitList(arg);
            break;
          }
      }
      return retval;
    }

    /// <summary>
    /// Weigh-scale variant, built like AdjustmentLevelUnitList: MaxEnum superset or the weigh-scale
    /// sub-list, then CheckListSiLimited.
    /// </summary>
    [DtmFunctionAttribute("Einheitenliste für WeighScale-Anwendungen")]
    [UsedVariables("")]
    [UsedFunctions("AdjustmentUnitListMaxEnum,WeighScaleAdjustUnitList")]
    [DDExportableUnitList]
    public SelectionList AdjustmentWeighScaleUnitList(DtmMethodArgument arg)
    {
      SelectionList retval;

      if (arg.GenerateMaxEnumList)
      {
        retval = AdjustmentUnitListMaxEnum(arg);
      }
      else
      {
        retval = WeighScaleAdjustUnitList(arg);
      }
      retval = this.CheckListSiLimited(retval, arg);

      return retval;
    }

    /// <summary>
    /// Density units, whose array depends on the MaxEnum flag first and then on the device version.
    /// </summary>
    [DtmFunctionAttribute("16 --2--")]
    [UsedVariables("")]
    [UsedFunctions("IsCompatibleVersion,CheckSiLimited")]
    [DDExportableUnitList]
    public SelectionList DensityAdjustUnitList(DtmMethodArgument arg)
    {
      // Device without configuration will only contain (MaxEnum)Units with SI
      SelectionList retval = new SelectionList();

      int[] aUnitCodes = new int[0];
      // In MaxEnum generation the widest array, 20 codes, is taken without asking
      // IsCompatibleVersion.
      if (arg.GenerateMaxEnumList)
      {     
        aUnitCodes = new int[] {0x39, 0xac, 0x5c, 0x60, 0x5b, 0x5f, 0x61, 0x5e, 0x5d, 0x62, 0x63, 0x65, 0x67, 0x66, 0x69, 0x6a, 0x68, 0x5a, 0xf6, 0xf9};
      }
      else
      {
        // "L" is asked before "H": when "L" holds all 20 codes are used, when only "H" holds 19
        // without 0xac, and otherwise 17, which also drops 0xf6 and 0xf9.
        if(IsCompatibleVersion("L",arg.Variables))
            aUnitCodes = new int[] {0x39, 0xac, 0x5c, 0x60, 0x5b, 0x5f, 0x61, 0x5e, 0x5d, 0x62, 0x63, 0x65, 0x67, 0x66, 0x69, 0x6a, 0x68, 0x5a, 0xf6, 0xf9};
        else if (IsCompatibleVersion("H", arg.Variables))
          aUnitCodes = new int[] { 0x39, 0x5c, 0x60, 0x5b, 0x5f, 0x61, 0x5e, 0x5d, 0x62, 0x63, 0x65, 0x67, 0x66, 0x69, 0x6a, 0x68, 0x5a, 0xf6, 0xf9 };
        else
            aUnitCodes = new int[] {0x39, 0x5c, 0x60, 0x5b, 0x5f, 0x61, 0x5e, 0x5d, 0x62, 0x63, 0x65, 0x67, 0x66, 0x69, 0x6a, 0x68, 0x5a};
      }
      aUnitCodes = this.CheckSiLimited(aUnitCodes, arg);

      UnitList ul = new UnitList(UnitList.Table.HART, arg.Context.DeviceTypeId);
      for (int i = 0; i < aUnitCodes.Length; i++)
      {
        retval.Items.Add(new SelctionListItem(aUnitCodes[i], ul.Unit(aUnitCodes[i])));
      }
      return retval;
    }

    /// <summary>
    /// Mass-flow adjustment units: 12 codes when IsCompatibleVersion accepts "L", else the same 11
    /// without the leading 0xac; there is no MaxEnum branch, so the version check runs in every
    /// mode.
    /// </summary>
    [DtmFunctionAttribute("17 --2--")]
    [UsedVariables("")]
    [UsedFunctions("CheckSiLimited")]
    [DDExportableUnitList]
    public SelectionList MassFlowAdjustUnitList(DtmMethodArgument arg)
    {
      // Device without configuration will only contain (MaxEnum)Units with SI
      SelectionList retval = new SelectionList();

      int[] aUnitCodes = new int[0];
      if (IsCompatibleVersion("L", arg.Variables))
          aUnitCodes = new int[] {0xac, 0x5c, 0x60, 0x5b, 0x5f, 0x61, 0x5e, 0x5d, 0x62, 0x63, 0x69, 0x5a};
      else
          aUnitCodes = new int[] {0x5c, 0x60, 0x5b, 0x5f, 0x61, 0x5e, 0x5d, 0x62, 0x63, 0x69, 0x5a};
      aUnitCodes = this.CheckSiLimited(aUnitCodes, arg);

      UnitList ul = new UnitList(UnitList.Table.HART,arg.Context.DeviceTypeId);
      for (int i = 0; i < aUnitCodes.Length; i++)
      {
        retval.Items.Add(new SelctionListItem(aUnitCodes[i], ul.Unit(aUnitCodes[i])));
      }
      return retval;
    }

    /// <summary>
    /// Weigh-scale adjustment units: one fixed array of 18 codes for every version and mode.
    /// </summary>
    [DtmFunctionAttribute("18 --2--")]
    [UsedVariables("")]
    [UsedFunctions("CheckSiLimited")]
    [DDExportableUnitList]
    public SelectionList WeighScaleAdjustUnitList(DtmMethodArgument arg)
    {
      // Device without configuration will only contain (MaxEnum)Units with SI
      SelectionList retval = new SelectionList();

      int[] aUnitCodes = new int[0];
      aUnitCodes = new int[] { 0xf8, 0xf7, 0x49, 0x4a, 0x4b, 0x4c, 0x50, 0x51, 0x52, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x4d, 0x4e, 0x4f };
      aUnitCodes = this.CheckSiLimited(aUnitCodes, arg);

      UnitList ul = new UnitList(UnitList.Table.HART, arg.Context.DeviceTypeId);
      for (int i = 0; i < aUnitCodes.Length; i++)
      {
        retval.Items.Add(new SelctionListItem(aUnitCodes[i], ul.Unit(aUnitCodes[i])));
      }
      return retval;
    }

    /// <summary>
    /// Vapor-compensation units match the density arrays without 0xf6 and 0xf9: 18 codes with "L",
    /// else 17 without 0xac.
    /// </summary>
    [DtmFunctionAttribute("19 --2--")]
    [UsedVariables("")]
    [UsedFunctions("CheckSiLimited")]
    [DDExportableUnitList]
    public SelectionList VaporCompensationAdjustUnitList(DtmMethodArgument arg)
    {
      // Device without configuration will only contain (MaxEnum)Units with SI
      SelectionList retval = new SelectionList();

      int[] aUnitCodes = new int[0];
      if (IsCompatibleVersion("L", arg.Variables))
          aUnitCodes = new int[] {0x39, 0xac, 0x5c, 0x60, 0x5b, 0x5f, 0x61, 0x5e, 0x5d, 0x62, 0x63, 0x65, 0x67, 0x66, 0x69, 0x6a, 0x68, 0x5a};
      else
          aUnitCodes = new int[] {0x39, 0x5c, 0x60, 0x5b, 0x5f, 0x61, 0x5e, 0x5d, 0x62, 0x63, 0x65, 0x67, 0x66, 0x69, 0x6a, 0x68, 0x5a};
      aUnitCodes = this.CheckSiLimited(aUnitCodes, arg);

      UnitList ul = new UnitList(UnitList.Table.HART, arg.Context.DeviceTypeId);
      for (int i = 0; i < aUnitCodes.Length; i++)
      {
        retval.Items.Add(new SelctionListItem(aUnitCodes[i], ul.Unit(aUnitCodes[i])));
      }
      return retval;
    }

    /// <summary>
    /// Level units: six fixed codes; DiameterUnitList uses the same codes in the same order, minus
    /// the leading 0x39.
    /// </summary>
    [DtmFunctionAttribute("20 --2--")]
    [UsedVariables("")]
    [UsedFunctions("CheckSiLimited")]
    [DDExportableUnitList]
    public SelectionList LevelAdjustUnitList(DtmMethodArgument arg)
    {
      // Device without configuration will only contain (MaxEnum)Units with SI
      SelectionList retval = new SelectionList();

      int[] aUnitCodes = new int[0];
      aUnitCodes = new int[] { 0x39, 0x31, 0x30, 0x2d, 0x2f, 0x2c };
      aUnitCodes = this.CheckSiLimited(aUnitCodes, arg);

      UnitList ul = new UnitList(UnitList.Table.HART, arg.Context.DeviceTypeId);
      for (int i = 0; i < aUnitCodes.Length; i++)
      {
        retval.Items.Add(new SelctionListItem(aUnitCodes[i], ul.Unit(aUnitCodes[i])));
      }
      return retval;
    }

    /// <summary>
    /// The weigh-scale adjustment codes with 0xf8 and 0xf7 replaced by 0x46, 0x47 and 0x48, 19
    /// codes in all; PvUnitList uses this list for massFlow and weighScale.
    /// </summary>
    [DtmFunctionAttribute("24 --2--")]
    [UsedVariables("")]
    [UsedFunctions("CheckSiLimited")]
    [DDExportableUnitList]
    public SelectionList MassFlowUnitList(DtmMethodArgument arg)
    {
      // Device without configuration will only contain (MaxEnum)Units with SI
      SelectionList retval = new SelectionList();

      int[] aUnitCodes = new int[0];
      aUnitCodes = new int[] {0x46, 0x47, 0x48, 0x49, 0x4a, 0x4b, 0x4c, 0x50, 0x51, 0x52, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x4d, 0x4e, 0x4f };
      aUnitCodes = this.CheckSiLimited(aUnitCodes, arg);

      UnitList ul = new UnitList(UnitList.Table.HART, arg.Context.DeviceTypeId);
      for (int i = 0; i < aUnitCodes.Length; i++)
      {
        retval.Items.Add(new SelctionListItem(aUnitCodes[i], ul.Unit(aUnitCodes[i])));
      }
      return retval;
    }

    /// <summary>
    /// MaxEnum superset holding every code of the level, density, mass-flow, weigh-scale and
    /// vapor-compensation adjustment arrays, sorted ascending, 43 codes; a code added to any of
    /// those lists belongs here too, or MaxEnum output will lack it.
    /// </summary>
    [DtmFunctionAttribute("25 --2--")]
    [UsedVariables("")]
    [UsedFunctions("CheckSiLimited")]
    [DDExportableUnitList]
    public SelectionList AdjustmentUnitListMaxEnum(DtmMethodArgument arg)
    {
      // Device without configuration will only contain (MaxEnum)Units with SI
      SelectionList retval = new SelectionList();

      int[] aUnitCodes = new int[0];
      aUnitCodes = new int[] {0x2c, 0x2d, 0x2f, 0x30, 0x31, 0x39, 0x49, 0x4a, 0x4b, 0x4c, 0x4d, 0x4e, 0x4f, 0x50, 0x51, 0x52, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x5a, 0x5b, 0x5c, 0x5d, 0x5e, 0x5f, 0x60, 0x61, 0x62, 0x63, 0x65, 0x66, 0x67, 0x68, 0x69, 0x6a, 0xac, 0xf6, 0xf7, 0xf8, 0xf9 };
      aUnitCodes = this.CheckSiLimited(aUnitCodes, arg);

      UnitList ul = new UnitList(UnitList.Table.HART, arg.Context.DeviceTypeId);
      for (int i = 0; i < aUnitCodes.Length; i++)
      {
        retval.Items.Add(new SelctionListItem(aUnitCodes[i], ul.Unit(aUnitCodes[i])));
      }
      return retval;
    }

    /// <summary>
    /// MaxEnum mode uses PvUnitListMaxEnum; otherwise massFlow and weighScale get MassFlowUnitList,
    /// and every other application falls back to AdjustmentUnitList. For example, weighScale yields
    /// the 19 mass-flow codes here, where AdjustmentUnitList would give it the 18 weigh-scale
    /// codes.
    /// </summary>
    [DtmFunctionAttribute("26 --2--")]
    [UsedVariables("ApplicationTypeSel")]
    [UsedFunctions("PvUnitListMaxEnum,MassFlowUnitList,AdjustmentUnitList")]
    [DDExportableUnitList]
    public SelectionList PvUnitList(DtmMethodArgument arg)
    {
      SelectionList retval = new SelectionList();

      if (arg.GenerateMaxEnumList)
      {
        retval = PvUnitListMaxEnum(arg);           
      }
      else
      {
        switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
        {
          case (int)Applications.massFlow:
          case (int)Applications.weighScale:
            retval = this.MassFlowUnitList(arg);
            break;
          default:
            // Reached only with GenerateMaxEnumList false, so AdjustmentUnitList takes its
            // application switch and applies CheckListSiLimited; the mass-flow branch above gets
            // only CheckSiLimited.
            retval = this.AdjustmentUnitList(arg);
            break;

        }
      }
      return retval;
	  }

    /// <summary>
    /// The AdjustmentUnitListMaxEnum codes plus 0x46, 0x47 and 0x48 from MassFlowUnitList,
    /// ascending, 46 codes, covering every code PvUnitList can return outside MaxEnum mode.
    /// </summary>
    [DtmFunctionAttribute("27 --2--")]
    [UsedVariables("")]
    [UsedFunctions("CheckSiLimited")]
    public SelectionList PvUnitListMaxEnum(DtmMethodArgument arg)
    {
      // Device without configuration will only contain (MaxEnum)Units with SI
      SelectionList retval = new SelectionList();

      int[] aUnitCodes = new int[0];
      aUnitCodes = new int[] {0x2c, 0x2d, 0x2f, 0x30, 0x31, 0x39, 0x46, 0x47, 0x48, 0x49, 0x4a, 0x4b, 0x4c, 0x4d, 0x4e, 0x4f, 0x50, 0x51, 0x52, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x5a, 0x5b, 0x5c, 0x5d, 0x5e, 0x5f, 0x60, 0x61, 0x62, 0x63, 0x65, 0x66, 0x67, 0x68, 0x69, 0x6a, 0xac, 0xf6, 0xf7, 0xf8, 0xf9 };
      aUnitCodes = this.CheckSiLimited(aUnitCodes, arg);

      UnitList ul = new UnitList(UnitList.Table.HART, arg.Context.DeviceTypeId);
      for (int i = 0; i < aUnitCodes.Length; i++)
      {
        retval.Items.Add(new SelctionListItem(aUnitCodes[i], ul.Unit(aUnitCodes[i])));
      }
      return retval;
    }

    /// <summary>
    /// Diameter units: the level codes without 0x39, with the HART table built without a device
    /// type id.
    /// </summary>
    [DtmFunctionAttribute("29 --2--")]
    [UsedVariables("")]
    [UsedFunctions("CheckSiLimited")]
    [DDExportableUnitList]
    public SelectionList DiameterUnitList(DtmMethodArgument arg)
    {
      // Device without configuration will only contain (MaxEnum)Units with SI
      SelectionList retval = new SelectionList();

      int[] aUnitCodes = new int[0];
      aUnitCodes = new int[] { 0x31, 0x30, 0x2d, 0x2f, 0x2c };
      aUnitCodes = this.CheckSiLimited(aUnitCodes, arg);

      UnitList ul = new UnitList(UnitList.Table.HART);
      for (int i = 0; i < aUnitCodes.Length; i++)
      {
        retval.Items.Add(new SelctionListItem(aUnitCodes[i], ul.Unit(aUnitCodes[i])));
      }
      return retval;
    }

    /// <summary>
    /// Overrides the totalizer list with five fixed codes, read through a HART table built without
    /// a device type id.
    /// </summary>
    [DtmFunctionAttribute("Einheitenliste für den Summenzähler")]
    [UsedVariables("")]
    [UsedFunctions("CheckSiLimited")]
    [DDExportableUnitList]
    public override SelectionList TotalizerUnitList(DtmMethodArgument arg)
    {
      // Device without configuration will only contain (MaxEnum)Units with SI
      SelectionList retval = new SelectionList();
      int[] aUnitCodes = new int[0];
      aUnitCodes = new int[] {0x3d, 0x3e, 0x3f, 0x40, 0x41};
      aUnitCodes = this.CheckSiLimited(aUnitCodes, arg);

      UnitList ul = new UnitList(UnitList.Table.HART);
      for (int i = 0; i < aUnitCodes.Length; i++)
      {
        retval.Items.Add(new SelctionListItem(aUnitCodes[i], ul.Unit(aUnitCodes[i])));
      }
      return retval;
    }

    /// <summary>
    /// 11 codes with "L", else 10 without 0xac; these are the mass-flow adjustment codes minus
    /// 0x69.
    /// </summary>
    [DtmFunctionAttribute("Einheitenliste für den Summenzähler")]
    [UsedVariables("")]
    [UsedFunctions("CheckSiLimited")]
    [DDExportableUnitList]
    public SelectionList DensityContentrationUnitList(DtmMethodArgument arg)
    {
      SelectionList retval = new SelectionList();
      int[] aUnitCodes = new int[0];

      if (IsCompatibleVersion("L", arg.Variables))
          aUnitCodes = new int[] {0xac, 0x5c, 0x60, 0x5b, 0x5f, 0x61, 0x5e, 0x5d, 0x62, 0x63, 0x5a};
      else
          aUnitCodes = new int[] {0x5c, 0x60, 0x5b, 0x5f, 0x61, 0x5e, 0x5d, 0x62, 0x63, 0x5a};
      aUnitCodes = this.CheckSiLimited(aUnitCodes, arg);

      UnitList ul = new UnitList(UnitList.Table.HART);
      for (int i = 0; i < aUnitCodes.Length; i++)
      {
        retval.Items.Add(new SelctionListItem(aUnitCodes[i], ul.Unit(aUnitCodes[i])));
      }
      return retval;
    }

    #endregion
  }
}
