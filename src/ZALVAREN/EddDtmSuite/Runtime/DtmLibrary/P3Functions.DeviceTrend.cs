/*
 * Backs the device trend (measurement memory) settings pages and a few burst-message unit
 * displays. Most trend functions obtain the active P3Functions instance from the context's
 * function namespace and resolve device parameter names through its GetParName* methods.
 * PrePageDeviceTrendRecordedValues copies device parameters into the local DeviceTrend* page
 * variables. The visibility functions read those check variables, and the two PostPage methods
 * compute device values from them and write them back with SetOfflineValue. The page-open step
 * must therefore run before either close step. Each path that changes the triggered value then
 * recomputes TrendTriggerUnit through TrendTriggerUnitCode.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Windows.Forms;
using System.Drawing.Design;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
public partial class P3Functions : DtmMethodsBase
{
    /// <summary>
    /// Returns 0 for every primaryVariable. The method is virtual, so a derived function set can
    /// supply its own trigger class.
    /// </summary>
    [DtmFunction("Ermitteln der Burstmode Trigger Class")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public virtual int GetTriggerClass(DtmMethodArgument arg, int primaryVariable)
    {
        // The local is never changed, so the result is 0.
        int x = 0;

        return x;
    }

    /// <summary>
    /// Like GetTriggerClass, this returns 0 for any input and reads no variables. A derived class
    /// can override it.
    /// </summary>
    [DtmFunction("Ermitteln der Trigger Class")]
    [UsedVariables("DeviceUnits_PhysicalValueUnit,Level_Scaling_ScalingUnit,DeviceUnits_TemperatureUnit")]
    [UsedFunctions("")]
    public virtual int GetTriggerUnit(DtmMethodArgument arg, int primaryVariable)
    {
        int x = 0;
        
        return x;
    }

    /// <summary>
    /// Converts the stored units code of burst message 0 into a unit text for display only; nothing
    /// is written back.
    /// </summary>
    [DtmFunction("HART Burst Msg 0: Nur zur Kontrolle: Einheit für den TriggerLevel anzeigen")]
    [UsedVariables("HartBurstModeControl_Msg0_UnitsCode")]
    [UsedFunctions("")]
    public String TriggerUnitMsg0ValueFunction( DtmMethodArgument arg)
    {
        // The unit table is chosen by the device type data, so the same code can give a different
        // text for another table selection.
        UnitList    units = new UnitList(arg.Context.TypeData.UnitTableSelection);

        // The integer code is passed to UnitList.Unit as is. The result is whatever text that
        // table holds for the code.
        return units.Unit(arg.Variables.GetVariable("HartBurstModeControl_Msg0_UnitsCode").ValueInt);
    }

    /// <summary>
    /// Same lookup as the message 0 variant, but reads the message 1 units code.
    /// </summary>
    [DtmFunction("HART Burst Msg 1: Nur zur Kontrolle: Einheit für den TriggerLevel anzeigen")]
    [UsedVariables("HartBurstModeControl_Msg1_UnitsCode")]
    [UsedFunctions("")]
    public String TriggerUnitMsg1ValueFunction( DtmMethodArgument arg)
    {
        UnitList units = new UnitList(arg.Context.TypeData.UnitTableSelection);

        return units.Unit(arg.Variables.GetVariable("HartBurstModeControl_Msg1_UnitsCode").ValueInt);
    }

    /// <summary>
    /// Same lookup as the message 0 variant, but reads the message 2 units code.
    /// </summary>
    [DtmFunction("HART Burst Msg 2: Nur zur Kontrolle: Einheit für den TriggerLevel anzeigen")]
    [UsedVariables("HartBurstModeControl_Msg2_UnitsCode")]
    [UsedFunctions("")]
    public String TriggerUnitMsg2ValueFunction( DtmMethodArgument arg)
    {
        UnitList    units = new UnitList(arg.Context.TypeData.UnitTableSelection);

        return units.Unit(arg.Variables.GetVariable("HartBurstModeControl_Msg2_UnitsCode").ValueInt);
    }

    /// <summary>
    /// Builds the two comparison choices for a start or stop condition. The keys are the strings
    /// "0" and "1", with the operator symbols as labels.
    /// </summary>
    [DtmFunction("")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [DDExportableList]
    public SelectionList TrendStartStopCondition(DtmMethodArgument arg)
    {
        // A new list is built on every call, so callers can't share or alter a cached instance.
        SelectionList list = new SelectionList();

        list.Items.Add(new SelctionListItem("0","<"));
        list.Items.Add(new SelctionListItem("1",">"));

        return list;
    }

    /// <summary>
    /// Offers three record modes with keys 0, 1 and 2. These are the same numbers the page-open
    /// switch reads and PostPageDeviceTrendConditionValues writes. Labels come from the text
    /// dictionary by id.
    /// </summary>
    [DtmFunction("")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [DDExportableList]
    public SelectionList TrendRecordMode(DtmMethodArgument arg)
    {
        SelectionList list = new SelectionList();

        list.Items.Add(new SelctionListItem("0",arg.Dictionary.Text("6263")));
        list.Items.Add(new SelctionListItem("1",arg.Dictionary.Text("6262")));
        list.Items.Add(new SelctionListItem("2",arg.Dictionary.Text("author_sId_466")));

        return list;
    }

    /// <summary>
    /// Overrides the base answer so that this function set's trend is shown as a P3 trend.
    /// </summary>
    [DtmFunction("Trend/Messwertspeicher wird als P3-Trend angezeigt")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public override bool ShowAsP3Trend()
    { return true; }

    /// <summary>
    /// After the trigger unit code is edited, this copies the page's condition-based value into the
    /// triggered-value record setting and then stores a freshly computed trigger unit. It calls
    /// TrendTriggerUnitCode on this instance, not on the namespace-resolved one.
    /// </summary>
    [DtmFunction("")]
    [UsedVariables("TrendBaseRecordSettings_TriggeredValue,DeviceTrendConditionBasedValue,TrendTriggerUnit")]
    [UsedFunctions("TrendTriggerUnitCode")]
    public void PostEditTrendTriggerUnitCode(DtmMethodArgument arg)
    {
        // The triggered value is written before the unit is recomputed on the next line.
        arg.Variables.GetVariable("TrendBaseRecordSettings_TriggeredValue").SetOfflineValue(arg.Variables.GetVariable("DeviceTrendConditionBasedValue").ValueInt);
        arg.Variables.GetVariable("TrendTriggerUnit").SetOfflineValue(TrendTriggerUnitCode(arg));
    }

    /// <summary>
    /// Each of the fourteen numbered label functions passes its fixed 1-based number to
    /// DeviceTrendRecordedValueLabel. Adding a checkbox means adding a wrapper with the next
    /// number.
    /// </summary>
    [DtmFunction("LabelId des angezeigten Messwert 1 auf Seite Gerätetrendeinstellungen")]
    [UsedVariables("")]
    [UsedFunctions("DeviceTrendRecordedValueLabel")]
    public string DeviceTrendRecordedValue1Label(DtmMethodArgument arg)
    {
        // The number is 1-based; DeviceTrendRecordedValueLabel subtracts one to index the list.
        return DeviceTrendRecordedValueLabel(arg, 1);
    }

    [DtmFunction("LabelId des angezeigten Messwert 2 auf Seite Gerätetrendeinstellungen")]
    [UsedVariables("")]
    [UsedFunctions("DeviceTrendRecordedValueLabel")]
    public string DeviceTrendRecordedValue2Label(DtmMethodArgument arg)
    {
        return DeviceTrendRecordedValueLabel(arg, 2);
    }

    [DtmFunction("LabelId des angezeigten Messwert 3 auf Seite Gerätetrendeinstellungen")]
    [UsedVariables("")]
    [UsedFunctions("DeviceTrendRecordedValueLabel")]
    public string DeviceTrendRecordedValue3Label(DtmMethodArgument arg)
    {
        return DeviceTrendRecordedValueLabel(arg, 3);
    }

    [DtmFunction("LabelId des angezeigten Messwert 4 auf Seite Gerätetrendeinstellungen")]
    [UsedVariables("")]
    [UsedFunctions("DeviceTrendRecordedValueLabel")]
    public string DeviceTrendRecordedValue4Label(DtmMethodArgument arg)
    {
        return DeviceTrendRecordedValueLabel(arg, 4);
    }

    [DtmFunction("LabelId des angezeigten Messwert 5 auf Seite Gerätetrendeinstellungen")]
    [UsedVariables("")]
    [UsedFunctions("DeviceTrendRecordedValueLabel")]
    public string DeviceTrendRecordedValue5Label(DtmMethodArgument arg)
    {
        return DeviceTrendRecordedValueLabel(arg, 5);
    }

    [DtmFunction("LabelId des angezeigten Messwert 6 auf Seite Gerätetrendeinstellungen")]
    [UsedVariables("")]
    [UsedFunctions("DeviceTrendRecordedValueLabel")]
    public string DeviceTrendRecordedValue6Label(DtmMethodArgument arg)
    {
        return DeviceTrendRecordedValueLabel(arg, 6);
    }

    [DtmFunction("LabelId des angezeigten Messwert 7 auf Seite Gerätetrendeinstellungen")]
    [UsedVariables("")]
    [UsedFunctions("DeviceTrendRecordedValueLabel")]
    public string DeviceTrendRecordedValue7Label(DtmMethodArgument arg)
    {
        return DeviceTrendRecordedValueLabel(arg, 7);
    }

    [DtmFunction("LabelId des angezeigten Messwert 8 auf Seite Gerätetrendeinstellungen")]
    [UsedVariables("")]
    [UsedFunctions("DeviceTrendRecordedValueLabel")]
    public string DeviceTrendRecordedValue8Label(DtmMethodArgument arg)
    {
        return DeviceTrendRecordedValueLabel(arg, 8);
    }

    [DtmFunction("LabelId des angezeigten Messwert 9 auf Seite Gerätetrendeinstellungen")]
    [UsedVariables("")]
    [UsedFunctions("DeviceTrendRecordedValueLabel")]
    public string DeviceTrendRecordedValue9Label(DtmMethodArgument arg)
    {
        return DeviceTrendRecordedValueLabel(arg, 9);
    }

    [DtmFunction("LabelId des angezeigten Messwert 10 auf Seite Gerätetrendeinstellungen")]
    [UsedVariables("")]
    [UsedFunctions("DeviceTrendRecordedValueLabel")]
    public string DeviceTrendRecordedValue10Label(DtmMethodArgument arg)
    {
        return DeviceTrendRecordedValueLabel(arg, 10);
    }

    [DtmFunction("LabelId des angezeigten Messwert 11 auf Seite Gerätetrendeinstellungen")]
    [UsedVariables("")]
    [UsedFunctions("DeviceTrendRecordedValueLabel")]
    public string DeviceTrendRecordedValue11Label(DtmMethodArgument arg)
    {
        return DeviceTrendRecordedValueLabel(arg, 11);
    }

    [DtmFunction("LabelId des angezeigten Messwert 12 auf Seite Gerätetrendeinstellungen")]
    [UsedVariables("")]
    [UsedFunctions("DeviceTrendRecordedValueLabel")]
    public string DeviceTrendRecordedValue12Label(DtmMethodArgument arg)
    {
        return DeviceTrendRecordedValueLabel(arg, 12);
    }

    [DtmFunction("LabelId des angezeigten Messwert 13 auf Seite Gerätetrendeinstellungen")]
    [UsedVariables("")]
    [UsedFunctions("DeviceTrendRecordedValueLabel")]
    public string DeviceTrendRecordedValue13Label(DtmMethodArgument arg)
    {
        return DeviceTrendRecordedValueLabel(arg, 13);
    }

    [DtmFunction("LabelId des angezeigten Messwert 14 auf Seite Gerätetrendeinstellungen")]
    [UsedVariables("")]
    [UsedFunctions("DeviceTrendRecordedValueLabel")]
    public string DeviceTrendRecordedValue14Label(DtmMethodArgument arg)
    {
        return DeviceTrendRecordedValueLabel(arg, 14);
    }

    /// <summary>
    /// Returns the label of the recorded-value list item that belongs to checkbox number mwNo. For
    /// example, mwNo 3 reads Items[2]. mwNo must lie between 1 and the number of items in the list.
    /// </summary>
    [DtmFunction("Sichtbarkeit angezeigter Messwert x auf Seite Gerätetrendeinstellungen")]
    [UsedVariables("")]
    [UsedFunctions("TrendRecordedValuesList")]
    public string DeviceTrendRecordedValueLabel(DtmMethodArgument arg, int mwNo)
    {
        // The functions object is looked up by namespace so that the active function set's
        // TrendRecordedValuesList is used. The cast fails if the registered object is not a
        // P3Functions.
        P3Functions Func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
        SelectionList list = Func.TrendRecordedValuesList(arg);

        return list.Items[mwNo - 1].Label;
    }

    /// <summary>
    /// The sample-time controls are shown when the check variable is nonzero, not only when it
    /// equals 1.
    /// </summary>
    [DtmFunction("Sichtbarkeit Zeitraster in Einstellungen Messwertspeicher (Gerät)")]
    [UsedVariables("DeviceTrendSampleTimeCheck")]
    [UsedFunctions("")]
    public bool DeviceTrendSampleTimeVisible(DtmMethodArgument arg)
    {
        return (arg.Variables.GetVariable("DeviceTrendSampleTimeCheck").ValueInt != 0);
    }

    /// <summary>
    /// Any nonzero value of the condition-based check shows the selection of values.
    /// </summary>
    [DtmFunction("Sichtbarkeit Auswahl Messwerte in Einstellungen Messwertspeicher (Gerät)")]
    [UsedVariables("DeviceTrendConditionBasedCheck")]
    [UsedFunctions("")]
    public bool DeviceTrendConditionBasedVisible(DtmMethodArgument arg)
    {
        return (arg.Variables.GetVariable("DeviceTrendConditionBasedCheck").ValueInt != 0);
    }

    /// <summary>
    /// Shown only when both checks are nonzero. For example, difference check 1 with
    /// condition-based check 0 stays hidden, so turning off condition-based recording also hides
    /// this part.
    /// </summary>
    [DtmFunction("Sichtbarkeit Messwertdifferenz in Einstellungen Messwertspeicher (Gerät)")]
    [UsedVariables("DeviceTrendConditionDifferenceCheck,DeviceTrendConditionBasedCheck")]
    [UsedFunctions("")]
    public bool DeviceTrendConditionDifferenceVisible(DtmMethodArgument arg)
    {
        return (arg.Variables.GetVariable("DeviceTrendConditionDifferenceCheck").ValueInt != 0 
            && arg.Variables.GetVariable("DeviceTrendConditionBasedCheck").ValueInt != 0);
    }

    /// <summary>
    /// The start conditions follow the same two-check rule as the difference field.
    /// </summary>
    [DtmFunction("Sichtbarkeit Startbedingungen in Einstellungen Messwertspeicher (Gerät)")]
    [UsedVariables("DeviceTrendConditionStartCheck,DeviceTrendConditionBasedCheck")]
    [UsedFunctions("")]
    public bool DeviceTrendConditionStartVisible(DtmMethodArgument arg)
    {
        return (arg.Variables.GetVariable("DeviceTrendConditionStartCheck").ValueInt != 0 
            && arg.Variables.GetVariable("DeviceTrendConditionBasedCheck").ValueInt != 0);
    }

    /// <summary>
    /// The stop conditions likewise need both their own check and the condition-based check.
    /// </summary>
    [DtmFunction("Sichtbarkeit Stoppbedingungen in Einstellungen Messwertspeicher (Gerät)")]
    [UsedVariables("DeviceTrendConditionStopCheck,DeviceTrendConditionBasedCheck")]
    [UsedFunctions("")]
    public bool DeviceTrendConditionStopVisible(DtmMethodArgument arg)
    {
        return (arg.Variables.GetVariable("DeviceTrendConditionStopCheck").ValueInt != 0
            && arg.Variables.GetVariable("DeviceTrendConditionBasedCheck").ValueInt != 0);
    }

    /// <summary>
    /// Runs when the device trend assistant opens and fills the local page variables from the
    /// current device parameters. It splits the recorded-values bitmask into one checkbox per list
    /// item, turns the record mode into three checks, and copies trigger, difference, sample time,
    /// start, stop and memory settings. It returns true.
    /// </summary>
    [DtmFunction("Beim Öffnen des Assistenten für Messwertspeicher (Gerät) lokale Parameter setzen")]
    [UsedVariables("DeviceTrendSampleTimeCheck,DeviceTrendConditionBasedCheck,DeviceTrendConditionDifferenceCheck," +
    "DeviceTrendConditionBasedValue,DeviceTrendConditionDifferenceValue,DeviceTrendSampleTimeValue,DeviceTrendConditionStartCheck," +
    "DeviceTrendConditionStartCondition,DeviceTrendConditionStartValue,DeviceTrendConditionStopCheck,DeviceTrendConditionStopCondition,DeviceTrendConditionStopValue")]
    [UsedFunctions("TrendRecordedValuesList,GetParNameTrendRecordedValues,GetParNameTrendRecordMode")]
    public bool PrePageDeviceTrendRecordedValues(DtmMethodArgument arg)
    {
        P3Functions Func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
        SelectionList list = Func.TrendRecordedValuesList(arg);
        // The device parameter holds a bitmask whose bits are the NumValue of the list items.
        int value = arg.Variables.GetVariable(Func.GetParNameTrendRecordedValues()).ValueInt;
        // The index starts at -1 because it is incremented before use, so the first item maps to
        // DeviceTrendRecordedValue1.
        int index = -1;

        foreach (SelctionListItem item in list.Items)
        {
            index++;
            // For example, an item with NumValue 4 and a stored mask of 6 gives 4 & 6 = 4, so its
            // box is ticked. With a mask of 1 it gives 0, so its box is cleared.
            if ((item.NumValue & value) != 0)
            {
                // A checkbox whose bit is set is ticked here; one whose bit is clear is
                // cleared below.
                arg.Variables.GetVariable("DeviceTrendRecordedValue" + (index + 1).ToString()).ValueInt = 1;
            }
            else
            {
                arg.Variables.GetVariable("DeviceTrendRecordedValue" + (index + 1).ToString()).ValueInt = 0;
            }
        }

        // Record mode 0 ticks only sample time, mode 1 ticks condition-based and difference, and
        // mode 2 ticks all three. This is the inverse of the mode computation in
        // PostPageDeviceTrendConditionValues.
        switch (arg.Variables.GetVariable(Func.GetParNameTrendRecordMode()).ValueInt)
        {
            case 0:
                arg.Variables.GetVariable("DeviceTrendSampleTimeCheck").ValueInt = 1;
                arg.Variables.GetVariable("DeviceTrendConditionBasedCheck").ValueInt = 0;
                arg.Variables.GetVariable("DeviceTrendConditionDifferenceCheck").ValueInt = 0;
                break;
            case 1:
                arg.Variables.GetVariable("DeviceTrendSampleTimeCheck").ValueInt = 0;
                arg.Variables.GetVariable("DeviceTrendConditionBasedCheck").ValueInt = 1;
                arg.Variables.GetVariable("DeviceTrendConditionDifferenceCheck").ValueInt = 1;
                break;
            case 2:
                arg.Variables.GetVariable("DeviceTrendSampleTimeCheck").ValueInt = 1;
                arg.Variables.GetVariable("DeviceTrendConditionBasedCheck").ValueInt = 1;
                arg.Variables.GetVariable("DeviceTrendConditionDifferenceCheck").ValueInt = 1;
                break;
            // Any other mode value is treated like mode 0, so the page opens with only sample time
            // ticked.
            default:
                arg.Variables.GetVariable("DeviceTrendSampleTimeCheck").ValueInt = 1;
                arg.Variables.GetVariable("DeviceTrendConditionBasedCheck").ValueInt = 0;
                arg.Variables.GetVariable("DeviceTrendConditionDifferenceCheck").ValueInt = 0;
                break;
        }

        // Integer parameters are copied through ValueInt and the difference and trigger values
        // through ValueDbl. Both close steps read the page variables back with the same accessor
        // types.
        arg.Variables.GetVariable("DeviceTrendConditionBasedValue").ValueInt = arg.Variables.GetVariable(Func.GetParNameTrendTriggeredValue()).ValueInt;
        arg.Variables.GetVariable("DeviceTrendConditionDifferenceValue").ValueDbl = arg.Variables.GetVariable(Func.GetParNameTrendValueDifference()).ValueDbl;
        arg.Variables.GetVariable("DeviceTrendSampleTimeValue").ValueInt = arg.Variables.GetVariable(Func.GetParNameTrendSampleTimeMs()).ValueInt;
        arg.Variables.GetVariable("DeviceTrendConditionStartCheck").ValueInt = arg.Variables.GetVariable(Func.GetParNameTrendStartTrigger()).ValueInt;
        arg.Variables.GetVariable("DeviceTrendConditionStartCondition").ValueInt = arg.Variables.GetVariable(Func.GetParNameTrendStartTriggerCondition()).ValueInt;
        arg.Variables.GetVariable("DeviceTrendConditionStartValue").ValueDbl = arg.Variables.GetVariable(Func.GetParNameTrendStartTriggerValue()).ValueDbl;
        arg.Variables.GetVariable("DeviceTrendConditionStopCheck").ValueInt = arg.Variables.GetVariable(Func.GetParNameTrendStopTrigger()).ValueInt;
        arg.Variables.GetVariable("DeviceTrendConditionStopCondition").ValueInt = arg.Variables.GetVariable(Func.GetParNameTrendStopTriggerCondition()).ValueInt;
        arg.Variables.GetVariable("DeviceTrendConditionStopValue").ValueDbl = arg.Variables.GetVariable(Func.GetParNameTrendStopTriggerValue()).ValueDbl;
        arg.Variables.GetVariable("DeviceTrendMemoryCheck").ValueInt = arg.Variables.GetVariable(Func.GetParNameTrendStopMemoryFull()).ValueInt;
        // The method always reports success, even when a mode value falls to the default branch.
        return true;
    }

    /// <summary>
    /// Runs when the assistant closes. It rebuilds the recorded-values bitmask from the checkboxes,
    /// checks the chosen triggered value against its list, stores both as device parameters, and
    /// recomputes the trigger unit.
    /// </summary>
    [DtmFunction("Beim Schließen des Assistenten für Messwertspeicher (Gerät) Änderungen in  Gerätparameter übernehmen")]
    [UsedVariables("DeviceTrendConditionBasedValue,TrendTriggerUnit")]
    [UsedFunctions("TrendRecordedValuesList,GetParNameTrendRecordedValues,GetParNameTrendTriggeredValue,TrendTriggerUnitCode")]
    public bool PostPageDeviceTrendRecordedValues(DtmMethodArgument arg)
    {
        P3Functions Func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
        SelectionList list = Func.TrendRecordedValuesList(arg);
        int bitmask = 0;
        int val = 0;
        // Unlike the open step, the index starts at 0 and is incremented before use. Both loops
        // still map the first item to DeviceTrendRecordedValue1.
        int index = 0;
        foreach (SelctionListItem item in list.Items)
        {
            index++;
            if (arg.Variables.GetVariable("DeviceTrendRecordedValue" + (index).ToString()).ValueInt != 0)
            {
                // For example, boxes 1 and 3 ticked on items with NumValue 1 and 4 give a bitmask
                // of 1 | 4 = 5.
                bitmask |= item.NumValue;
            }
        }
        // The list's NumValue fields define the bit layout, so reordering the list changes which
        // checkbox sets which bit.
        arg.Variables.GetVariable(Func.GetParNameTrendRecordedValues()).SetOfflineValue(bitmask);

        list = Func.TrendTriggeredValueList(arg);
        // -1 marks that no list item matched the page value.
        val = -1;
        foreach (SelctionListItem item in list.Items)
        {
            // If several items share the value, the last match wins. All matches carry the same
            // number, so the result is the same.
            if (arg.Variables.GetVariable("DeviceTrendConditionBasedValue").ValueInt == item.NumValue)
            {
                val = item.NumValue;
            }
        }
        // A value not in the list falls back to the first item. For example, a page value of 7
        // with a list starting at item 2 stores 2. The list must not be empty here.
        if (val == -1)
            val = list.Items[0].NumValue;
        // The page variable is written back too, so it shows the value that was actually stored.
        arg.Variables.GetVariable("DeviceTrendConditionBasedValue").SetOfflineValue(val);
        arg.Variables.GetVariable(Func.GetParNameTrendTriggeredValue()).SetOfflineValue(arg.Variables.GetVariable("DeviceTrendConditionBasedValue").ValueInt);
        
        // The unit is recomputed after the triggered value has been stored, so it matches the new
        // selection.
        arg.Variables.GetVariable("TrendTriggerUnit").ValueInt = Func.TrendTriggerUnitCode(arg);

        return true;
    }

    /// <summary>
    /// Turns the three page checks into a record mode and writes the mode, sample time, triggered
    /// value, difference, start and stop settings and memory-full flag to the device parameters. It
    /// then recomputes the trigger unit and returns true.
    /// </summary>
    [DtmFunction("Beim Schließen des Assistenten für Messwertspeicher (Gerät) Änderungen in  Gerätparameter übernehmen")]
    [UsedVariables("DeviceTrendConditionBasedCheck,DeviceTrendConditionDifferenceCheck,DeviceTrendSampleTimeCheck,DeviceTrendSampleTimeValue" +
    "DeviceTrendConditionBasedValue,DeviceTrendConditionDifferenceValue,DeviceTrendConditionStartCondition,DeviceTrendConditionStartValue,DeviceTrendConditionStopCheck,DeviceTrendConditionStopCondition,DeviceTrendConditionStopValue,DeviceTrendMemoryCheck")]
    [UsedFunctions("GetParNameTrendRecordMode,GetParNameTrendSampleTimeMs,GetParNameTrendTriggeredValue,GetParNameTrendValueDifference,GetParNameTrendStartTrigger,GetParNameTrendStartTriggerCondition,GetParNameTrendStartTriggerValue,GetParNameTrendStopTrigger,GetParNameTrendStopTriggerCondition,GetParNameTrendStopTriggerValue,GetParNameTrendStopMemoryFull")]
    public bool PostPageDeviceTrendConditionValues(DtmMethodArgument arg)
    {
        P3Functions Func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
        int trendRecordMode = 0;

        // Mode 1 needs both checks to equal exactly 1, whereas the visibility functions accept any
        // nonzero value.
        if (arg.Variables.GetVariable("DeviceTrendConditionBasedCheck").ValueInt == 1
            && arg.Variables.GetVariable("DeviceTrendConditionDifferenceCheck").ValueInt == 1)
        {
            trendRecordMode = 1;
        }
        // Trace: condition-based and difference only gives 1; those plus sample time give 2;
        // sample time alone gives 0. With no box ticked, or condition-based without difference,
        // the mode stays at its default of 0.
        if (arg.Variables.GetVariable("DeviceTrendSampleTimeCheck").ValueInt != 0)
        {
            if (trendRecordMode == 1)
                trendRecordMode = 2;
            else
                trendRecordMode = 0;
        }

        arg.Variables.GetVariable(Func.GetParNameTrendRecordMode()).SetOfflineValue(trendRecordMode);
        arg.Variables.GetVariable(Func.GetParNameTrendSampleTimeMs()).SetOfflineValue(arg.Variables.GetVariable("DeviceTrendSampleTimeValue").ValueInt);
        arg.Variables.GetVariable(Func.GetParNameTrendTriggeredValue()).SetOfflineValue(arg.Variables.GetVariable("DeviceTrendConditionBasedValue").ValueInt);
        // The difference is read through ValueDbl, the same way the page-open step filled this
        // variable.
        arg.Variables.GetVariable(Func.GetParNameTrendValueDifference()).SetOfflineValue(arg.Variables.GetVariable("DeviceTrendConditionDifferenceValue").ValueDbl);
        // Start and stop settings are copied only while condition-based recording is ticked.
        if (arg.Variables.GetVariable("DeviceTrendConditionBasedCheck").ValueInt != 0)
        {
            arg.Variables.GetVariable(Func.GetParNameTrendStartTrigger()).SetOfflineValue(arg.Variables.GetVariable("DeviceTrendConditionStartCheck").ValueInt);
            arg.Variables.GetVariable(Func.GetParNameTrendStartTriggerCondition()).SetOfflineValue(arg.Variables.GetVariable("DeviceTrendConditionStartCondition").ValueInt);
            arg.Variables.GetVariable(Func.GetParNameTrendStartTriggerValue()).SetOfflineValue(arg.Variables.GetVariable("DeviceTrendConditionStartValue").ValueDbl);
            arg.Variables.GetVariable(Func.GetParNameTrendStopTrigger()).SetOfflineValue(arg.Variables.GetVariable("DeviceTrendConditionStopCheck").ValueInt);
            arg.Variables.GetVariable(Func.GetParNameTrendStopTriggerCondition()).SetOfflineValue(arg.Variables.GetVariable("DeviceTrendConditionStopCondition").ValueInt);
            arg.Variables.GetVariable(Func.GetParNameTrendStopTriggerValue()).SetOfflineValue(arg.Variables.GetVariable("DeviceTrendConditionStopValue").ValueDbl);
        }
        else
        {
            // Otherwise both triggers are switched off, and their conditions and values on the
            // device are left as they were.
            arg.Variables.GetVariable(Func.GetParNameTrendStartTrigger()).SetOfflineValue(0);
            arg.Variables.GetVariable(Func.GetParNameTrendStopTrigger()).SetOfflineValue(0);
        }
        // The memory-full flag is written whatever the recording mode.
        arg.Variables.GetVariable(Func.GetParNameTrendStopMemoryFull()).SetOfflineValue(arg.Variables.GetVariable("DeviceTrendMemoryCheck").ValueInt);

        // The trigger unit is recomputed last, after the triggered value was written above.
        arg.Variables.GetVariable("TrendTriggerUnit").ValueInt = Func.TrendTriggerUnitCode(arg);
        return true;
    }

    /// <summary>
    /// Whenever the condition-based value is edited, the trigger unit is recomputed through the
    /// namespace-resolved function set. This keeps TrendTriggerUnit in step with the selected
    /// value.
    /// </summary>
    [DtmFunction("Beim Ändern des Messwertes muss die Einheit neu ermittelt werden")]
    [UsedVariables("TrendTriggerUnit")]
    [UsedFunctions("TrendTriggerUnitCode")]
    public void PostEditDeviceTrendConditionBasedValue(DtmMethodArgument arg)
    {
        P3Functions Func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
        arg.Variables.GetVariable("TrendTriggerUnit").ValueInt = Func.TrendTriggerUnitCode(arg);
    }
}
}
