using System;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.VvoMessageBox;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary

{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Security;
#if !CommandLineCompiler
    using System.Windows.Forms;
    using System.Windows.Markup;
#endif
    using static ZALVAREN.EddDtmSuite.Runtime.VvoMessageBox;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    using ZALVAREN.EddDtmSuite.Runtime.GUI;



    public partial class P3PulsFlexFunctions : P3Functions
    {
        /// <summary>
        /// Aktionen der Störsignalausblendung (Werte von ProfileManualAction_Action; beim Flex zeigen
        /// 1 und 10 die Distanz, vgl. DistanceFalseSignalVisible)
        /// </summary>
        public enum FalseSignalActions
        {
            ActivateNew = 1,
            ActivateDeactivateEfectiveRangeFlex = 10
        }

        
        #region Für den DialogEditor

        [DtmFunction("Pre Edit Methode für WHG")]
        [UsedVariables("")]
        [UsedFunctions("CheckWhgParameter")]
        public virtual bool PreChangeCheckWhg(DtmMethodArgument arg)
        {
            if (arg.ValueToCheck == "1")
            {
                // soll aktiviert werden
                // Frage, ob wirklich aktivieren:
                VvoDialogResult res =
                    arg.Context.VvoFdtQuestionBox(
                        arg.Dictionary.Text("3403"),
                            VvoMessageBoxButtons.OKCancel);
                if (res == VvoDialogResult.OK)
                {
                    // Parameter passen zu den WHG
                    if (CheckWhgParameter(arg, false))
                        res = VvoDialogResult.OK;
                    else
                        res = arg.Context.VvoFdtQuestionBox(
                        arg.Dictionary.Text("3404"),
                            VvoMessageBoxButtons.OKCancel);

                    if (res == VvoDialogResult.OK)
                    {
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            else
            {
                VvoDialogResult res =
                    arg.Context.VvoFdtQuestionBox(
                    arg.Dictionary.Text("3406"),
                        VvoMessageBoxButtons.OKCancel);
                if (res == VvoDialogResult.OK)
                    return true;
                else
                    return false;
            }
        }

        [DtmFunction("Post Edit Methode für WHG")]
        [UsedVariables("ApprovalWhg")]
        [UsedFunctions("CheckWhgParameter")]
        public void PostEditChangeWhg(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)
                CheckWhgParameter(arg, true);
        }
        #endregion

        #region ab P2Functions


        #region PostEdit

        [DtmFunction("Längenabhängige Einheiten ändern und abh. Variablen umrechnen")]
        [UsedVariables("")]
        [UsedFunctions("ChangeLengthDependendUnit")]
        public void PostEditChangeLengthDependendUnits(DtmMethodArgument arg)
        {
            ChangeLengthDependendUnit(arg, "VelocityUnit", true);
            ChangeLengthDependendUnit(arg, "DampingUnit", true);
        }

        [DtmFunction("")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("ChangeVariable")]
        void ChangeLengthDependendUnit(DtmMethodArgument arg, string unitVar, bool changeVariables)
        {
            int devUnit = arg.Variables.GetVariable("DeviceUnit").ValueInt;
            int unitCode = 0;
            InstanceVariable unitVariable = arg.Variables.GetVariable(unitVar);
            if (unitVariable != null)
            {

                switch (unitVar)
                {
                    case "VelocityUnit":
                        if (unitVariable.ValueInt == UnitList.GetUnitCodeFromHart(120, arg.Context) && devUnit == UnitList.GetUnitCodeFromHart(44, arg.Context))
                            unitCode = UnitList.GetUnitCodeFromHart(1004, arg.Context);
                        if (unitVariable.ValueInt == UnitList.GetUnitCodeFromHart(1004, arg.Context) && devUnit == UnitList.GetUnitCodeFromHart(45, arg.Context))
                            unitCode = UnitList.GetUnitCodeFromHart(120, arg.Context);
                        break;
                    case "DampingUnit":
                        if (unitVariable.ValueInt == UnitList.GetUnitCodeFromHart(1007, arg.Context) && devUnit == UnitList.GetUnitCodeFromHart(44, arg.Context))
                            unitCode = UnitList.GetUnitCodeFromHart(1008, arg.Context);
                        if (unitVariable.ValueInt == UnitList.GetUnitCodeFromHart(1008, arg.Context) && devUnit == UnitList.GetUnitCodeFromHart(45, arg.Context))
                            unitCode = UnitList.GetUnitCodeFromHart(1007, arg.Context);
                        break;
                }

                if (unitCode > 0)
                {
                    if (changeVariables)
                    {
                        ChangeVariable(unitVar, unitCode.ToString(), arg, arg.ParameterList);
                    }
                    else
                    {
                        unitVariable.ValueInt = unitCode;
                    }
                }
            }
        }

        [DtmFunction("Sind alle zur Berechnung notwendigen Parameter im Gerät gespeichert?")]
        [UsedVariables("MediumType,ApplicationTypeLiquids")]
        [UsedFunctions("")]
        public bool StartDielectricAssiDn(InstanceVariables devData)
        {
            bool startDialog = false;
            if (devData.GetVariable("MediumType").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded ||
                devData.GetVariable("ApplicationTypeLiquids").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
            {
                startDialog = true;
            }
            return startDialog;
        }

        [DtmFunction("xml-String für die Action-Function: FalseSignalActionFlexP3 aufbauen")]
        [UsedVariables("ProfileManualAction_Action,ProfileManualAction_Distance,DeviceUnit")]
        [UsedFunctions("")]
        public string FalseSignalActionFlexP3(InstanceVariables devData)
        {
            RequestEchoCurvesP3 args = new RequestEchoCurvesP3();
            args.FalseSignal = true;
            args.FalseSignalAction = devData.GetVariable("ProfileManualAction_Action").ValueInt;
            args.FalseSignalFunctionDistance = devData.GetVariable("ProfileManualAction_Distance").ValueDbl;
            args.UnitCode = devData.GetVariable("DeviceUnit").ValueInt;

            devData.GetVariable("ProfileManualAction_Action").ResetModified();
            devData.GetVariable("ProfileManualAction_Distance").ResetModified();
            return args.SerializeXml();

        }

        [DtmFunction("xml-String für die Action-Function: FalseSignalActionP3 aufbauen")]
        [UsedVariables("FalseSignalFunctionSel,FalseSignalFunctionRangeFrom,FalseSignalFunctionRangeTo,FalseSignalFunctionDistance,DeviceUnit")]
        [UsedFunctions("")]
        public string FalseSignalActionP3(InstanceVariables devData)
        {
            RequestEchoCurvesP3 args = new RequestEchoCurvesP3();
            args.FalseSignal = true;
            args.FalseSignalAction = devData.GetVariable("FalseSignalFunctionSel").ValueInt;
            args.FalseSignalFunctionRangeFrom = devData.GetVariable("FalseSignalFunctionRangeFrom").ValueDbl;
            args.FalseSignalFunctionRangeTo = devData.GetVariable("FalseSignalFunctionRangeTo").ValueDbl;
            args.FalseSignalFunctionDistance = devData.GetVariable("FalseSignalFunctionDistance").ValueDbl;
            args.UnitCode = devData.GetVariable("DeviceUnit").ValueInt;

            devData.GetVariable("FalseSignalFunctionSel").ResetModified();
            devData.GetVariable("FalseSignalFunctionRangeFrom").ResetModified();
            devData.GetVariable("FalseSignalFunctionRangeTo").ResetModified();
            devData.GetVariable("FalseSignalFunctionDistance").ResetModified();
            return args.SerializeXml();

        }

        [DtmFunction("")]
        [UsedVariables("DeviceVariableCodeForPV")]
        [UsedFunctions("DeviceVariableCodeUnit")]
        public override int DeviceVariableCodeForPVUnit(DtmMethodArgument arg)
        {
            return DeviceVariableCodeUnit(arg, arg.Variables.GetVariable("DeviceVariableCodeForPV").ValueStr);
        }

        [DtmFunction("")]
        [UsedVariables("DeviceVariableCodeForSV")]
        [UsedFunctions("DeviceVariableCodeUnit")]
        public override int DeviceVariableCodeForSVUnit(DtmMethodArgument arg)
        {
            return DeviceVariableCodeUnit(arg, arg.Variables.GetVariable("DeviceVariableCodeForSV").ValueStr);
        }

        [DtmFunction("")]
        [UsedVariables("DeviceUnit,Level_Scaling_ScalingUnit,Interface_Scaling_ScalingUnit,Level_ReliabilityValue_Unit,Interface_ReliabilityValue_Unit,TemperatureUnit")]
        [UsedFunctions("")]
        public override int DeviceVariableCodeUnit(DtmMethodArgument arg, string id)
        {
            int unitCode = 57;
            switch (id)
            {
                case "0":
                case "6":
                case "4":
                case "10":
                case "12":
                    //Unit ist die in den Parametern eingestellte
                    unitCode = arg.Variables.GetVariable("DeviceUnit").ValueInt;
                    break;
                case "1":
                case "2":
                case "7":
                case "8":
                    //immer Prozent
                    unitCode = 57;
                    break;
                case "3":
                    unitCode = arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt;
                    break;
                case "9":
                    unitCode = arg.Variables.GetVariable("Interface_Scaling_ScalingUnit").ValueInt;
                    break;
                case "5":
                    unitCode = arg.Variables.GetVariable("Level_ReliabilityValue_Unit").ValueInt;
                    break;
                case "11":
                    unitCode = arg.Variables.GetVariable("Interface_ReliabilityValue_Unit").ValueInt;
                    break;
                case "13":
                    unitCode = 255;
                    break;
                case "14":
                    unitCode = arg.Variables.GetVariable("TemperatureUnit").ValueInt;
                    break;
            }
            return unitCode;
        }

        [DtmFunction("Parameter (Einheiten), die zum Auslesen der Schleppzeiger benötigt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsMinMaxUnitInfo(DtmMethodArgument arg, string parName)
        {
            if (P3Functions.IsFlex(arg.Context.DeviceTypeId))
            {
                if (parName == "Interface_PhysicalDistanceAndHeightValues_Unit1" ||
                    parName == "Interface_ReliabilityValue_Unit" ||

                    parName == "Level_PhysicalDistanceAndHeightValues_Unit1" ||
                    parName == "Level_ReliabilityValue_Unit"
                    || parName == "ElectronicTemperatureValue_Unit")
                    return true;
                else
                    return false;

            }
            else
            {
                if (parName == "TemperatureUnit" || parName == "DeviceUnit" || parName == "Level_ReliabilityValue_Unit")
                    return true;
                else
                    return false;
            }

        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostEditSecValueXUnit(DtmMethodArgument arg)
        {

        }

        [DtmFunction("Überlagerte Gasphase vorbelegen")]
        [UsedVariables("MediumType,ApplicationTypeLiquids,OverlappedGasPhase")]
        [UsedFunctions("ProbeTypeCoaxRef,ProbeTypeCableRef")]
        public void PostEditApplicationTypeLiquids(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("MediumType").ValueInt == 0)
            {
                // Medium = keine Anhaftungen
                // Aktive Prüfung
                bool neu = false;
                if (ProbeTypeCoaxRef(arg))
                    if (arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt == 2 ||
                        arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt == 3)
                        neu = true;
                if (ProbeTypeCableRef(arg))
                    if (arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt == 3)
                        neu = true;

                if (neu)
                {
                    if (arg.Variables.GetVariable("OverlappedGasPhase").ValueInt != 0)
                    {
                        arg.Variables.GetVariable("OverlappedGasPhase").ValueInt = 0;
                        arg.Variables.GetVariable("OverlappedGasPhase").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                    }
                }
            }
        }

        [DtmFunction("Überlagerte Gasphase vorbelegen")]
        [UsedVariables("")]
        [UsedFunctions("PostEditApplicationTypeLiquids")]
        public void PostEditProbeFlex_Type(DtmMethodArgument arg)
        {
            PostEditApplicationTypeLiquids(arg);
        }

        [DtmFunction("Minimale Durchflüsshöhe und Durchflussformel ermitteln")]
        [UsedVariables("")]
        [UsedFunctions("FlowIscoSetFlumeDetails")]
        public void PostEditFlowIscoDetails(DtmMethodArgument arg)
        {
            FlowIscoSetFlumeDetails(arg);
        }

        [DtmFunction("Gerinnetyp auf möglichen Defaultwert ändern")]
        [UsedVariables("FlowOpenChannelTypePreselection,DeviceUnit,FlowIscoFlowUnit,FlowOpenChannelType")]
        [UsedFunctions("")]
        public void PostEditFlowOpenChannelTypePreselection(DtmMethodArgument arg)
        {
            int newGerinnetyp = 0;
            int selection = arg.Variables.GetVariable("FlowOpenChannelTypePreselection").ValueInt;
            SelectionList list = new SelectionList();
            switch (selection)
            {
                case 1:
                    newGerinnetyp = 6;
                    break;
                case 2:
                    newGerinnetyp = 241;
                    break;
                case 3:
                    newGerinnetyp = 10;
                    break;
                case 4:
                    newGerinnetyp = 9;
                    if (arg.Variables.GetVariable("DeviceUnit").ValueInt == UnitList.GetUnitCodeFromHart(45, arg.Context))
                        arg.Variables.GetVariable("FlowIscoFlowUnit").ValueInt = UnitList.GetUnitCodeFromHart(24, arg.Context);
                    else
                        arg.Variables.GetVariable("FlowIscoFlowUnit").ValueInt = UnitList.GetUnitCodeFromHart(26, arg.Context);
                    break;
                case 5:
                    newGerinnetyp = 128;
                    break;
            }
            arg.Variables.GetVariable("FlowOpenChannelType").ValueInt = newGerinnetyp;
        }

        [DtmFunction("Post Edit für die Auswahl des Ersten HART-Wert(PV)")]
        [UsedVariables("DeviceVariableCodeForPV,AnalogChannel1_AdjustmentConfig_MinRange,AnalogChannel1_AdjustmentConfig_MaxRange")]
        [UsedFunctions("")]
        public override void PostEditDeviceVariableCodeForPV(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("DeviceVariableCodeForPV").Status == InstanceVariables.InstanceDataStatusTypes.validModified)
            {
                arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MinRange").SetOfflineChanged();
                arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MaxRange").SetOfflineChanged();
            }
        }
        [DtmFunction("Post Edit für die Auswahl des Zweiten HART-Wert(SV)")]
        [UsedVariables("DeviceVariableCodeForSV,AnalogChannel2_AdjustmentConfig_MinRange,AnalogChannel2_AdjustmentConfig_MaxRange")]
        [UsedFunctions("")]
        public override void PostEditDeviceVariableCodeForSV(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("DeviceVariableCodeForSV").Status == InstanceVariables.InstanceDataStatusTypes.validModified)
            {
                arg.Variables.GetVariable("AnalogChannel2_AdjustmentConfig_MinRange").SetOfflineChanged();
                arg.Variables.GetVariable("AnalogChannel2_AdjustmentConfig_MaxRange").SetOfflineChanged();
            }
        }

        [DtmFunction("Bei Formatänderung überprüfen, ob die Werte sich noch im gültigen Bereich befinden")]
        [UsedVariables("Level_Scaling_MinScaledValue,Level_Scaling_MaxScaledValue,MinScaledValue,MaxScaledValue")]
        [UsedFunctions("ScalingMinValidation,ScalingMaxValidation")]
        public override bool PostEditCheckScaling(DtmMethodArgument arg)
        {
            string valMin = "Level_Scaling_MinScaledValue";
            string valMax = "Level_Scaling_MaxScaledValue";

            if (P3Functions.IsPuls(arg.Context.DeviceTypeId))
            {
                valMin = "MinScaledValue";
                valMax = "MaxScaledValue";
            }
            //Min-Wert
            InstanceVariable var = arg.Variables.GetVariable(valMin);
            arg.ValueToCheck = var.ValueStr;
            if (this.ScalingMinValidation(arg))
            {
                // Fehler entfernen
                if (var.Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                    var.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            }
            else
            {
                var.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                var.Modified = 1;
            }

            //Max-Wert
            var = arg.Variables.GetVariable(valMax);
            arg.ValueToCheck = var.ValueStr;
            if (this.ScalingMaxValidation(arg))
            {
                // Fehler entfernen
                if (var.Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                    var.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            }
            else
            {
                var.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                var.Modified = 1;
            }
            return true;
        }

        [DtmFunction("Bei Formatänderung bei Trennschichtmessung (nur bei Flex80) überprüfen, ob die Werte sich noch im gültigen Bereich befinden")]
        [UsedVariables("")]
        [UsedFunctions("ScalingMinValidation,ScalingMaxValidation")]
        public bool PostEditCheckInterfaceScaling(DtmMethodArgument arg)
        {
            string valMin = "Interface_Scaling_MinScaledValue";
            string valMax = "Interface_Scaling_MaxScaledValue";
            //Min-Wert
            InstanceVariable var = arg.Variables.GetVariable(valMin);
            arg.ValueToCheck = var.ValueStr;
            if (this.ScalingInterfaceMinValidation(arg))
            {
                // Fehler entfernen
                if (var.Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                    var.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            }
            else
            {
                var.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                var.Modified = 1;
            }

            //Max-Wert
            var = arg.Variables.GetVariable(valMax);
            arg.ValueToCheck = var.ValueStr;
            if (this.ScalingInterfaceMaxValidation(arg))
            {
                // Fehler entfernen
                if (var.Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                    var.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            }
            else
            {
                var.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                var.Modified = 1;
            }
            return true;
        }

        [DtmFunction("Nach einer Änderung des lokalen Parameters muss dieser wieder zurückgeschrieben werden (Wegen Sichtbarkeit Dichteeinheit, Dichtemedium")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public void PostEditLinAssistAdjustUnit(DtmMethodArgument arg)
        {
            arg.Variables.GetVariable("DeviceUnit").SetOfflineValue(arg.Variables.GetVariable("LinAssist_AdjustUnit").ValueInt);
        }

        #endregion Posteditmethoden

        #region PostWrite - change physical units, device unit on GUI

        [DtmFunction("Nur für EDD")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostWriteChangeLengthDependendUnits(DtmMethodArgument arg)
        {

        }
        #endregion

        #region PostRead - change physical units, device unit on GUI
        [DtmFunction("Längenabhängige Einheiten ändern OHNE abh. Variablen umrechnen")]
        [UsedVariables("")]
        [UsedFunctions("ChangeLengthDependendUnit")]
        public void PostReadChangeLengthDependendUnits(DtmMethodArgument arg)
        {
            ChangeLengthDependendUnit(arg, "VelocityUnit", false);
            ChangeLengthDependendUnit(arg, "DampingUnit", false);
        }
        #endregion PostRead - change physical units, device unit on GUI

        #region PostRead- Special Functions for Coax Probes

        [DtmFunction("Berechnung des Änderungsdatums aus Einzelwerten")]
        [UsedVariables("GlobalChangeYear,GlobalChangeMonth,GlobalChangeDay,GlobalChangeHour,GlobalChangeMinute,GlobalChangeSecond,LastModificationDate")]
        [UsedFunctions("")]
        public override void PostReadModificationDate(DtmMethodArgument arg)
        {
            string ychar = this.GetParNameGlobalChangeYear();
            string mchar = this.GetParNameGlobalChangeMonth();
            string dchar = this.GetParNameGlobalChangeDay();
            string hchar = this.GetParNameGlobalChangeHour();
            string minchar = this.GetParNameGlobalChangeMinute();
            string schar = this.GetParNameGlobalChangeSecond();
            int y, mon, d, h, min, s;
            y = int.Parse(arg.Variables.GetVariable(ychar).ValueStr);
            mon = int.Parse(arg.Variables.GetVariable(mchar).ValueStr);
            d = int.Parse(arg.Variables.GetVariable(dchar).ValueStr);
            h = int.Parse(arg.Variables.GetVariable(hchar).ValueStr);
            min = int.Parse(arg.Variables.GetVariable(minchar).ValueStr);
            s = int.Parse(arg.Variables.GetVariable(schar).ValueStr);
            try
            {
                DateTime dt = new DateTime(y, mon, d, h, min, s);
                arg.Variables.GetVariable("LastModificationDate").ValueDbl = OsSpecificMethods.ToOADate(dt);
            }
            catch
            {
                arg.Variables.GetVariable("LastModificationDate").ValueDbl = 0;
            }
            arg.Variables.GetVariable("LastModificationDate").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }

        [DtmFunction("Seriennummer geändert --> anderes Gerät angeschlossen --> Sensormerkmale etc.. löschen")]
        [UsedVariables("EchoCurve,EchoData,EventHistory")]
        [UsedFunctions("PostReadCheckSerialNumber")]
        public override bool PostReadCheckSerialNumber(string serialnumberOld, DtmMethodArgument arg)
        {
            if (base.PostReadCheckSerialNumber(serialnumberOld, arg))
            {

                InstanceVariable var = arg.Variables.GetVariable("EchoCurve");
                if (var != null)
                {
                    var.ValueStr = "";
                    var.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                }

                var = arg.Variables.GetVariable("EchoData");
                if (var != null)
                {
                    var.ValueStr = "";
                    var.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                }

                // Echokurvenvergleich
                var = arg.Variables.GetVariable("ComparisonEchoCurve");
                if (var != null)
                {
                    var.ValueStr = "";
                    var.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                }

                var = arg.Variables.GetVariable("ComparisonEchoData");
                if (var != null)
                {
                    var.ValueStr = "";
                    var.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                }
                arg.Variables.GetVariable("EventHistory").ValueStr = "";
                arg.Variables.GetVariable("EventHistory").Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                return true;
            }
            else
                return false;
        }

        [DtmFunction("Effektive Modbusadresse nach dem Upload in die TargetAdresse schreiben")]
        [UsedVariables("TargetAddress,ModbusInfo_EffectiveModbusAddress")]
        [UsedFunctions("")]
        public void PostReadEffectiveModbusAddress(DtmMethodArgument arg)
        {
            arg.Variables.GetVariable("TargetAddress").ValueStr = arg.Variables.GetVariable("ModbusInfo_EffectiveModbusAddress").ValueStr;
        }
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostReadDeviceUnit(DtmMethodArgument arg)
        {

        }

        [DtmFunction("Nach dem Download der PIN auch den Geräte-Code/Bluetooth-Zugangscode anpassen ")]
        [UsedVariables("Pin")]
        [UsedFunctions("")]
        public void PostWriteChangePin(DtmMethodArgument arg)
        {
            KeyStorage key = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
            key.WriteBluetoothPin(arg.Context.OnlineInfo.SerialNumber, arg.Variables.GetVariable("Pin").ValueStr);
            key.WriteDefaultUserPin(arg.Context.OnlineInfo.SerialNumber, arg.Variables.GetVariable("Pin").ValueStr);
        }

        [DtmFunction("")]
        [UsedVariables("ERCharacteristics")]
        [UsedFunctions("")]
        public void PreEditActionERCharacteristics(DtmMethodArgument arg)
        {
            arg.Variables.GetVariable("ERCharacteristics").ValueInt = 0;
            arg.Variables.GetVariable("ERCharacteristics").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }


        [DtmFunction("")]
        [UsedVariables("ProfileManualAction_Action,ProbeLenCalcAuto")]
        [UsedFunctions("")]
        public void PreEditActionStoersignalausblendung(DtmMethodArgument arg)
        {
            // Wegen der nicht vorhandenen NF80-Action 9
            if (IsFlexRevision3(arg))
                arg.Variables.GetVariable("ProfileManualAction_Action").ValueInt = (int)FalseSignalActions.ActivateDeactivateEfectiveRangeFlex;
            else
                arg.Variables.GetVariable("ProfileManualAction_Action").ValueInt = (int)FalseSignalActions.ActivateNew;
            arg.Variables.GetVariable("ProfileManualAction_Action").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

            arg.Variables.GetVariable("ProbeLenCalcAuto").ResetModified();
        }
        [DtmFunction("")]
        [UsedVariables("ProbeLenCalcAuto")]
        [UsedFunctions("")]
        public void PreEditActionProbeLenCalcAuto(DtmMethodArgument arg)
        {
            arg.Variables.GetVariable("ProbeLenCalcAuto").ValueInt = 0;
            arg.Variables.GetVariable("ProbeLenCalcAuto").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            arg.Variables.GetVariable("ProbeLenCalcAuto").ResetModified();
        }

        [DtmFunction("")]
        [UsedVariables("ProbeLenCalcAuto")]
        [UsedFunctions("")]
        public void PostEditProbeLenCalcAuto(DtmMethodArgument arg)
        {
            arg.Variables.GetVariable("ProbeLenCalcAuto").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            arg.Variables.GetVariable("ProbeLenCalcAuto").ResetModified();
        }

        [DtmFunction("Beim Seitenaufbau die minimale Durchflusshöhe u. Durchflussformel ermitteln")]
        [UsedVariables("")]
        [UsedFunctions("FlowIscoSetFlumeDetails")]
        public void PreEditSetupAssistantLinIsco(DtmMethodArgument arg)
        {
            FlowIscoSetFlumeDetails(arg);
        }

        [DtmFunction("Die Ausblendbereiche aus den aktuellen Abgleichwerten übernehmen")]
        [UsedVariables("LinAssistentFadeOutRangeH1,LinAssistentFadeOutRangeH2")]
        [UsedFunctions("GetLinAssistentFadingOutVol")]
        public bool PrePageFadingOutRange(DtmMethodArgument arg)
        {
            if (!arg.Variables.Exists("LinAssistentFadeOutRangeH1"))
                return false;
            LinTabManager man = new LinTabManager();
            InitLinTabManager(arg, man);
            if (arg.Variables.GetVariable("LinAssistentMode").ValueDbl != 0)
            {
                arg.Variables.GetVariable("LinAssistentFadeOutRangeH1").ValueDbl = man.VesselH - man.Adj100Height;
                arg.Variables.GetVariable("LinAssistentFadeOutRangeH2").ValueDbl = man.Adj0Height;
            }
            GetLinAssistentFadingOutVol(arg, man, man.Adj0Height);
            return true;
        }

        [DtmFunction("Die Leerdistanz in die Abgleichwerte übernehmen")]
        [UsedVariables("LinAssistentMode,LinAssistentFadeOutRangeH1,LinAssistentFadeOutRangeH2")]
        [UsedFunctions("InitLinTabManager,SaveLinTabManager")]
        public bool PostPageFadingOutRange(DtmMethodArgument arg)
        {
            LinTabManager man = new LinTabManager();
            InitLinTabManager(arg, man);
            int mode = arg.Variables.GetVariable("LinAssistentMode").ValueInt;
            switch (mode)
            {
                case 0:
                case 1:
                    // 100% - Poti Y100 + Ausblendbereich H1 
                    float h1 = (float)arg.Variables.GetVariable("LinAssistentFadeOutRangeH1").ValueDbl;
                    // 0% - Leerabgleich
                    float h2 = (float)arg.Variables.GetVariable("LinAssistentFadeOutRangeH2").ValueDbl;
                    man.ChangeHeight(man.MaxDistance, h2, man.VesselH - h1);
                    break;
                case 3:
                    break;
            }
            SaveLinTabManager(arg, man);
            return true;
        }

        #endregion
        #endregion

    }
}
