using System;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
#if !WDT_DLL
using System.Windows.Forms;
#endif



namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3Puls2xFunctions : P3FmcwFunctions
    {
        /// <summary>
        /// liefert eine Auswahlliste für den Messwert für den Messwertspeicher
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction("Messwertspeicher: Auswahl Messwerte")]
        [UsedVariables()]
        [UsedFunctions("IsHartDevice,TrendRecordedValuesTextId,CurrentOutput2Visible")]
        [DDExportableList]
        public override SelectionList TrendRecordedValuesList(DtmMethodArgument arg) {
            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = subDevice.BusType;

            SelectionList selectionList = new SelectionList();
            selectionList.BitEnum = true;
            selectionList.Size = "2";

            //Auswahlliste aufbauen
            selectionList.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text(TrendRecordedValuesTextId(4, arg))), null, null);
            selectionList.Items.AddExt(new SelctionListItem("8", arg.Dictionary.Text(TrendRecordedValuesTextId(8, arg))), null, null);
            selectionList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text(TrendRecordedValuesTextId(2, arg))), null, null);
            selectionList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text(TrendRecordedValuesTextId(1, arg))), null, null);

            if (subDevice.IsHartDevice() || arg.GenerateMaxEnumList)
                selectionList.Items.AddExt(new SelctionListItem("16", arg.Dictionary.Text(TrendRecordedValuesTextId(16, arg))), null, null);

            selectionList.Items.AddExt(new SelctionListItem("512", arg.Dictionary.Text(TrendRecordedValuesTextId(512, arg))), null, null);
            selectionList.Items.AddExt(new SelctionListItem("1024", arg.Dictionary.Text(TrendRecordedValuesTextId(1024, arg))), null, null);

            if (busType == ZalvarenSubDeviceId.BusTypes.pb || busType == ZalvarenSubDeviceId.BusTypes.ff || arg.GenerateMaxEnumList) {
                selectionList.Items.AddExt(new SelctionListItem("64", arg.Dictionary.Text(TrendRecordedValuesTextId(64, arg))), null, null);
                selectionList.Items.AddExt(new SelctionListItem("128", arg.Dictionary.Text(TrendRecordedValuesTextId(128, arg))), null, null);
                selectionList.Items.AddExt(new SelctionListItem("256", arg.Dictionary.Text(TrendRecordedValuesTextId(256, arg))), null, null);
            }

            if (subDevice.IsHartDevice()) {
                selectionList.Items.AddExt(new SelctionListItem("32", arg.Dictionary.Text(TrendRecordedValuesTextId(32, arg))), null, null);
            }

            return selectionList;
        }


        /// <summary>
        /// liefert eine Auswahlliste für die Spracheinstellung des Displays
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction("Liste für die Sprachauswahl")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList]
        public override SelectionList DisplaySprache(DtmMethodArgument arg) {
            SelectionList selectionList = new SelectionList();

            selectionList.Items.AddExt(new SelctionListItem("49", arg.Dictionary.Text("2617")), null, null);
            selectionList.Items.AddExt(new SelctionListItem("44", arg.Dictionary.Text("2618")), null, null);
            selectionList.Items.AddExt(new SelctionListItem("33", arg.Dictionary.Text("2619")), null, null);
            selectionList.Items.AddExt(new SelctionListItem("34", arg.Dictionary.Text("2620")), null, null);
            selectionList.Items.AddExt(new SelctionListItem("35", arg.Dictionary.Text("editorA_sId_120206_080650")), null, null);
            selectionList.Items.AddExt(new SelctionListItem("39", arg.Dictionary.Text("2621")), null, null);
            selectionList.Items.AddExt(new SelctionListItem("31", arg.Dictionary.Text("2622")), null, null);
            selectionList.Items.AddExt(new SelctionListItem("7", arg.Dictionary.Text("2615")), null, null);
            selectionList.Items.AddExt(new SelctionListItem("86", arg.Dictionary.Text("2633")), null, null);
            selectionList.Items.AddExt(new SelctionListItem("81", arg.Dictionary.Text("2634")), null, null);
            selectionList.Items.AddExt(new SelctionListItem("90", arg.Dictionary.Text("editorA_sId_130417_115252")), null, null);

            return selectionList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }



        /// <summary>
        /// liefert eine Auswahlliste für die Messzwerte auf der Seite Display
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction("Liste für den Anzeigewert auf Seite Display")]
        [UsedVariables()]
        [UsedFunctions("CurrentOutput2Visible")]
        [DDExportableList]
        public override SelectionList DisplayMessgroessen(DtmMethodArgument arg) {
            SelectionList selectionList = new SelectionList();

            ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = subDevice.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measType = subDevice.MeasType;

            switch (busType) {
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2: {
                        selectionList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("9")), null, null);
                        selectionList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("11")), null, null);
                        selectionList.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("2003")), null, null);
                        selectionList.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("8")), null, null);
                        selectionList.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("10")), null, null);
                        break;
                    }
            }

            return selectionList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// liefert eine Auswahlliste für die Konfiguration der drei HART-Variablen
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction("Auswahlmöglichkeit für die HART-Variablen")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList]
        public override SelectionList DeviceVariableCodeList(DtmMethodArgument arg) {
            SelectionList selectionList = new SelectionList();

            selectionList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("9")), null, null);
            selectionList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("11")), null, null);
            selectionList.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("2003")), null, null);
            selectionList.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("8")), null, null);
            selectionList.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("10")), null, null);
            selectionList.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("4654")), null, null);
            selectionList.Items.AddExt(new SelctionListItem("14", arg.Dictionary.Text("editorB_sId_205")), null, null);
            return selectionList;
        }

        /// <summary>
        /// liefert eine Auswahlliste für die Messgröße der HART-Variablen: PRIMARY VALUE (PV)
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction("Auswahlmöglichkeit für die HART-Variable: Primary Value PV")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList]
        public SelectionList DeviceVariableCodeListPv(DtmMethodArgument arg) {
            SelectionList selectionList = new SelectionList();

            selectionList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("11")), null, null);

            return selectionList;
        }

        /// <summary>
        /// liefert eine Liste mit den Änderungszähler für den Generalupdate
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction("Liste der Änderungszähler für die P3 Gerätefamilien")]
        [UsedVariables()]
        [UsedFunctions()]
        //komplette Liste in Base-Functions! Hier festgelegte Priorität!
        public override string GetChangeCounterList(DtmMethodArgument arg) {
            return "ChangeCounterCustomerParameter,ChangeCounterFalseSignalAdministrator,ChangeCounterLinTable,ChangeCounterLabParameter";
        }

        [DtmFunction("Parametername für GlobalChangeCounter")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeCounter() {
            return "ParameterModificationInfo_GlobalChangeCounter";
        }

        /// <summary>
        /// liefert eine Auswahlliste der möglichen Resets
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction("Auswahlmöglichkeiten der verschiedenen möglichen Resets")]
        [UsedVariables("ShippingStateAvailable_IsShippingStateAvailable")]
        [UsedFunctions()]
        [DDExportableList]
        public override SelectionList ResetSelectionList(DtmMethodArgument arg) {
            SelectionList selectionList = new SelectionList();

            if (arg.GenerateMaxEnumList) {
                selectionList.Items.AddExt(new SelctionListItem(4, arg.Dictionary.Text("editorB_sId_238")), null, null);
                selectionList.Items.AddExt(new SelctionListItem(2, arg.Dictionary.Text("editorB_sId_239")), null, null);
            }
            else {
                if (arg.Variables.GetVariable("ShippingStateAvailable_IsShippingStateAvailable").ValueInt == 1) {
                    selectionList.Items.AddExt(new SelctionListItem(1004, arg.Dictionary.Text("editorB_sId_238")), null, null);
                }
                selectionList.Items.AddExt(new SelctionListItem(1002, arg.Dictionary.Text("editorB_sId_239")), null, null);
                if (arg.Context.DtmUser == DtmContext.DtmUsers.ServiceEbene2) {
                    selectionList.Items.AddExt(new SelctionListItem(5010, arg.Dictionary.Text("editorA_sId_131001_090346")), null, null);
                }
            }
            return selectionList;
        }


        /// <summary>
        /// liefert eine Auswahlliste für den Strombereich auf der Seite Stromausgang
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction("Seite Stromausgang: Auswahlliste Strombereich")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList]
        public SelectionList MainCurrentOutputCurrentLimitsList(DtmMethodArgument arg) {
            SelectionList selectionList = new SelectionList();

            selectionList.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("editorC_sId_180709_144643")), null, null);
            selectionList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("7059")), null, null);
            return selectionList;
        }

        /// <summary>
        /// Liste Aktivierung Terminierungswiderstand Modbus: intern/extern
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction("Aktivierung Terminierungswiderstand Modbus")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList]
        public SelectionList TerminationControlList(DtmMethodArgument arg) {
            SelectionList selectionList = new SelectionList();

            selectionList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("5253")), null, null);
            selectionList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("30041")), null, null);
            return selectionList;
        }

        /// <summary>
        /// liefert eine Auswahlliste für die Aktion bei Störungen
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction()]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList]
        public override SelectionList StoersignalAktion(DtmMethodArgument arg) {
            SelectionList selectionList = new SelectionList();

            selectionList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("2062")), null, null);
            selectionList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("editorA_sId_131128_134944")), null, null);
            selectionList.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("2070")), null, null);
            return selectionList;
        }

        /// <summary>
        /// liefert eine Auswahlliste für die Betriebsart der Frequenzumschaltung Radar
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction("Auswahl Betriebsart Frequenzumschaltung Radar")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList]
        public SelectionList RadarModeList(DtmMethodArgument arg) {
            SelectionList selectionList = new SelectionList();

            selectionList.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("editorD_sId_200616_083053")), null, null);
            selectionList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("editorD_sId_200616_083102")), null, null);
            selectionList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("editorD_sId_200616_083106")), null, null);
            selectionList.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("editorD_sId_200616_083116")), null, null);
            return selectionList;
        }

        /// <summary>
        /// erlaubt die Messung von Flüssigkeit
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction("Flüssigkeitsmessung nur bei Mediumtyp Flüssigkeit erlauben")]
        [UsedVariables("Application_MediumType")]
        [UsedFunctions()]
        public override bool ApplicationLiquidsVisible(DtmMethodArgument arg) {
            return arg.Variables.GetVariable("Application_MediumType").ValueInt == 0;
        }

        /// <summary>
        /// erlaubt die Messung von Schuettgut
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction("Schüttgutmessung nur bei Mediumtyp Schüttgut erlauben")]
        [UsedVariables("Application_MediumType")]
        [UsedFunctions()]
        public override bool ApplicationSolidsVisible(DtmMethodArgument arg) {
            return arg.Variables.GetVariable("Application_MediumType").ValueInt == 1;
        }


        /// <summary>
        /// Prüft die ausgewählte Art der globalen Linearisierung
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction("gibt an welche Linearisierungskurve editiert werden kann")]
        [UsedVariables("LinarizationCurve_CurveType")]
        [UsedFunctions()]
        public override bool EditLintabVisible(DtmMethodArgument arg) {
            bool visible = false;

            //ohne oder Custom-Tabelle
            if (arg.Variables.GetVariable("LinarizationCurve_CurveType").ValueInt >= 128) {
                visible = true;
            }

            return visible;
        }


        /// <summary>
        /// zeigt ob das Gerät über HART erreichbar ist bzw zeigt HART-Seite an
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction("Gerät ohne HART")]
        [UsedVariables()]
        [UsedFunctions()]
        public override bool HartVisible(DtmMethodArgument arg) {
            if (arg.Context.DeviceTypeId.Substring(1, 1) == "1")
                return true;
            else
                return false;
        }

        /// <summary>
        /// zeigt ob das Gerät über Modbus erreichbar ist bzw zeigt Modbus-Seite an
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction("Gerät mit Modbus")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool ModbusVisible(DtmMethodArgument arg) {
            if (arg.Context.DeviceTypeId.Substring(1, 1) == "5")
                return true;
            else
                return false;
        }

        /// <summary>
        /// BusVisible: einestellen Feldbusadresse: Ist Gerät feldbusfähig 
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction("Gerät mit Feldbus")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool BusVisible(DtmMethodArgument arg) {
            if (arg.Context.DeviceTypeId.Substring(1, 1) == "0")
                return false;
            else
                return true;
        }

        /// <summary>
        /// zeigt ob das Gerät über Display und Adaptermodul auslesbar ist
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction("Seite Display immer bei Default-DTM und online nur bei VEGAPULS 31 sichtbar")]
        [UsedVariables("DeviceIdentificationPULS30_Variant")]
        [UsedFunctions()]
        public virtual bool DisplayVisible(DtmMethodArgument arg) {
            if (arg.Variables.GetVariable("DeviceIdentificationPULS30_Variant").Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                return true;

            return arg.Variables.GetVariable("DeviceIdentificationPULS30_Variant").ValueInt == 6;
        }

        /// <summary>
        /// zeigt die Seite Bluetooth nur bei denen Geräten wo diese nicht gesperrt ist.
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction("Ist im Gerät Bluetooth aktiviert?")]
        [UsedVariables("BleFinallyDisabled_Disabled")]
        [UsedFunctions()]
        public override bool BluetoothVisible(DtmMethodArgument arg) {
            return (arg.Variables.GetVariable("BleFinallyDisabled_Disabled").ValueInt == 0);
        }

        /// <summary>
        /// enscheidet ob die Konfigurations-Seite verfügbar ist
        /// </summary>
        /// <param name="context">DTM-Kontext</param>
        /// <returns>true: bestimmte Konfigurations-Seite</returns>
        [DtmFunction("Konfigurationsseite existiert für diesen Device-Type")]
        [UsedVariables()]
        [UsedFunctions()]
        public override bool ConfigPageVisible(DtmContext context) {
            return false;
        }


        /// <summary>
        /// versteckt und zeigt die Parameter für den Messwert 2 im Übertragungsformat
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns>true: wenn 2 Messwerte</returns>
        [DtmFunction("Levelmaster: Übertragungsformat für Messwert 2 nur bei 2 Messwerten anzeigen")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool LevelmasterFloat2DecimalPlacesVisible(DtmMethodArgument arg) {
            return arg.Variables.GetVariable("ModbusSettings_LevelmasterNumberOfFloats").ValueInt == 2;
        }

        /// <summary>
        /// enscheidet ob die CurrentOutput2-Seite verfügbar ist
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns>true: CurrentOutput2-Seite sichtbar</returns>
        [DtmFunction("Seite Stromausgang2 bei PULS 2x3x nicht verfügbar")]
        [UsedVariables()]
        [UsedFunctions()]
        public override bool CurrentOutput2Visible(DtmMethodArgument arg) {
            return false;
        }

        /// <summary>
        /// Radarbetriebsart
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction("Betriebsart für Umschaltung Radarfrequenz")]
        [UsedVariables("DeviceConfig_RadarModeSelection_Active")]
        [UsedFunctions()]
        public bool OperatingModeVisible(DtmMethodArgument arg) {
            bool visible = false;

            InstanceVariable operatingModeVisibleVar = arg.Variables.GetVariable("DeviceConfig_RadarModeSelection_Active");
            if (operatingModeVisibleVar != null) {
                visible = (operatingModeVisibleVar.ValueInt == 1);
            }
            return visible;
        }


        /// <summary>
        /// Prüft die ausgewählte Art der globalen Linearisierung
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction("gibt an ob Linearisierugsassistent ausgeführt werden kann")]
        [UsedVariables("LinarizationCurve_CurveType")]
        [UsedFunctions()]
        public override bool LinearizationAssistentAvailable(DtmMethodArgument arg) {
            if (arg.Context != null) {
                //ohne oder Custom-Tabelle
                if (arg.Variables.GetVariable("LinarizationCurve_CurveType").ValueInt >= 128) {
                    return true;
                }
            }
            return false;
        }

        [DtmFunction()]
        [UsedVariables("PaFbPvScale0,PaFbPvScale100,PaFbOutScaleMin,PaFbOutScaleMax,PaFbOutScaleUnit,ScalingMin,ScalingMax,ScalingUnitSel")]
        [UsedFunctions()]
        public override bool Scaled0And100PercentValues(DtmMethodArgument arg, ref double percent0, ref double percent100, ref int scalingUnit) {
            bool ret = true;

            percent0 = arg.Variables.GetVariable("Level_Scaling_MinScaledValue").ValueDbl;
            percent100 = arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").ValueDbl;
            scalingUnit = arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt;

            return ret;
        }


        /// <summary>
        /// Prüft ob ein Quarz im Sensoren vorhanden ist.
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction("gibt an ob ein Quarzfrequenz im Sensormodul vorhanden ist")]
        [UsedVariables()]
        [UsedFunctions()]
        public override bool QuarzFrequencyAvailable(DtmMethodArgument arg) {
            return false;
        } //QuarzFrequencyAvailable

        /// <summary>
        /// Prüft ob eine Echtzeituhr vorhanden ist.
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction("gibt an ob eine Echtzeituhr vorhanden ist")]
        [UsedVariables()]
        [UsedFunctions()]
        public override bool RealTimeClockAvailable(DtmMethodArgument arg) {
            return false;
        }

        /// <summary>
        /// Prüft ob Echokurvenspeicher verfügbar ist
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction("Prüft ob Echokurvenspeicher verfügbar ist")]
        [UsedVariables()]
        [UsedFunctions()]
        public override bool EchoCurveStorageAvailable(DtmMethodArgument arg) {
            return false;
        }

        /// <summary>
        /// Prüft ob Störechokurvenspeicher verfügbar ist
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction("Prüft ob Störechokurvenspeicher verfügbar ist")]
        [UsedVariables()]
        [UsedFunctions()]
        public override bool FalseEchoCurveStorageAvailable(DtmMethodArgument arg) {
            return true;
        }


        /// <summary>
        /// liefert eine Information ob eine Seriennummer als String vorhanden ist
        /// </summary>
        /// <returns>gibt nur Information</returns>
        [DtmFunction("Gibt an ob eine Seriennummer als String vorhanden ist")]
        [UsedVariables()]
        [UsedFunctions()]
        public override bool SerialnumberAsciiAvailable() {
            return true;
        }

        /// <summary>
        /// liefert eine Information ob das Strukturelement ConnectionState bei Parameter ParameterizationState vorhanden ist
        /// </summary>
        /// <returns>gibt nur Information</returns>
        [DtmFunction("Gibt an ob das Strukturelement ConnectionState bei Parameter ParameterizationState vorhanden ist")]
        [UsedVariables()]
        [UsedFunctions()]
        public override bool ConnectionStateAvailable() {
            return true;
        }


        /// <summary>
        /// Prüft ob ein Geräte eine Echtzeituhr hat, die am Device aktuell gehalten werden kann.
        /// </summary>
        /// <returns>wenn true wird eine UPLOAD Button für die aktuelle Geräte Zeit angezeigt</returns>
        [DtmFunction("Gerät mit Echtzeituhr")]
        [UsedVariables()]
        [UsedFunctions()]
        public override bool IsTimeUploadSupported() {
            return false;
        }

        /// <summary>
        /// Prüft ob neuer Zugriffschutz ohne übertragen des Geräteentsperrcodes vorhanden ist
        /// </summary>
        /// <returns>true: neuer Zugriffschutz vorhanden</returns>
        [DtmFunction("Neuer Zugriffschutz ohne übertragen des Geräteentsperrcodes")]
        [UsedVariables()]
        [UsedFunctions()]
        public override bool IsAccesProtectionV2() {
            return true;
        }

        /// <summary>
        /// Prüft ob bei Modbusgerät eine Hardware-Adresse einstellbar ist
        /// </summary>
        /// <returns>wenn true Hardware-Adressseparat angezeigt</returns>
        [DtmFunction("Prüft ob bei Modbusgerät eine Hardware-Adresse einstellbar ist")]
        [UsedVariables()]
        [UsedFunctions()]
        public override bool IsHardwareModbusAddressValid(DtmMethodArgument arg) {
            return false;
        }

        /// <summary>
        /// Prüft ob bei die Diagnose-/Messwertdarstelung mit generischen Seiten dargestellt wird
        /// </summary>
        /// <returns>wenn true wird generische Diagnose- und Messwertseiten genutzt</returns>
        [DtmFunction("Prüft ob die Diagnose-/Messwertdarstellung mit generischen Seiten dargestellt wird (Lagergeräte)")]
        [UsedVariables()]
        [UsedFunctions()]
        public override bool IsDiagnosisPagesGeneric(DtmMethodArgument arg) {
            return true;
        }


        /// <summary>
        /// liefert eine Information ob der Hardware Elektroniktausch für diesen Geräteaufbau unterstützt wird
        /// </summary>
        /// <param name="context">Kontext für Bereichsprüfung</param>
        /// <returns>gibt nur Information</returns>
        [DtmFunction("Kein Elektroniktausch bei Lagergeräten")]
        [UsedVariables()]
        [UsedFunctions()]
        public override bool HardwareExchangeSupported(DtmContext context) {
            return false;
        }

        [DtmFunction("Für die Linearisierung im Assistenten ist eine Q/h-Tabelle ausgewählt")]
        [UsedVariables("LinAssist_LinSelection, LinAssist_Flow_OpenChannelType")]
        [UsedFunctions()]
        public bool IsLinearisationQhTable(DtmMethodArgument arg) {
            int assistSelection = arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt;
            int assistKanalgerinne = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
            if (assistSelection == 4 && assistKanalgerinne == 11)
                return true;
            else
                return false;
        }



        /// <summary>
        /// Prüft die importierten Daten mit den Daten am Ziel-Gerät gezielt nach Informationen, die neben der Kompatibilität wichtig sind.
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <param name="mode">Modus, der als Option getroffen worden ist</param>
        /// <param name="importData">die auszuwertenden Daten der Exportdatei</param>
        /// <param name="result">Menge der Aussagen, die zu der Import-Datei getroffen wird.</param>
        /// <returns>true, wenn die importierten Daten auf dana aktuelle Gerät übertragbar sind</returns>
        [DtmFunction()]
        [UsedVariables("SubDeviceType,DeviceTag,Serialnumber,DeviceName,FirmwareVersion,ApprovalWhg")]
        [UsedFunctions("getImportValue")]
        public override bool CheckImportData(DtmMethodArgument arg, ImportMode mode, InstanceVariables importData, ref ImportCheckItem[] result) {
            bool retValue = true;

            ArrayList resultList = new ArrayList();
            ZalvarenSubDeviceId subDevImport = new ZalvarenSubDeviceId(importData.GetVariable("SubDeviceType").ValueStr);
            ZalvarenSubDeviceId subdevCurrent = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

            ImportCheckItem ici = new DtmMethodsBase.ImportCheckItem();
            ici.Label = arg.Dictionary.Text("editorB_sId_235");
            ici.CurrentValue = arg.Variables.GetVariable("DeviceTag").ValueStr;
            ici.ImportValue = getImportValue("DeviceTag", importData, arg);
            resultList.Add(ici);

            ici = new DtmMethodsBase.ImportCheckItem();
            ici.Label = arg.Dictionary.Text("1099");
            if (SerialnumberAsciiAvailable()) {
                ici.CurrentValue = arg.Variables.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr;
                ici.ImportValue = getImportValue("SerialNumberAscii_SerialNumberAscii", importData, arg);
            }
            else {
                ici.CurrentValue = arg.Variables.GetVariable("Serialnumber").ValueStr;
                ici.ImportValue = getImportValue("Serialnumber", importData, arg);
            }

            //nur bei restore
            if (mode == ImportMode.restoreBackup) {
                //bei unterschiedlichen SN auf jeden Fall relevant, da Geräte-SN evtl nicht mehr vorhanden
                if (arg.Variables.GetVariable("Serialnumber").ValueStr != getImportValue("Serialnumber", importData, arg)) {
                    ici.IsRelevant = true;
                    ici.Compatibility = ImportCheckItem.CompatibilityState.warning;
                    ici.Message = arg.Dictionary.Text("editorE_sId_200811_185355");
                }
            }

            resultList.Add(ici);

            ici = new DtmMethodsBase.ImportCheckItem();
            ici.Label = arg.Dictionary.Text("28");
            string DeviceName = arg.Variables.GetVariable("DeviceName").ValueStr;
            ici.CurrentValue = DeviceName;
            if (BusVisible(arg)) {
                if (!DeviceName.EndsWith(subdevCurrent.BusTypeName) && !DeviceName.EndsWith("SIL"))
                    ici.CurrentValue = arg.Variables.GetVariable("DeviceName").ValueStr + " " + subdevCurrent.BusTypeName;
            }
            DeviceName = importData.GetVariable("DeviceName").ValueStr;
            if (DeviceName != "") {
                ici.ImportValue = DeviceName;
                if (BusVisible(arg)) {
                    if (!DeviceName.EndsWith(subDevImport.BusTypeName))
                        ici.ImportValue = getImportValue("DeviceName", importData, arg) + " " + subDevImport.BusTypeName;
                }
            }
            ici.IsRelevant = true;

            //idx3+idx4: Gerätebaureihe muss gleich sein
            if (subDevImport.DeviceTypeNo.Length < 2 || subdevCurrent.DeviceTypeNo.Length < 2) {
                ici.Compatibility = ImportCheckItem.CompatibilityState.error;
                retValue = false;
            }
            else if (subDevImport.DeviceTypeNo.Substring(subDevImport.DeviceTypeNo.Length - 2, 2) != subdevCurrent.DeviceTypeNo.Substring(subdevCurrent.DeviceTypeNo.Length - 2, 2)) {
                ici.Compatibility = ImportCheckItem.CompatibilityState.error;
                retValue = false;
            }

            //idx5: Messart muss gleich sein
            if (subDevImport.MeasType != subdevCurrent.MeasType) {
                ici.Compatibility = ImportCheckItem.CompatibilityState.error;
                retValue = false;
            }

            resultList.Add(ici);

            ici = new DtmMethodsBase.ImportCheckItem();
            ici.Label = arg.Dictionary.Text("2223");
            DeviceVersionInfo dviCurrent = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
            ici.CurrentValue = dviCurrent.ToString();
            ici.ImportValue = getImportValue("FirmwareVersion", importData, arg);
            ici.IsRelevant = true;

            //idx1+idx2: Elektroniktyp muss gleich sein
            if (subDevImport.FamilyName.Length < 1 || subdevCurrent.FamilyName.Length < 1) {
                ici.Compatibility = ImportCheckItem.CompatibilityState.error;
                retValue = false;
            }
            else if (subDevImport.FamilyName.Substring(0, subDevImport.FamilyName.Length - 1) != subdevCurrent.FamilyName.Substring(0, subdevCurrent.FamilyName.Length - 1)) {
                ici.Compatibility = ImportCheckItem.CompatibilityState.error;
                retValue = false;
            }
            else {
                if (ici.CurrentValue != ici.ImportValue) {
                    if (arg.Variables.GetVariable("FirmwareVersion").Status == InstanceVariables.InstanceDataStatusTypes.invalidModified) {
                        ici.Message = arg.Dictionary.Text("editorE_sId_22");
                        if (subDevImport.Plattform != subdevCurrent.Plattform) {
                            ici.Message += "\r\n" + arg.Dictionary.Text("editorA_sId_111215_144434");
                        }

                        ici.MessageType = 1;
                        ici.Compatibility = ImportCheckItem.CompatibilityState.warning;
                    }
                }
            }
            resultList.Add(ici);

            if (BusVisible(arg)) {
                ici = new DtmMethodsBase.ImportCheckItem();
                ici.Label = arg.Dictionary.Text("editorB_sId_204");
                ici.CurrentValue = subdevCurrent.BusTypeName;
                ici.ImportValue = subDevImport.BusTypeName;
                ici.IsRelevant = true;

                //idx6 messe muss gleich sein, 4-20=A, HART=C, Bus=5
                if (subDevImport.BusTypeName != subdevCurrent.BusTypeName) {
                    ici.Compatibility = ImportCheckItem.CompatibilityState.error;
                    retValue = false;
                }
                resultList.Add(ici);

                if (subDevImport.BusTypeName == subdevCurrent.BusTypeName) {
                    if (IsHart(arg)) {
                        if (arg.Variables.GetVariable("HartAddress") != null) { //Piccolo hat die nicht
                            ici = new DtmMethodsBase.ImportCheckItem();
                            ici.Label = arg.Dictionary.Text("40");
                            ici.CurrentValue = arg.Variables.GetVariable("HartAddress").ValueStr;
                            if (importData.GetVariable("HartAddress") != null)
                                ici.ImportValue = importData.GetVariable("HartAddress").ValueStr;
                            ici.IsRelevant = true;

                            //idx4 Adresse
                            if (ici.CurrentValue != ici.ImportValue) {
                                ici.Compatibility = ImportCheckItem.CompatibilityState.warning;
                            }
                            resultList.Add(ici);
                        }
                    }

                    if (IsModbus(arg)) {

                        if (arg.Variables.GetVariable("ModbusDeviceAddressInfo_HardwareModbusAddressValid").ValueStr == "0") {
                            ici = new DtmMethodsBase.ImportCheckItem();
                            ici.Label = arg.Dictionary.Text("editorA_sId_110921_155237");
                            ici.CurrentValue = arg.Variables.GetVariable("ModbusDeviceAddresses_ModbusAddress").ValueStr;
                            if (importData.GetVariable("ModbusDeviceAddresses_ModbusAddress") != null)
                                ici.ImportValue = importData.GetVariable("ModbusDeviceAddresses_ModbusAddress").ValueStr;

                            ici.IsRelevant = true;

                            if (ici.CurrentValue != ici.ImportValue) {
                                ici.Compatibility = ImportCheckItem.CompatibilityState.warning;
                            }
                            resultList.Add(ici);
                        }

                        if (arg.Variables.GetVariable("ModbusDeviceAddressInfo_HardwareLevelmasterAddressValid").ValueStr == "0") {
                            ici = new DtmMethodsBase.ImportCheckItem();
                            ici.Label = arg.Dictionary.Text("editorA_sId_110715_135951");
                            ici.CurrentValue = arg.Variables.GetVariable("ModbusDeviceAddresses_LevelmasterAddress").ValueStr;
                            if (importData.GetVariable("ModbusDeviceAddresses_LevelmasterAddress") != null)
                                ici.ImportValue = importData.GetVariable("ModbusDeviceAddresses_LevelmasterAddress").ValueStr;
                            ici.IsRelevant = true;

                            if (ici.CurrentValue != ici.ImportValue) {
                                ici.Compatibility = ImportCheckItem.CompatibilityState.warning;
                            }
                            resultList.Add(ici);
                        }
                    }
                }
            }

            result = new ImportCheckItem[resultList.Count];
            resultList.CopyTo(result);

            return retValue;
        }
    }
} //end of root namespace ZALVAREN
