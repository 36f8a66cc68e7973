/*
 * Dispatches named user-interface actions to the host, to device-type method objects and to local
 * dialogs. ActionFunction switches on the action string. Many cases forward a fixed or computed
 * job string through hostInterface.DoActions. Others first confirm with a question box, build the
 * job text from instance variables, or resolve a method object from context.FunctionNameSpace and
 * let it do the work. Private helpers show open, save and folder dialogs through one FileDialog
 * routine and write the chosen path back into an instance variable. The two event-list actions
 * either write the EventHistory variable to a file, or filter it and render it as a PDF that is
 * then viewed and saved.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.PictureGeneration;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;
using System.Xml;


//---------------------------------------------------------------------------------//
//   Das Modul ActionFunction beinhaltet alle Aktionsfunktionen für            //
//   die Benutzeroberfläche.                                                  //
//---------------------------------------------------------------------------------//

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Has no fields, so every call depends only on its arguments and one instance can serve any
    /// number of calls in any order.
    /// </summary>
    public class ActionFunctionHandler
    {
        /// <summary>
        /// Returns nothing. Results reach the device only through hostInterface calls, through
        /// changes to devData, or through side effects of the device-type method objects. All
        /// switch sections share one scope. Locals such as _devicetype, dialogResult, proTrac,
        /// variablesList, p3TracFunctions, updateJobSteuerung, proofSimulationXml3,
        /// _specificDataXml, _arg_realTimeClock and P3Functions_realTimeClock are declared in one
        /// case and only assigned in later ones. Moving or deleting the declaring case therefore
        /// breaks the later cases.
        /// </summary>
        public void ActionFunction(string function, DtmContext context, TextProvider dictionary, Parameters paramList, IHostInterface hostInterface, XmlElement dynInfo, string pageName, InstanceVariables devData, int blockNo)
        {
            // Without a host no action can be delivered, so the whole call does nothing. This
            // check runs before every branch, including branches that only show a dialog or change
            // devData.
            if (hostInterface == null)
            {
                return;
            }
            // String switch matching is ordinal and case-sensitive. Any name not listed here,
            // including a differently cased one, goes to the default section.
            switch (function)
            {
                case "EditLintabAction":
                case "EditLintabTankAction":
                    //---------------------------------------------------------------------------------
                    //  Die Funktion EditLintabAction wird von der SFC_FUNCTION EditLintab aufgerufen.
                    //  Es werden die Setup-Hilfe Lintab-Bearbeiten oder die Setup-Hilfe TankKurve-Bearbeiten
                    //  gestartet.
                    //  I.   Es werden die aktuell zugeordnete Linkkurve bzw. Tankkurve ermittelt.
                    //  II.  Die Funktion StartAssistent wird mit dem ermittelten Wert aufgerufen.
                    //---------------------------------------------------------------------------------
                    DtmMethodsBase _devicetype = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    // The device-type object for the context's function namespace is asked, by
                    // method name, for the assigned curve number. The result is unboxed straight
                    // to int, so the invoked method must return a boxed int, or the cast throws.
                    int LinCurveNo = (int)_devicetype.InvokeFunction("GetAssignedLinCurve", new DtmMethodArgument(devData, null, null, blockNo), 0);
                    // Both edit variants pass the same curve number. The host receives the
                    // original function name, so the name is all that tells the lintab assistant
                    // apart from the tank-curve assistant.
                    hostInterface.DoActions("StartAssistent", function, LinCurveNo);
                    break;

                case "TeachIn_1":
                case "TeachIn_2":
                case "TeachIn_3":
                case "TeachIn_4":
                case "TeachIn_5":
                case "TeachIn_6":
                case "TeachIn_Sp1":
                case "TeachIn_Sp2":
                case "TeachIn_Apply":
                case "TeachIn_Current_Max":
                case "TeachIn_Current_Min":
                case "JoinProcess_Apply":
                case "SendMeasValue_Apply":

                    // These names are passed through unchanged with an empty payload. The host
                    // decides what to do from the name alone, so adding a name here only needs a
                    // matching handler on the host side.
                    hostInterface.DoActions(function, "");
                    break;

                case "ProbeLenCalculate":
                case "CommJobAssiDnP3":
                case "StartProofTest":
                case "OffsetCorrection":
                case "OffsetCorrectionBarP3":
                case "OffsetCorrectionBar1xP3":
                case "GetGpsPosition":
                case "GetGpsPositionP3":

                    // Same pass-through as the group above: the action name is the host command,
                    // and the payload is always empty.
                    hostInterface.DoActions(function, "");
                    break;

                case "DisplayGoogleMap":

                    // Builds a map query from the GPSPosition variable. A null value is read as
                    // empty text. EscapeDataString percent-encodes the position, so "48.1,7.9"
                    // becomes "48.1%2C7.9". The URL goes to Process.Start, and nothing is sent to
                    // the host.
                    Process.Start("http://maps.google.de/maps?q=" + Uri.EscapeDataString(devData.GetVariable("GPSPosition").ValueStr ?? ""));
                    break;

                case "Reset":
                    //---------------------------------------------------------------------------------
                    // Die Funktion Reset wird vom ErrorDisplay mit dem Parameter ResetSel aufgerufen.
                    // 1. Falls etwas eingegeben wurde, werden zunaechst die Informationen zum Reset erzeugt und überprüft.
                    // 2. Es erfolgt eine Rueckfrage an den Anwender.
                    // 3. Falls der Reset bestätigt wurde, wird er an der EditView ausgefuehrt.
                    //---------------------------------------------------------------------------------                               
                    _devicetype = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    // The selector's modified mark is reset before its value is read and turned
                    // into a reset. The method object resolved on the previous line decides which
                    // reset the selector value means.
                    devData.GetVariable("ResetSel").ResetModified();  // Markierung loeschen!!
                    // ResetInformationXml turns the selector value into reset-code text. The empty
                    // string is the signal that no reset can be carried out for this value.
                    string resetCode1 = _devicetype.ResetInformationXml(devData.GetVariable("ResetSel").ValueStr, context);     // Mit Wert vom Selektor

                    // On an empty code, a localized error is raised through context.OnError and
                    // the method returns at once. No question is shown and nothing is sent to the
                    // host.
                    if (resetCode1 == "")
                    {
                        context.OnError(dictionary.Text("editorA_sId_500"));       // kein Reset ausfuerbar!
                        return;
                    }
                    string resetQuestionText = _devicetype.ResetQuestionText(resetCode1, devData, dictionary, context);
                    // The question text is built from the same reset code that is sent later, so
                    // the user confirms exactly the reset that will be run.
                    DialogResult dialResult = context.SpecificFunctionContext.FdtQuestionBox(resetQuestionText, MessageBoxButtons.YesNo);    // Ausgabe Frage an den Anwender
                    if (dialResult == DialogResult.Yes)    // Anwender hat Rueckfrage mit JA bestaetigt
                    {
                        // Only Yes sends the reset. No, or any other answer, leaves the device
                        // unchanged. The host command is "Reset" whichever selector produced the
                        // code.
                        hostInterface.DoActions("Reset", resetCode1); // Über ResetRoot
                    }
                    break;

                case "ResetP3":
                    //----------------------------------------------------------------------------------------
                    // Die Funktion Reset wird vom ErrorDisplay mit der geräteabhängigen ResetSelektor aufgerufen.
                    // 1. Der Emerson Device Manager sendet einen ResetCode vom Selektor und löscht den ResetSelektor.
                    // 2. Es wird der aktuell gültige ResetCode mit seiner Decodierung ermittelt.
                    // 3. Es erfolgt eine Rueckfrage an den Anwender.
                    // 4. Falls der Reset bestätigt wurde, wird er an der EditView ausgefühtr.
                    //----------------------------------------------------------------------------------------  
                    P3Functions _methods = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    // Here the selector parameter name is not fixed but comes from the method
                    // object. The cast requires the namespace to resolve to a P3Functions; any
                    // other type makes it throw InvalidCastException.
                    string parNameResetType = _methods.GetParNameResetType();
                    // The mark is reset on the device-dependent selector, and the same variable's
                    // value is then read for the reset code.
                    devData.GetVariable(parNameResetType).ResetModified();  // Markierung loeschen!!
                    // Mit Wert vom Selektor
                    string _resetCode = _methods.ResetInformationXml(devData.GetVariable(parNameResetType).ValueStr, context);
                    // Same rule as the plain Reset: an empty code shows the localized error and
                    // stops before any question.
                    if (_resetCode == "")
                    {
                        context.OnError(dictionary.Text("editorA_sId_500"));       // kein Reset ausfuerbar!
                        return;
                    }
                    string _resetQuestionText = _methods.ResetQuestionText(_resetCode, devData, dictionary, context);
                    DialogResult _dialResult = context.SpecificFunctionContext.FdtQuestionBox(_resetQuestionText, MessageBoxButtons.YesNo);    // Ausgabe Frage an den Anwender
                    if (_dialResult == DialogResult.Yes)    // Anwender hat Rueckfrage mit JA bestaetigt
                    {
                        // A confirmed P3 reset is sent under the same "Reset" host command as the
                        // plain variant.
                        hostInterface.DoActions("Reset", _resetCode); // Über ResetRoot
                    }

                    break;

                case "ResetTotalizer1":
                case "ResetTotalizer2":
                case "ResetHartDeviceState":
                case "ResetUserMinMaxLevelDistance":
                case "ResetUserMinMaxLevelHeight":
                case "ResetUserMinMaxInterfaceDistance":
                case "ResetUserMinMaxLevelReliability":
                case "ResetUserMinMaxInterfaceReliability":
                case "ResetUserMinMaxElectronicTemperature":
                case "ResetUserMinMaxSensorTemperature":
                case "ResetUserMinMaxDielectricity":
                case "ResetUserMinMaxStaticPressure":
                case "ResetUserMinMaxValuePhysical":
                case "ResetAplPortStatistic":
                    //---------------------------------------------------------------------------------
                    // Die Funktion ResetSpecial ist generisch für alle Resets, die ein Status-Bit 
                    // oder mehrere beinhalten. ResetCodes-Value aufgerufen.
                    // 1. Falls etwas eingegeben wurde, werden zunaechst die Informationen zum Reset erzeugt und überprüft.
                    // 2. Es erfolgt eine Rueckfrage an den Anwender.
                    // 3. Falls der Reset bestätigt wurde, wird er an der EditView ausgefuehrt.
                    //---------------------------------------------------------------------------------                       

                    string resetCode2 = ""; //Ergebnis des Reset
                    // The cast requires a P3Functions behind the namespace. resetCode2 starts
                    // empty, so a name that matches none of the checks below leaves it empty.
                    P3Functions _devicetypeSpecial = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    // Each check compares the same function string, so at most one assignment
                    // runs. The ResetCodeValues member is cast to int and written as decimal text;
                    // a member with value 5, for example, is passed as "5".
                    if (function == "ResetTotalizer1")
                        resetCode2 = _devicetypeSpecial.ResetInformationXml(((int)ResetCodeValues.ResetTotalizer1).ToString(), context);

                    if (function == "ResetTotalizer2")
                        resetCode2 = _devicetypeSpecial.ResetInformationXml(((int)ResetCodeValues.ResetTotalizer2).ToString(), context);

                    if (function == "ResetHartDeviceState")
                        resetCode2 = _devicetypeSpecial.ResetInformationXml(((int)ResetCodeValues.ResetHartDeviceState).ToString(), context);

                    if (function == "ResetUserMinMaxLevelDistance")
                        resetCode2 = _devicetypeSpecial.ResetInformationXml(((int)ResetCodeValues.ResetUserMinMaxLevelDistance).ToString(), context);

                    if (function == "ResetUserMinMaxLevelHeight")
                        resetCode2 = _devicetypeSpecial.ResetInformationXml(((int)ResetCodeValues.ResetUserMinMaxLevelHeight).ToString(), context);

                    if (function == "ResetUserMinMaxInterfaceDistance")
                        resetCode2 = _devicetypeSpecial.ResetInformationXml(((int)ResetCodeValues.ResetUserMinMaxInterfaceDistance).ToString(), context);

                    if (function == "ResetUserMinMaxLevelReliability")
                        resetCode2 = _devicetypeSpecial.ResetInformationXml(((int)ResetCodeValues.ResetUserMinMaxLevelReliability).ToString(), context);

                    if (function == "ResetUserMinMaxInterfaceReliability")
                        resetCode2 = _devicetypeSpecial.ResetInformationXml(((int)ResetCodeValues.ResetUserMinMaxInterfaceReliability).ToString(), context);

                    if (function == "ResetUserMinMaxElectronicTemperature")
                        resetCode2 = _devicetypeSpecial.ResetInformationXml(((int)ResetCodeValues.ResetUserMinMaxElectronicTemperature).ToString(), context);

                    if (function == "ResetUserMinMaxDielectricity")
                        resetCode2 = _devicetypeSpecial.ResetInformationXml(((int)ResetCodeValues.ResetUserMinMaxDielectricity).ToString(), context);

                    if (function == "ResetUserMinMaxSensorTemperature")
                        resetCode2 = _devicetypeSpecial.ResetInformationXml(((int)ResetCodeValues.ResetUserMinMaxSensorTemperature).ToString(), context);

                    if (function == "ResetUserMinMaxStaticPressure")
                        resetCode2 = _devicetypeSpecial.ResetInformationXml(((int)ResetCodeValues.ResetUserMinMaxStaticPressure).ToString(), context);

                    if (function == "ResetUserMinMaxValuePhysical")
                        resetCode2 = _devicetypeSpecial.ResetInformationXml(((int)ResetCodeValues.ResetUserMinMaxLevelDistance).ToString(), context);

                    if (function == "ResetAplPortStatistic")
                        resetCode2 = _devicetypeSpecial.ResetInformationXml(((int)ResetCodeValues.ResetAplPortStatistic).ToString(), context);

                    // Unlike Reset and ResetP3, an empty code here returns silently: there is no
                    // error message and no question.
                    if (resetCode2 == "")
                    {
                        return;
                    }
                    string resetQuestionText2 = _devicetypeSpecial.ResetQuestionText(resetCode2, devData, dictionary, context);
                    DialogResult dialResult2 = context.SpecificFunctionContext.FdtQuestionBox(resetQuestionText2, MessageBoxButtons.YesNo);    // Ausgabe Frage an den Anwender
                    if (dialResult2 == DialogResult.Yes)    // Anwender hat Rueckfrage mit JA bestaetigt
                    {
                        // After Yes, the code goes out under the shared "Reset" command, so the
                        // host cannot tell which named reset produced it except from the code
                        // text.
                        hostInterface.DoActions("Reset", resetCode2); // Über ResetRoot
                    }
                    break;

                case "Standardization":
                case "StandardizationWeighScale":
                    // A fresh ProTracFunctions object is created on each call. The proTrac
                    // variable is reused by the DataCollect case further down.
                    ProTracFunctions proTrac = new ProTracFunctions();
                    // The function name is passed to the calculation so the two standardization
                    // variants can be told apart there. The host always receives the fixed command
                    // "Standardization".
                    string updateJobSteuerung = proTrac.StandardizationCalculation(function, devData);
                    hostInterface.DoActions("Standardization", updateJobSteuerung);
                    break;

                case "FalseSignalAction":
                    PlicsMethods plicsmethods = new PlicsMethods();
                    // The job text is computed before the user is asked, so it reflects devData as
                    // it was when the action was triggered.
                    string updateJob = plicsmethods.FalseSignalActionStr(devData);
                    string _falseSignalQuestionStr = plicsmethods.FalseSignalQuestionText(devData, dictionary);
                    // dialogResult is declared in this case and only assigned in later cases,
                    // because all switch sections share one scope.
                    DialogResult dialogResult = context.SpecificFunctionContext.FdtQuestionBox(_falseSignalQuestionStr, MessageBoxButtons.YesNo);
                    if (dialogResult == DialogResult.Yes)
                    {
                        // Only Yes sends the false-signal job, and blockNo is passed so the host
                        // can address the right block.
                        hostInterface.DoActions("FalseSignal", updateJob, blockNo);
                    }
                    break;

                case "FalseSignalActionP3":
                    P3PulsFlexFunctions p3_methods = new P3PulsFlexFunctions();
                    string p3Job = p3_methods.FalseSignalActionP3(devData);
                    // Unlike FalseSignalAction, the P3 variants send the computed job immediately,
                    // without asking the user.
                    hostInterface.DoActions("FalseSignal", p3Job, blockNo);
                    break;

                case "FalseSignalActionFlexP3":
                    P3PulsFlexFunctions p3_pf_methods = new P3PulsFlexFunctions();
                    string p3_pflexJob = p3_pf_methods.FalseSignalActionFlexP3(devData);
                    // Same pattern as the other P3 variants: a new P3PulsFlexFunctions builds the
                    // job from devData, and it is sent under "FalseSignal" with blockNo.
                    hostInterface.DoActions("FalseSignal", p3_pflexJob, blockNo);
                    break;

                case "FalseSignalActionFmcwP3":
                    P3FmcwFunctions p3_fm_methods = new P3FmcwFunctions();
                    string p3_fmJob = p3_fm_methods.FalseSignalActionFmcwP3(devData);
                    // The FMCW variant uses its own method class but the same host command and
                    // block number.
                    hostInterface.DoActions("FalseSignal", p3_fmJob, blockNo);
                    break;

                case "StartDielectricAssistent":

                    // bFlag records that the user cancelled. It stays false when no question is
                    // asked, so the assistant still starts.
                    bool bFlag = false;
                    // Only the exact platform text "P3" takes the dielectric path. Every other
                    // platform starts the assistant directly.
                    if (context.Plattform == "P3")
                    {
                        P3PulsFlexFunctions methods_p3 = new P3PulsFlexFunctions();

                        // When StartDielectricAssiDn returns true, a question comes before the
                        // assistant starts. Its text depends on whether IsInterfaceApp returns
                        // true.
                        if (methods_p3.StartDielectricAssiDn(devData))
                        {
                            if (methods_p3.IsInterfaceApp(new DtmMethodArgument(devData, context, dictionary)) == true)
                                dialogResult = context.SpecificFunctionContext.FdtQuestionBox(dictionary.Text("editorB_sId_120510_085429"), MessageBoxButtons.OKCancel);
                            else
                                dialogResult = context.SpecificFunctionContext.FdtQuestionBox(dictionary.Text("EditorB_sId_150123_131000"), MessageBoxButtons.OKCancel);

                            if (dialogResult == DialogResult.OK)
                            {
                                // On OK, the current instance data is serialized into a
                                // DownloadRequestInfo with DownloadAll and SynchronizedMode both
                                // false. It is sent as "Download" before the assistant is started
                                // below.
                                DownloadRequestInfo downloadRequestInfo = new DownloadRequestInfo();
                                downloadRequestInfo.InstanceDataXml = devData.Serialize();
                                downloadRequestInfo.DownloadAll = false;
                                downloadRequestInfo.SynchronizedMode = false;
                                hostInterface.DoActions("Download", downloadRequestInfo.Serialize());
                            }
                            else
                                bFlag = true;
                        }
                        // Traced cases: StartDielectricAssiDn false gives no question and starts
                        // the assistant. True with OK downloads and then starts the assistant.
                        // True with Cancel sets bFlag, so neither happens.
                        if (bFlag == false)
                        {
                            hostInterface.DoActions("StartAssistent", function);
                        }
                    }
                    else
                    {
                        // Outside P3 no download or question happens; the function name alone
                        // starts the assistant.
                        hostInterface.DoActions("StartAssistent", function);
                    }
                    break;

                case "PressureOffsetCalculation":
                    // Online data is fetched before the dynInfo check, so the host is queried even
                    // when dynInfo is null and no calculation runs.
                    InstanceVariables devDataOnline = hostInterface.GetOnlineDeviceData();
                    if (dynInfo != null)
                    {
                        // The calculation gets both online and offline data. The host is told
                        // about a parameter change only when the calculation returns true.
                        if (PlicsMethods.PressureOffsetCalculation(context, devDataOnline, devData, dynInfo))
                        {
                            hostInterface.OnParameterChanged(false);
                        }
                    }
                    break;

                case "CapacitanceOffsetCalculation":
                    // The capacitance variant works only on the offline devData and dynInfo. A
                    // null dynInfo skips it silently.
                    if (dynInfo != null)
                    {
                        // As with the pressure offset, OnParameterChanged(false) runs only when
                        // the calculation reports success.
                        if (PlicsMethods.CapactitanceOffsetCalculation(context, devData, dynInfo))
                        {
                            hostInterface.OnParameterChanged(false);
                        }
                    }
                    break;

                case "ActivateSil":
                    // Nothing is sent unless the enable question returns true. The XML payload
                    // then carries true, under the "LockUnlock" command.
                    if (SilFunctions.SilEnableQuestion(new DtmMethodArgument(devData, context, dictionary)))
                        hostInterface.DoActions("LockUnlock", SilFunctions.GetSilActionXml(true));
                    break;
                //---------------------------------------------------------------------------------
                //  Die Funktion DeactivateSil dient der Sicherheitsabschaltung vom Gerät.
                //---------------------------------------------------------------------------------
                case "DeactivateSil":
                    // Same pattern as ActivateSil, with the disable question and false in the XML,
                    // under the same "LockUnlock" command.
                    if (SilFunctions.SilDisableQuestion(new DtmMethodArgument(devData, context, dictionary)))
                        hostInterface.DoActions("LockUnlock", SilFunctions.GetSilActionXml(false));
                    break;
                case "ActivateSilP4":
                    //---------------------------------------------------------------------------------
                    //  Die Funktion ActivateSilP4 überprüft, ob Zugriffsschutz aktiviert ist.
                    //---------------------------------------------------------------------------------
                    if (SilFunctions.SilAccessProtectionEnabled(new DtmMethodArgument(devData, context, dictionary)))
                    {
                        if (SilFunctions.SilEnableQuestion(new DtmMethodArgument(devData, context, dictionary)))
                            hostInterface.DoActions("ActivateSilP4", SilFunctions.GetSilActionXml(true));
                    }
                    break;
                case "DeactivateSilP4":
                    // Deactivation on P4 skips the access-protection check and only needs the
                    // disable question to return true.
                    if (SilFunctions.SilDisableQuestion(new DtmMethodArgument(devData, context, dictionary)))
                        hostInterface.DoActions("ActivateSilP4", SilFunctions.GetSilActionXml(false));
                    break;

                case "ActivateHart":
                    //---------------------------------------------------------------------------------
                    //  Die Funktion ActivateHart bzw. DeactivateHart dient der Freigabe/Sperrung
                    //  der Schreibrechte am Gerät für HART-LiVe.
                    //---------------------------------------------------------------------------------
                    dialogResult = context.SpecificFunctionContext.FdtQuestionBox(dictionary.Text("editorC_sId_210730_084133"), MessageBoxButtons.OKCancel);
                    if (dialogResult == DialogResult.OK)
                        hostInterface.DoActions("ActivateHart", "1");
                    break;

                case "DeactivateHart":
                    // Deactivation uses the same host command as activation, with payload "0",
                    // again only after OK.
                    dialogResult = context.SpecificFunctionContext.FdtQuestionBox(dictionary.Text("editorC_sId_210730_084723"), MessageBoxButtons.OKCancel);
                    if (dialogResult == DialogResult.OK)
                        hostInterface.DoActions("ActivateHart", "0");
                    break;

                case "StartComtestP3":
                    //---------------------------------------------------------------------------------
                    //  Die Funktion StartComtestP3 dient der Verbindungsprüfung ins Gerät.
                    //---------------------------------------------------------------------------------
                    hostInterface.DoActions("StartComtestP3", "");
                    break;
                case "StoreEchoCurve":
                    //---------------------------------------------------------------------------------
                    //  Die Funktion StoreEchoCurve dient der Speicherung einer Echokurve auf
                    //  einem PC-System.
                    //---------------------------------------------------------------------------------
                    hostInterface.DoActions("EchoCurveStorage", "<EchoCurveStorage selection=\"UpdateComparisonCurve\"/>");
                    break;

                case "":
                    // IETM-Entwickler: Eintragen in Parameter.xml evtl. fehlt
                    System.Diagnostics.Debug.WriteLine("nicht definierte Funktion in " + function, "Parameter Error");
                    break;

                case "BackgroundRadiation":
                case "DataCollectCountRateMin":
                case "DataCollectCountRateMax":
                case "DataCollectCountRateStandardization":
                    //---------------------------------------------------------------------------------
                    //  Die Funktion DataCollect ist für die Abfrage der Messdaten vom Modul PM1-G8
                    //  zuständig. 
                    //---------------------------------------------------------------------------------
                    proTrac = new ProTracFunctions();
                    // The variable list depends on both the function name and the current page
                    // name. variablesList is declared here and reused by the P3 count-rate case.
                    string variablesList = proTrac.DataCollect(function, pageName);
                    // The list is sent under "GetCounts" without a block number, unlike the P3
                    // count-rate variant.
                    hostInterface.DoActions("GetCounts", variablesList);
                    break;

                case "NullRateAssi":
                    //---------------------------------------------------------------------------------
                    //  Die Funktion NullRateAssi dient dem Start der Assistenten zur
                    //  Ermittlung der Nullpulsrate.
                    //---------------------------------------------------------------------------------
                    hostInterface.DoActions("StartAssistent", "StartNullCalibrationAssistent", blockNo);
                    break;
                case "PulseRateAssi":
                    //---------------------------------------------------------------------------------
                    //  Die Funktion PulseRateAssi dient dem Start der Assistenten zur
                    //  Ermittlung der Pulsrate.
                    //---------------------------------------------------------------------------------
                    hostInterface.DoActions("StartAssistent", "StartPulseCalibrationAssistent", blockNo);
                    break;
                case "SlaveActivation":
                    //---------------------------------------------------------------------------------
                    //  Die Funktion SlaveActivation aktiviert das Slave-Device der LDSC DUO-Upgrade-Pack.
                    //---------------------------------------------------------------------------------
                    dialogResult = context.SpecificFunctionContext.FdtQuestionBox(dictionary.Text("editorB_sId_130805_082159"), MessageBoxButtons.YesNo);
                    if (dialogResult == DialogResult.Yes)
                    {
                        hostInterface.DoActions(function, "");
                    }
                    break;
                case "SlaveDeactivation":
                    //---------------------------------------------------------------------------------
                    //  Die Funktion SlaveDeactivation deaktiviert das Slave-Device der LDSC DUO-Upgrade-Pack.
                    //---------------------------------------------------------------------------------
                    dialogResult = context.SpecificFunctionContext.FdtQuestionBox(dictionary.Text("editorB_sId_130805_082234"), MessageBoxButtons.YesNo);
                    if (dialogResult == DialogResult.Yes)
                    {
                        hostInterface.DoActions(function, "");
                    }
                    break;
                case "SensorTrim":
                    //---------------------------------------------------------------------------------
                    // Die Funktion SensorTrim wird von der Edit-Control "Abgleich" 
                    // "Sensorabgleich" mit dem Parameter SensorTrim aufgerufen.
                    // Falls etwas eingegeben wurde, wird zunaechst die Informationen zum Sensor
                    // überprüft. Dann wird der Abgleich-Befehl angestossen.
                    //---------------------------------------------------------------------------------                               
                    devData.GetVariable("SensorTrim").ResetModified();  // Markierung loeschen!!

                    // The current text value of SensorTrim is the payload, so the trim type is
                    // whatever the edit control last wrote into it.
                    hostInterface.DoActions("SensorTrim", devData.GetVariable("SensorTrim").ValueStr);   // Befehl an den Geräte-Controller
                    break;

                case "LiveAdjustmentSetMinValue":
                    // Both live-adjust names map to one host command; only the payload text "Min"
                    // or "Max" tells them apart.
                    hostInterface.DoActions("LiveAdjustP3", "Min");
                    break;

                case "LiveAdjustmentSetMaxValue":
                    hostInterface.DoActions("LiveAdjustP3", "Max");
                    break;

                case "GetAdjustFrequencyMinValue":
                    // The frequency variant uses the host command "LiveAdjustSwing" with the same
                    // Min/Max payload scheme.
                    hostInterface.DoActions("LiveAdjustSwing", "Min");
                    break;

                case "GetAdjustFrequencyMaxValue":
                    hostInterface.DoActions("LiveAdjustSwing", "Max");
                    break;

                case "OffsetCorrectionAutoBar1xP3":
                    // The automatic variant sends the fixed text "0.0" to the same host command
                    // the Set variant uses for its user value.
                    hostInterface.DoActions("OffsetCorrectionBar1xP3", "0.0");
                    break;

                case "OffsetCorrectionSetBar1xP3":
                    // Sends the text of OffsetCorrectionDirect_SetValue unchanged. No numeric
                    // check is made here.
                    hostInterface.DoActions("OffsetCorrectionBar1xP3", devData.GetVariable("OffsetCorrectionDirect_SetValue").ValueStr);
                    break;

                case "DataLoggerManualCopy":
                case "SdCardFormat":
                case "SdCardRemoveSafely":
                    //---------------------------------------------------------------------------------
                    // Aktionen für die SD-Karte. Vor dem Formatieren erfolgt eine Rueckfrage.
                    //---------------------------------------------------------------------------------
                    if (function == "SdCardFormat")
                    {
                        dialogResult = context.SpecificFunctionContext.FdtQuestionBox(dictionary.Text("editorC_sId_210420_153527"), MessageBoxButtons.YesNo);
                        if (dialogResult == DialogResult.No)
                        {
                            return;
                        }
                    }
                    hostInterface.DoActions("SdCard", function);
                    break;

                case "ResetFrequencyBandPM2":
                    // A No answer returns before anything is sent. Any other answer sends the
                    // function name with an empty payload.
                    dialogResult = context.SpecificFunctionContext.FdtQuestionBox(dictionary.Text("editorC_sId_210630_152001"), MessageBoxButtons.YesNo);
                    if (dialogResult == DialogResult.No)
                    {
                        return;
                    }
                    hostInterface.DoActions(function, "");
                    break;

                case "StartAuthorizationUnlockPM2Assistent":
                    // The function name itself is the assistant name, sent with blockNo.
                    hostInterface.DoActions("StartAssistent", function, blockNo);
                    break;

                case "ApplicationReset":
                    //---------------------------------------------------------------------------------
                    // Die Funktion ApplicationReset wird für die Anzeige "alle Quittieren" in 
                    // "Fehleranzeige" verwendet. 
                    //---------------------------------------------------------------------------------
                    DtmMethodArgument _arg_app_1 = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
                    MetV2Functions _met_v2_func_app_1 = new MetV2Functions();
                    // Runs the post-edit configuration locally and then signals a parameter
                    // change. No DoActions command is sent for this case.
                    _met_v2_func_app_1.PostEditConfigurationMet8xx(_arg_app_1);
                    hostInterface.OnParameterChanged(false);
                    break;

                case "SimulationStartMet8xx":
                    //---------------------------------------------------------------------------------
                    // Die Funktion SimulationStartMet8xx wird für den Start einer Simulation verwendet.
                    //---------------------------------------------------------------------------------
                    DtmMethodArgument _arg_sim1 = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
                    MetV2Functions _met_v2_func_sim1 = new MetV2Functions();
                    // SetSimulationXml gets true for start and false for stop. The host command
                    // names differ as well.
                    hostInterface.DoActions("SimulationStart", _met_v2_func_sim1.SetSimulationXml(_arg_sim1, true));
                    break;
                case "SimulationStopMet8xx":
                    //---------------------------------------------------------------------------------
                    // Die Funktion SimulationStopMet8xx wird für das Stoppen einer Simulation verwendet.
                    //---------------------------------------------------------------------------------
                    DtmMethodArgument _arg_sim2 = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
                    MetV2Functions _met_v2_func_sim2 = new MetV2Functions();
                    hostInterface.DoActions("SimulationStop", _met_v2_func_sim2.SetSimulationXml(_arg_sim2, false));
                    break;
                case "SimulationValueChange":
                    //---------------------------------------------------------------------------------
                    // Die Funktion SimulationValueChange wird für das Ändern des Simulations-Wertes verwendet.
                    //---------------------------------------------------------------------------------
                    DtmMethodArgument _arg_sim2_1 = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
                    MetV2Functions _met_v2_func_sim2_1 = new MetV2Functions();
                    // A value change also passes true, so it produces the same XML shape as a
                    // start but is sent under its own command.
                    hostInterface.DoActions("SimulationValueChange", _met_v2_func_sim2_1.SetSimulationXml(_arg_sim2_1, true));
                    break;

                case "DailyRestart":
                    //---------------------------------------------------------------------------------
                    // Die Funktion DailyRestart wird für den Neustart des Gerätes verwendet.
                    //---------------------------------------------------------------------------------
                    DtmMethodArgument _arg_restart = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
                    Plicsmobile2Functions _met_v2_func_restart = new Plicsmobile2Functions();
                    // The restart XML comes from Plicsmobile2Functions, a separate method class,
                    // not from the namespace-resolved object.
                    hostInterface.DoActions("DailyRestart", _met_v2_func_restart.DailyRestartXml(_arg_restart));
                    break;

                case "AutomaticSetup":
                    //---------------------------------------------------------------------------------
                    // Die Funktion AutomaticSetup wird für die automatische Einstellung verwendet.
                    //---------------------------------------------------------------------------------
                    hostInterface.DoActions("AutomaticSetup", "");
                    break;

                case "SetupAssistMeasuringChainSimulationStart":
                case "SetupAssistMeasuringChainSimulationStop":
                    //---------------------------------------------------------------------------------
                    // Die Funktionen SetupAssistMeasuringChainSimulationStart und SetupAssistMeasuringChainSimulationStop
                    // werden für das Starten bzw. für das Beenden einer Simulation in der Einrichte-Hilfe
                    // "Messkette" verwendet.
                    //---------------------------------------------------------------------------------
                    string SetupAssistMeasuringChainSimulationXml = String.Format("<SetupAssist JobSelection=\"{0}\" SimulationSelection=\"{1}\" SimulationValue=\"{2}\" SimulationActive=\"{3}\"/>", function, 
                        devData.GetVariable("SetupAssist_SimulationSelection").ValueStr,
                        devData.GetVariable("SetupAssist_SimulationValue").ValueStr, devData.GetVariable("SetupAssist_SimulationActive").ValueStr);
                    // The host command is sent first. The local simulation update below runs
                    // afterwards in both the start and stop cases.
                    hostInterface.DoActions("SetupAssist", SetupAssistMeasuringChainSimulationXml);

                    DtmMethodArgument _arg_setassist_meas_1 = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
                    PulsP4Functions _pulspf_p4_func_setassist_meas_1 = new PulsP4Functions();
                    // A new PulsP4Functions instance, not the namespace-resolved object, updates
                    // the measuring-chain simulation state from the argument.
                    _pulspf_p4_func_setassist_meas_1.SetupAssistChangeMeasuringChainSimulation(_arg_setassist_meas_1);
                    break;

                case "ProofAssistFaultCurrentMinSimulationStart":
                case "ProofAssistFaultCurrentMinSimulationStop":
                    //---------------------------------------------------------------------------------
                    // Die Funktionen ProofAssist...CurrentMin... werden für das Starten bzw. Beenden der
                    // Simulation "Stromwert - Min" in den Prüf-Hilfen verwendet.
                    //---------------------------------------------------------------------------------
                    hostInterface.DoActions("ProofAssist", function);

                    DtmMethodArgument _arg_pfcursim_1 = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
                    P3Functions _p3func_pfcursim_1 = new P3Functions();
                    _p3func_pfcursim_1.ProofAssistChangeCurrentMinSimulation(_arg_pfcursim_1);
                    break;

                case "ProofAssistFaultCurrentMaxSimulationStart":
                case "ProofAssistFaultCurrentMaxSimulationStop":
                    //---------------------------------------------------------------------------------
                    // Die Funktionen ProofAssist...CurrentMax... werden für das Starten bzw. Beenden der
                    // Simulation "Stromwert - Max" in den Prüf-Hilfen verwendet.
                    //---------------------------------------------------------------------------------
                    hostInterface.DoActions("ProofAssist", function);

                    DtmMethodArgument _arg_pfcursim_2 = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
                    P3Functions _p3func_pfcursim_2 = new P3Functions();
                    _p3func_pfcursim_2.ProofAssistChangeCurrentMaxSimulation(_arg_pfcursim_2);
                    break;


                case "ProofAssistLevelSimulationStart":
                case "ProofAssistLevelSimulationStop":
                    //---------------------------------------------------------------------------------
                    // Die Funktionen ProofAssist...SimulationStart... bzw ProofAssist...SimulationStop
                    // werden für das Starten bzw. Beenden der Prüfung des Füllstand/Distanz/
                    // Höhe - Messwertes und die Verwendung der gewählten Simulationswerte in den Prüf-Hilfen verwendet.
                    //---------------------------------------------------------------------------------
                    string proofSimulationXml3 = function + ";" + devData.GetVariable("ProofAssist_SimulationValue").ValueStr;
                    hostInterface.DoActions("ProofAssist", proofSimulationXml3);

                    DtmMethodArgument _arg_pfcursim_3 = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
                    PulsP4Functions _pulspf_p4_pfcursim_3 = new PulsP4Functions();
                    // The level case and the lin-percent case both call
                    // ProofAssistChangeCurrentSimulation after the host command.
                    _pulspf_p4_pfcursim_3.ProofAssistChangeCurrentSimulation(_arg_pfcursim_3);
                    break;

                case "ProofAssistLinPercentSimulationStart":
                case "ProofAssistLinPercentSimulationStop":
                    //---------------------------------------------------------------------------------
                    // Die Funktionen ProofAssist...SimulationStart... bzw ProofAssist...SimulationStop
                    // werden für das Starten bzw. Beenden der Prüfung des Lin Prozent - Messwertes und die
                    // Verwendung der gewählten Simulationswerte in den Prüf-Hilfen verwendet.
                    //---------------------------------------------------------------------------------
                    proofSimulationXml3 = function + ";" + devData.GetVariable("ProofAssist_SimulationValue").ValueStr;
                    hostInterface.DoActions("ProofAssist", proofSimulationXml3);

                    DtmMethodArgument _arg_pfcursim_4 = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
                    PulsP4Functions _pulspf_p4_pfcursim_4 = new PulsP4Functions();
                    _pulspf_p4_pfcursim_4.ProofAssistChangeCurrentSimulation(_arg_pfcursim_4);
                    break;

                case "ProofAssistFrequencyMaxSimulationStart":
                case "ProofAssistFrequencyMaxSimulationStop":
                    //---------------------------------------------------------------------------------
                    // Die Funktionen ProofAssistFrequencyMaxSimulationStart bzw
                    // ProofAssistFrequencyMaxSimulationStop werden für das Starten bzw. Beenden der
                    // Prüfung mit dem gewählten max. Simulationswert verwendet.
                    //---------------------------------------------------------------------------------
                    hostInterface.DoActions("ProofAssist", function);

                    DtmMethodArgument _arg_pfSimFreqMx = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
                    P3Functions _p3func_pfSimFreqMx = new P3Functions();
                    _p3func_pfSimFreqMx.ProofAssistChangeFrequencyMaxSimulation(_arg_pfSimFreqMx);
                    break;

                case "ProofAssistFrequencyMinSimulationStart":
                case "ProofAssistFrequencyMinSimulationStop":
                    //---------------------------------------------------------------------------------
                    // Die Funktionen ProofAssistFrequencyMinSimulationStart bzw
                    // ProofAssistFrequencyMinSimulationStop werden für das Starten bzw. Beenden der
                    // Prüfung mit dem gewählten min. Simulationswert verwendet.
                    //---------------------------------------------------------------------------------
                    hostInterface.DoActions("ProofAssist", function);

                    DtmMethodArgument _arg_pfSimFreqMn = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
                    P3Functions _p3func_pfSimFreqMn = new P3Functions();
                    _p3func_pfSimFreqMn.ProofAssistChangeFrequencyMinSimulation(_arg_pfSimFreqMn);
                    break;

                case "ProofAssistBlinkingStart":
                case "ProofAssistBlinkingStop":
                    //---------------------------------------------------------------------------------
                    // Die Funktionen ProofAssistBlinkingStart bzw ProofAssistBlinkingStop
                    // werden für das Starten bzw. Beenden der Prüfung Blink - Messwertes und die
                    // Verwendung der gewählten Simulationswerte in den Prüf-Hilfen verwendet.
                    //---------------------------------------------------------------------------------
                    string proofBlinkXml = function + ";" + devData.GetVariable("ProofAssist_BlinkingValue").ValueStr;
                    hostInterface.DoActions("ProofAssistSwing", proofBlinkXml);

                    DtmMethodArgument _arg_pfcurblink = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
                    SwingP4Functions _swing_p4_pfcurblink = new SwingP4Functions();
                    // The local update uses SwingP4Functions, not the Puls or P3 classes used by
                    // the other proof helpers.
                    _swing_p4_pfcurblink.ProofAssistChangeBlinking(_arg_pfcurblink);
                    break;
                case "ProofAssistRestartDevice":
                    //---------------------------------------------------------------------------------
                    // Die Funktion ProofAssistRestartDevice wird für den Neustart des Gerätes verwendet.
                    //---------------------------------------------------------------------------------
                    hostInterface.DoActions("ProofAssist", function);
                    break;

                case "SimulationP3Start":
                case "SimulationP3Stop":
                case "SimulationP3UpdateValue":
                    //---------------------------------------------------------------------------------
                    // Die Funktion SimulationP3Start, SimulationP3Stop und SimulationP3UpdateValue werden für 
                    // das Starten bzw. für das Beenden einer Simulation in der Funktions
                    // "Simulation" bzw. für die Änderung des Simulationswertes verwendet.
                    //---------------------------------------------------------------------------------

                    DtmMethodArgument _arg_sim_func_p3 = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);

                    // The cast requires the namespace to resolve to P3Functions.
                    P3Functions _p3_functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                    string _simulationPrivDataStr = function + ";" + _p3_functions.GetSimulationParName(_arg_sim_func_p3) + ";" + _p3_functions.GetSimulationMeasuredValue(_arg_sim_func_p3).ToString();
                    
                    hostInterface.DoActions("SimulationP3", _simulationPrivDataStr);
                    break;

                case "StartDeviceTrendAssistent":
                    //---------------------------------------------------------------------------------
                    // Die Funktion StartDeviceTrendAssistent startet den Produkttrend-Assistenten.
                    //---------------------------------------------------------------------------------
                    hostInterface.DoActions("StartAssistent", "StartDeviceTrendAssistent", 0);
                    break;

                case "ErrorOverviewUpdate":
                    //---------------------------------------------------------------------------------
                    // Die Funktion ErrorOverviewUpdate startet die Aktualisierung der Fehler-Übersicht.
                    //---------------------------------------------------------------------------------
                    hostInterface.DoActions("EventList", "<EventList/>", 0);
                    break;

                case "StopDeviceTrendAssistent":
                    //---------------------------------------------------------------------------------
                    // Die Funktion StopDeviceTrendAssistent stoppt den Produkttrend-Assistenten.
                    //---------------------------------------------------------------------------------
                    DtmMethodArgument _arg_stopDeviceTrend = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
                    P3Functions _p3_stopDeviceTrend = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    // The stop data comes from the namespace-resolved P3Functions and is sent
                    // under "DeviceTrend" with the caller's blockNo.
                    string _specificDataXml = _p3_stopDeviceTrend.GetSpecificDataStopDeviceTrendAssistent(_arg_stopDeviceTrend);

                    hostInterface.DoActions("DeviceTrend", _specificDataXml, blockNo);
                    break;

                case "StartEchoStorageAssistent":
                    //---------------------------------------------------------------------------------
                    // Die Funktion StartEchoStorageAssistent startet den Echokurvenspeicher-Assistenten.
                    //---------------------------------------------------------------------------------
                    hostInterface.DoActions("StartAssistent", "StartEchoCurveStorageAssistent", 0);
                    break;

                case "StopEchoStorageAssistent":
                    //---------------------------------------------------------------------------------
                    // Die Funktion StopEchoStorageAssistent stoppt den Echokurvenspeicher-Assistenten.
                    //---------------------------------------------------------------------------------
                    DtmMethodArgument _arg_stopEchoStorage = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
                    P3Functions _p3_stopEchoStorage = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    // The stop data is sent under "EchoCurveStorage", the same host command that
                    // StoreEchoCurve uses with its fixed XML.
                    string _specificDataXml1 = _p3_stopEchoStorage.GetSpecificDataStopEchoStorageAssistent(_arg_stopEchoStorage);

                    hostInterface.DoActions("EchoCurveStorage", _specificDataXml1, blockNo);
                    break;

                case "StoreEchoStorageAssistent":
                    //---------------------------------------------------------------------------------
                    // Die Funktion StoreEchoStorageAssistent speichert über den Echokurvenspeicher-Assistenten.
                    //---------------------------------------------------------------------------------
                    DtmMethodArgument _arg_StoreEchoStorage = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
                    P3Functions _p3_StoreEchoStorage = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    // The store case differs from the stop case only in the method that builds the
                    // specific data.
                    string _specificDataXml2 = _p3_StoreEchoStorage.GetSpecificDataStoreEchoStorageAssistent(_arg_StoreEchoStorage);

                    hostInterface.DoActions("EchoCurveStorage", _specificDataXml2, blockNo);
                    break;

                case "myZalvarenLogOn":
                    DtmMethodArgument _arg_myZalvarenLogOn = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
                    DtmMethodsBase _methods_myZalvarenLogOn = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    // The work happens entirely in the namespace-resolved object's method of the
                    // same name. No host command is sent here, and no cast is needed.
                    _methods_myZalvarenLogOn.myZalvarenLogOn(_arg_myZalvarenLogOn);
                    break;

                case "ServiceSupportAddFiles":

                    // The picture variable is cleared first, so an empty value after the dialog
                    // means no file was recorded.
                    devData.GetVariable("ServiceSupportPicture").SetOnlineValue("");
                    OpenFileFunction("FileOpenDialogInfo_ServiceSupportAddFiles", devData, context, dictionary, paramList, blockNo);
                    if (devData.GetVariable("ServiceSupportPicture").ValueStr == "")
                        break;
                    // A separator is added only when the list already has content. Traced: list
                    // "a.png" plus picture "b.jpg" gives "a.png;b.jpg", and an empty list gives
                    // just "b.jpg".
                    string sep = devData.GetVariable("ServiceSupportPictureList").ValueStr != "" ? ";" : "";
                    string front = devData.GetVariable("ServiceSupportPictureList").ValueStr + sep
                        + devData.GetVariable("ServiceSupportPicture").ValueStr;

                    devData.GetVariable("ServiceSupportPictureList").SetOnlineValue(front);
                    break;

                case "ServiceSupportDeleteFiles":
                    // Clearing the list only changes the variable; no file or host state is
                    // touched.
                    devData.GetVariable("ServiceSupportPictureList").SetOnlineValue("");
                    break;

                case "StartServiceRecordSupport":
                    // Starts the service record support on the host for the caller's block, with
                    // an empty payload.
                    hostInterface.DoActions("StartServiceRecordSupport", "", blockNo);

                    break;

                case "GetAdjustCountRateUncovered":
                case "GetAdjustCountRateCovered":
                case "GetBackGroundRadiation":
                case "GetPulseRateDensityMassFlow":
                case "GetPulseRateEmptyBelt":
                    //---------------------------------------------------------------------------------
                    //  Die Funktion DataCollect ist für die Abfrage der Messdaten vom Modul PM2-G8
                    //  zuständig. 
                    //---------------------------------------------------------------------------------
                    DtmMethodArgument arg_P3ftfabric = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);

                    // The count-rate query goes through P3TracFunctions. Besides the function name
                    // and page name, it gets the fixed text "0" and the full method argument.
                    P3TracFunctions p3TracFunctions = new P3TracFunctions();
                    variablesList = p3TracFunctions.DataCollect(function, pageName, "0", arg_P3ftfabric);
                    // Assigns variablesList, declared in the ProTrac DataCollect case. The result
                    // is sent under "GetCountRateP3" with blockNo.
                    hostInterface.DoActions("GetCountRateP3", variablesList, blockNo);
                    break;

                case "SetProcessValueLevel":
                case "SetProcessValueDensityMassFlow":
                case "SetProcessValueEmptyBelt":

                    // P3Trac Funktion
                    p3TracFunctions = new P3TracFunctions();
                    // Assigns updateJobSteuerung, declared in the Standardization case. The
                    // function name selects the process value inside the calculation.
                    updateJobSteuerung = p3TracFunctions.StandardizationCalculation(function, devData);
                    hostInterface.DoActions("StandardizationP3", updateJobSteuerung);
                    break;

                case "SaveEventListAction":
                    // save EventList XML File
                    SaveEventList(devData, context, dictionary);
                    break;

                case "CreateEventListPdfAction":
                    // create pdf file from EventList
                    CreateEventListPdf(devData, context, paramList, context.TransactionsList.GetData() as Transactions, dictionary);
                    break;

                case "RealTimeClockGetPcTimeP2":
                    //---------------------------------------------------------------------------------
                    // Die Funktion RealTimeClockGetPcTimeP2 liest die Zeit vom PC.
                    //---------------------------------------------------------------------------------
                    DtmMethodArgument _arg_realTimeClock = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);

                    // The P2 variants use the base DtmMethodsBase without a cast. They first call
                    // RealTimeClockGetPcTime and then build the data sent under "SetDeviceTimeP2".
                    _methods_myZalvarenLogOn = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    _methods_myZalvarenLogOn.RealTimeClockGetPcTime(_arg_realTimeClock);
                    string realTimerClockSpecificData = _methods_myZalvarenLogOn.GetSpecificDataRealTimeClock(_arg_realTimeClock);
                    hostInterface.DoActions("SetDeviceTimeP2", realTimerClockSpecificData, blockNo);
                    break;

                case "RealTimeClockGetPcTime":
                    //---------------------------------------------------------------------------------
                    // Die Funktion RealTimeClockGetPcTime liest die Zeit vom PC.
                    //---------------------------------------------------------------------------------
                    _arg_realTimeClock = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);

                    // The non-P2 variant requires a P3Functions and sends the data under
                    // "SetDeviceTime".
                    P3Functions P3Functions_realTimeClock = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    P3Functions_realTimeClock.RealTimeClockGetPcTime(_arg_realTimeClock);
                    realTimerClockSpecificData = P3Functions_realTimeClock.GetSpecificDataRealTimeClock(_arg_realTimeClock);
                    hostInterface.DoActions("SetDeviceTime", realTimerClockSpecificData, blockNo);
                    break;

                case "RealTimeClockSetDeviceTimeP2":
                    //---------------------------------------------------------------------------------
                    // Die Funktion RealTimeClockSetDeviceTimeP2 schreibt die Zeit im Geraet.
                    //---------------------------------------------------------------------------------
                    _arg_realTimeClock = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
                    _methods_myZalvarenLogOn = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    // The Set variants skip RealTimeClockGetPcTime and build the payload from the
                    // variables as they currently stand.
                    realTimerClockSpecificData = _methods_myZalvarenLogOn.GetSpecificDataRealTimeClock(_arg_realTimeClock);
                    hostInterface.DoActions("SetDeviceTimeP2", realTimerClockSpecificData, blockNo);
                    break;

                case "RealTimeClockSetDeviceTime":
                    //---------------------------------------------------------------------------------
                    // Die Funktion RealTimeClockSetDeviceTime schreibt die Zeit im Geraet.
                    //---------------------------------------------------------------------------------
                    _arg_realTimeClock = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);

                    P3Functions_realTimeClock = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    realTimerClockSpecificData = P3Functions_realTimeClock.GetSpecificDataRealTimeClock(_arg_realTimeClock);
                    hostInterface.DoActions("SetDeviceTime", realTimerClockSpecificData, blockNo);
                    break;

                case "RealTimeClockGetPcTimeApl":
                    //---------------------------------------------------------------------------------
                    // Die Funktion RealTimeClockGetPcTimeApl liest die Zeit vom PC.
                    //---------------------------------------------------------------------------------
                    _arg_realTimeClock = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);

                    P3Functions_realTimeClock = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    // The Apl variant uses its own PC-time and specific-data methods and the host
                    // command "SetDeviceTimeApl".
                    P3Functions_realTimeClock.RealTimeClockGetPcTimeApl(_arg_realTimeClock);
                    realTimerClockSpecificData = P3Functions_realTimeClock.GetSpecificDataRealTimeClockApl(_arg_realTimeClock);
                    hostInterface.DoActions("SetDeviceTimeApl", realTimerClockSpecificData, blockNo);
                    break;

                case "RealTimeClockGetDeviceTime":
                    //---------------------------------------------------------------------------------
                    // Die Funktion RealTimeClockGetDeviceTime liest die Zeit aus dem Geraet.
                    //---------------------------------------------------------------------------------
                    hostInterface.DoActions("GetDeviceTime", "", blockNo);
                    break;

                case "RealTimeClockSetDeviceTimeApl":
                    //---------------------------------------------------------------------------------
                    // Die Funktion RealTimeClockSetDeviceTimeApl schreibt die Zeit im Geraet.
                    //---------------------------------------------------------------------------------
                    _arg_realTimeClock = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);

                    P3Functions_realTimeClock = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                    // As with the other Set variants, no PC time is read; the current variables
                    // are turned into the Apl payload.
                    realTimerClockSpecificData = P3Functions_realTimeClock.GetSpecificDataRealTimeClockApl(_arg_realTimeClock);
                    hostInterface.DoActions("SetDeviceTimeApl", realTimerClockSpecificData, blockNo);
                    break;

                case "ReadModbusRegisterTable":
                    //---------------------------------------------------------------------------------
                    // Die Funktion ReadModbusRegisterTable liest Daten aus den Geraet.
                    //---------------------------------------------------------------------------------
                    _arg_realTimeClock = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);

                    P3Functions_realTimeClock = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                    // Reuses the real-time-clock locals for the Modbus table request. The payload
                    // goes to "ModbusRegisterP3" without blockNo.
                    _specificDataXml = P3Functions_realTimeClock.GetReadModbusRegisterTableXml(_arg_realTimeClock);
                    hostInterface.DoActions("ModbusRegisterP3", _specificDataXml);
                    break;

                case "AdjustmentSetStage":
                    _arg_realTimeClock = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
                    // The stage reference value is read through the argument's Variables and sent
                    // as text under "SetStage" with blockNo.
                    hostInterface.DoActions("SetStage", _arg_realTimeClock.Variables.GetVariable("Level_StageReference_Value").ValueStr, blockNo);
                    break;


                default:
                    
                    // Names with the FileOpenDialogInfo_ prefix are resolved to a dialog
                    // description by OpenFileFunction.
                    if (function.StartsWith("FileOpenDialogInfo_"))
                    {
                        OpenFileFunction(function, devData, context, dictionary, paramList, blockNo);

                    }

                    // Names with the FolderBrowserDialogInfo_ prefix go to SelectFolderFunction,
                    // which shows a folder browser.
                    if(function.StartsWith("FolderBrowserDialogInfo_"))
                    {
                        SelectFolderFunction(function, devData, context, dictionary, paramList, blockNo);
                       
                    }

                    else if (function.StartsWith("Start") && function.EndsWith("Assistent")
                        || function == "StartSetupAssistentProTrac")
                    {
                        // Reached for names such as "StartLevelAssistent", which begin with Start
                        // and end with Assistent. StartSetupAssistentProTrac is listed separately
                        // because it does not end with Assistent.
                        hostInterface.DoActions("StartAssistent", function, blockNo);
                    }
                    else
                    {
                        // Any other name is evaluated as an element property method with the
                        // function name set. The value GetValue returns is discarded, so only its
                        // side effects count.
                        ElementPropertyMethod value = new ElementPropertyMethod();
                        value.Function = function;
                        value.GetValue(context, devData, dictionary, "", blockNo, paramList);
                    }
                    break;
            }

        }

        /// <summary>
        /// OpenFile Dialog starten um vom Benutzer eine zu laden
        /// </summary>
        /// <param name="function">OpenFileFunction Methode als String</param>
        /// <param name="devData">InstanceVariables</param>
        /// <param name="context">DtmContext</param>
        /// <param name="dictionary">TextProvider</param>
        /// <param name="paramList">Parameters</param>
        /// <param name="blockNo">blockNo</param>
        private void OpenFileFunction(string function, InstanceVariables devData, DtmContext context, TextProvider dictionary, Parameters paramList, int blockNo)
        {
            // Builds the same method argument the action cases use, so the invoked dialog-info
            // method sees devData, context, dictionary, block and parameters.
            DtmMethodArgument argument = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
            DtmMethodsBase methods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            // The function name is invoked by name with a null third argument. Using as turns a
            // result of any other type into null, and then nothing happens.
            FileOpenDialogInfo fileOpenDialogInfo = methods.InvokeFunction(function, argument, null) as FileOpenDialogInfo;

            if (fileOpenDialogInfo != null)
            {
                // FileDialog returns null when the user cancels, and then no variable is written.
                string filename = FileDialog(fileOpenDialogInfo);
                if (filename != null)
                {
                    // add file picture name to variable ServiceRecordAddFiles
                    var v = devData.GetVariable(fileOpenDialogInfo.PathParameterName);
                    // The target variable is named by the dialog info. The null-conditional call
                    // skips the write when GetVariable returns null, and the offline value is set.
                    v?.SetOfflineValue(filename);
                }
            }
        }

        /// <summary>
        /// definierten Folder Dialog starten um einen Folder vom Benutzer zu laden
        /// </summary>
        /// <param name="function">SelectFolderFunction Methode als String</param>
        /// <param name="devData">InstanceVariables</param>
        /// <param name="context">DtmContext</param>
        /// <param name="dictionary">TextProvider</param>
        /// <param name="paramList">Parameters</param>
        /// <param name="blockNo">blockNo</param>
        private void SelectFolderFunction(string function, InstanceVariables devData, DtmContext context, TextProvider dictionary, Parameters paramList, int blockNo)
        {
            DtmMethodArgument argument = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
            DtmMethodsBase methods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            // Same resolution as OpenFileFunction, except the result must be a
            // FolderBrowserDialogInfo.
            FolderBrowserDialogInfo folderBrowserDialogInfo = methods.InvokeFunction(function, argument, null) as FolderBrowserDialogInfo;

            if (folderBrowserDialogInfo != null)
            {
                string folder = FileDialog(folderBrowserDialogInfo);
                if (folder != null)
                {
                   
                    var v = devData.GetVariable(folderBrowserDialogInfo.PathParameterName);
                    // The selected folder is written as the offline value of the variable named by
                    // the info, and skipped when that variable is null.
                    v?.SetOfflineValue(folder);
                }
            }
        }

        /// <summary>
        /// Öffnet einen FileDialog, auch FileOpen Dialog genannt, holt die Informationen aus einem übergebenen "FileDialogInfo.cs" object
        /// </summary>
        /// <param name="infos">FileOpenDialogInfo or FileSavedDialog info object</param>
        /// <returns>Pfad zu einer Datei</returns>
        private string FileDialog(FileDialogInfo infos)
        {
            // The dialog kind is chosen by the runtime type of infos. An open dialog requires an
            // existing file.
            if (infos is FileOpenDialogInfo)
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.CheckFileExists = true;
                openFileDialog.Title = infos.CaptionText;
                // Only a non-empty extension array sets a filter; otherwise the dialog shows no
                // filter.
                if (infos.FileExtensions != null && infos.FileExtensions.Length > 0)
                {
                    string extensions = "";
                    foreach (string ext in infos.FileExtensions)
                    {
                        // Each extension is prefixed with "; *.", so ["xml","txt"] first becomes
                        // "; *.xml; *.txt".
                        extensions = extensions + "; *." + ext;
                    }
                    if (extensions.StartsWith("; "))
                        extensions = extensions.Remove(0, 2);
                    // The display part keeps the spaces and the pattern part drops them, giving
                    // "(*.xml; *.txt) | *.xml;*.txt".
                    openFileDialog.Filter = string.Format("({0}) | {1}", extensions, extensions.Replace(" ", ""));
                }

                // On cancel no path is returned here; control moves on to the other type checks
                // and ends at the final return null.
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    return openFileDialog.FileName;
                }
            }
            if (infos is FileSaveDialogInfo)
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                // A save dialog allows names of files that do not exist yet.
                saveFileDialog.CheckFileExists = false;
                saveFileDialog.Title = infos.CaptionText;
                if (infos.FileExtensions != null && infos.FileExtensions.Length > 0)
                {
                    string extensions = "";
                    foreach (string ext in infos.FileExtensions)
                    {
                        extensions = extensions + "; *." + ext;
                    }
                    if (extensions.StartsWith("; "))
                        extensions = extensions.Remove(0, 2);
                    // The save filter is built exactly as the open filter is.
                    saveFileDialog.Filter = string.Format("({0}) | {1}", extensions, extensions.Replace(" ", ""));
                }
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    return saveFileDialog.FileName;
                }
            }

            // A folder info is detected with as and needs its InitialPath for the starting
            // selection.
            FolderBrowserDialogInfo folderBrowserDialogInfo = infos as FolderBrowserDialogInfo;
            if (folderBrowserDialogInfo != null)
            {
                FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
                // The user may create a new folder from the browser.
                folderBrowserDialog.ShowNewFolderButton = true;
                folderBrowserDialog.Description = infos.CaptionText;
                folderBrowserDialog.SelectedPath = folderBrowserDialogInfo.InitialPath;

                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    return folderBrowserDialog.SelectedPath;
                }
            }
            // Null means the dialog was cancelled or infos is of none of the three handled types.
            return null;
        }

        /// <summary>
        /// save EventList commun method
        /// </summary>
        ///<param name="devData">device variables access</param>
        ///<param name="context">context access</param>
        ///<param name="dictionary">text provider</param>
        private void SaveEventList(InstanceVariables devData, DtmContext context, TextProvider dictionary)
        {
            // When private dialogs are disabled, only an exclamation box is shown, before any file
            // dialog.
            if (!context.PrivateDialogEnabled)
            {
                context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("26"));
                return;
            }

            // get EventList.vxef file extension
            string fileExt = string.Empty;
            try
            {
                // All dots are removed from the extension, for example ".abc" becomes "abc",
                // because FileDialog adds "*." itself.
                fileExt = VendorSpecifics.FileExtensions.EventListFileExtension.Replace(".", "");
            }
            catch (VendorSpecifics.LoadXmlException ex)
            {
                // If the vendor extension data cannot be loaded, the file name from the exception
                // is shown and saving stops.
                context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("editorD_sId_50", ex.FileName));
                return;
            }

            FileDialogInfo fileDialogInfo = new FileSaveDialogInfo(dictionary.Text("editorA_sId_265"), new string[] { fileExt });
            // A null result means the user cancelled, and then nothing is written.
            string filename = FileDialog(fileDialogInfo);

            if (filename != null)
            {
                // save to XML file
                EventHistory eventHistory = new EventHistory();
                // The history is rebuilt from the EventHistory variable text and written to the
                // chosen file. A false result shows LastError.
                eventHistory.Deserialize(devData.GetVariable("EventHistory").ValueStr);
                if (eventHistory.Serialize(filename) == false)
                {
                    context.SpecificFunctionContext.FdtExclamationBox(eventHistory.LastError);
                }
            }
        }

        /// <summary>
        /// create EventList pdf method
        /// </summary>
        /// <param name="devData">device variables access</param>
        /// <param name="context">context access</param>
        /// <param name="paramList">parameter list access</param>
        /// <param name="transactionsList">transaction list</param>
        /// <param name="dictionary">text provider</param>
        private void CreateEventListPdf(InstanceVariables devData, DtmContext context, Parameters paramList,
            Transactions transactionsList, TextProvider dictionary)
        {
            // get filter selection
            int filterSelection = 255;
            // A missing filter variable leaves the default 255, which means no filtering.
            if (devData.Exists("ErrorOverviewFilterSelection"))
            {
                filterSelection = devData.GetVariable("ErrorOverviewFilterSelection").ValueInt;
            }

            DeviceDocumentation.Documentation doc = new DeviceDocumentation.Documentation();

            // Labels, enums, pages and tree nodes are loaded for this device type and handed to
            // the document environment below.
            EventListLabels eventListLabels = VariableHandling.LoadEventListLabels(context);
            SelectionLists eventListSelectionLists = VariableHandling.LoadEventListEnums(context);
            Pages pages = VariableHandling.LoadNavigationPages(context.DeviceTypeId, context);
            Treenodes treenodes = VariableHandling.LoadNavigationNodesTree(context.DeviceTypeId, context);
            // The static picture path is set before the environment is configured, so the picture
            // generator uses the current context's path.
            SensorDocumentation.DtmPicturePath = context.DtmPicturePath;

            doc.SetEnvironmentDeviceDocumentation(devData, paramList, transactionsList, context,
                dictionary, pages, treenodes, eventListLabels, eventListSelectionLists, false,
                SensorDocumentation.PictureGenerator);

            // update EventHistory device data

            var eventHistory = new EventHistory();
            if (filterSelection != 255)
            {
                XmlDocument document = new XmlDocument();
                // The filter works on a parsed copy of the EventHistory variable text; the
                // variable itself is not changed.
                document.LoadXml(devData.GetVariable("EventHistory").ValueStr);

                XmlNode eventHistoryNode = document.SelectSingleNode("EventHistory");
                XmlElement el = eventHistoryNode.FirstChild as XmlElement;
                // elsave tracks the last element kept, and el is the element being checked.
                XmlElement elsave = el;
                while (el != null)
                {
                    // Info selection
                    if (filterSelection == 1)
                    {
                        // Filter 1 keeps element names starting with "i", filter 2 those starting
                        // with "k", and filter 4 those starting with "s"; every other element is
                        // removed.
                        if (el.Name.StartsWith("i"))
                        {
                            elsave = el;
                        }
                        else
                        {
                            eventHistoryNode.RemoveChild(el);
                            // When the removed element was also the last kept one, which happens
                            // only at the front, the scan restarts at the new first child.
                            if (el == elsave)
                            {
                                elsave = eventHistoryNode.FirstChild as XmlElement;
                                el = elsave;
                                continue;
                            }
                        }
                    }
                    // Alarm selection
                    if (filterSelection == 2)
                    {
                        if (el.Name.StartsWith("k"))
                        {
                            elsave = el;
                        }
                        else
                        {
                            eventHistoryNode.RemoveChild(el);
                            if (el == elsave)
                            {
                                elsave = eventHistoryNode.FirstChild as XmlElement;
                                el = elsave;
                                continue;
                            }
                        }
                    }
                    // Status selection
                    if (filterSelection == 4)
                    {
                        if (el.Name.StartsWith("s"))
                        {
                            elsave = el;
                        }
                        else
                        {
                            eventHistoryNode.RemoveChild(el);
                            if (el == elsave)
                            {
                                elsave = eventHistoryNode.FirstChild as XmlElement;
                                el = elsave;
                                continue;
                            }
                        }
                    }
                    // Advancing from the last kept element works after a removal because the
                    // removed node is no longer a sibling. Traced with filter 1 and children i1,
                    // k1, i2: i1 is kept, k1 is removed, then i1.NextSibling is i2, which is kept,
                    // and the scan ends.
                    el = elsave.NextSibling as XmlElement;
                }
                // The filtered document is serialized again and loaded into the history used for
                // the PDF.
                eventHistory.Deserialize(document.OuterXml);
            }
            else
            {
                eventHistory.Deserialize(devData.GetVariable("EventHistory").ValueStr);
            }

            // init print detail attributes
            PrintDetails pDetails = new PrintDetails();

            // The ASCII serial number is preferred; the plain serial number is used when the ASCII
            // one is null or empty.
            pDetails.SerialNr = string.IsNullOrEmpty(eventHistory.SerialNumberAscii) ? eventHistory.SerialNumber : eventHistory.SerialNumberAscii;
            pDetails.DeviceTag = eventHistory.DeviceTag;
            pDetails.DeviceName = eventHistory.DeviceName;
            // An empty DTM version is shown as "---" in the print details.
            if (eventHistory.DtmVersion != "")
                pDetails.RecordDtmVersion = eventHistory.DtmVersion;
            else
                pDetails.RecordDtmVersion = "---";

            // filter title
            string filterSelText = dictionary.Text("editorA_sId_264"); // all events
            // The filter title defaults to the all-events text and is replaced only for selections
            // 1 and 2.
            if (filterSelection == 1)
            {
                filterSelText = dictionary.Text("editorA_sId_265"); // info
            }
            if (filterSelection == 2)
            {
                filterSelText = dictionary.Text("editorA_sId_266"); // alarm
            }

            // The measuring type, decoded from the device type id, selects the ProTrac overview
            // layout.
            ZalvarenSubDeviceId zalvarenId = new ZalvarenSubDeviceId(context.DeviceTypeId);
            bool isProTrac = false;
            // The ProTrac (gamma) measuring type uses the ProTrac overview layout.
            if (zalvarenId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac)
                isProTrac = true;

            pDetails.DocumentType = "Events";
            // One specific device type id gets its own headline and overview method; all other
            // devices are ProTrac or P3.
            if (context.DeviceTypeId == "160763")
            {
                pDetails.Headline = dictionary.Text("EditorB_sId_160824_090733");
                doc.EventOverviewPlicsMobile2(eventHistory, filterSelText, pDetails);
            }
            else if (isProTrac)
            {
                pDetails.Headline = dictionary.Text("editorB_sId_174");
                doc.EventOverviewProTrac(eventHistory, filterSelText, pDetails);
            }
            else
            {
                pDetails.Headline = dictionary.Text("editorB_sId_174");
                doc.EventOverviewP3(eventHistory, filterSelText, pDetails);
            }

            // get file name
            string fileName = string.Format("{0}_EVL_{1:yyyy-MM-dd_HH-mm-ss}.pdf",
                context.OnlineInfo.SerialNumber,
                DateTime.Now);
            // The PDF path lies under the service record path from the start options.
            string path = Path.Combine(context.SpecificFunctionContext.StartOptions.ServiceRecordPath, fileName);

            using (Stream stream = doc.WriteDocumenationToStream())
            {
                // The viewer saves the document to the path. The using block disposes the stream
                // once this call returns.
                RunViewAndPrint.StartViewerAndSaveDocument(stream, context.ViewerPath, path, context.ToolsDataViewerImportPath);
            }
        }
    }
}
