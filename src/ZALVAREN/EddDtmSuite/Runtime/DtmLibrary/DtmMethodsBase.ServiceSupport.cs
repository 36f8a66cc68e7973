/*
 * Supports the customer-service contact page and related device helpers.
 * PrePageServiceSupportAssist stores contact numbers, an internet flag and system info in
 * ServiceSupportInfoList as one semicolon-joined string of four entries.
 * ServiceSupportGetServiceSupportInfo splits that string and returns one entry by index. The
 * hotline label, the system-info value and every internet-dependent visibility check read it this
 * way, so they return defaults or false until the page prefill has run. Other members list
 * service-recording files and elements, hold import option types, and include virtual members that
 * return neutral defaults (false, empty or null) unless overridden.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Communication;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using System.IO;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table;





namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class DtmMethodsBase: IFunctionCall
    {
       #region signal strength tag
        /// <summary>
        /// Value 0 is the hidden state; the other members use the codes 10 to 15.
        /// </summary>
        public enum SignalStrengthIconId { unvisible = 0, noSignal = 10, veryBadSignal = 11, badSignal = 12, goodSignal = 13, veryGoodSignal = 14, bestSignal = 15 };
        #endregion //signal strength tag

        #region status tag
        /// <summary>
        /// Value 0 is the hidden state; the other five members use the codes 1 to 5.
        /// </summary>
        public enum StatusIconId { unvisible = 0, ok = 1, maintenance = 2, warning = 3, error = 4, temporarilyInvalid = 5};
        /// <summary>
        /// Status codes a measuring point reports; 0 is no error.
        /// </summary>
        public enum DeviceStatus { Ok = 0, Adjustment_mode = 29, Fractional_power = 62, Range_15_OverRanged = 110, Range_15_UnderRanged = 111, reading_out_of_min_max = 113, NO_Measurement = 117 };
        #endregion //status tag


        #region reset tag
        /// <summary>
        /// Codes are sparse and not in declaration order (restart is 6, after factorySettings at
        /// 7), so casting an arbitrary int can yield an unnamed value.
        /// </summary>
        public enum ResetTypesP2 { baseSettings = 1, historyMemory = 3, measLoopMet = 4, peakValueMv = 5, factorySettings = 7, restart=6, peakValueTemp=13, peakValuesProTrac = 15,
            measLoopC62 = 18, errorHandlerProTrac = 22, totalizer1Dif = 19, totalizer2Dif = 20, relaisPumpFailure = 21, commStatisticPM = 23, realValueCorrectionProTrac = 24,
            netStatisticPM = 26,
            deliveryState = 28, vaporCompCorrectionProTrac = 100,
            hartFlag = 500, t6xAutoKonfig = 1000, relaisTimeMet = 1500, totalizer1Met = 2000, totalizer2Met=2001, totalizer3Met=2002, totalizer4Met=2003,
            totalizer5Met=2004, totalizer6Met = 2005, pumpFailureSelection = 2100, measLoopSelection = 10000 
        };
        #endregion //reset tag

        #region Functions

        /// <summary>
        /// Builds a three-part text from two dictionary entries, a blank line and a number. Entry 1
        /// of ServiceSupportInfoList replaces the built-in number when it is non-empty.
        /// </summary>
        [DtmFunctionAttribute("Label für Hotline")]
        [UsedVariables("")]
        [UsedFunctions("ServiceSupportGetServiceSupportInfo")]
        public string HotlineTelephoneLabel(DtmMethodArgument arg)
        {
            // Used as is when the info list is missing or does not have exactly four entries,
            // because the lookup then returns an empty string.
            string number = "+49 30 5550100";
            string hotlinenumber = ServiceSupportGetServiceSupportInfo(arg, 1);
            if (hotlinenumber != "") number = hotlinenumber;

            string message;

			// A context language id of "1031" selects a different text id for the second line; the
			// first line and the number are the same in both branches.
			if (arg.Context.LanguageId == "1031")

				message = arg.Dictionary.Text("editorB_sId_220706_162856") + "\r\n" + arg.Dictionary.Text("editorB_sId_220706_162933") + "\r\n\r\n" + number;
			else
				message = arg.Dictionary.Text("editorB_sId_220706_162856") + "\r\n" + arg.Dictionary.Text("editorC_sId_220628_080201") + "\r\n\r\n" + number;
			
			
            return message;
        }

        [DtmFunctionAttribute("Anzeige der Systeminformationen, die bei der Service Support E-Mail mitverschickt werden")]
        [UsedVariables("")]
        [UsedFunctions("ServiceSupportGetServiceSupportInfo")]
        public string ServiceSupportInfoListValueFunction(DtmMethodArgument arg)
        {
            // Index 3 is the system-info entry that the page prefill reads from KeyStorage.
            return ServiceSupportGetServiceSupportInfo(arg, 3);
        }

        [DtmFunctionAttribute("Beim Aufruf der Seite 'Kontakt zum Kundenservice' sollen einige Sachen vorbelegt werden")]

        [UsedVariables("ServiceSupportEmail,ServiceSupportPhoneNr,ServiceSupportInfoList,ServiceSupportInfos,SerialNumberAscii_SerialNumberAscii,Serialnumber,ServiceSupportSnr,ServiceSupportPicture,ServiceSupportPictureList,ServiceSupportNote")]
        [UsedFunctions("SerialnumberAsciiAvailable")]
        public void PrePageServiceSupportAssist(DtmMethodArgument arg)
        {
            // The order of additions fixes the indexes the lookup relies on: 0 and 1 are contact
            // numbers, 2 is the internet flag, 3 is system info.
            List<string> texts = new List<string>();

            KeyStorage keyStorage = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);

            // The list indexer throws ArgumentOutOfRangeException if fewer than two account
            // entries come back.
            List<string> emailPhone = keyStorage.ReadAccountData();

            arg.Variables.GetVariable("ServiceSupportEmail").SetOnlineValue(emailPhone[0]);
            arg.Variables.GetVariable("ServiceSupportPhoneNr").SetOnlineValue(emailPhone[1]);
            // At least three contact entries are needed for the indexes below.
            List<string> contactInfo = keyStorage.ReadContactData();

            // An empty stored number falls back to a built-in one, so entries 0 and 1 are never
            // empty.
            if (contactInfo[0] != "") texts.Add(contactInfo[0]); else texts.Add("+49 30 5550199");
            if (contactInfo[1] != "") texts.Add(contactInfo[1]); else texts.Add("+49 30 5550100");
            // Not defaulted: ServiceSupportInternetAvailable treats anything but the exact text
            // "true", including an empty entry, as no internet.
            texts.Add(contactInfo[2]);

            texts.Add(keyStorage.ReadSystemInfo());

            // The entries are joined with ';'. If any entry itself contains a semicolon, the split
            // no longer yields four parts and every lookup returns an empty string.
            arg.Variables.GetVariable("ServiceSupportInfoList").SetOnlineValue(String.Join(";", texts.ToArray()));

            // Starts at 1 so ServiceSupportInfoListVisible shows the system info when internet is
            // available.
            arg.Variables.GetVariable("ServiceSupportInfos").SetOnlineValue(1);

            string tmp = "";
            // Prefers the ASCII serial when that variable is available and non-empty; otherwise
            // Serialnumber is used.
            if (SerialnumberAsciiAvailable()) tmp = arg.Variables.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr;
            if (tmp == "") tmp = arg.Variables.GetVariable("Serialnumber").ValueStr;

            // Cleared first so that a serial of "0" leaves the field empty. Example: Serialnumber
            // "0" gives "", while "12345" is copied.
            arg.Variables.GetVariable("ServiceSupportSnr").SetOnlineValue("");
            if (tmp != "0") arg.Variables.GetVariable("ServiceSupportSnr").SetOnlineValue(tmp);

            // Clearing the picture list hides the delete-files element. Clearing the note below
            // keeps the finish button disabled until the user writes one.
            arg.Variables.GetVariable("ServiceSupportPicture").SetOnlineValue("");
            arg.Variables.GetVariable("ServiceSupportPictureList").SetOnlineValue("");

            arg.Variables.GetVariable("ServiceSupportNote").SetOnlineValue("");
        }
        [DtmFunctionAttribute("Sichtbarkeit auf der Seite Kontakt zum Kundenservice bei Internetverbindung")]
        [UsedVariables("")]
        [UsedFunctions("ServiceSupportGetServiceSupportInfo")]
        public bool ServiceSupportInternetAvailable(DtmMethodArgument arg)
        {
           // Exact, case-sensitive comparison, so "True" or an empty entry yields false.
           return (ServiceSupportGetServiceSupportInfo(arg,2) == "true");
        }
        [DtmFunctionAttribute("Sichtbarkeit auf der Seite Kontakt zum Kundenservice beim Anwählen der Systeminfos")]
        [UsedVariables("ServiceSupportInfos")]
        [UsedFunctions("ServiceSupportInternetAvailable")]
        public bool ServiceSupportInfoListVisible(DtmMethodArgument arg)
        {
            // Needs internet and a non-zero ServiceSupportInfos; the prefill sets that variable to
            // 1.
            return (ServiceSupportInternetAvailable(arg) && arg.Variables.GetVariable("ServiceSupportInfos").ValueInt != 0);
        }

        [DtmFunctionAttribute("Sichtbarkeit auf der Seite Kontakt zum Kundenservice bei Internetverbindung")]
        [UsedVariables("ServiceSupportPictureList")]
        [UsedFunctions("ServiceSupportInternetAvailable")]
        public bool ServiceSupportDeleteFilesVisible(DtmMethodArgument arg)
        {
            // Shown only while internet is available and at least one picture is listed.
            return (ServiceSupportInternetAvailable(arg) && arg.Variables.GetVariable("ServiceSupportPictureList").ValueStr != "");
        }
        [DtmFunctionAttribute("Sichtbarkeit der Tabelle mit bestehenden Serviceaufzeichnungen auf der Seite Kontakt zum Kundenservice")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool ServiceSupportRecordingListVisible(DtmMethodArgument arg)
        {
  
            // Asks the method set resolved for the context's function namespace, not this
            // instance, whether the device type supports recording.
            DtmMethodsBase functions = GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            // Gerät kann eine Serviceaufzeichnung und es läuft gerade keine
            return (functions.ServiceRecordingAvailable(arg.Context.DeviceTypeId) && ServiceRecordNotActivated(arg));
         }

        [DtmFunctionAttribute("Sichtbarkeit Tabelle Serviceaufzeichnung erstelllen auf der Seite Kontakt zum Kundenservice")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool ServiceSupportRecordStartVisible(DtmMethodArgument arg)
        {
            // Unlike the recording list, this also requires communication to be possible and the
            // device to be connected.
            DtmMethodsBase functions = GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            return (arg.Context.CommunicationPossible && arg.Context.OnlineInfo.IsDeviceConnected
                 && functions.ServiceRecordingAvailable(arg.Context.DeviceTypeId));

        }

        /// <summary>
        ///  Gibt Servicediagnoseinformationen aus der UI xml zurück
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="infoNo">
        /// Index des Eintrags in ServiceSupportInfoList
        /// </param>
        /// <returns>Servicediagnoseinformationen</returns>
        [DtmFunctionAttribute("Sichtbarkeit auf der Seite Kontakt zum Kundenservice bei Internetverbindung")]
        [UsedVariables("ServiceSupportInfoList")]
        [UsedFunctions("")]
        public string ServiceSupportGetServiceSupportInfo(DtmMethodArgument arg, int infoNo)
        {
            // A missing separator gives a one-element array, which fails the length check below.
            string[] infoList = arg.Variables.GetVariable("ServiceSupportInfoList").ValueStr.Split(new char[] { ';' });
            // Only exactly four parts are accepted; any other count returns an empty string.
            // infoNo is not range-checked, so a value outside 0 to 3 throws
            // IndexOutOfRangeException on a valid list.
            if(infoList.Length == 4)
                return infoList[infoNo];

            return "";
        }

        [DtmFunctionAttribute("Bedienbarkeit des Buttons fertigstellen")]
        [UsedVariables("ServiceSupportEmail,ServiceSupportNote")]
        [UsedFunctions("ServiceSupportInternetAvailable")]
        public bool AssistantNextButtonEnabled_ServiceSupport(DtmMethodArgument arg)
        {
            return (ServiceSupportInternetAvailable(arg) &&
                arg.Variables.GetVariable("ServiceSupportEmail").ValueStr != "" &&
                    arg.Variables.GetVariable("ServiceSupportNote").ValueStr != "");
        }

        [DtmFunctionAttribute("Tabellen-Daten mit verfügbaren Serviceaufzeichnungen füllen")]
        [UsedVariables("Serialnumber")]
        [UsedFunctions("")]
        public TableValues GetsServiceSupportRecordTableGridValues(DtmMethodArgument arg)
        {
            string ServiceRecordPath = arg.Context.SpecificFunctionContext.StartOptions.ServiceRecordPath;
            // Matches zip files whose names start with the serial. Example: serial "12345" matches
            // "12345_rec.zip". An empty serial matches every zip file in the folder.
            string searchPatten = arg.Variables.GetVariable("Serialnumber").ValueStr + "*.zip";
            // Searches only the top directory; Directory.GetFiles throws if the folder does not
            // exist.
            string[] SearchResult = Directory.GetFiles(ServiceRecordPath, searchPatten);
            int index = 0;

            // Two columns, with one row per found file; an empty result gives a table with zero
            // rows.
            TableValues tableValues = new TableValues(2, SearchResult.Length);
            tableValues.AllowSort = true;
            foreach (String filePath in SearchResult)
            {
                var fileData = new FileInfo(filePath);
                tableValues.TableCols[0].TableRows[index] = new TableCell() { Text = fileData.Name};
                // Creation time is formatted with the current culture's default DateTime format.
                tableValues.TableCols[1].TableRows[index] = new TableCell() { Text = fileData.CreationTime.ToString() };

                index++;
            }

            return tableValues;
        }


        public string GetFontIcon(int code)
        {
            // Returns one or two UTF-16 chars for the code point. ConvertFromUtf32 throws
            // ArgumentOutOfRangeException for surrogate values or values above 0x10FFFF.
            return char.ConvertFromUtf32(code);
        }


        public void SetBlePinForPage(DtmMethodArgument arg, string pin)
        {
            // Without online info the pin is dropped without any error.
            if (arg.Context.OnlineInfo != null)
            {
                arg.Context.OnlineInfo.BlePinCache = pin;
            }
        }

        [DtmFunctionAttribute("BLE Pin für Zugriffsschutz Page")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string ValueFunctionBlePin(DtmMethodArgument arg)
        {
            // Falls back to the "---" placeholder when there is no online info or no pin has been
            // cached.
            if (arg.Context.OnlineInfo != null && arg.Context.OnlineInfo.BlePinCache != null)
            {
                return arg.Context.OnlineInfo.BlePinCache;
            }
            else
            {
                return "---";
            }
        }

        [DtmFunctionAttribute("Läuft eine Service-Aufzeichnung momentan?")]
        [UsedVariables("ServiceRecording_Active")]
        [UsedFunctions("")]
        public bool ServiceRecordingIsActive(DtmMethodArgument arg)
        {
            // Passes bool.FalseString to GetVariableOrDefault as the default value for the
            // variable.
            return arg.Variables.GetVariableOrDefault("ServiceRecording_Active", bool.FalseString).ValueBool;
        }

        [DtmFunctionAttribute("Läuft eine Service-Aufzeichnung momentan?")]
        [UsedVariables("ServiceRecording_Active")]
        [UsedFunctions("")]
        public bool ServiceRecordingIsInactive(DtmMethodArgument arg)
        {
            // Plain negation of ServiceRecordingIsActive, reading the same variable.
            return !arg.Variables.GetVariableOrDefault("ServiceRecording_Active", bool.FalseString).ValueBool;
        }

        [DtmFunctionAttribute("Filterauswahl für Ereignisanzeige")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual SelectionList ErrorOverviewFilterSelectionList(DtmMethodArgument arg)
        {
            // Three entries with keys "255" (byte.MaxValue), "1" and "2"; each label comes from
            // the dictionary.
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem(byte.MaxValue.ToString(), arg.Dictionary.Text("editorA_sId_264")));
            list.Items.Add(new SelctionListItem(1.ToString(), arg.Dictionary.Text("editorA_sId_265")));
            list.Items.Add(new SelctionListItem(2.ToString(), arg.Dictionary.Text("editorA_sId_266")));

            return list;

        }

        [DtmFunctionAttribute("Elemente, die während der Serviceaufzeichnung gespeichert werden sollen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual ServiceRecordingElement[] ServiceRecordingGetElements(DtmMethodArgument arg)
        {
            // A parameter backup is always included and always comes first. The other elements are
            // appended in a fixed order depending on what the device supports.
            List<ServiceRecordingElement> serviceRecordingElements = new List<ServiceRecordingElement>
            {
                ServiceRecordingElement.ParameterBackup
            };

            if(EchoCurveAvailable(arg.Context.DeviceTypeId))
            {
                serviceRecordingElements.Add(ServiceRecordingElement.EchoCurves);
            }

            if(DtmTrendAvailable(arg.Context.DeviceTypeId))
            {
                serviceRecordingElements.Add(ServiceRecordingElement.Trend);
            }

            // Matches IDs starting with "peak", "userminmax" or "serviceminmax", compared after
            // ToLower, so the test is case-insensitive.
            if (arg.Variables.Variables.Exists(v => v.ID.ToLower().StartsWith("peak") || v.ID.ToLower().StartsWith("userminmax") || v.ID.ToLower().StartsWith("serviceminmax")))
            {
                serviceRecordingElements.Add(ServiceRecordingElement.PeakIndicators);
            }

            // DtmEventsAvailable returns false in this class, so Events is added only when an
            // override says otherwise.
            if(DtmEventsAvailable(arg.Context.DeviceTypeId))
            {
                serviceRecordingElements.Add(ServiceRecordingElement.Events);
            }
                        
            return serviceRecordingElements.ToArray();
        }

        [DtmFunctionAttribute("Dateierweiterungen der von einer Serviceaufzeichnung generierten Dateien")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string ServiceRecordingGetFileExtension(DtmMethodArgument arg, ServiceRecordingElement serviceRecordingElement)
        {
            // ParameterBackup and any other unlisted element fall through to an empty extension.
            switch (serviceRecordingElement)
            {
                case ServiceRecordingElement.Events:
                    return "evl";
                case ServiceRecordingElement.EchoCurves:
                    // Platform "P2" gets "cr2"; every other platform value, including null, gets
                    // "cr3".
                    return (arg.Context.Plattform == "P2" ? "cr2" : "cr3");
                case ServiceRecordingElement.Trend:
                    return "tnd";
                case ServiceRecordingElement.PeakIndicators:
                    return "piv";
                case ServiceRecordingElement.ImpedanceCurve:
                    return "imp";
            }

            return string.Empty;
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool DtmEventsAvailable(string subDeviceTypeId)
        {
            // Default for all device types unless overridden.
            return false;
        }

        [DtmFunctionAttribute("Vorbelegung der Parameter für Seite Datum/Uhrzeit")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool SetPageRealTimeClock(DtmMethodArgument arg, string systemDtTotalSeconds)
        {
            // The same seconds string feeds both the date and the time variable; the method always
            // returns true.
            arg.Variables.GetVariable("RealTimeClockDate").SetOnlineValue(systemDtTotalSeconds);
            arg.Variables.GetVariable("RealTimeClockTime").SetOnlineValue(systemDtTotalSeconds);
            return true;
        }

        [DtmFunctionAttribute("Die Uhrzeit und Infos zur Zeitzone u. Sommerzeit vom PC übernehmen")]
        [UsedVariables("RealTimeClockDate,RealTimeClockTime")]
        [UsedFunctions("")]
        public virtual bool RealTimeClockGetPcTime(DtmMethodArgument arg)
        {
            // Returns false here, taking over no PC time unless overridden.
            return false;
        }

        [DtmFunctionAttribute("Daten für die Übernahme der Echtzeituhr")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetSpecificDataRealTimeClock(DtmMethodArgument arg)
        {
            // Empty unless overridden.
            return string.Empty;
        }

        [DtmFunctionAttribute("Applikation ist ein Sensor WEB-UI")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsSensorWebUi(DtmMethodArgument arg)
        {
            // Exact, case-sensitive match on the application id.
            return arg.Context.WebUiApplication == "APL";
        }

        public static bool IsDeviceWithIntegratedBle(DtmMethodArgument arg)
        {
            // Starts as true, so any platform other than P2 or P3 counts as having integrated BLE.
            bool withIntegratedBle = true;

            if (arg.Context.Plattform == "P2")
            {
                withIntegratedBle = false;
            }
            else if (arg.Context.Plattform == "P3")
            {
                // On P3, only the five listed namespaces are without BLE. Example: "P3Trac" gives
                // false, while any other P3 namespace gives true.
                switch (arg.Context.FunctionNameSpace)
                {
                    case "P3Bar":
                    case "P3":
                    case "P3FMCW":
                    case "PulsP4":
                    case "P3Trac":
                        withIntegratedBle = false;
                        break;
                    default:
                        withIntegratedBle = true;
                        break;
                }
            }

            return withIntegratedBle;
        }

        [DtmFunctionAttribute("Liste der Messwerte die im DTM angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("IsAdjustmentValuesVisible")]
        public virtual MvItemInfoList MeasValueList(DtmMethodArgument arg)
        {
            // Returns null here; the shown code supplies no list.
            return null;
        }

        /// <summary>
        /// Does nothing with the message unless overridden.
        /// </summary>
        public virtual void ServiceCallback(string messageType, string xmlDetails, DtmMethodArgument arg)
        {

        }

        /// <summary>
        /// One row of an import comparison. A new item has "---" for both values, is not relevant,
        /// reports ok and has message type 0.
        /// </summary>
        public class ImportCheckItem
        {
            public string Label;
            public string ImportValue;
            public string CurrentValue;
            public bool IsRelevant;
            public CompatibilityState Compatibility;
            public string Message;
            public int MessageType;


            public enum CompatibilityState { error, warning, ok };

            public ImportCheckItem()
            {
                Label = "";
                ImportValue = "---";
                CurrentValue = "---";
                IsRelevant = false;
                Compatibility = CompatibilityState.ok;
                Message = "";
                MessageType = 0;
            }
        }

        /// <summary>
        /// Which tag fields are imported depends on ImportModeSelection, which the constructor sets
        /// to oldStyle.
        /// </summary>
        public class ImportDataOptions
        {
            /// <summary>
            /// These are only read in the default branch of the tag getters, that is, for oldStyle,
            /// userDefined and changedData.
            /// </summary>
            private bool ImportTagForOldStyle;
            private bool ImportMstTagForOldStyle;
            public bool ImportHostname;
            public bool ImportFalseEcho;
            public bool ImportSpecialParameters;

            public bool ImportLabParameters;
            public bool ImportProbeType;
            public bool ImportAddress;
            public ImportMode ImportModeSelection;

            /// <summary>
            /// Untyped list; the element type is not enforced.
            /// </summary>
            public ArrayList ImportVariables = new ArrayList();

            /// <summary>
            /// restoreBackup always imports the tag and cloneDevice never does, whatever was set.
            /// Example: after setting true with cloneDevice the getter reads false; switching to
            /// userDefined it reads true.
            /// </summary>
            public bool ImportTag
            {
                get
                {
                    switch(ImportModeSelection)
                    {
                        case ImportMode.restoreBackup:
                            return true;
                        case ImportMode.cloneDevice:
                            return false;
                        default:
                            // Old style
                            return ImportTagForOldStyle;
                    }
                }
                set
                {
                    ImportTagForOldStyle = value;
                }
            }
            /// <summary>
            /// Follows the same mode rules as ImportTag, using its own stored flag.
            /// </summary>
            public bool ImportMstTag
            {
                get
                {
                    switch(ImportModeSelection)
                    {
                        case ImportMode.restoreBackup:
                            return true;
                        case ImportMode.cloneDevice:
                            return false;
                        default:
                            // Old style
                            return ImportMstTagForOldStyle;
                    }
                }
                set
                {
                    ImportMstTagForOldStyle = value;
                }
            }

            public ImportDataOptions()
            {
                // oldStyle is the first member and so already the default value; the assignment
                // makes that explicit.
                ImportModeSelection = ImportMode.oldStyle;
            }

        }

        /// <summary>
        /// Values follow declaration order, 0 to 4, with oldStyle at 0.
        /// </summary>
        public enum ImportMode { oldStyle, restoreBackup, cloneDevice, userDefined, changedData };

        /// <summary>
        /// A pair of int coordinates visible only within the assembly.
        /// </summary>
        internal struct LtPts
        {
            internal int x;
            internal int y;
        }

        /// <summary>
        /// Values follow declaration order, from good at 0 to failure at 4.
        /// </summary>
        public enum NamurStatus { good, functionCheck, maintenance, outOfSpecification, failure};

        /// <summary>
        /// Value of LinAssist_VesselType, as TankDefinitionBase.GetTankFromVariables reads it.
        /// </summary>
        public enum VesselType { Upright = 1, Horizontal = 2, Sphere = 3, UserDefined = 4 };

        /// <summary>
        /// Takes one DateTime and returns a DateTime.
        /// </summary>
        public delegate DateTime UtcToLocalTimeEvent(DateTime timestamp);
        #endregion //Functions
    }

}
