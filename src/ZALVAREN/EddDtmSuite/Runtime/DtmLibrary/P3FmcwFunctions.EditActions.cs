/*
 * Provides the FMCW-specific overrides and edit hooks of P3FmcwFunctions. These cover unit lookup
 * for dynamic variables, decimal formatting, the variable names to refresh for each GUI page, SI
 * unit and WHG checks, and pre/post edit actions for scaling, simulation, false-signal suppression
 * and the linearization wizard. Most methods read and write device variables through the Variables
 * collection of the DtmMethodArgument. Several methods branch on the bus type or sub id parsed
 * from Context.DeviceTypeId. PrePageFadingOutRange and PostPageFadingOutRange work as a pair
 * around one wizard page: each builds a LinTabManager from the current variables, and the post
 * method converts the edited range back and saves it with SaveLinTabManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.VvoMessageBox;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>  Abgeleitetes Function-Objekt für P3 FMCW Devices  </summary>
    public partial class P3FmcwFunctions : P3Functions
    {

        /// <summary>
        /// Gets the unit code for the primary variable by passing the device variable code
        /// currently mapped to the PV, as its string value, to DeviceVariableCodeUnit.
        /// </summary>
        [DtmFunction("")]            
        [UsedVariables("HartDynamicVariableChannel_DeviceVariableCodeForPV")]        
        [UsedFunctions("DeviceVariableCodeUnit")]
        public override int DeviceVariableCodeForPVUnit(DtmMethodArgument arg)
        {
            return DeviceVariableCodeUnit(arg, arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForPV").ValueStr);
        }


        /// <summary>
        /// Same lookup as the PV variant, but for the device variable code mapped to the secondary
        /// variable.
        /// </summary>
        [DtmFunction("")]            
        [UsedVariables("HartDynamicVariableChannel_DeviceVariableCodeForSV")]        
        [UsedFunctions("DeviceVariableCodeUnit")]
        public override int DeviceVariableCodeForSVUnit(DtmMethodArgument arg)
        {
            return DeviceVariableCodeUnit(arg, arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForSV").ValueStr);
        }


        /// <summary>
        /// Maps a device variable code string to a unit code. Codes "0" and "4" share the physical
        /// value unit, and "3", "5" and "14" each read their own unit variable. "1", "2" and every
        /// other string, including null, keep the starting value 57.
        /// </summary>
        [DtmFunction("")]            
        [UsedVariables("DeviceUnits_PhysicalValueUnit,Level_ScaledValue_Unit,Level_ReliabilityValue_Unit,ElectronicTemperatureValue_Unit")]        
        [UsedFunctions("")]
        public override int DeviceVariableCodeUnit(DtmMethodArgument arg, string id)
        {
            // Any id without a case returns this value; for example "6" gives 57.
            int iUnitcode = 57;     // dimensionslos

            // The match is on the exact string, so "04" or " 4" does not hit case "4".
            switch (id)
            {
                case "0":       // Abstand
                case "4":       // Füllhöhe
                    // Distance and level both report in the single physical value unit, so a
                    // change of DeviceUnits_PhysicalValueUnit affects both codes.
                    iUnitcode = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
                    break;
                case "1":       // Prozentwert
                case "2":       // Lin.Prozentw.                    
                    iUnitcode = 57; // dimensionslos
                    break;
                case "3":       // skaliert
                    iUnitcode = arg.Variables.GetVariable("Level_ScaledValue_Unit").ValueInt;
                    break;
                case "5":       // Messsicherheit
                    iUnitcode = arg.Variables.GetVariable("Level_ReliabilityValue_Unit").ValueInt;
                    break;
                case "14":       // Elektroniktemperatur                    
                    iUnitcode = arg.Variables.GetVariable("ElectronicTemperatureValue_Unit").ValueInt;
                    break;
            }
            return iUnitcode;
        }


        /// <summary>
        /// Returns true for exactly three unit parameter names, compared ordinally and
        /// case-sensitively; a null or any other name gives false.
        /// </summary>
        [DtmFunction("Parameter (Einheiten), die zum Auslesen der Schleppzeiger benötigt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsMinMaxUnitInfo(DtmMethodArgument arg, string parName)
        {
            if (parName == "Level_PhysicalDistanceAndHeightValues_Unit1" 
                || parName == "ElectronicTemperatureValue_Unit"
                || parName == "Level_ReliabilityValue_Unit")            
                return true;
            else
                return false;
        }


        /// <summary>
        /// Chooses the decimal places for scaled values. A pb device reads the out-scale decimal
        /// point of function block 1, 2 or 3, chosen by arg.BlockNo. An ff device keeps 3, and
        /// every other bus type reads Level_Scaling_DecimalPlacesDisplay.
        /// </summary>
        [DtmFunction("Formatierung für die angegebene Einheit")]
        [UsedVariables("Level_Scaling_DecimalPlacesDisplay")]
        [UsedFunctions("")]
        public override int FormatInfoScaling(DtmMethodArgument arg, int dzpStandard)
        {
            // 3 is returned whenever no branch assigns: a pb device with BlockNo 0 or 4, any ff
            // device, or any exception.
            int dzpSolution = 3;
            // Exceptions from parsing the device id or from a variable lookup are swallowed. The
            // failing assignment never completes, so the result stays 3.
            try
            {
                ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);  // Analyse der DeviceId aus Framework
                switch (devId.BusType)
                {
                    case ZalvarenSubDeviceId.BusTypes.pb:
                        switch (arg.BlockNo)
                        {
                            case 1:
                                dzpSolution = arg.Variables.GetVariable("PA_FB1_OutScale_DecPoint").ValueInt;
                                break;
                            case 2:
                                dzpSolution = arg.Variables.GetVariable("PA_FB2_OutScale_DecPoint").ValueInt;
                                break;
                            case 3:
                                dzpSolution = arg.Variables.GetVariable("PA_FB3_OutScale_DecPoint").ValueInt;
                                break;
                        }
                        break;
                    case ZalvarenSubDeviceId.BusTypes.ff:
                        break;
                    default:
                        dzpSolution = arg.Variables.GetVariable("Level_Scaling_DecimalPlacesDisplay").ValueInt;
                        break;
                }
            }
            catch
            { }
            return dzpSolution;
        }

     
        /// <summary> get chosen tabs for Dynamic variables </summary>
        private string[] DynVariablesListForSimulation(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);  // Analyse der DeviceId aus Framework
            ZalvarenSubDeviceId.BusTypes bustype = devId.BusType;

            ArrayList dynVariableNames = new ArrayList();          
            
            // Three enable/value pairs, for linear percent, percent and physical simulation, in a
            // fixed order for every device.
            dynVariableNames.Add("Level_SimulationLinPercent_Enable");
            dynVariableNames.Add("Level_SimulationLinPercent_Value");
            dynVariableNames.Add("Level_SimulationPercent_Enable");
            dynVariableNames.Add("Level_SimulationPercent_Value");
            dynVariableNames.Add("Level_SimulationPhysical_Enable");
            dynVariableNames.Add("Level_SimulationPhysical_Value");
            // ArrayList.ToArray(Type) returns an Array, so the cast is needed to hand back a typed
            // string[].
            return (string[])dynVariableNames.ToArray(typeof(string));
        }

        /// <summary>
        /// Builds the names to refresh for a GUI page in three stages. First comes a set chosen by
        /// pageId, then the simulation names when simuActive is set or the page is SimulationP3,
        /// then the trend item names when trendActive is set. Names are appended in that order and
        /// are not de-duplicated across stages.
        /// </summary>
        public override string[] DynVariablesListForPage(string pageId, DtmMethodArgument arg, bool simuActive, bool trendActive, Pages pages)
        {
            ArrayList dynVariableNames = new ArrayList();

            // Parameter für Memory-Viewer
            string echoStorageActivationStatus = GetParNameEchoStorageActivationStatus();
            // All five echo storage names are resolved through the GetParName helpers before the
            // switch, although only two pages use them.
            string echoStorageFirstEchoCurveTimes = GetParNameEchoStorageFirstEchoCurveTimes();
            string echoStorageLastEchoCurveTimes = GetParNameEchoStorageLastEchoCurveTimes();
            string echoStorageNumberRecordedEchoCurve = GetParNameEchoStorageNumberRecordedEchoCurve();
            string echoStorageComparisonEchoCurveTime_s = GetParNameEchoStorageComparisonEchoCurveTime_s();

            // pageId is matched exactly and case-sensitively; any unlisted id goes to the default
            // branch, which derives names from the page definition.
            switch (pageId)
            {
                case "MainView":
                    dynVariableNames.Add("NamurState");
                    dynVariableNames.Add("ZalvarenState");
                    break;
                case "MesswertGruppe":
                case "MesswertGruppeP4":
                case "DiagnoseGruppe":
                case "DiagnoseGruppeP4":
                case "DiagnosisPeakIndicator":
                case "MesswerteP3Fmcw":
                    // Measured-value and diagnosis group pages delegate to
                    // DynVariablesListForPageGroup with the same arguments and add its result
                    // unchanged.
                    dynVariableNames.AddRange(DynVariablesListForPageGroup(pageId, arg, simuActive, trendActive, pages));
                    break;

                case "MesswerteP3":
                    // Collects the item names of every nested list in the measured-value window
                    // list, and then the names from its Blocks, which is checked for null first.
                    MvItemInfoList mvWindowList = this.MeasValueWindowList(arg);
                    foreach (MvItemInfoList list1 in mvWindowList.Items)
                    {
                        foreach (MvItemInfo item in list1.Items)
                        {
                            dynVariableNames.Add(item.Name);
                        }
                    }
                    if (mvWindowList.Blocks != null)
                    {
                        foreach (MvItemInfoList block  in mvWindowList.Blocks)
                        {
                            // A block that is itself an MvItemInfo adds its own name. Any other
                            // block adds only its items' names, not its own.
                            if (block is MvItemInfo)
                                dynVariableNames.Add(block.Name);
                            else
                            {
                                foreach (MvItemInfo item in block.Items)
                                {
                                    dynVariableNames.Add(item.Name);
                                }
                            }
                        }
                    }
                    break;

                case "DiagnoseSensorP3":
                case "DiagnoseSensorP3Fmcw":
                    // Diagnosis pages add each block's own name followed by its item names; the
                    // Count check just skips blocks with no items.
                    MvItemInfoList diagWindowList = this.DiagnosisWindowList(arg);
                    foreach (MvItemInfoList list2 in diagWindowList.Blocks)
                    {
                        dynVariableNames.Add(list2.Name);
                        if (list2.Items.Count > 0)
                        {
                            foreach (MvItemInfo item in list2.Items)
                            {
                                dynVariableNames.Add(item.Name);
                            }
                        }
                    }
                    break;

                // Both trend page ids poll the same five trend status values.
                case "DeviceTrendStatusP3":
                case "DeviceTrend":
                    dynVariableNames.Add("TrendStatus_ActivationStatus");
                    dynVariableNames.Add("TrendStatus_MaxNumberRecordedDataSet");
                    dynVariableNames.Add("TrendStatus_NumberRecordedDataSet");
                    dynVariableNames.Add("TrendStatus_RecordFirstTime_s");
                    dynVariableNames.Add("TrendStatus_RecordLastTime_s");
                    break;

                // The echo storage status page polls four echo names; the comparison curve time is
                // added only on DeviceMemory.
                case "EchoCurveStorageStatusP3":
                    dynVariableNames.Add(echoStorageActivationStatus);
                    dynVariableNames.Add(echoStorageFirstEchoCurveTimes);
                    dynVariableNames.Add(echoStorageLastEchoCurveTimes);
                    dynVariableNames.Add(echoStorageNumberRecordedEchoCurve);
                    break;

                // DeviceMemory combines the five trend status names with all five echo storage
                // names.
                case "DeviceMemory":
                    dynVariableNames.Add("TrendStatus_ActivationStatus");
                    dynVariableNames.Add("TrendStatus_MaxNumberRecordedDataSet");
                    dynVariableNames.Add("TrendStatus_NumberRecordedDataSet");
                    dynVariableNames.Add("TrendStatus_RecordFirstTime_s");
                    dynVariableNames.Add("TrendStatus_RecordLastTime_s");
                    // Echo Curve 
                    dynVariableNames.Add(echoStorageActivationStatus);
                    dynVariableNames.Add(echoStorageFirstEchoCurveTimes);
                    dynVariableNames.Add(echoStorageLastEchoCurveTimes);
                    dynVariableNames.Add(echoStorageNumberRecordedEchoCurve);
                    dynVariableNames.Add(echoStorageComparisonEchoCurveTime_s);
                    break;

                // Adds nothing here; the simulation names are appended after the switch because
                // pageId equals SimulationP3.
                case "SimulationP3":
                    break;

                // Both pages only need the live distance/height value.
                case "Adjustment":
                case "StoersignalausblendungActionFmcw":
                    dynVariableNames.Add("Level_PhysicalDistanceAndHeightValues_Value1");
                    break;

                case "ErrorOverviewP3":
                    dynVariableNames.Add("StatusParamModifStorage_CurrentParameterModificationId");
                    dynVariableNames.Add("EventStorageStatus_CurrentEventId");
                    break;

                default:
                    // For any other page, every page entry with this name is scanned. A used
                    // variable is kept only if its parameter exists and has a Dynamic property
                    // constant of exactly "1". For example, a page using A (Dynamic "1") and B
                    // (Dynamic "0" or no property) yields just A.
                    List<string> newDyn = new List<string>();
                    foreach (Page p in pages.Items)
                    {
                        if (p.Name == pageId)
                        {
                            foreach (UsedVariable v in p.UsedVariables)
                            {
                                Parameter par = arg.ParameterList.Items.GetItemByName(v.Name);
                                if (par != null)
                                {
                                    ElementPropertyConst dynPara = par.PropertyList.GetItemByName("Dynamic") as ElementPropertyConst;
                                    if ((dynPara != null) && (dynPara.ConstValue == "1"))
                                    {
                                        newDyn.Add(v.Name);
                                    }
                                }
                            }
                        }
                    }

                    dynVariableNames.AddRange(newDyn);
                    break;
            }

            // SimulationP3 receives the simulation names even when simuActive is false; other
            // pages receive them only when it is true.
            if (simuActive || (pageId == "SimulationP3"))
                dynVariableNames.AddRange(DynVariablesListForSimulation(arg));

            if (trendActive)
            {               
                // Only the top-level items of MeasValueTrendList are added; nested lists and
                // blocks are not walked here.
                MvItemInfoList mvWindowListTrend = this.MeasValueTrendList(arg);
                foreach (MvItemInfo item in mvWindowListTrend.Items)
                {
                    dynVariableNames.Add(item.Name);
                }
            }
            return (string[])dynVariableNames.ToArray(typeof(string));
        }



        /// <summary> Prüft ob Parameteränderungsspeicher verfügbar ist </summary>
        [DtmFunction("Prüft ob Parameteränderungsspeicher verfügbar ist")]        
        [UsedVariables("")]        
        [UsedFunctions("")]
        public override bool CheckParameterChangeEventsSupported(DtmMethodArgument arg)
        {
            // Returns true unconditionally, without looking at arg.
            return true;
        }


        /// <summary> Elektroniktausch existiert für diesen Device-Type </summary> 
        [DtmFunction("Elektroniktausch existiert für diesen Device-Type")]        
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool HardwareExchangeSupported(DtmContext context)
        {
            // The answer comes from the vendor setting in the context, not from the device type or
            // its variables.
            return context.DtmVendor.HardwareExchangeFunction;
        }

        /// <summary>
        /// sel Wert für die Liste ermitteln
        /// </summary>
        [DtmFunction("")]            
        [UsedVariables("Level_Scaling_ScalingUnit,UnitGroup_ScalingUnitGroup")]        
        [UsedFunctions("ScalingUnitsList")]
        public override bool SetScalingUnitGroupSel(DtmMethodArgument arg)
        {
            // Searches scaling unit groups 0 to 9 for the current scaling unit code and stores the
            // group index in UnitGroup_ScalingUnitGroup. A unit found in no group stores 0. If
            // several groups contain it, the highest index wins because later matches overwrite
            // earlier ones; for example, a unit listed in groups 2 and 5 stores 5.
            int unitSelValue = 0;
            InstanceVariable varLevelScalingScalingUnit = arg.Variables.GetVariable("Level_Scaling_ScalingUnit");
            if (varLevelScalingScalingUnit == null)
            {
                // Without a scaling unit variable nothing is changed, but true is still returned.
                return true;
            }
            SelectionList sl = new SelectionList();

            // Einheitengruppe ermitteln
            for (int i = 0; i < 10; i++)
            {
                sl = ScalingUnitsList(arg, i);
                for (int j = 0; j < sl.Items.Count; j++)
                {
                    if (varLevelScalingScalingUnit.ValueInt == sl.Items[j].NumValue)
                        unitSelValue = i;
                }
            }
            InstanceVariable varScalingUnitGroup = arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup");
            // Status and Modified are reset so the derived group reads as fully loaded and
            // unmodified rather than as a user edit.
            varScalingUnitGroup.ValueInt = unitSelValue;
            varScalingUnitGroup.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            varScalingUnitGroup.Modified = 0;
            return true;
        }


        /// <summary>
        /// Auswahllisten für Kalibrierung holen
        /// </summary>
        [DtmFunction("")]            
        [UsedVariables("Level_Scaling_ScalingUnit,UnitGroup_ScalingUnitGroup")]        
        [UsedFunctions("ScalingUnitsList")]
        public override bool SetScalingUnitGroupSel_Level(DtmMethodArgument arg)
        {
            // The level variant delegates unchanged to SetScalingUnitGroupSel.
            return SetScalingUnitGroupSel(arg);
        }


        /// <summary> Prüft ob das Gerät die Begrenzung auf SI-Einheiten unterstützt </summary> 
        [DtmFunction("Prüft ob das Gerät die Begrenzung auf SI-Einheiten unterstützt")]        
        [UsedVariables("DeviceConfig_General_UnitLimitation")]        
        [UsedFunctions("")]
        public override bool CheckSiUnit(DtmMethodArgument arg)
        {
            // Only a unit limitation value of 2 means SI-only units. A missing variable or any
            // other value gives false.
            bool locSiUnit = false;
            InstanceVariable var = arg.Variables.GetVariable("DeviceConfig_General_UnitLimitation");
            if (var != null)
            {
                if (var.ValueInt == 2)
                    locSiUnit = true;
            }
            return locSiUnit;
        }


        /// <summary> Prüft ob das Gerät WHG unterstützt </summary> 
        [DtmFunction("Prüft ob das Gerät WHG unterstützt")]        
        [UsedVariables("")]        
        [UsedFunctions("IsPuls64")]
        public override bool CheckWhg(DtmContext context, int version)
        {
            // WHG support depends solely on whether the sub id passes IsPuls64.
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(context.DeviceTypeId);  // Analyse der IDs
            if (IsPuls64(devId.SubId))
                return true;
            return false;
        }

        /// <summary> Prüft und ändert WHG Parameter </summary> 
        [DtmFunction("Prüft und ändert WHG Parameter")]        
        [UsedVariables("MainCurrentOutput_Configuration_ErrorCurrentType")]        
        [UsedFunctions("IsPuls64")]
        public override bool CheckWhgParameter(DtmMethodArgument arg, bool changeParameters)
        {
            // Only HART devices whose sub id passes IsPuls64 are checked; all others return true.
            // For them, an error current type of 0 or 4 is valid. Any other value returns false,
            // and when changeParameters is set it is also reset to 0. For example, type 2 with
            // changeParameters false returns false and leaves the value untouched.
            bool valid = true;
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);  // Analyse der IDs
            if (IsPuls64(devId.SubId))
            {
                if (devId.IsHartDevice())
                {
                    // Prüfwerte für Störsignal: unten, konst Strom
                    if (arg.Variables.GetVariable("MainCurrentOutput_Configuration_ErrorCurrentType").ValueInt == 0 ||
                        arg.Variables.GetVariable("MainCurrentOutput_Configuration_ErrorCurrentType").ValueInt == 4)
                    {
                        // valid
                    }
                    else
                    {
                        valid = false;
                        if (changeParameters)
                        {
                            arg.Variables.GetVariable("MainCurrentOutput_Configuration_ErrorCurrentType").ValueInt = 0;
                            // Marks the corrected value as an offline change, so the reset is
                            // treated like a user edit of that parameter.
                            arg.Variables.GetVariable("MainCurrentOutput_Configuration_ErrorCurrentType").SetOfflineChanged();
                        }
                    }
                }
            }
            return valid;
        }

        /// <summary> Größer / Kleiner als für Trigger Werte </summary> 
        [DtmFunction("Größer / Kleiner als für Trigger Werte")]        
        [UsedVariables("")]        
        [UsedFunctions("")]
        public override string TriggerCondition(int iCondition)
        {
           // condition 0 = Enabled equals Setpoint <, 1 = equals > som file format  
            if(iCondition == 0)
                return "<";
            else
                return ">";
        }


        /// <summary>
        /// Funktionserweiterung für FMCW implementiert (z.B. Rev.2) für PUC 
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Funktionserweiterung für FMCW implementiert")]        
        [UsedVariables("FirmwareVersion")]        
        [UsedFunctions("")]
        public bool IsFmcwRevision2(DtmMethodArgument arg)
        {
            // Unlisted device type ids keep the default threshold. Firmware equal to the threshold
            // counts as revision 2 because of the >= test. Following the encoding in the comment,
            // 1.10.0 gives 1010000, which passes for 12169 and 14169 but not for 11169 or 11164.
            int pucFmcwRevision2 = 1010002;   // FW_Vx.y.z --> FW_1.10.2

            // The device type id is compared as an exact string.
            switch (arg.Context.DeviceTypeId)
            {
                case "11169":
                case "11164":
                    pucFmcwRevision2 = 1010002;   // PUC
                    break;
                case "12169":
                    pucFmcwRevision2 = 1010000;   // PMC
                    break;
                case "14169":
                    pucFmcwRevision2 = 1010000;   // PMP
                    break;
            }

            DeviceVersionInfo vers = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
            return vers.Composite >= pucFmcwRevision2;
        }


        /// <summary>
        /// Pre Edit Methode für Störsignalausblendung FMCW
        /// </summary>
        [DtmFunction("")]            
        [UsedVariables("FalseSignalFunctionSel")]        
        [UsedFunctions("")]
        public void PreEditActionStoersignalausblendung(DtmMethodArgument arg)
        {
            // Presets the false-signal function selection to 1 and marks it fully loaded, so the
            // edit starts from that choice.
            arg.Variables.GetVariable("FalseSignalFunctionSel").ValueInt = 1;
            arg.Variables.GetVariable("FalseSignalFunctionSel").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }


        /// <summary> Pre Edit Methode für WHG </summary>
        [DtmFunction("Pre Edit Methode für WHG")]
        [UsedVariables("")]
        [UsedFunctions("CheckWhgParameter")]
        public virtual bool PreChangeCheckWhg(DtmMethodArgument arg)
        {
            // ändert der User den WHG Parameter
            if (arg.ValueToCheck == "1")
            {
                // Enabling WHG (new value exactly "1") first asks for confirmation with text 3403,
                // and cancelling rejects the edit. Any other value, including null, takes the else
                // branch, which asks only the 3406 question.
                VvoMessageBox.VvoDialogResult result = arg.Context.VvoFdtQuestionBox(arg.Dictionary.Text("3403"), VvoMessageBox.VvoMessageBoxButtons.OKCancel);
                if (result == VvoMessageBox.VvoDialogResult.OK)
                {
                    // This check only reads the parameters. When they already satisfy WHG, the
                    // edit is accepted without a second question.
                    if (CheckWhgParameter(arg, false))
                    {
                        result = VvoMessageBox.VvoDialogResult.OK;
                    }
                    else
                    {
                        // Parameters that do not fit WHG lead to a second question (text 3404),
                        // and its answer decides. PostEditChangeWhg is the method that calls
                        // CheckWhgParameter with changes enabled.
                        result = arg.Context.VvoFdtQuestionBox(arg.Dictionary.Text("3404"), VvoMessageBox.VvoMessageBoxButtons.OKCancel);
                    }

                    if (result == VvoMessageBox.VvoDialogResult.OK)                        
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
                // Leaving WHG, or any value other than "1", needs only this one confirmation.
                VvoMessageBox.VvoDialogResult result = arg.Context.VvoFdtQuestionBox(arg.Dictionary.Text("3406"), VvoMessageBox.VvoMessageBoxButtons.OKCancel);
                if (result == VvoMessageBox.VvoDialogResult.OK)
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
        /// Die Ausblendbereiche aus den aktuellen Abgleichwerten (in FMCW-Geräten) übernehmen
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Die Ausblendbereiche aus den aktuellen Abgleichwerten übernehmen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool PrePageFadingOutRange(DtmMethodArgument arg)
        {
            // prüfen, ob Abgleichwerte vorhanden sind, ansonsten außerhalb des "Abgleichwizards" aufgerufen
            if (!arg.Variables.Exists("LinAssistentFadeOutRangeH1"))
                return false;

            // The wizard's H1 variable acts as the marker. When it exists, InitLinTabManager must
            // fill the manager from the current linearization variables before its heights are
            // read.
            LinTabManager manager = new LinTabManager();
            this.InitLinTabManager(arg, manager);   // init Linearization data

            // den Bereich zwischen Tank- und LIN0-Höhe übernehmen
            arg.Variables.GetVariable("LinAssistentFadeOutRangeH1").ValueDbl = manager.VesselH - manager.Adj100Height;
            // H1 was just set to VesselH minus Adj100Height; for example, vessel 10 and
            // Adj100Height 8 give 2. H2 takes Adj0Height directly.
            arg.Variables.GetVariable("LinAssistentFadeOutRangeH2").ValueDbl = manager.Adj0Height;
            // The fade-out volume is derived from Adj0Height, the same value just stored in H2.
            this.GetLinAssistentFadingOutVol(arg, manager, manager.Adj0Height);

            // Returns false only when the wizard marker variable is missing; otherwise true once
            // the fields are filled.
            return true;    // valid
        }



            /// <summary>
        /// Die Leerdistanz (FMCW-Geräte) in die Abgleichwerte übernehmen
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Die Leerdistanz in die Abgleichwerte übernehmen")]        
        [UsedVariables("LinAssistentMode")]        
        [UsedFunctions("InitLinTabManager,SaveLinTabManager")]
        public bool PostPageFadingOutRange(DtmMethodArgument arg)
        {

            // prüfen, ob Kalibrierwerte vorhanden sind, ansonsten außerhalb des "Kalibrierwizards" aufgerufen
            if (!arg.Variables.Exists("LinAssistentFadeOutRangeH1"))
            {
                return false;
            }
            
            // The manager is rebuilt from the variables here as well, so it reflects whatever the
            // other wizard pages have written.
            LinTabManager manager = new LinTabManager();
            this.InitLinTabManager(arg, manager);   // init Linearization data
            // Only modes 0 and 1 apply the fade-out range; any other mode still saves the manager
            // back as it was read.
            int mode = arg.Variables.GetVariable("LinAssistentMode").ValueInt;

            // Änderungen aus "leerere BehälterFMCW" übernehmen
            switch (mode)
            {
                case 0:
                case 1:
                    float linAssistentFadeOutRangeH1 = (float)arg.Variables.GetVariable("LinAssistentFadeOutRangeH1").ValueDbl;
                    float linAssistentFadeOutRangeH2 = (float)arg.Variables.GetVariable("LinAssistentFadeOutRangeH2").ValueDbl;
                    // Passes MaxDistance, H2 unchanged, and VesselH minus H1. This reverses the
                    // pre-page conversion: VesselH 10 and H1 2 give 8 again. Both values are
                    // narrowed to float before the call.
                    bool isDefinedLinTab = manager.ChangeHeight(manager.MaxDistance, linAssistentFadeOutRangeH2, manager.VesselH - linAssistentFadeOutRangeH1);
                    break;
            }
            // Änderungen in den FDT-Parameter schreiben
            this.SaveLinTabManager(arg, manager);  // write linearization data to variables

            // SaveLinTabManager runs for every mode once the marker exists, so the variables are
            // rewritten before true is returned.
            return true;    // valid
        }



        /// <summary>
        /// Post Edit Methode für WHG
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Post Edit Methode für WHG")]
        [UsedVariables("ApprovalWhg")]
        [UsedFunctions("CheckWhgParameter")]
        public void PostEditChangeWhg(DtmMethodArgument arg)
        {
            // Parameters are corrected only when ApprovalWhg is exactly 1; switching it off leaves
            // them as they are.
            if (arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)
            {
                CheckWhgParameter(arg, true);
            }
        }





        /// <summary>
        /// Verhalten wenn UnitGroup geändert wird
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("")]            
        [UsedVariables("UnitGroup_ScalingUnitGroup,Level_Scaling_ScalingUnit")]        
        [UsedFunctions("ScalingUnitsList")]
        public override void PostEditScalingUnitGroup(DtmMethodArgument arg)
        {
            // After a unit group change, the scaling unit is kept if the new group contains it.
            // Otherwise it is replaced, as an offline value, by the first unit of that group.
            int currentUnit;       // aktuell gesetzte Einheit
            if (arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup") == null)
            {
                // Returns silently when the group variable does not exist.
                return;
            }

            // The group index stored in UnitGroup_ScalingUnitGroup selects which unit list to test
            // against.
            SelectionList sl = ScalingUnitsList(arg, arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").ValueInt);

            // Prüfung, ob die gewählte Einheit in den Selektionswerten vorhanden ist
            currentUnit = arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt;
            // FirstOrDefault yields null when no entry has the current code, and that null
            // triggers the replacement.
            SelctionListItem item = sl.Items.FirstOrDefault(i => i.NumValue == currentUnit);
            if (item == null) //treffer bedeutet nicht in sl gefunden
            {
                // For example, switching to a group whose list lacks the current unit code writes
                // the NumValue of the list's first entry.
                arg.Variables.GetVariable("Level_Scaling_ScalingUnit").SetOfflineValue(sl.Items[0].NumValue);
            }
        }

        /// <summary>
        /// Post Edit für die Auswahl des Simulationswertes
        /// </summary>
        [DtmFunction("Post Edit für die Auswahl des Simulationswertes")]        
        [UsedVariables("Simulation_MeasuredValueSelection")]        
        [UsedFunctions("")]
        public virtual void PostEditSimulationEnabled(DtmMethodArgument arg)
        {
            // Copies the present value of the selected measured value into the matching simulation
            // value as an offline value. Nothing is written when the selection has no mapped
            // source, when the source is not fully loaded, or when the id has no target case.
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);  // Analyse der DeviceId aus Framework
            ZalvarenSubDeviceId.BusTypes bustype = devId.BusType;
            int measuredValueID = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;
            InstanceVariable measuredValue = GetMeasuredValueVariable(arg, measuredValueID, bustype);
            if (measuredValue != null)
            {
                // Only fully loaded values are copied, so the simulation value is not seeded from
                // a value that has not been read completely.
                if (measuredValue.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                {
                    double newVal = measuredValue.ValueDbl;
                    // The integer id is switched as a string, and the ids line up with
                    // GetMeasuredValueVariable. For example, id 6 reads
                    // Level_PhysicalDistanceAndHeightValues_Value2 and writes
                    // Level_SimulationHeight_Value.
                    switch (measuredValueID.ToString())
                    {
                        case "0":
                            arg.Variables.GetVariable("Level_SimulationPhysical_Value").SetOfflineValue(newVal);
                            break;
                        case "6":
                            arg.Variables.GetVariable("Level_SimulationHeight_Value").SetOfflineValue(newVal);
                            break;
                        case "1":
                            arg.Variables.GetVariable("Level_SimulationPercent_Value").SetOfflineValue(newVal);
                            break;
                        case "2":
                            arg.Variables.GetVariable("Level_SimulationLinPercent_Value").SetOfflineValue(newVal);
                            break;
                        case "11":
                            arg.Variables.GetVariable("Level_SimulationReliability_Value").SetOfflineValue(newVal);
                            break;
                        case "5":
                            arg.Variables.GetVariable("Simulation_Temperature_Value").SetOfflineValue(newVal);
                            break;
                        case "4":
                            arg.Variables.GetVariable("MainCurrentOutput_Simulation_Value").SetOfflineValue(newVal);
                            break;
                        case "20":
                            arg.Variables.GetVariable("SecondCurrentOutput_Simulation_Value").SetOfflineValue(newVal);
                            break;
                        case "35":
                            arg.Variables.GetVariable("Level_SimulationStage_Value").SetOfflineValue(newVal);
                            break;
                        case "7":
                            // Ids 7 to 9 pick the function block simulate value by bus type: pb
                            // uses the PA_FB variables, and every other bus type uses the FF_FB
                            // ones.
                            if (bustype == ZalvarenSubDeviceId.BusTypes.pb)
                                arg.Variables.GetVariable("PA_FB1_Simulate_Value").SetOfflineValue(newVal);
                            else
                                arg.Variables.GetVariable("FF_FB1_Simulate_SimulateValue").SetOfflineValue(newVal);
                            break;
                        case "8":
                            if (bustype == ZalvarenSubDeviceId.BusTypes.pb)
                                arg.Variables.GetVariable("PA_FB2_Simulate_Value").SetOfflineValue(newVal);
                            else
                                arg.Variables.GetVariable("FF_FB2_Simulate_SimulateValue").SetOfflineValue(newVal);
                            break;
                        case "9":
                            if (bustype == ZalvarenSubDeviceId.BusTypes.pb)
                                arg.Variables.GetVariable("PA_FB3_Simulate_Value").SetOfflineValue(newVal);
                            else
                                arg.Variables.GetVariable("FF_FB3_Simulate_SimulateValue").SetOfflineValue(newVal);
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Maps a simulation selection id to the variable that holds its current measured value.
        /// Function block ids 7 to 9 split by bus type in the same way as the caller, and any
        /// unlisted id returns null.
        /// </summary>
        private InstanceVariable GetMeasuredValueVariable(DtmMethodArgument arg, int selectionId, ZalvarenSubDeviceId.BusTypes busType)
        {
            switch (selectionId)
            {
                case 0:
                    return arg.Variables.GetVariable("Level_PhysicalDistanceAndHeightValues_Value1");
                case 6:
                    return arg.Variables.GetVariable("Level_PhysicalDistanceAndHeightValues_Value2");
                case 1:
                    return arg.Variables.GetVariable("Level_ProportionalValueAndLinValues_Value1");
                case 2:
                    return arg.Variables.GetVariable("Level_ProportionalValueAndLinValues_Value2");
                case 11:
                    return arg.Variables.GetVariable("Level_ReliabilityValue_Value");
                case 5:
                    return arg.Variables.GetVariable("ElectronicTemperatureValue_Value");
                case 4:
                    return arg.Variables.GetVariable("MainCurrentValue_Value");
                case 20:
                    return arg.Variables.GetVariable("SecondCurrent_Value_Value");
                case 7:
                    if(busType == ZalvarenSubDeviceId.BusTypes.pb)
                        return arg.Variables.GetVariable("PA_FB1_Out_Value");
                    else
                        return arg.Variables.GetVariable("FF_FB1_Out_Value");
                case 8:
                    if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        return arg.Variables.GetVariable("PA_FB2_Out_Value");
                    else
                        return arg.Variables.GetVariable("FF_FB2_Out_Value");
                case 9:
                    if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        return arg.Variables.GetVariable("PA_FB3_Out_Value");
                    else
                        return arg.Variables.GetVariable("FF_FB3_Out_Value");
                default:
                    return null;
            }
        }


        /// <summary>
        /// Bei Formatänderung überprüfen, ob die Werte sich noch im gültigen Bereich befinden
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Bei Formatänderung überprüfen, ob die Werte sich noch im gültigen Bereich befinden")]
        [UsedVariables("Level_Scaling_MinScaledValue,Level_Scaling_MaxScaledValue")]
        [UsedFunctions("ScalingMinValidation,ScalingMaxValidation")]
        public override bool PostEditCheckScaling(DtmMethodArgument arg)
        {
            // Revalidates both scaled range limits after a change. When IsPa is true, the PA
            // function block 1 out-scale limits are used instead.
            string varNameMinScaled = "Level_Scaling_MinScaledValue";
            string varNameMaxScaled = "Level_Scaling_MaxScaledValue";

            if (IsPa(arg))
            {
                varNameMinScaled = "PA_FB1_OutScale_LoScale";
                varNameMaxScaled = "PA_FB1_OutScale_HiScale";
            }

            InstanceVariable vLevel_Scaling_MinScaledValue = arg.Variables.GetVariable(varNameMinScaled);
            if (vLevel_Scaling_MinScaledValue == null)
            {
                // A missing minimum variable returns false before the maximum is looked at.
                return false;
            }

            // ScalingMinValidation reads its input from arg.ValueToCheck, so the stored value is
            // placed there first; afterwards ValueToCheck is left holding the maximum's value.
            arg.ValueToCheck = vLevel_Scaling_MinScaledValue.ValueStr;
            if (ScalingMinValidation(arg))
            {
                // A passing value only upgrades invalidModified to validModified; other statuses,
                // such as allDataLoaded, stay as they are.
                if (vLevel_Scaling_MinScaledValue.Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                    vLevel_Scaling_MinScaledValue.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            }
            else
            {
                // A failing value is marked invalidModified with Modified set to 1, even if it was
                // never edited.
                vLevel_Scaling_MinScaledValue.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                vLevel_Scaling_MinScaledValue.Modified = 1;
            }

            // The same local is reused for the maximum, which is checked by ScalingMaxValidation
            // under the same status rules.
            vLevel_Scaling_MinScaledValue = arg.Variables.GetVariable(varNameMaxScaled);
            arg.ValueToCheck = vLevel_Scaling_MinScaledValue.ValueStr;
            if (ScalingMaxValidation(arg))
            {
                if (vLevel_Scaling_MinScaledValue.Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                    vLevel_Scaling_MinScaledValue.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            }
            else
            {
                vLevel_Scaling_MinScaledValue.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                vLevel_Scaling_MinScaledValue.Modified = 1;
            }
            // Returns true even when one or both limits fail; the outcome is carried only in the
            // variable statuses.
            return true;
        }


        /// <summary>
        /// Check für Linearisierung-Behälterhöhe
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Check für Linearisierung-Behälterhöhe")]
        [UsedVariables("LinarizationCurve_VesselHeight,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions("")]
        public bool ValidationCheckLinarizationCurve_VesselHeight(DtmMethodArgument arg)
        {
            //      Füllhöhe wird für's Prozessuniting benötigt, daher an dieser Stelle abgeprüft        
            Parameter par = arg.ParameterList.Items.GetItemByName("LinarizationCurve_VesselHeight");

            // The limits come from the parameter's RangeMin and RangeMax properties, with "0.0"
            // and "1.0" passed as the last argument of GetPropertyValue.
            double rangeMin = DtmMethodsBase.DoubleParse((string)par.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "0.0"));
            double rangeMax = DtmMethodsBase.DoubleParse((string)par.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "1.0"));

            // Aktuelle Physikalische Einheit:
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            int physValuUnitCode = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
            // When the physical value unit is not the one mapped to HART code 0x2D, both limits
            // are converted from that system unit into the current unit, so they compare in the
            // unit the user enters.
            if (unitList.GetHartUnit(physValuUnitCode) != 0x2D)
            {
                // umrechnen auf Systemeinheit, da Min/Max Werte von Gerät in m (0x2d) kommen
                int sysUnitCode = UnitList.GetUnitCodeFromHart(0x2D, arg.Context);
                rangeMin = unitList.ConvertUnit(rangeMin, sysUnitCode, physValuUnitCode);
                rangeMax = unitList.ConvertUnit(rangeMax, sysUnitCode, physValuUnitCode);
            }
            // The stored height is read but then replaced by the parsed ValueToCheck. A parse
            // exception marks the input invalid, and the range test is skipped.
            double LinarizationCurve_VesselHeight = arg.Variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;
            bool valid =  true;
            try
            {
               LinarizationCurve_VesselHeight = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                valid = false;
            }

            if (valid)
            {
                // The bounds are inclusive: a value equal to rangeMin or rangeMax passes.
                if ((LinarizationCurve_VesselHeight < rangeMin) || (LinarizationCurve_VesselHeight > rangeMax))
                {
                    valid = false;
                }
            }

            if (valid)
            {
                // The status alone records the result; the value itself is not written here.
                arg.Variables.GetVariable("LinarizationCurve_VesselHeight").Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
            }
            else
            {
                arg.Variables.GetVariable("LinarizationCurve_VesselHeight").Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;
                // On failure, OutParameter gets the dictionary text with the range formatted to at
                // most three decimals in the current culture; for example, 0.5 and 30 give
                // "0.5...30".
                arg.OutParameter = arg.Dictionary.Text("mira_sId_31", string.Format("{0:0.###}", rangeMin) + "..." + string.Format("{0:0.###}", rangeMax));  //Gültiger Wertebereich: 
            }
            return valid;
        }
    }
}
