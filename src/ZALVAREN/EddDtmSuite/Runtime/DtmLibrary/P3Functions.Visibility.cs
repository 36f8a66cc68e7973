using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Gemeinsame Funktionen für die Produkte mit P3-Logik
    /// </summary>
    public partial class P3Functions : DtmMethodsBase
    {
        #region LabelAnalogChannel

        /// <summary>
        /// Label anhand gespeicherter GradientType bestimmen.
        /// </summary>
        /// <param name="arg">Argument mit Informationen für die Methode</param>
        /// <returns>Textschlüssel für das Label</returns>
        [DtmFunction("Label für AnalogChannelx_AdjustmentConfig_MaxRange abhängig von der Stromausgangskennlinie ändern")]
        [UsedVariables("AnalogChannel2_CurrentOutputData_GradientType")]
        [UsedFunctions("")]
        public string LabelAnalogChannel2MaxRange(DtmMethodArgument arg)
        {
            string label = "";
            // The gradient variable exists only on devices with a second current output. Other
            // devices get an empty label key.
            if (arg.Variables.Exists("AnalogChannel2_CurrentOutputData_GradientType"))       // geht nur bei den Geräten mit Stromausgang 2 plus.
            {
                // 0 selects the linear label. Every other value, not only the logarithmic one,
                // selects the second key.
                if (arg.Variables.GetVariable("AnalogChannel2_CurrentOutputData_GradientType").ValueInt == 0)  // linear
                {
                    label = "authorA_sId_171214_113727";
                }
                else // log
                {
                    label = "authorA_sId_171214_115338";
                }
            }
            return label;
        }

        #endregion LabelAnalogChannel

        /// <summary>
        /// Mit dieser Funktion wird der ReturnCode für die Beschriftung des Headers auf der dritten Seite "Einstellungen" erzeugt.
        /// </summary>
        /// <param name="arg">Argument mit Informationen für die Methode</param>
        /// <returns>Return Code als Literal</returns>
        [DtmFunction("HeaderInfo für Seite Betriebszustände")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string DisplayAreasSettingsHeaderInfo(DtmMethodArgument arg)
        {
            // The header text is resolved through the dictionary. DisplayAreasSettingsHeaderInfo
            // is virtual so that devices can supply another key.
            return arg.Dictionary.Text("authorA_sId_221213_085129");
        }

        #region Skalierungsgroesse

        /// <summary>
        /// Skalierungsgröße
        /// Skalierungsgröße (PrimaryConversion_PrimaryUnit_PrimaryValue)
        /// Skalierungsgröße (HART)
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public override SelectionList SkalierungMessgroesse(DtmMethodArgument arg)
        {
            // The selection values 0 to 5 are the stored codes. Reordering or renumbering the
            // entries changes what existing stored values display.
            SelectionList SkalierungMessgroesse = new SelectionList();
            SkalierungMessgroesse.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("authorB_sId_130128_134710")));  // Abstand
            SkalierungMessgroesse.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("2611")));  // Füllhöhe
            SkalierungMessgroesse.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("2610")));  // Distance
            SkalierungMessgroesse.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("78")));    // Leerabstand
            SkalierungMessgroesse.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("10144")));   // Füllungshöhe
            SkalierungMessgroesse.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("57")));   // Distanz
            return SkalierungMessgroesse;
        }

        #endregion Skalierungsgroesse

        #region LockEnabled
        /// <summary>
        /// Disabled, wenn das SIL-Gerät im sicheren Zustand ist
        /// </summary>
        [DtmFunction("Disabled, wenn das SIL-Gerät im sicheren Zustand ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool LockEnabled(DtmMethodArgument arg)
        {
            bool enabled = true;
            // The control is disabled when the lock state is AtSavety, SafetyTrans or Failure.
            // Every other lock state leaves it enabled. The first part of the condition is the
            // negated "neither AtSavety nor SafetyTrans" test, and Failure is added as a separate
            // case.
            if (!((arg.Context.OnlineInfo.LockState != EddDtmSuite.Runtime.DtmContext.DeviceLockStates.safeOperatingModeSIL) &&
                (arg.Context.OnlineInfo.LockState != EddDtmSuite.Runtime.DtmContext.DeviceLockStates.verifySIL)) ||
                (arg.Context.OnlineInfo.LockState == EddDtmSuite.Runtime.DtmContext.DeviceLockStates.LockStateUnknown))
                enabled = false;
            return enabled;
        }
        #endregion LockEnabled

        /// <summary>
        /// PA/PB Adresse einstellbar?
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Profibus Adresse einstellbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool PaPbDeviceAddressEnabled(DtmMethodArgument arg)
        {
            bool paPbDeviceAddressEnabled = true;
            // Only 0 disables the address field. Any other writability value leaves it editable.
            if (arg.Variables.GetVariable("PA_PB_DeviceAddressWritability_Data").ValueInt == 0)
                paPbDeviceAddressEnabled = false;
            return paPbDeviceAddressEnabled;
        }

        /// <summary>
        /// Die Skalierungseinheit wird bei jeder Änderung auf die Änderbarkeit der Skalierungsgröße hin überprüft und demenntsprechend
        /// die Skalierungsgröße ("foundDivGroupOrMu") oder aber die Skalierungsgröße auf "nicht änderbar" gesetzt.
        /// 
        /// Die zu ändernde Skalierungsgröße ist aber "nur" im HART-Fall die ScalingUnitGroupSel. Bei den V-Devices gibt es ein separates
        /// Feld, das bei den P3-Geräten aber als Pseudovariable für den HART-Fall vorgesehen ist (“ScalingUnitGroupSel”).
        ///
        /// Hier wird ausgehend von der Skalierungseinheit die Skalierungsgröße ermittel und dann bei den P3-Geräten in die Pseudovaraible
        /// geschrieben, die dann in der Annotation HART- oder V-Gerät-spezifisch ausgewertet wird.
        /// </summary>
        [DtmFunction("Anhand der Skalierungseinheit wird die Skalierungsgröße ermittelt (nur bei HART)")]
        [UsedVariables("ScalingUnitSel,ScalingUnitGroupSel")]
        [UsedFunctions("ScalingUnitsList")]
        public virtual bool SetScalingUnitGroupSel(DtmMethodArgument arg)
        {
            // The group is derived only for HART devices. For all other devices the method does
            // nothing and returns true, so callers cannot tell the two paths apart.
            ZalvarenSubDeviceId ZalvarenSubId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            if (ZalvarenSubId.IsHartDevice())
            {
                // Hier wird der Skalierungswert ermittel
                int ScalingValue = 0;   // bei ScalingValue = 0 ist der Wert nicht änderbar
                int ScalingGroup = 0;
                // The unit parameter name is resolved per device through GetParNameScalingUnit, so
                // this value is not read from a fixed variable name.
                ScalingValue = arg.Variables.GetVariable(GetParNameScalingUnit(arg)).ValueInt;     // zu beachten ist, dass der Name der Skalierungseinheit (ScalingUnitSel) gerätespezfisch ist
                SelectionList SelectionList = new SelectionList();

                // Groups 0 to 9 are searched in full, with no early exit. If the unit code appears
                // in more than one group, the highest group number that contains it wins.
                for (int GroupNumber = 0; GroupNumber < 10; GroupNumber++)
                {
                    SelectionList = ScalingUnitsList(arg, GroupNumber);
                    for (int EntryNo = 0; EntryNo < SelectionList.Items.Count; EntryNo++)
                    {
                        // When no list contains the unit code, ScalingGroup stays 0, which marks
                        // the scaling quantity as not changeable. A unit code of 0 also falls into
                        // group 0 only if some list holds it.
                        if (ScalingValue == SelectionList.Items[EntryNo].NumValue)
                            ScalingGroup = GroupNumber;
                    }
                }
                // Hier wird der errechnete Wert als Skalierungsgröße gespeichert.
                Variables.InstanceVariable TargetInstanceVariable = arg.Variables.GetVariable(GetParNameScalingGroup(arg));
                // The target variable name depends on the device, and that device may not have the
                // variable. In that case nothing is written and the method still returns true.
                if(TargetInstanceVariable != null)
                {
                // The value is written directly rather than as a user edit. Status ProgValid
                // together with Modified 0 keeps the derived group from appearing as a pending
                // change.
                TargetInstanceVariable.ValueInt = ScalingGroup;
                TargetInstanceVariable.Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                TargetInstanceVariable.Modified = 0;
                }
            }
            return true;
        }

        /// <summary>
        /// Sichtbarkeit der Seite Bedienung sperren/freigeben
        /// Gibt die Sichtbarkeit der Seite Bedienung in der Konfiguration zurück.
        /// Bedienung sperren/freigeben wird nur im DTM Assistenten angezeigt. Die Prüfung um die Anzeige über die Annotation(Chipkarte Gerät) zu aktivieren erfolgt im im Aufrufenden DTMP3 Annotation.
        /// Bei Aktivierung der Sichtbarkeit ausserhalb des Assistenten sind zum Schluss noch einige Bedingungen zu beachten:
        /// -Die im "DTMP3Annotation" in "OpenExchange()" automatisch festgelegte Variable "AccessProtectionMode" muss diese entfernt oder gesetzt sein.
        /// -Im Geräte DD2 Dokument muss die automatisch von der Funktion generierte Seite entfernt oder die Sichtbarkeit auf false gesetzt werden.
        /// Außerdem muss noch das Gefahrenflag geprüft und eventuel ebenfalls auf true gesetzt werden.
        /// Prüfen, ob das Gerät einen Support für einen aktiv laufenden Assistenten besitzt.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sichtbarkeit der Seite Bedienung sperren/freigeben")]
        [UsedVariables("AccessProtection_ActiveMode_Mode")]
        [UsedFunctions("")]
        public bool AccessProtectionActiveVisible(DtmMethodArgument arg)
        {
            // (1) Die Sichtbarkeit wird vom IDK abgefragt.
           return arg.Variables.GetVariable("AccessProtection_ActiveMode_Mode").ValueInt == 1;
        }

        /// <summary>
        /// Second Display Value
        /// </summary>
        [DtmFunction("2. Displaywert anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool DisplayValue2Visible(DtmMethodArgument arg)
        {          
            // The base class never shows the second display value. Device-specific subclasses
            // override this to enable it.
            return false;
        }

        #region Farbzuweisung
        #region ColorAssignmentVisible
        /// <summary>
        /// Seite "Farbzuweisung" anzeigen? Die Funktion wird in den Funktionen DisplayCategoryHeaderVisible(), GetDisplayCategoryHeaderText() und DisplayCategoriesDisplayName() aufgerufen.
        /// </summary>
        /// <param name="arg">Argument mit Informationen für die Methode</param>
        /// <returns>Bedingung</returns>
        [DtmFunction("Geräte mit Leuchtring: Individuelle Signalisierung eingeschaltet")]
        [UsedVariables("GlobalSignalisationStyle_SignalisationStyle")]
        [UsedFunctions("")]
        public virtual bool ColorAssignmentVisible(DtmMethodArgument arg)
        {          
           // The page is shown only on devices that have this variable and only when its value is
           // 0. Checking Exists first keeps devices without the variable from reaching
           // GetVariable.
           if (!arg.Variables.Exists("GlobalSignalisationStyle_SignalisationStyle"))     // nur Sensoren mit Ring?
            {
                return false; // dann ist die Seite nicht sichtbar.
            }
            else if (arg.Variables.GetVariable("GlobalSignalisationStyle_SignalisationStyle").ValueInt == 0) return true;
            return false;
        }
        #endregion ColorAssignmentVisible
        #region DisplayAreasSettingsVisible

        /// <summary>
        /// Seite "Signalisierung im Bereich" anzeigen? Die Funktion wird in den Funktionen DisplayCategoryHeaderVisible()
        /// und DisplayCategoriesDisplayName() aufgerufen.
        /// </summary>
        /// <param name="arg">Argument mit Informationen für die Methode</param>
        /// <returns>Bedingung</returns>
        [DtmFunction("Geräte mit Leuchtring: Signalisierung via Bereiche sichtbar")]
        [UsedVariables("LedSignalisationStyle_SignalisationStyle")]
        [UsedFunctions("")]
        public virtual bool DisplayAreasSettingsVisible(DtmMethodArgument arg)
        {
       
            // This reads the variable without an Exists check, unlike ColorAssignmentVisible. It
            // is true only for value 2.
            return arg.Variables.GetVariable("LedSignalisationStyle_SignalisationStyle").ValueInt == 2;

        }
        #endregion DisplayAreasSettingsVisible
        #endregion Farbzuweisung

        #region BluetoothVisible
        /// <summary>
        /// Ist im Gerät Bluetooth aktiviert?
        /// </summary>
        [DtmFunction("Ist im Gerät Bluetooth aktiviert?")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool BluetoothVisible(DtmMethodArgument arg)
        {
            // This is false in the base class and is overridden per device.
            return false;
        }
        #endregion BluetoothVisible

        #region PskVisible

        /// <summary>
        /// Ist im Gerät ein Netzwerk-Zugangscode (PSK) aktiviert?
        /// </summary>
        [DtmFunction("Ist im Gerät ein Netzwerk-Zugangscode (PSK) aktiviert?")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool PskVisible(DtmMethodArgument arg)
        {
            // This is false in the base class and is overridden per device.
            return false;
        }
        #endregion PskVisible

        #region Messwertspeicher
        #region TrendStart
        // Device Trend Start (Messwertspeicher)
        [DtmFunction("Sichtbarkeit Messwertspeicher Aufzeichnungsassistent starten")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool DeviceTrendStartVisible(DtmMethodArgument arg)
        {
            // The parameter name is resolved through the functions object registered for the
            // context's namespace rather than through this instance. Device-specific overrides of
            // GetParNameTrendActivationStatus therefore apply even when this method runs on the
            // base class.
            P3Functions p3Functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            string trendActivationStatus = p3Functions.GetParNameTrendActivationStatus();
            bool check = false;
            int varValue = arg.Variables.GetVariable(trendActivationStatus).ValueInt;
            // Status 0 shows the start button and 1 hides it. Any other status value also hides
            // it, because check keeps its default of false.
            switch (varValue)
            {
                case 1:  // Recording
                    check = false;
                    break;
                case 0:  // Aktiviert "Recording"
                    check = true;
                    break;
            }
            return check;
        }
        #endregion TrendStart
        #region TrendStop
        // Device Trend Stop (Messwertspeicher)
        [DtmFunction("Sichtbarkeit Messwertspeicher Aufzeichnung stoppen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool DeviceTrendStopVisible(DtmMethodArgument arg)
        {
            P3Functions p3Functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            string trendActivationStatus = p3Functions.GetParNameTrendActivationStatus();
            bool check = false;
            int varValue = arg.Variables.GetVariable(trendActivationStatus).ValueInt;
            // This is the mirror of DeviceTrendStartVisible for 0 and 1, but an unknown status
            // hides both buttons.
            switch (varValue)
            {
                case 1:  // Recording
                    check = true;
                    break;
                case 0:  // Aktiviert "Recording"
                    check = false;
                    break;
            }

            return check;
        }
        #endregion TrendStop
        #region TrendAssistantTriggerValue
        /// <summary>
        /// Sichtbarkeit des PushButton "Triggerwert" im Trendassistent
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Sichtbarkeit des Aufzeichnungsmodus für den Messwertspeicher")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool TrendRecordedTriggerValueVisible(DtmMethodArgument arg)
        {
            P3Functions p3Functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            string TrendRecordMode = p3Functions.GetParNameTrendRecordMode();
            // Trigger value and value difference use the identical condition, so the two fields
            // always appear together.
            if (arg.Variables.GetVariable(TrendRecordMode).ValueInt != 0)    // != aus
                return true;
            else
                return false;
        }
        #endregion TrendAssistantTriggerValue
        #region TrendAssistantDifferenceValue
        /// <summary>
        /// Sichtbarkeit des Feldes "Messwertdifferenz" im Trendassistent
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Sichtbarkeit der Messwertdifferenz für den Messwertspeicher")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool TrendRecordedValueDifferenceVisible(DtmMethodArgument arg)
        {
            P3Functions p3Functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            string TrendRecordMode = p3Functions.GetParNameTrendRecordMode();
            if (arg.Variables.GetVariable(TrendRecordMode).ValueInt != 0)    // != aus
                return true;
            else
                return false;
        }
        #endregion TrendAssistantDifferenceValue
        #endregion Messwertspeicher

        #region Echokurvenspeicher
        #region EchoStoreStart
        /// <summary>
        /// Sichtbarkeit des PushButton "Aufzeichnung starten" im Trendassistent
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Sichtbarkeit Echokurvenspeicher Aufzeichnungsassistent starten")]
        [UsedVariables("")]
        [UsedFunctions("GetParNameEchoStorageActivationStatus")]
        public bool EchoStorageStartVisible(DtmMethodArgument arg)
        {
            P3Functions p3Functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // The parameter name is device specific and comes from
            // GetParNameEchoStorageActivationStatus on the namespace-registered functions object.
            string EchoStoreActivationStatus = p3Functions.GetParNameEchoStorageActivationStatus();
            bool check = false;
            int varValue = arg.Variables.GetVariable(EchoStoreActivationStatus).ValueInt;
            // The same rule as for the trend buttons applies. Only status 0 shows start, and any
            // status other than 1 keeps stop hidden.
            switch (varValue)
            {
                case 1:  // Recording
                    check = false;
                    break;
                case 0:  // Aktiviert "Recording"
                    check = true;
                    break;
            }
            return check;
        }
        #endregion EchoStoreStart
        #region EchoStoreStop
        /// <summary>
        /// Sichtbarkeit des PushButton "Aufzeichnung stoppen" im Trendassistent
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Sichtbarkeit Echokurvenspeicher Aufzeichnung stoppen")]
        [UsedVariables("")]
        [UsedFunctions("GetParNameEchoStorageActivationStatus")]
        public bool EchoStorageStopVisible(DtmMethodArgument arg)
        {
            P3Functions p3Functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            string EchoStoreActivationStatus = p3Functions.GetParNameEchoStorageActivationStatus();
            bool check = false;
            int varValue = arg.Variables.GetVariable(EchoStoreActivationStatus).ValueInt;
            // An activation status outside 0 and 1 hides both the start and stop buttons.
            switch (varValue)
            {
                case 1:  // Recording
                    check = true;
                    break;
                case 0:  // Aktiviert "Recording"
                    check = false;
                    break;
            }
            return check;
        }
        #endregion EchoStoreStop
        #region EchoStoreAssistantTriggerValue
        /// <summary>
        /// Sichtbarkeit des PushButton "Triggerwert" im Trendassistent
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Sichtbarkeit des Aufzeichnungsmodus für den Echokurvenspeicher")]
        [UsedVariables("")]
        [UsedFunctions("GetParNameEchoStorageRecordMode")]
        public bool EchoStorageTriggerValueVisible(DtmMethodArgument arg)
        {
            P3Functions p3Functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // Mode 0 means off. Any other mode counts as on.
            string EchoStoreRecordMode = p3Functions.GetParNameEchoStorageRecordMode();
            if (arg.Variables.GetVariable(EchoStoreRecordMode).ValueInt != 0)    // != aus
                return true;
            else
                return false;
        }
        #endregion EchoStoreAssistantTriggerValue
        #region EchoStoreAssistantDifferenceValue
        /// <summary>
        /// Sichtbarkeit des Feldes "Messwertdifferenz" im Trendassistent
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Sichtbarkeit der Messwertdifferenz für den Echokurvenspeicher")]
        [UsedVariables("")]
        [UsedFunctions("GetParNameEchoStorageRecordMode")]
        public bool EchoStorageValueDifferenceVisible(DtmMethodArgument arg)
        {
            P3Functions p3Functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            string EchoStoreRecordMode = p3Functions.GetParNameEchoStorageRecordMode();
            if (arg.Variables.GetVariable(EchoStoreRecordMode).ValueInt != 0)    // != aus
                return true;
            else
                return false;
        }
        #endregion EchoStoreAssistantDifferenceValue
        #region EchoStoreStatus
        /// <summary>
        /// Sichtbarkeit des Feldes "Statusmeldung" im Trendassistent
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Sichtbarkeit der Messwertdifferenz für den Echokurvenspeicher")]
        [UsedVariables("")]
        [UsedFunctions("GetParNameEchoStorageRecordMode,GetParNameEchoStorageTriggeredValue")]
        public bool EchoStorageStatusMessageVisible(DtmMethodArgument arg)
        {
            P3Functions p3Functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            string EchoStoreRecordMode = p3Functions.GetParNameEchoStorageRecordMode();
            string EchoStoreTriggeredValue = p3Functions.GetParNameEchoStorageTriggeredValue();
            // The status message appears only when recording mode is not off and the triggered
            // value is exactly 2. EchoStorageTriggerVisible covers the complementary case, so at
            // most one of the two is visible.
            if (arg.Variables.GetVariable(EchoStoreRecordMode).ValueInt != 0)    // != aus
            {
                if (arg.Variables.GetVariable(EchoStoreTriggeredValue).ValueInt == 2)    // == Recording
                    return true;
            }
            return false;
        }
        #endregion EchoStoreStatus
        #region EchoStoreTrigger
        /// <summary>
        /// Sichtbarkeit des Feldes "Messwertdifferenz" im Trendassistent
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Sichtbarkeit der Messwertdifferenz für den Echokurvenspeicher")]
        [UsedVariables("")]
        [UsedFunctions("GetParNameEchoStorageRecordMode,GetParNameEchoStorageTriggeredValue")]
        public bool EchoStorageTriggerVisible(DtmMethodArgument arg)
        {
            P3Functions p3Functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            string EchoStoreRecordMode = p3Functions.GetParNameEchoStorageRecordMode();
            string EchoStoreTriggeredValue = p3Functions.GetParNameEchoStorageTriggeredValue();
            // The trigger field and the status message exclude each other. For a non-off mode
            // exactly one of them is shown, and with mode 0 neither is shown.
            if (arg.Variables.GetVariable(EchoStoreRecordMode).ValueInt != 0)    // != aus
            {
                if (arg.Variables.GetVariable(EchoStoreTriggeredValue).ValueInt != 2)    // != Recording
                    return true;
            }
            return false;
        }
        #endregion EchoStoreTrigger
        #endregion Echokurvenspeicher

        #region IsDeviceZalvarenStatesSupported
        /// <summary>
        /// Unterstützt das Gerät das Auslesen mehrerer gleichzeitig anstehender Fehler
        /// </summary>
        [DtmFunction("Unterstützt das Auslesen mehrer gleichzeitig anstehender Fehler")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool IsDeviceZalvarenStatesSupported(DtmMethodArgument arg)
        {
            // Devices that support reading several pending errors override this. Otherwise it
            // stays false.
            return false;
        }
        #endregion IsDeviceZalvarenStatesSupported        
        #region IsTestResultSupported
        /// <summary>
        /// Unterstützt das Gerät die Eintragung eines erfolgreichen Gerätetests im Ereignisspeicher?
        /// Bei P32-Geräten ist der Test erst mit Firmware V6.0 implementiert worden
        /// </summary>
        [DtmFunction("Unterstützt die Eintragung eines erfolgreichen Gerätetests im Ereignisspeicher")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool IsTestResultSupported(DtmMethodArgument arg)
        {
            // This is false here. Devices that record a successful device test override it.
            return false;
        }
        #endregion IsTestResultSupported

        #region IsSupportedAllDeviceStates
        /// <summary>
        /// Unterstützt das Gerät die Ausgabe aller anstehenden Fehler?
        /// </summary>
        [DtmFunction("Unterstützt die Ausgabe aller anstehenden Fehler")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool IsSupportedAllDeviceStates(DtmMethodArgument arg)
        {
            // This is false here and is overridden by devices that output all pending errors.
            return false;
        }
        #endregion IsSupportedAllDeviceStates

        #region IsValidMetrologieStateNo
        /// <summary>
        /// Ist der Detailstatus für die jeweilige Geräteausführung gültig?
        /// Die Stati müssen nicht exakt den verfügbaren Hardwarekomponenten entsprechen. 
        /// Z.B. gibt es boi Geräten mit der Skalierung 4-20mA AK1 bereits die Möglichkeit anderer Konfigurationen.
        /// Am Vorgehen ändert sich daher nichts. Benötigt wird nur die Prüfung der Banknummer für die 20mA mit einem Available-Test.
        /// </summary>
        /// <param name="detailedState">Detailstatus</param>
        [DtmFunction("Ist der Detailstatus für die jeweilige Geräteausführung gültig?")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsValidMetrologieStateNo(DtmMethodArgument arg, string detailedState)
        {
            // Only the listed detail states depend on hardware. The 21xxx states require current
            // output 2, and the 5xxx states require current output 1. Every other state number
            // counts as valid.
            switch (detailedState)
            {
                case "21001":
                case "21002":
                case "21006":
                    // A hidden output makes its states invalid. A visible one falls through to the
                    // final true.
                    if (!CurrentOutput2Visible(arg)) return false;
                    break;

                case "5001":
                case "5002":
                case "5003":
                case "5100":
                    if (!CurrentOutputVisible(arg)) return false;
                    break;

                default:
                    break;
            }
            return true;
        }
        #endregion IsValidMetrologieStateNo

        #region ParameterInMeasuredValue
        /// <summary>
        /// Parameter, der kein Messwertparameter ist, auf der Messwertseite anzeigen? 
        /// Die Funktion wird in der Funktionen ComputeOutPutImageForMeasuredValues() (nachträglich) aufgerufen.
        /// </summary>
        /// <param name="ParName">Parametername</param>
        /// <returns>Bedingung</returns>
        [DtmFunction("Parameter, der kein Messwertparameter ist, auf der Messwertseite anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool ParameterInMwPage(string ParName)
        {
            // By default no non-measured-value parameter is added to the measured-value page.
            return false;
        }
        #endregion ParameterInMeasuredValue

        #region Assistent Inbetriebnahme
        #region ProofAssistApprovalModeSilVisible
        /// <summary>
        /// Proof Assistant Approval Mode SIL
        /// </summary>
        [DtmFunction("Gerät mit SIL-Qualifikation")]
        [UsedVariables("ApprovalSil")]
        [UsedFunctions("")]
        public virtual bool ProofAssistApprovalModeSilVisible(DtmMethodArgument arg)
        {
            // Only the value 1 counts as SIL-qualified.
            return arg.Variables.GetVariable("ApprovalSil").ValueInt == 1;
        }
        #endregion ProofAssistApprovalModeSilVisible

        #region ProofAssistApprovalModeWhgVisible
        /// <summary>
        /// Proof Assistant Approval Mode WHG
        /// </summary>
        [DtmFunction("Gerät mit WHG-Zulassung")]
        [UsedVariables("ApprovalWhg")]
        [UsedFunctions("")]
        public bool ProofAssistApprovalModeWhgVisible(DtmMethodArgument arg)
        {
            // Only the value 1 counts as WHG-approved.
            return arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1;
        }
        #endregion ProofAssistApprovalModeWhgVisible

        #region ProofAssistApprovalModeVisible
        /// <summary>
        /// Proof Assistant Approval Mode Auswahl von "WHG/SIL"
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("ProofAssistApprovalModeSilVisible,ProofAssistApprovalModeWhgVisible")]
        public bool ProofAssistApprovalModeSilWhgVisible(DtmMethodArgument arg)
        {
            // The combined WHG/SIL choice is shown only when both approvals are 1. Either approval
            // alone shows only its own option.
            return ProofAssistApprovalModeSilVisible(arg) && ProofAssistApprovalModeWhgVisible(arg);
        }
        #endregion ProofAssistApprovalModeVisible
        #endregion Assistent Inbetriebnahme

        #region DeviceTrendRecordedValueVisible
        /// <summary>
        /// Sichtbarkeit des ersten Feldes Auswahl des angezeigten Messwert im Dialog Geräte-Trendeinstellungen
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Sichtbarkeit angezeigter Messwert 1 auf Seite Gerätetrendeinstellungen")]
        [UsedVariables("")]
        [UsedFunctions("DeviceTrendRecordedValueVisible")]
        public bool DeviceTrendRecordedValue1Visible(DtmMethodArgument arg)
        {
            // Each numbered wrapper only fixes mwNo. The visibility rule itself is in
            // deviceTrendRecordedValueVisible.
            return deviceTrendRecordedValueVisible(arg, 1);
        }

        /// <summary>
        /// Sichtbarkeit des zweiten Feldes Auswahl des angezeigten Messwert im Dialog Geräte-Trendeinstellungen
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Sichtbarkeit angezeigter Messwert 2 auf Seite Gerätetrendeinstellungen")]
        [UsedVariables("")]
        [UsedFunctions("DeviceTrendRecordedValueVisible")]
        public bool DeviceTrendRecordedValue2Visible(DtmMethodArgument arg)
        {
            return deviceTrendRecordedValueVisible(arg, 2);
        }

        /// <summary>
        /// Sichtbarkeit des dritten Feldes Auswahl des angezeigten Messwert im Dialog Geräte-Trendeinstellungen
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Sichtbarkeit angezeigter Messwert 3 auf Seite Gerätetrendeinstellungen")]
        [UsedVariables("")]
        [UsedFunctions("DeviceTrendRecordedValueVisible")]
        public bool DeviceTrendRecordedValue3Visible(DtmMethodArgument arg)
        {
            return deviceTrendRecordedValueVisible(arg, 3);
        }

        /// <summary>
        /// Sichtbarkeit des vierten Feldes Auswahl des angezeigten Messwert im Dialog Geräte-Trendeinstellungen
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Sichtbarkeit angezeigter Messwert 4 auf Seite Gerätetrendeinstellungen")]
        [UsedVariables("")]
        [UsedFunctions("DeviceTrendRecordedValueVisible")]
        public bool DeviceTrendRecordedValue4Visible(DtmMethodArgument arg)
        {
            return deviceTrendRecordedValueVisible(arg, 4);
        }

        /// <summary>
        /// Sichtbarkeit des fünften Feldes Auswahl des angezeigten Messwert im Dialog Geräte-Trendeinstellungen
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Sichtbarkeit angezeigter Messwert 5 auf Seite Gerätetrendeinstellungen")]
        [UsedVariables("")]
        [UsedFunctions("DeviceTrendRecordedValueVisible")]
        public bool DeviceTrendRecordedValue5Visible(DtmMethodArgument arg)
        {
            return deviceTrendRecordedValueVisible(arg, 5);
        }

        /// <summary>
        /// Sichtbarkeit des sechsten Feldes Auswahl des angezeigten Messwert im Dialog Geräte-Trendeinstellungen
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Sichtbarkeit angezeigter Messwert 6 auf Seite Gerätetrendeinstellungen")]
        [UsedVariables("")]
        [UsedFunctions("DeviceTrendRecordedValueVisible")]
        public bool DeviceTrendRecordedValue6Visible(DtmMethodArgument arg)
        {
            return deviceTrendRecordedValueVisible(arg, 6);
        }

        /// <summary>
        /// Sichtbarkeit des siebten Feldes Auswahl des angezeigten Messwert im Dialog Geräte-Trendeinstellungen
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Sichtbarkeit angezeigter Messwert 7 auf Seite Gerätetrendeinstellungen")]
        [UsedVariables("")]
        [UsedFunctions("DeviceTrendRecordedValueVisible")]
        public bool DeviceTrendRecordedValue7Visible(DtmMethodArgument arg)
        {
            return deviceTrendRecordedValueVisible(arg, 7);
        }

        /// <summary>
        /// Sichtbarkeit des achten Feldes Auswahl des angezeigten Messwert im Dialog Geräte-Trendeinstellungen
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Sichtbarkeit angezeigter Messwert 8 auf Seite Gerätetrendeinstellungen")]
        [UsedVariables("")]
        [UsedFunctions("DeviceTrendRecordedValueVisible")]
        public bool DeviceTrendRecordedValue8Visible(DtmMethodArgument arg)
        {
            return deviceTrendRecordedValueVisible(arg, 8);
        }

        /// <summary>
        /// Sichtbarkeit des neunten Feldes Auswahl des angezeigten Messwert im Dialog Geräte-Trendeinstellungen
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Sichtbarkeit angezeigter Messwert 9 auf Seite Gerätetrendeinstellungen")]
        [UsedVariables("")]
        [UsedFunctions("DeviceTrendRecordedValueVisible")]
        public bool DeviceTrendRecordedValue9Visible(DtmMethodArgument arg)
        {
            return deviceTrendRecordedValueVisible(arg, 9);
        }

        /// <summary>
        /// Sichtbarkeit des zehnten Feldes Auswahl des angezeigten Messwert im Dialog Geräte-Trendeinstellungen
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Sichtbarkeit angezeigter Messwert 10 auf Seite Gerätetrendeinstellungen")]
        [UsedVariables("")]
        [UsedFunctions("DeviceTrendRecordedValueVisible")]
        public bool DeviceTrendRecordedValue10Visible(DtmMethodArgument arg)
        {
            return deviceTrendRecordedValueVisible(arg, 10);
        }

        /// <summary>
        /// Sichtbarkeit des elften Feldes Auswahl des angezeigten Messwert im Dialog Geräte-Trendeinstellungen
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Sichtbarkeit angezeigter Messwert 11 auf Seite Gerätetrendeinstellungen")]
        [UsedVariables("")]
        [UsedFunctions("DeviceTrendRecordedValueVisible")]
        public bool DeviceTrendRecordedValue11Visible(DtmMethodArgument arg)
        {
            return deviceTrendRecordedValueVisible(arg, 11);
        }

        /// <summary>
        /// Sichtbarkeit des zwölften Feldes Auswahl des angezeigten Messwert im Dialog Geräte-Trendeinstellungen
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Sichtbarkeit angezeigter Messwert 12 auf Seite Gerätetrendeinstellungen")]
        [UsedVariables("")]
        [UsedFunctions("DeviceTrendRecordedValueVisible")]
        public bool DeviceTrendRecordedValue12Visible(DtmMethodArgument arg)
        {
            return deviceTrendRecordedValueVisible(arg, 12);
        }

        /// <summary>
        /// Sichtbarkeit des dreizehnten Feldes Auswahl des angezeigten Messwert im Dialog Geräte-Trendeinstellungen
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Sichtbarkeit angezeigter Messwert 13 auf Seite Gerätetrendeinstellungen")]
        [UsedVariables("")]
        [UsedFunctions("DeviceTrendRecordedValueVisible")]
        public bool DeviceTrendRecordedValue13Visible(DtmMethodArgument arg)
        {
            return deviceTrendRecordedValueVisible(arg, 13);
        }

        /// <summary>
        /// Sichtbarkeit des vierzehnten Feldes Auswahl des angezeigten Messwert im Dialog Geräte-Trendeinstellungen
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Sichtbarkeit angezeigter Messwert 14 auf Seite Gerätetrendeinstellungen")]
        [UsedVariables("")]
        [UsedFunctions("DeviceTrendRecordedValueVisible")]
        public bool DeviceTrendRecordedValue14Visible(DtmMethodArgument arg)
        {
            return deviceTrendRecordedValueVisible(arg, 14);
        }

        /// <summary>
        /// Sichtbarkeit des ersten bis 14. Feldes Auswahl des angezeigten Messwert im Dialog Geräte-Trendeinstellungen
        /// </summary>
        /// <param name="arg">Argument mit Informationen für die Methode</param>
        /// <param name="mwNo">Displaymesswert Nummer 1 bis 14</param>
        [DtmFunction("Sichtbarkeit angezeigter Messwert x auf Seite Gerätetrendeinstellungen")]
        [UsedVariables("")]
        [UsedFunctions("DeviceTrendRecordedValueVisible")]
        public bool deviceTrendRecordedValueVisible(DtmMethodArgument arg, int mwNo)
        {
            // The list is fetched through the namespace-registered functions object, so the number
            // of visible fields follows the device-specific list length.
            P3Functions p3Functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            SelectionList selectionList = p3Functions.TrendRecordedValuesList(arg);

            // Field mwNo is visible while its 1-based number does not exceed the list length. For
            // example, with 5 entries, fields 1 to 5 are shown and 6 to 14 are hidden. An empty
            // list hides all of them.
            if (mwNo <= selectionList.Items.Count)
                return true;
            else
                return false;
        }
        #endregion DeviceTrendRecordedValueVisible

        #region HartBurstmode
        /// <summary>
        /// Ist der Assistent für den HART-Burstmode verfügbar?
        /// </summary>
        /// <param name="arg">Argument mit Informationen für die Methode</param>
        [DtmFunction("Assistent HART-Burstmode verfügbar?")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool HartBurstmodeVisible(DtmMethodArgument arg)
        {
            // The burst mode assistant is hidden unless a device class overrides this.
            return false;
        }

        /// <summary>
        /// Burstmode für Msg 0 richtig einstellen
        /// </summary>
        /// <param name="arg">Argument mit Informationen für die Methode</param>
        [DtmFunction("Burst Mode für Msg 0 richtig einstellen")]
        [UsedVariables("")]
        [UsedFunctions("PostEditBurstMode")]
        public void PostEditBurstModeMsg0(DtmMethodArgument arg)
        {
            // Message numbers 0 to 2 are passed through. The variable names are built with
            // String.Format, so a number outside that range names variables that do not exist.
            PostEditBurstMode(arg, 0);
        }

        /// <summary>
        /// Burstmode für Msg 1 richtig einstellen
        /// </summary>
        /// <param name="arg">Argument mit Informationen für die Methode</param>
        [DtmFunction("Burst Mode für Msg 1 richtig einstellen")]
        [UsedVariables("")]
        [UsedFunctions("PostEditBurstMode")]
        public void PostEditBurstModeMsg1(DtmMethodArgument arg)
        {
            PostEditBurstMode(arg, 1);
        }

        /// <summary>
        /// Burstmode für Msg 2 richtig einstellen
        /// </summary>
        /// <param name="arg">Argument mit Informationen für die Methode</param>
        [DtmFunction("Burst Mode für Msg 2 richtig einstellen")]
        [UsedVariables("")]
        [UsedFunctions("PostEditBurstMode")]
        public void PostEditBurstModeMsg2(DtmMethodArgument arg)
        {
            PostEditBurstMode(arg, 2);
        }

        /// <summary>
        /// Burstmode richtig einstellen
        /// </summary>
        /// <param name="arg">Argument mit Informationen für die Methode</param>
        /// <param name="msgNo">Messagenummer (0-2)</param>
        [DtmFunction("Burst Mode richtig einstellen")]
        [UsedVariables("HartBurstModeControl_Msg0_BurstModeControlCode,HartBurstModeControl_Msg1_BurstModeControlCode,HartBurstModeControl_Msg2_BurstModeControlCode,HartBurstModeControl_Msg0_DevVarClassForTriggerValue,HartBurstModeControl_Msg1_DevVarClassForTriggerValue,HartBurstModeControl_Msg2_DevVarClassForTriggerValue,HartBurstModeControl_Msg0_UnitsCode,HartBurstModeControl_Msg1_UnitsCode,HartBurstModeControl_Msg2_UnitsCode")]
        [UsedFunctions("GetHartBurstmodeTriggerClass,GetHartBurstmodeTriggerUnit")]
        public void PostEditBurstMode(DtmMethodArgument arg, int msgNo)
        {
            // Classify, Unit, slot and trigger mode are corrected only while the message's burst
            // mode control code is 1. With any other code the message settings are left as they
            // are. The burst state is still refreshed below in either case.
            if (arg.Variables.GetVariable(String.Format("HartBurstModeControl_Msg{0}_BurstModeControlCode", msgNo)).ValueInt == 1)        // Burstmode aktiv
            {
                // (1) Classify and Unit richtig einstellen abhängig von Command und Trigger
                arg.Variables.GetVariable(String.Format("HartBurstModeControl_Msg{0}_DevVarClassForTriggerValue", msgNo)).SetOfflineValue(
                    GetHartBurstmodeTriggerClass(arg, msgNo));        // Classify
                // Classify must be set before the unit. Both come from the command number and slot
                // 0 as they were when this method started, so the slot correction below does not
                // feed into them in this pass.
                arg.Variables.GetVariable(String.Format("HartBurstModeControl_Msg{0}_UnitsCode", msgNo)).SetOfflineValue(
                    GetHartBurstmodeTriggerUnit(arg, msgNo));                                             // Unit

                // (2) Richtige DeviceVariable (bei Command 9 oder 33) einstellen für den Trigger mode.
                // -> Bedingung: Kein Remote Sensor
                // -> 250 entspricht NAN -> HART Spezifikation
                if (arg.Variables.GetVariable(String.Format("HartBurstModeControl_Msg{0}_DevVarCodeSlot_0", msgNo)).ValueInt == 250)   // 250 = NAN"
                    arg.Variables.GetVariable(String.Format("HartBurstModeControl_Msg{0}_DevVarCodeSlot_0", msgNo)).SetOfflineValue(1);  // "PV"

                // Bei Command 48 ist nur der Trigger mode Continuous möglich
                if (arg.Variables.GetVariable(String.Format("HartBurstModeControl_Msg{0}_BurstCommandNumber", msgNo)).ValueInt == 48)
                    arg.Variables.GetVariable(String.Format("HartBurstModeControl_Msg{0}_BurstTriggerMode", msgNo)).SetOfflineValue(0);    // Continuous
            }

            // This runs for every message number, active or not, so the overall burst state
            // follows each edit.
            PostEditBurstModeState(arg);
        }

        /// <summary>
        /// Trigger Class ermitteln
        /// 0 -> Continue (Continuous)
        /// 1 -> Level (Window, Rising, Falling, On Change)
        /// 2 -> Conditional (NA)
        /// 3 -> All (NA), ist auch Speical und Macro
        /// </summary>
        /// <param name="arg">das Argument</param>
        /// <param name="msgNo">Messagenummer (0-2)</param>
        [DtmFunction("Ermitteln der Trigger Class")]
        [UsedVariables("HartBurstModeControl_Msg0_BurstCommandNumber,HartBurstModeControl_Msg1_BurstCommandNumber,HartBurstModeControl_Msg2_BurstCommandNumber,HartDynamicVariableChannel_DeviceVariableCodeForPV,HartBurstModeControl_Msg0_DevVarCodeSlot_0,HartBurstModeControl_Msg1_DevVarCodeSlot_0,HartBurstModeControl_Msg2_DevVarCodeSlot_0")]
        [UsedFunctions("")]
        public int GetHartBurstmodeTriggerClass(DtmMethodArgument arg, int msgNo)
        {
            int triggerClass = 0;
            // Commands 1 and 3 take the class from the device variable mapped to PV. Commands 9
            // and 33 take it from slot 0 of this message. Commands 2 and 48, and any unlisted
            // command, give class 0.
            switch (arg.Variables.GetVariable(String.Format("HartBurstModeControl_Msg{0}_BurstCommandNumber", msgNo)).ValueInt)
            {
                case 1:
                case 3:
                    // The PV mapping is read from one shared variable, so all three messages get
                    // the same class for commands 1 and 3.
                    triggerClass = GetTriggerClass(arg, arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForPV").ValueInt);
                    break;

                case 2:
                case 48:
                    triggerClass = 0;
                    break;

                case 9:
                case 33:
                    // A slot value of 250 marks an empty slot. Such a slot is classified here
                    // before PostEditBurstMode replaces it with PV, so the class reflects the
                    // empty slot until the next edit.
                    triggerClass = GetTriggerClass(arg, arg.Variables.GetVariable(String.Format("HartBurstModeControl_Msg{0}_DevVarCodeSlot_0", msgNo)).ValueInt);
                    break;

                default: break;
            }

            return triggerClass;
        }

        /// <summary>
        /// Trigger Unit ermitteln (abhängig vom Gerätetyp)
        /// </summary>
        /// <param name="arg">das Argument</param>
        /// <param name="msgNo">Messagenummer (0-2)</param>
        [DtmFunction("Ermitteln der Trigger Unit")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual int GetHartBurstmodeTriggerUnit(DtmMethodArgument arg, int msgNo)
        {
            // The base version always returns 0. Device-specific subclasses override it to supply
            // a real unit code.
            int unit = 0;

            return unit;
        }        

        /// <summary>
        /// Bedienbarkeit der Einstellungen einer Burst mode message 1
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Bedienbarkeit der Einstellungen einer Burst mode message 1")]
        [UsedVariables("HartBurstModeControl_Msg0_BurstModeControlCode")]
        [UsedFunctions("")]
        public bool BurstModeMsg0Enabled(DtmMethodArgument arg)
        {
            // Settings are editable only while the control code is exactly 1, which is the same
            // condition PostEditBurstMode uses for its corrections.
            return arg.Variables.GetVariable("HartBurstModeControl_Msg0_BurstModeControlCode").ValueInt == 1;
        }

        /// <summary>
        /// Bedienbarkeit der Einstellungen einer Burst mode message 2
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Bedienbarkeit der Einstellungen einer Burst mode message 2")]
        [UsedVariables("HartBurstModeControl_Msg1_BurstModeControlCode")]
        [UsedFunctions("")]
        public bool BurstModeMsg1Enabled(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("HartBurstModeControl_Msg1_BurstModeControlCode").ValueInt == 1;
        }

        /// <summary>
        /// Bedienbarkeit der Einstellungen einer Burst mode message 3
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Bedienbarkeit der Einstellungen einer Burst mode message 3")]
        [UsedVariables("HartBurstModeControl_Msg2_BurstModeControlCode")]
        [UsedFunctions("")]
        public bool BurstModeMsg2Enabled(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("HartBurstModeControl_Msg2_BurstModeControlCode").ValueInt == 1;
        }

        /// <summary>
        /// Bedienbarkeit der Einstellungen einer Burst mode message 1
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Bedienbarkeit der Einstellungen einer Burst mode message 1")]
        [UsedVariables("HartBurstModeControl_Msg0_BurstCommandNumber")]
        [UsedFunctions("")]
        public bool BurstDeviceVariablesMsg0Visible(DtmMethodArgument arg)
        {
            // Device variable slots are relevant only for commands 9 and 33, the same commands
            // whose slot 0 drives the trigger class.
            return arg.Variables.GetVariable("HartBurstModeControl_Msg0_BurstCommandNumber").ValueInt == 9 ||
                arg.Variables.GetVariable("HartBurstModeControl_Msg0_BurstCommandNumber").ValueInt == 33;
        }

        /// <summary>
        /// Bedienbarkeit der Einstellungen einer Burst mode message 2
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Bedienbarkeit der Einstellungen einer Burst mode message 2")]
        [UsedVariables("HartBurstModeControl_Msg1_BurstCommandNumber")]
        [UsedFunctions("")]
        public bool BurstDeviceVariablesMsg1Visible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("HartBurstModeControl_Msg1_BurstCommandNumber").ValueInt == 9 ||
                arg.Variables.GetVariable("HartBurstModeControl_Msg1_BurstCommandNumber").ValueInt == 33;
        }

        /// <summary>
        /// Bedienbarkeit der Einstellungen einer Burst mode message 3
        /// </summary>
        /// <param name="arg">Argument</param>
        [DtmFunction("Bedienbarkeit der Einstellungen einer Burst mode message 3")]
        [UsedVariables("HartBurstModeControl_Msg2_BurstCommandNumber")]
        [UsedFunctions("")]
        public bool BurstDeviceVariablesMsg2Visible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("HartBurstModeControl_Msg2_BurstCommandNumber").ValueInt == 9 ||
                arg.Variables.GetVariable("HartBurstModeControl_Msg2_BurstCommandNumber").ValueInt == 33;
        }

        /// <summary>
        /// Seite Burst Message 1: Sichtbarkeit Trigger level
        /// </summary>
        /// <param name="arg">Argument mit Informationen für die Methode</param>
        [DtmFunction("Seite Burst Message 1: Sichtbarkeit Trigger level")]
        [UsedVariables("")]
        [UsedFunctions("HartBurstMsgTriggerValueVisible")]
        public bool HartBurstMsg0TriggerValueVisible(DtmMethodArgument arg)
        {
            // Message 0 is the one labelled "Burst Message 1" on the page. The page labels are
            // 1-based, while msgNo is 0-based.
            return HartBurstMsgTriggerValueVisible(arg, 0);
        }

        /// <summary>
        /// Seite Burst Message 2: Sichtbarkeit Trigger level
        /// </summary>
        /// <param name="arg">Argument mit Informationen für die Methode</param>
        [DtmFunction("Seite Burst Message 2: Sichtbarkeit Trigger level")]
        [UsedVariables("")]
        [UsedFunctions("HartBurstMsgTriggerValueVisible")]
        public bool HartBurstMsg1TriggerValueVisible(DtmMethodArgument arg)
        {
            return HartBurstMsgTriggerValueVisible(arg, 1);
        }

        /// <summary>
        /// Seite Burst Message 3: Sichtbarkeit Trigger level
        /// </summary>
        /// <param name="arg">Argument mit Informationen für die Methode</param>
        [DtmFunction("Seite Burst Message 3: Sichtbarkeit Trigger level")]
        [UsedVariables("")]
        [UsedFunctions("HartBurstMsgTriggerValueVisible")]
        public bool HartBurstMsg2TriggerValueVisible(DtmMethodArgument arg)
        {
            return HartBurstMsgTriggerValueVisible(arg, 2);
        }

        /// <summary>
        /// Seiten Burst Message: Sichtbarkeit Trigger level
        /// </summary>
        /// <param name="arg">Argument mit Informationen für die Methode</param>
        /// <param name="msgNo">Messagenummer (0-2)</param>
        [DtmFunction("Seiten Burst Message: Sichtbarkeit Trigger level")]
        [UsedVariables("HartBurstModeControl_Msg0_BurstTriggerMode,HartBurstModeControl_Msg1_BurstTriggerMode,HartBurstModeControl_Msg2_BurstTriggerMode")]
        [UsedFunctions("")]
        public virtual bool HartBurstMsgTriggerValueVisible(DtmMethodArgument arg, int msgNo)
        {
            // The trigger level is shown unless trigger mode is 0 (Continuous) or the command is 48. Command 48
            // is excluded on its own because its trigger mode is forced to Continuous.
            return  arg.Variables.GetVariable(String.Format("HartBurstModeControl_Msg{0}_BurstTriggerMode", msgNo)).ValueInt != 0 &&
                !(    arg.Variables.GetVariable(String.Format("HartBurstModeControl_Msg{0}_BurstCommandNumber", msgNo)).ValueInt == 48);
        }

        #endregion HartBurstmode
    }
}
