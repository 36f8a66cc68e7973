/*
 * Builds the event-list grid for the error overview, decides whether the device holds newer events
 * than the stored list, and declares the numeric enumerations the partial class uses for reset
 * domains, device structure indices and selection values.
 * GetErrorOverviewTableGridValuesImplementation walks an EventHistory and turns each status,
 * parameter-change and security entry that the ErrorOverviewFilterSelection bit mask lets through
 * into a six-column text row. It sorts those rows newest first by their raw event date and copies
 * them into a sortable TableValues. ErrorOverviewTableNewValuesAvailable deserializes the
 * EventHistory variable, takes the highest event id per entry kind and compares each with a device
 * storage-status variable. The two visibility functions combine that answer with IsOnline to show
 * either the 'new data' or the 'no new data' hint, and Vvo3IndexNo turns a Vvo3Struct member into
 * its number, which is the structure index.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table;
using System.IO;
using Newtonsoft.Json;
using System.Xml.Xsl;
using System.Linq;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Sammlung von DTM-Methoden
    /// </summary>
    public partial class P3Functions : DtmMethodsBase
    {
        /// <summary>
        /// Gemeinsame Daten für die Ereignisliste
        /// </summary>
        /// <param name="arg">Methodenargumente.</param>
        /// <param name="evh">Ereignisliste</param>
        public TableValues GetErrorOverviewTableGridValuesImplementation(DtmMethodArgument arg, EventHistory evh)
        {
            // The functions object for the context's namespace supplies the status id, status
            // text, NAMUR text, parameter label and parameter value lookups used for every row.
            // The direct cast throws InvalidCastException if that namespace resolves to an object
            // that is not a P3Functions, so this method only works in a P3 context.
            P3Functions f = (P3Functions)GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // The unit list is built once from the device type's unit table selection, and only
            // the parameter-value lookup uses it.
            UnitList units = new UnitList(arg.Context.TypeData.UnitTableSelection);
            // The three 'as' casts give null instead of throwing when the context data has another
            // type. These objects are read once here and handed unchanged to every parameter row's
            // label and value lookup, so status and security rows never touch them.
            EventListLabels eventListLabels = arg.Context.EventListLabels.GetData() as EventListLabels;
            SelectionLists selectionLists = arg.Context.EventListEnums.GetData() as SelectionLists;
            Transactions transactions = arg.Context.TransactionsList.GetData() as Transactions;

            // Bit mask of the entry kinds to show: 0x01 selects status entries, 0x02 parameter
            // changes and 0x04 security entries. The bits are tested independently, so any
            // combination is possible.
            int filterSelection = arg.Variables.GetVariable("ErrorOverviewFilterSelection").ValueInt;
            // A stored 0 would hide every row, so it is widened to 255, which has all three tested
            // bits set. Example: a stored 5 (0x01 | 0x04) keeps status and security rows and drops
            // parameter changes, while 0 shows all three kinds.
            if (filterSelection == 0)
                filterSelection = 255;

            // Every row has six text cells, in the order icon path, date, event type, id or
            // author, text or label, and service, value or state. Both the row arrays built in the
            // loop and the copy into the table index cells 0 to 5 directly, so changing this count
            // means changing both places.
            int cols = 6;

            // Rows are first collected with the raw EventDate as key, because the table can only
            // be sized and filled once the filtered row count is known and the rows are in sorted
            // order.
            List<KeyValuePair<long, string[]>> data = new List<KeyValuePair<long, string[]>>();

            // Counts the rows added in the loop. The count is reset to 0 before the copy and is
            // then reused as the target row index.
            int numStatus = 0;
            // Each entry is checked against all three kinds in turn. An entry of a type not tested
            // here, or of a kind whose filter bit is clear, adds no row and is silently skipped.
            for (int i = 0; i < evh.Count; i++)
            {
                // Status rows hold an icon chosen from DeviceNamur, the formatted date, the
                // entry's own type text, the status id with optional NAMUR text, the status text
                // for the device-specific code, and the service value as text.
                if (evh[i] is EventHistoryStatusItem && (filterSelection & 0x01) != 0)
                {
                    EventHistoryStatusItem statusItem = evh[i] as EventHistoryStatusItem;
                    string[] strArr = new string[cols];
                    // Only DeviceNamur values 0 to 4 have an icon; any other value stores an empty
                    // string in cell 0.
                    strArr[0] = GetListStatusZalvarenImage(statusItem.DeviceNamur);
                    // When InterpreteEventDateAsNumber is set, the date is only a counter and is
                    // shown as that number with an 'h' suffix, e.g. EventDate 1234 gives '1234h'.
                    // Otherwise EventDateTime is converted to local time and formatted as short
                    // date and time. Parameter and security rows use the same rule.
                    strArr[1] = statusItem.InterpreteEventDateAsNumber ? string.Format("{0}h", statusItem.EventDate) : OsSpecificMethods.ToShortDateTimeString(statusItem.EventDateTime.ToLocalTime());
                    // The type text of a status row comes from the entry itself, whereas every
                    // parameter row gets one fixed dictionary text and security rows get none.
                    strArr[2] = statusItem.EventTypeString(arg);

                    // The id is looked up from the device-specific code together with the NAMUR
                    // value. The NAMUR text is appended in parentheses only when it is not empty,
                    // so an id '42' with text 'Failure' becomes '42 (Failure)', and with an empty
                    // text it stays '42'.
                    string id = f.GetStatusId(arg, statusItem.EventZalvarenCode, statusItem.EventNamur);
                    string namur = f.NamurStatusText(arg, statusItem.EventNamur.ToString());
                    if (namur != "") id += " (" + namur + ")";
                    strArr[3] = id;
                    // The text is looked up for the same device-specific code as the id, so cells
                    // 3 and 4 of a status row describe one code.
                    strArr[4] = f.GetStatusText(arg, statusItem.EventZalvarenCode);
                    strArr[5] = statusItem.EventZalvarenService.ToString();
                    // The row is keyed by the numeric EventDate, not by the text in cell 1,
                    // because that text depends on the local time zone, the date format and the
                    // 'h' counter form, and could not be ordered reliably.
                    data.Add(new KeyValuePair<long, string[]>(statusItem.EventDate, strArr));
                    numStatus++;
                }

                // Parameter-change rows hold a fixed pen icon, the date, a fixed localized type
                // text, who made the change, the parameter's label looked up by Index and
                // SubIndex, and the formatted value of the entry.
                if (evh[i] is EventHistoryParameterItem && (filterSelection & 0x02) != 0)
                {
                    EventHistoryParameterItem parameterItem = evh[i] as EventHistoryParameterItem;
                    string[] strArr = new string[cols];
                    // Path.Combine joins with the platform's directory separator, so the icon path
                    // is stored in the form the running system expects. The same applies to the
                    // security icon and to every status icon.
                    strArr[0] = Path.Combine("misc", "stift-klein.bmp");
                    strArr[1] = parameterItem.InterpreteEventDateAsNumber ? string.Format("{0}h", parameterItem.EventDate) : OsSpecificMethods.ToShortDateTimeString(parameterItem.EventDateTime.ToLocalTime());
                    // The dictionary key yields the same type text for every parameter row,
                    // independent of the entry.
                    strArr[2] = arg.Dictionary.Text("editor_sId_487");
                    // Cell 3 holds an author here but a status id in status rows, so the contents
                    // of that column depend on the row kind.
                    strArr[3] = parameterItem.EventItemChangedBy(arg);
                    // The label and value lookups both receive the transactions and event-list
                    // labels read at the start. The value lookup also receives the whole entry,
                    // the selection lists and the unit list.
                    strArr[4] = f.GetEventListParameterLabel(arg, parameterItem.Index, parameterItem.SubIndex, transactions, eventListLabels);
                    strArr[5] = f.GetEventListParameterValue(arg, parameterItem, transactions, eventListLabels, selectionLists, units);
                    data.Add(new KeyValuePair<long, string[]>(parameterItem.EventDate, strArr));
                    numStatus++;
                }

                // Security rows hold a fixed toolbar icon, the date, an empty type cell, who
                // triggered the entry, and the entry's own event type and state texts in cells 4
                // and 5.
                if (evh[i] is EventHistorySecurityItem && (filterSelection & 0x04) != 0)
                {
                    string[] strArr = new string[cols];
                    EventHistorySecurityItem securityItem = evh[i] as EventHistorySecurityItem;
                    strArr[0] = Path.Combine("misc", "dtm-toolbar-icon-sicherheit_16x16.png");
                    strArr[1] = securityItem.InterpreteEventDateAsNumber ? string.Format("{0}h", securityItem.EventDate) : OsSpecificMethods.ToShortDateTimeString(securityItem.EventDateTime.ToLocalTime());
                    // Cell 2 is an empty string rather than null, so every cell handed to
                    // TableCell carries a string.
                    strArr[2] = "";
                    strArr[3] = securityItem.EventItemChangedBy(arg);
                    // The security entry resolves its own type and state texts with the method
                    // argument, filling the cells where status rows hold text and service.
                    strArr[4] = securityItem.GetEventType(arg);
                    strArr[5] = securityItem.GetEventState(arg);
                    data.Add(new KeyValuePair<long, string[]>(securityItem.EventDate, strArr));
                    numStatus++;
                }
            }

            // Sorts newest first by inverting CompareTo, so a larger EventDate comes before a
            // smaller one. Example: for keys 10 and 20, CompareTo gives -1, the lambda returns 1
            // and the row with 20 is placed first. List.Sort is not stable, so rows with equal
            // dates can end up in any order relative to each other.
            data.Sort((x, y) =>
            {
                var res = x.Key.CompareTo(y.Key);
                if (res == 0)
                    return 0;
                // Int64.CompareTo returns only -1, 0 or 1, so testing for 1 covers 'greater' and
                // every other nonzero result is 'less'.
                return res == 1 ? -1 : 1;
            });

            // From here on numStatus is the row index into the table, so it must start at 0 again
            // before the copy begins.
            numStatus = 0;

            // The table is sized from data.Count, so each collected row gets exactly one table
            // row. An empty or fully filtered history creates it with six columns and a row count
            // of zero.
            TableValues ret = new TableValues(cols, data.Count);
            ret.AllowSort = true;
            // Cell i of each sorted row array goes into column i of the current row, so the table
            // starts in the newest-first order.
            foreach (var kvp in data)
            {
                // Each cell is a new TableCell that carries only text, and column 0 therefore
                // holds the icon path as plain text.
                ret.TableCols[0].TableRows[numStatus] = new TableCell { Text = kvp.Value[0] };
                ret.TableCols[1].TableRows[numStatus] = new TableCell { Text = kvp.Value[1] };
                ret.TableCols[2].TableRows[numStatus] = new TableCell { Text = kvp.Value[2] };
                ret.TableCols[3].TableRows[numStatus] = new TableCell { Text = kvp.Value[3] };
                ret.TableCols[4].TableRows[numStatus] = new TableCell { Text = kvp.Value[4] };
                ret.TableCols[5].TableRows[numStatus] = new TableCell { Text = kvp.Value[5] };
                numStatus++;
            }

            return ret;
        }

        /// <summary>
        /// Anzeige 'Neue Daten vorhanden' in der Ereignisliste
        /// </summary>
        /// <param name="arg">methoden argument</param>
        /// <returns>sichtbarkeit</returns>
        [DtmFunction("Anzeige 'Neue Daten vorhanden' in der Ereignisliste")]
        [UsedVariables("EventHistory,EventStorageStatus_CurrentEventId")]
        [UsedFunctions("ParamModifStorageStatus,SecurityStorageStatus")]
        public bool ErrorOverviewTableNewValuesAvailable(DtmMethodArgument arg)
        {
            // One maximum is kept per entry kind, each starting at 0. An empty history leaves all
            // three at 0, so any positive device id then counts as new data.
            uint maxEventId = 0;
            uint maxParamEventId = 0;
            uint maxSecurityEventId = 0;

            // The functions object is needed only for the names of the parameter and security
            // storage-status variables.
            P3Functions f = (P3Functions)GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // The list is rebuilt on every call from the serialized EventHistory variable, not
            // from any grid data, so the check reflects whatever was last stored in that variable.
            EventHistory histList = new EventHistory();
            histList.Deserialize(arg.Variables.GetVariable("EventHistory").ValueStr);
            // Each entry is tested with 'as' against all three kinds, and it raises the maximum of
            // every kind it matches.
            for (int i = 0; i < histList.Count; i++)
            {
                // 'as' yields null for entries of another kind, so the null checks skip them
                // without throwing.
                EventHistoryStatusItem statusItem = histList[i] as EventHistoryStatusItem;
                if (statusItem != null)
                {
                    if (statusItem.EventId > maxEventId)
                    {
                        maxEventId = statusItem.EventId;
                    }
                }
                EventHistoryParameterItem paramItem = histList[i] as EventHistoryParameterItem;
                if (paramItem != null)
                {
                    if (paramItem.EventId > maxParamEventId)
                    {
                        maxParamEventId = paramItem.EventId;
                    }
                }

                EventHistorySecurityItem securityItem = histList[i] as EventHistorySecurityItem;
                if (securityItem != null)
                {
                    if (securityItem.EventId > maxSecurityEventId)
                    {
                        maxSecurityEventId = securityItem.EventId;
                    }
                }
            }
            // The checks run in the order status, parameter, security and stop at the first device
            // id above its local maximum; equal values count as nothing new. The int from ValueInt
            // and the uint maximum are both widened to long, so a negative device value never
            // counts as newer. The security check runs only when SecurityStorageStatus returns a
            // name. Example: maxima 40, 12 and 5 against device values 40, 13 and 5 return true at
            // the parameter check.
            if (arg.Variables.GetVariable("EventStorageStatus_CurrentEventId").ValueInt > maxEventId)
            {
                return true;
            }
            else if (arg.Variables.GetVariable(f.ParamModifStorageStatus()).ValueInt > maxParamEventId)
            {
                return true;
            }
            else if (f.SecurityStorageStatus() != null && arg.Variables.GetVariable(f.SecurityStorageStatus()).ValueInt > maxSecurityEventId)
            {
                return true;
            }
            // Reached when no device id exceeds its local maximum, including the case where all of
            // them are equal.
            return false;
        }

        /// <summary>
        /// Anzeige 'Neue Daten vorhanden' in der Ereignisliste
        /// </summary>
        /// <param name="arg">methoden argument</param>
        /// <returns>sichtbarkeit</returns>
        [DtmFunction("Anzeige 'Neue Daten vorhanden' in der Ereignisliste")]
        [UsedVariables("")]
        [UsedFunctions("IsOnline,ErrorOverviewTableNewValuesAvailable")]
        public bool ErrorOverviewTableNewValuesVisible(DtmMethodArgument arg)
        {
            // Offline the 'new data' hint is hidden whatever the stored ids are. The && also skips
            // deserializing the history when IsOnline returns false.
            return IsOnline(arg) && ErrorOverviewTableNewValuesAvailable(arg);
        }

        /// <summary>
        /// Anzeige 'Keine neuen Daten vorhanden' in der Ereignisliste
        /// </summary>
        /// <param name="arg">methoden argument</param>
        /// <returns>sichtbarkeit</returns>
        [DtmFunction("Anzeige 'Neue Daten vorhanden' in der Ereignisliste")]
        [UsedVariables("")]
        [UsedFunctions("IsOnline,ErrorOverviewTableNewValuesAvailable")]
        public bool ErrorOverviewTableNoNewValuesVisible(DtmMethodArgument arg)
        {
            // Also false offline, so offline neither hint is shown. Online exactly one of this and
            // ErrorOverviewTableNewValuesVisible is true, as long as the variables they read do
            // not change between the two calls.
            return IsOnline(arg) && !ErrorOverviewTableNewValuesAvailable(arg);
        }

        /// <summary>
        /// Maps a DeviceNamur byte to an icon path under 'misc'. Values 0 to 4 select, in that
        /// order, the files named ok, under test, maintenance required, off specification and
        /// failure.
        /// </summary>
        internal static string GetListStatusZalvarenImage(byte no)
        {
            switch (no)
            {
                case 0:
                    return Path.Combine("misc", "device ok.ico");
                case 1:
                    return Path.Combine("misc", "device under test.ico");
                case 2:
                    return Path.Combine("misc", "device maintenance required.ico");
                case 3:
                    return Path.Combine("misc", "device off specification.ico");
                case 4:
                    return Path.Combine("misc", "device failure.ico");
            }
            // Any value not matched above, e.g. 7 or 255, falls through the switch and gives an
            // empty path, which the status row then stores as its icon text.
            return "";
        }

        /// <summary>
        /// Zurückzusetzender Datenbereich.
        /// </summary>
        public enum ResetDomain
        {
            /// <summary>
            /// Parameterdaten.
            /// </summary>
            Parameter = 1000,

            /// <summary>
            /// Linearisierung.
            /// </summary>
            Linearization = 2000,

            /// <summary>
            /// Datenspeicher.
            /// </summary>
            MeasuredDataStorage = 3000,

            /// <summary>
            /// Minimale/Maximale Messwerte.
            /// </summary>
            MinMaxPhysicalValue = 4000,

            /// <summary>
            /// Minimale/Maximale Elektroniktemperaturwerte.
            /// </summary>
            MinMaxElTemperatureValue = 5000,

            /// <summary>
            /// Minimale/Maximale Abstände der Grenze.
            /// </summary>
            MinMaxInterfaceDistance = 5001,

            /// <summary>
            /// Minimale/Maximale Zuverlässigkeitswerte.
            /// </summary>
            MinMaxLevelReliability = 5002,

            /// <summary>
            /// Minimale/Maximale Zuverlässigkeitswerte.
            /// </summary>
            MinMaxInterfaceReliability = 5003,

            /// <summary>
            /// Minimale/Maximale DK-Werte.
            /// </summary>
            MinMaxDielectricity = 5004,

            /// <summary>
            /// Minimale/Maximale Messstoff-Temperaturwerte.
            /// </summary>
            MinMaxSensorTemperatureValue = 5005,

            /// <summary>
            /// Minimale/Maximale Betriebsdruckwerte.
            /// </summary>
            MinMaxStaticPressureValue = 5006,

            /// <summary>
            /// Zurücksetzen Totalizer 1.
            /// </summary>
            Totalizer1 = 5007,

            /// <summary>
            /// Zurücksetzen Totalizer 2.
            /// </summary>
            Totalizer2 = 5008,

            /// <summary>
            /// Warmstart.
            /// </summary>
            RestartDevice = 5009,

            /// <summary>
            /// Minimale/Maximale Messabstände größer/gleich/kleiner..
            /// </summary>
            MinMaxMeasurementRate = 5010,

            /// <summary>
            /// Minimale/Maximale Versorgungsspannungswerte.
            /// </summary>
            MinMaxSupplyVoltage = 5011,

            /// <summary>
            /// Minimale/Maximale Amplitudenwerten am Messpunkt.
            /// </summary>
            MinMaxPointAmplitude = 5012,

            /// <summary>
            /// Minimale/Maximale Frequenzwerten am Messpunkt.
            /// </summary>
            MinMaxPointFrequence = 5013,

            /// <summary>
            /// Minimale/Maximale Temperaturwerte am Messpunkt.
            /// </summary>
            MinMaxPointTemp = 5014,

            /// <summary>
            /// Minimale/Maximale Bedeckungsgradwerte am Messpunkt.
            /// </summary>
            MinMaxPointDegreeOfCoverage = 5015,

            /// <summary>
            /// Minimale/Maximale Bedeckungsgradwerte am Messpunkt.
            /// </summary>
            MinMaxPointDegreeOfCoverage2 = 5016,

            /// <summary>
            /// Minimale/Maximale Füllstandshöhenwerte am Messpunkt.
            /// </summary>
            MinMaxLevelHeight = 5017,

            /// <summary>
            /// Minimale/Maximale APL-SNR-Werten am Messpunkt.
            /// </summary>
            MinMaxAplSnr = 5018,

            /// <summary>
            /// Zurücksetzen der APL-ID-spezifischen Kommunikationsstatistikzähler.
            /// </summary>
            AplPortStatistics = 5019,

            /// <summary>
            /// Zurücksetzen der Minimal- und Maximalwerte für die IEP 004-AC/IEP 006-AK Countrate
            /// </summary>
            MinMax_CountrateResetUser = 5020,

            /// <summary>
            /// Zurücksetzen der Minimal- und Maximalwerte für die IEP 004-AC/IEP 006-AK Photomultiplier-Temperatur
            /// </summary>
            MinMax_PmtTemperatureResetUser = 5021,

            /// <summary>
            /// Zurücksetzen der Minimal- und Maximalwerte für die IEP 004-AC/IEP 006-AK-Hochspannungswert
            /// </summary>
            MinMax_HighVoltageResetUser = 5022,

            /// <summary>
            /// Zurücksetzen der Minimal- und Maximalwerte für die IEP 004-AC/IEP 006-AK-Eingangssignalwerte
            /// </summary>
            ResetUserMinMaxSensorInputVoltage = 5023,

            /// <summary>
            /// Falschsignale.
            /// </summary>
            FalseSignals = 6000,

            /// <summary>
            /// Ereignisspeicher.
            /// </summary>
            EventStorage = 7000,

            /// <summary>
            /// HART-Flag.
            /// </summary>
            HartFlag = 8000,

            /// <summary>
            /// Signalparameter.
            /// </summary>
            SignalProcessingReset = 8001,
        }

        /// <summary>
        /// Auflistung der vorhandenen DT_Struktur_VVO3
        /// </summary>
        public enum Vvo3Struct
        {
            /// <summary>
            /// DT_Struktur_VVO3_Geraetezustand
            /// </summary>
            DeviceState = 0,
            /// <summary>
            /// DT_Struktur_VVO3_WhG-Zulassung
            /// </summary>
            WhgApproval = 1,
            /// <summary>
            /// DT_Struktur_VVO3_Parametrierungsstatus
            /// </summary>
            ParameterizationState = 2,
            /// <summary>
            /// DT_Struktur_VVO3_ActionParameterization
            /// </summary>
            Action_Parameterization = 3,
            /// <summary>
            /// DT_Struktur_VVO3_DisplayReadWriteHartParameter
            /// </summary>
            Display_ReadWriteHartParameter = 4,
            /// <summary>
            /// DT_Struktur_VVO3_Geraeteeinheiten
            /// </summary>
            DeviceUnits = 5,
            /// <summary>
            /// DT_Struktur_VVO3_Echo-Kurve-Speicher-Aufzeichnungsstatus
            /// </summary>
            EchoCurveStorageRecordingStatus = 6,
            /// <summary>
            /// DT_Struktur_VVO3_Linearisierungspunkte1Und2
            /// </summary>
            LinarizationPoints1And2 = 7,
            /// <summary>
            /// DT_Struktur_VVO3_Reset_Parameter
            /// </summary>
            ParameterReset = 8,
            /// <summary>
            /// DT_Struktur_VVO3_Reset_Messwertaufnehmer
            /// </summary>
            SignalProcessingReset = 9,
            /// <summary>
            /// DT_Struktur_VVO3_Reset_Linearisierungskurve
            /// </summary>
            ResetLinearizationCurve = 10,
            /// <summary>
            /// DT_Struktur_VVO3_Reset_MinMaxMesswerte
            /// </summary>
            ResetMinMaxPhysicalValue = 11,
            /// <summary>
            /// DT_Struktur_VVO3_Reset_Benutzer_Min_Max_Elektroniktemperatur
            /// </summary>
            ResetUserMinMaxElectronicTemperature = 12,
            /// <summary>
            /// DT_Struktur_VVO3_FS-Kommandoausloeser
            /// </summary>
            FalseSignalCmds = 13,
            /// <summary>
            /// DT_Struktur_VVO3_Reset_Trend
            /// </summary>
            TrendReset = 14,
            /// <summary>
            /// DT_Struktur_VVO3_Reset_Ereignissspeicher
            /// </summary>
            EventStorageReset = 15,
            /// <summary>
            /// DT_Struktur_VVO3_Reset_HART-Konfigurationsaenderungsmeldung
            /// </summary>
            HART_ResetConfigurationChanged = 16,
            /// <summary>
            /// DT_Struktur_VVO3_Ereignissspeicher_Datenpaketzaehler
            /// </summary>
            EventStoragePacketCount = 17,
            /// <summary>
            /// DT_Struktur_VVO3_Ereignissspeicher_Datenpaketeaehler
            /// </summary>
            EventStoragePacketPointer = 18,
            /// <summary>
            /// DT_Struktur_VVO3_Ereignissspeicher_Datenpaketauslesen
            /// </summary>
            EventStoragePacketRead = 19,
            /// <summary>
            /// DT_Struktur_VVO3_Ereignissspeicher_AnforderungStatus
            /// </summary>
            EventStorageRequest = 20,
            /// <summary>
            /// DT_Struktur_VVO3_Ereignissspeicher-Anfrage-Status
            /// </summary>
            EventStorageRequestStatus = 21,
            /// <summary>
            /// DT_Struktur_VVO3_Ereignissspeicher-Status
            /// </summary>
            EventStorageStatus = 22,
            /// <summary>
            /// DT_Struktur_VVO3_Reset_Ereignissspeicher
            /// </summary>
            EventStorageTransmissionFinished = 23,
            /// <summary>
            /// DT_Struktur_VVO3_Parameter-Speicher-Datenpaketzaehler
            /// </summary>
            ParamModifStoragePacketCount = 24,
            /// <summary>
            /// DT_Struktur_VVO3_Parameter-Speicher-Datenpaketzeiger
            /// </summary>
            ParamModifStoragePacketPointer = 25,
            /// <summary>
            /// DT_Struktur_VVO3_Parameter-Speicher-Datenpaket-lesen
            /// </summary>
            ParamModifStoragePacketRead = 26,
            /// <summary>
            /// DT_Struktur_VVO3_Parameter-Speicher-Anfordern
            /// </summary>
            ParamModifStorageRequest = 27,
            /// <summary>
            /// DT_Struktur_VVO3_Parameter-Speicher-Loeschen
            /// </summary>
            ParamModifStorageReset = 28,
            /// <summary>
            /// DT_Struktur_VVO3_Parameter-Speicher-Status
            /// </summary>
            ParamModifStorageStatus = 29,
            /// <summary>
            /// DT_Struktur_VVO3_Parameter-Speicher-Uebertragung-Ende
            /// </summary>
            ParamModifStorageTransmissionFinished = 30,
            /// <summary>
            /// DT_Struktur_VVO3_Parameter-Speicher-Anforderungsstatus
            /// </summary>
            ParamModiftStorageRequestStatus = 31,
            /// <summary>
            /// DT_Struktur_VVO3_Sicherheitsberichtsspeicher_Datenpaketzaehler
            /// </summary>
            SecurityStoragePacketCount = 32,
            /// <summary>
            /// DT_Struktur_VVO3_Sicherheitsberichtsspeicher_Datenpaketzeiger
            /// </summary>
            SecurityStoragePacketPointer = 33,
            /// <summary>
            /// DT_Struktur_VVO3_Sicherheitsberichtsspeicher_Datenpaket_lesen
            /// </summary>
            SecurityStoragePacketRead = 34,
            /// <summary>
            /// DT_Struktur_VVO3_Sicherheitsberichtsspeicher_Anforderung
            /// </summary>
            SecurityStorageRequest = 35,
            /// <summary>
            /// DT_Struktur_VVO3_Sicherheitsberichtspeicher_Reset
            /// </summary>
            SecurityStorageReset = 36,
            /// <summary>
            /// DT_Struktur_VVO3_Sicherheitsberichtsspeicher_Status
            /// </summary>
            SecurityStorageStatus = 37,
            /// <summary>
            /// DT_Struktur_VVO3_Sicherheitsberichtsspeicher_Datenuebertragung_Ende
            /// </summary>
            SecurityStorageTransmissionFinished = 38,
            /// <summary>
            /// DT_Struktur_VVO3_Sicherheitsberichtsspeicher_Anforderungsstatus
            /// </summary>
            SecurityStorageRequestStatus = 39,
            /// <summary>
            /// DT_Struktur_VVO3_Echokurvenanzahl_Datenpakete
            /// </summary>
            EchoCurveNumberOfPackages = 40,
            /// <summary>
            /// DT_Struktur_VVO3_Echokurve-Datenpaket lesen
            /// </summary>
            EchoCurveRead = 41,
            /// <summary>
            /// DT_Struktur_VVO3_Echokurve-Zeiger
            /// </summary>
            EchoCurveSeek = 42,
            /// <summary>
            /// DT_Struktur_VVO3_Echokurve-Anforderung
            /// </summary>
            EchoCurveRequest = 43,
            /// <summary>
            /// DT_Struktur_VVO3_Echokurve-Status
            /// </summary>
            EchoCurveStatus = 44,
            /// <summary>
            /// DT_Struktur_VVO3_Echokurve-Uebertragung-Ende
            /// </summary>
            EchoCurveTransmissionFinished = 45,
            /// <summary>
            /// DT_Struktur_VVO3_Messwerte-physikalisch
            /// </summary>
            PhysicalValues = 46,
            /// <summary>
            /// DT_Struktur_VVO3_Messwerte-proportional
            /// </summary>
            LevelProportionalValues = 47,
            /// <summary>
            /// DT_Struktur_VVO3_Reset_LevelEchoInfo
            /// </summary>
            LevelEchoInfo = 48,
            /// <summary>
            /// DT_Struktur_VVO3_Profiltabelle_Interaktion
            /// </summary>
            ProfileManualAction = 49,
            /// <summary>
            /// DT_Struktur_VVO3_Profiltabelle_Aktion_Fehlercode
            /// </summary>
            ProfileActionErrorcode = 50,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-Stromausgang-Wert
            /// </summary>
            SimulationCurrentOutput = 51,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-Stromausgang-Grenzen
            /// </summary>
            SimulationCurrentOutputLimits = 52,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-physikalischer-Wert
            /// </summary>
            SimulationPhysical = 53,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-physikalischer-Wert-Grenzen
            /// </summary>
            SimulationPhysicalLimits = 54,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-Hoehe-Wert
            /// </summary>
            SimulationHeight = 55,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-Hoehe-Grenzen
            /// </summary>
            SimulationHeightLimits = 56,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-Prozent-Wert
            /// </summary>
            SimulationPercent = 57,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-Prozent-Grenzen
            /// </summary>
            SimulationPercentLimits = 58,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-linearisiert-Prozent-Wert
            /// </summary>
            SimulationLinPercent = 59,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-linearisiert-Prozent-Grenzen
            /// </summary>
            SimulationLinPercentLimits = 60,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation_Zuverlaessigkeit_Wert
            /// </summary>
            SimulationReliability = 61,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation_Zuverlaessigkeit_Grenzen
            /// </summary>
            SimulationReliabilityLimits = 62,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-Schichthoehe-Wert
            /// </summary>
            SimulationLayerThickness = 63,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-Schichthoehe-Grenzen
            /// </summary>
            SimulationLayerThicknessLimits = 64,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-Temperatur-Wert
            /// </summary>
            SimulationTemperature = 65,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-Temperatur-Grenzen
            /// </summary>
            SimulationTemperatureLimits = 66,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-DE-Wert
            /// </summary>
            SimulationDielectricity = 67,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-DE-Grenzen
            /// </summary>
            SimulationDielectricityLimits = 68,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-Grenzenschicht-physikalisch
            /// </summary>
            SimulationInterfacePhysical = 69,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-Grenzenschicht-Hoehe
            /// </summary>
            SimulationInterfaceHeight = 70,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-Grenzenschicht-Prozent
            /// </summary>
            SimulationInterfacePercent = 71,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-Grenzenschicht-linearisiert-Prozent
            /// </summary>
            SimulationInterfaceLinPercent = 72,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-Grenzenschicht-Zuverlaessigkeit"
            /// </summary>
            SimulationInterfaceReliability = 73,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-PA-FB_1
            /// </summary>
            SimulationPaFb1 = 74,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-PA-FB_2
            /// </summary>
            SimulationPaFb2 = 75,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-PA-FB_3
            /// </summary>
            SimulationPaFb3 = 76,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-FF-FB_1
            /// </summary>
            SimulationFfFb1 = 77,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-FF-FB_2
            /// </summary>
            SimulationFfFb2 = 78,
            /// <summary>
            /// DT_Struktur_VVO3_Simulation-FF-FB_3
            /// </summary>
            SimulationFfFb3 = 79,
            /// <summary>
            /// DT_Struktur_VVO3_Trend_Aktivierung
            /// </summary>
            TrendActivation = 80,
            /// <summary>
            /// DT_Struktur_VVO3_Trend-Basis-Aufzeichnung-Einstellungen
            /// </summary>
            TrendBaseRecordSettings = 81,
            /// <summary>
            /// DT_Struktur_VVO3_Trend-Kurve-Datenpaketzaehler
            /// </summary>
            TrendCurvePacketCount = 82,
            /// <summary>
            /// DT_Struktur_VVO3_Trend-Kurve-Datenpaketzeiger
            /// </summary>
            TrendCurvePacketPointer = 83,
            /// <summary>
            /// DT_Struktur_VVO3_Trend-Kurve-Datenpaketlesen
            /// </summary>
            TrendCurvePacketRead = 84,
            /// <summary>
            /// DT_Struktur_VVO3_Trend-Kurve-Anforderung-Start-Stop-Zeit
            /// </summary>
            TrendCurveRequestStartStopTime = 85,
            /// <summary>
            /// DT_Struktur_VVO3_Trend-Kurve-Anforderung-Start-Zeit-Nummer
            /// </summary>
            TrendCurveRequestStartTimeNumber = 86,
            /// <summary>
            /// DT_Struktur_VVO3_Trend-Kurven-Status
            /// </summary>
            TrendCurveStatus = 87,
            /// <summary>
            /// DT_Struktur_VVO3_Trend-Kurve-Uebertragung-Ende
            /// </summary>
            TrendCurveTransmissionFinished = 88,
            /// <summary>
            /// DT_Struktur_VVO3_Trend-Extended-Aufzeichnung-Einstellungen
            /// </summary>
            TrendExtendedRecordSettings = 89,
            /// <summary>
            /// DT_Struktur_VVO3_Trend-Status
            /// </summary>
            TrendStatus = 90,
            /// <summary>
            /// DT_Struktur_VVO3_Vergleich-Verifikation-Name-Ordertext
            /// </summary>
            VerificationName = 91,
            /// <summary>
            /// DT_Struktur_VVO3_Vergleich-Anzahl-Ordertexte
            /// </summary>
            VerificationTextCount = 92,
            /// <summary>
            /// DT_Struktur_VVO3_Vergleich-Zeiger-Ordertexte]
            /// </summary>
            VerificationTextPointer = 93,
            /// <summary>
            /// DT_Struktur_VVO3_Vergleich-Verifikation-Wert-Ordertext
            /// </summary>
            VerificationValue = 94,
            /// <summary>
            /// DT_Struktur_VVO3_FS-Datensatz
            /// </summary>
            FalseSignalDataPacket = 95,
            /// <summary>
            /// DT_Struktur_VVO3_FS-Datensatzanzahl
            /// </summary>
            FalseSignalDataPacketCount = 96,
            /// <summary>
            /// DT_Struktur_VVO3_FS-Datensatzzeiger
            /// </summary>
            FalseSignalDataPacketPointer = 97,
            /// <summary>
            /// DT_Struktur_VVO3_FS-Datensatz-Aufzeichnungsanforderung
            /// </summary>
            FalseSignalDataRequest = 98,
            /// <summary>
            /// DT_Struktur_VVO3_FS-Datensatz-Aufzeichnungsanforderungsstatus
            /// </summary>
            FalseSignalDataRequestStatus = 99,
            /// <summary>
            /// DT_Struktur_VVO3_FS-Datensatz-Ende
            /// </summary>
            FalseSignalDataTransmissionFinished = 100,
            /// <summary>
            /// DT_Struktur_VVO3_FS-Kommandostatus
            /// </summary>
            FalseSignalCmdState = 101,
            /// <summary>
            /// DT_Struktur_VVO3_Aenderungsanzeiger
            /// </summary>
            ModificationCounter = 102,
            /// <summary>
            /// DT_Struktur_VVO3_LAP-Ordertextteil
            /// </summary>
            PartialNameOrderText = 103,
            /// <summary>
            /// DT_Struktur_VVO3_Wert-Ordertextteil
            /// </summary>
            PartialValueOrderText = 104,
            /// <summary>
            /// DT_Struktur_VVO3_Verifizierung_Wertanzeige
            /// </summary>
            EchoCurveStorageStoreCurveState = 105,
            /// <summary>
            /// DT_Struktur_VVO3_EKSP_PLICSCOM_Grenzwerte
            /// </summary>
            EchoCurvePlicscomLimits = 106,
            /// <summary>
            /// DT_Struktur_VVO3_Echoverlauf_Anforderung
            /// </summary>
            EchoCurvePlicscomRequest = 107,
            /// <summary>
            /// DT_Struktur_VVO3_FS-Verlaengerung
            /// </summary>
            FalseSignalCmdCreateExtend = 108,
            /// <summary>
            /// DT_Struktur_VVO3_FS-Leerphasendefinition loeschen
            /// </summary>
            FalseSignalCmdDeleteRegion = 109,
            /// <summary>
            /// DT_Struktur_VVO3_LAPNamen-Ordertext-Zeiger
            /// </summary>
            NameOrderTextPointer = 110,
            /// <summary>
            /// DT_Struktur_VVO3_Werte-Ordertext-Zeiger
            /// </summary>
            ValueOrderTextPointer = 111,
            /// <summary>
            /// DT_Struktur_VVO3_Verifizierung_Wert_Speicherung
            /// </summary>
            EchoCurveStorageStoreCurve = 112,
            /// <summary>
            /// DT_Struktur_VVO3_Reset_UserMinMaxDielectricity
            /// </summary>
            ResetUserMinMaxDielectricity = 113,
            /// <summary>
            /// DT_Struktur_VVO3_Reset_UserMinMaxInterfaceDistance
            /// </summary>
            ResetUserMinMaxInterfaceDistance = 114,
            /// <summary>
            /// DT_Struktur_VVO3_Reset_UserMinMaxInterfaceReliability
            /// </summary>
            ResetUserMinMaxInterfaceReliability = 115,
            /// <summary>
            /// DT_Struktur_VVO3_Reset_UserMinMaxLevelDistance
            /// </summary>
            ResetUserMinMaxLevelDistance = 116,
            /// <summary>
            /// DT_Struktur_VVO3_Reset_UserMinMaxLevelReliability
            /// </summary>
            ResetUserMinMaxLevelReliability = 117,
            /// <summary>
            /// DT_Struktur_VVO3_FalseSignalGetManualFalseEchoes
            /// </summary>
            FalseSignalGetManualFalseEchoes = 118,
            /// <summary>
            /// DT_Struktur_VVO3_AddFalseSignalManualFalseEcho
            /// </summary>
            FalseSignalCmdAddManualFalseEcho = 119,
            /// <summary>
            /// Struktur zum Löschen von Leerphasenhüllkurven
            /// </summary>
            FalseSignalCmdDeleteManualFalseEcho = 120,
            /// <summary>
            /// Struktur zum Editieren von Leerphasenhüllkurven
            /// </summary>
            FalseSignalCmdEditManualFalseEcho = 121,
            /// <summary>
            /// Members from here on have no doc comments. Their explicit values continue the
            /// numbering one per member up to 300, and Vvo3IndexNo returns exactly the value as the
            /// structure index, so changing a number changes the index used for that name.
            /// </summary>
            EchoCurveStorageBaseRecordingConfiguration = 122,
            EchoCurveStorageComparisonCurveTransmissionConfiguration = 123,
            EchoCurveStorageEnableRecording = 124,
            EchoCurveStorageExtendedRecordingConfiguration = 125,
            EchoCurveStorageRingBufferTransmissionConfiguration = 126,
            EchoCurveStorageFinishTransmission = 127,
            EchoCurveStorageTransmissionPacket = 128,
            EchoCurveStorageTransmissionPacketCount = 129,
            EchoCurveStorageTransmissionPacketPointer = 130,
            EchoCurveStorageTransmissionStatus = 131,
            EchoCurveStorageReset = 132,
            /// <summary>
            /// The three additional-electronics structures use indices 133 to 135, e.g.
            /// SoftwareVersionAdditionalElectronics gives Vvo3IndexNo 134.
            /// </summary>
            ElectronicsInformationAdditionalElectronics = 133,
            SoftwareVersionAdditionalElectronics = 134,
            HardwareVersionAdditionalElectronics = 135,
            DeviceIdentificationSet = 136,
            /// <summary>
            /// The calculation structures come in pairs with consecutive numbers, a calculation
            /// entry followed by its result entry: 137/138 and 139/140.
            /// </summary>
            ProbeLengthCalculation = 137,
            ProbeLengthCalculationResult = 138,
            UpperERCalculation = 139,
            UpperERCalculationResult = 140,
            SimulationSecondCurrentOutput = 141,
            VerifyString = 142,
            SerialNumberString = 143,
            VerificationControl = 144,
            VerificationRequest = 145,
            VerificationRequestState = 146,
            VerificationParameterID = 147,
            VerificationTextCountString = 148,
            /// <summary>
            /// ProofTest and ProofTestResult continue that pairing with 149 and 150.
            /// </summary>
            ProofTest = 149,
            ProofTestResult = 150,
            ResetUserMinMaxSensorStaticPressureValue = 151,
            ResetUserMinMaxSensorTemperatureValue = 152,
            SimulationFlow = 153,
            SimulationFlowLimits = 154,
            SimulationSensorStaticPressureValue = 155,
            SimulationSensorStaticPressureValueLimits = 156,
            SimulationSensorPressureValue = 157,
            SimulationSensorPressureValueLimits = 158,
            SimulationSensorTemperatureValue = 159,
            SimulationDifferentialPressure = 160,
            SensorSystemConfig = 161,
            SensorLinearizationPoints1And2 = 162,
            /// <summary>
            /// These are structure indices 163 and 164. ResetDomain's Totalizer1 and Totalizer2 are
            /// separate values, 5007 and 5008, in another enum, so the two enums must not be cast
            /// into each other by number.
            /// </summary>
            Totalizer1Reset = 163,
            Totalizer2Reset = 164,
            SimulationDifferntialPressureLimits = 165,
            /// <summary>
            /// Warmstart is structure index 166 and has no numeric relation to
            /// ResetDomain.RestartDevice, which is 5009.
            /// </summary>
            Warmstart = 166,
            FalseSignalGetManualFalseEchoesAction = 167,
            FalseSignalManualEntriesAction = 168,
            SimulationDensityValue = 169,
            SimulationSensorDensityValueLimits = 170,
            Pin = 171,
            SimulationSwitchingState1 = 172,
            SimulationSwitchingState2 = 173,
            AbortCounter = 174,
            ResetUserMinMaxSupplyVoltage = 175,
            ResetUserMinMaxMeasurementRate = 176,
            /// <summary>
            /// The impedance curve structures, 177 to 182, use the same set of packet count,
            /// pointer, read, request, status and transmission-finished entries as the event,
            /// parameter, security and trend storage groups above.
            /// </summary>
            ImpedanceCurvePacketCount = 177,
            ImpedanceCurvePacketPointer = 178,
            ImpedanceCurvePacketRead = 179,
            ImpedanceCurveRequest = 180,
            ImpedanceCurveStatus = 181,
            ImpedanceCurveTransmissionFinished = 182,
            ResetUserMinMaxValuePairAmplitude = 183,
            ResetUserMinMaxValuePairFrequency = 184,
            /// <summary>
            /// The DTM partition group, 185 to 190, uses the same request, status, packet count,
            /// packet, pointer and finished set, declared in a different member order.
            /// </summary>
            PersistentStorageDTMPartitionRequest = 185,
            PersistentStorageDTMPartitionStatus = 186,
            PersistentStorageDTMPartitionPacketCount = 187,
            PersistentStorageDTMPartitionPacket = 188,
            PersistentStorageDTMPartitionPacketPointer = 189,
            PersistentStorageDTMPartitionTransmissionFinished = 190,
            ResetUserMinMaxValueDegreeOfCoverageOut2P24 = 191,
            ResetUserMinMaxValueDegreeOfCoverageP24 = 192,
            SimulationScalingLimits = 193,
            SimulationSensorInputVoltageLimits = 194,
            SimulationScaling = 195,
            SimulationMeasurementRate = 196,
            SimulationMeasurementRateLimits = 197,
            SimulationInputVoltage = 198,
            APL_StatisticsCountersReset = 199,
            ResetUserMinMaxAplSnr = 200,
            /// <summary>
            /// These four names also exist in ResetDomain with values 5020 to 5023, but here they
            /// are 201 to 204. The same name therefore stands for a different number depending on
            /// the enum, and a value from one must not be converted into the other.
            /// </summary>
            MinMax_CountrateResetUser = 201,
            MinMax_PmtTemperatureResetUser = 202,
            MinMax_HighVoltageResetUser = 203,
            ResetUserMinMaxSensorInputVoltage = 204,
            ResetUserMinMaxLevelHeight = 205,
            Simulation_StageLimits = 206,
            Level_SimulationStage = 207,
            PN_FB_Distance_Simulate = 208,
            PN_FB_Level_Simulate = 209,
            PN_FB_LinPercent_Simulate = 210,
            PN_FB_Percent_Simulate = 211,
            PN_FB_Volume_Simulate = 212,
            Simulation_AplSignalNoiseRatio = 213,
            Simulation_AplSignalNoiseRatioLimits = 214,
            Level_SimulationScaling = 215,
            SimulationFrequencyValue = 216,
            SimulationCoverageState = 217,
            SimulationAmplitude1ValuePercent = 218,
            /// <summary>
            /// From ActivateWatchdog on, values 219 to 300 follow ordinal name order, with capitals
            /// before lowercase, rather than grouping by topic. Because every value is written out,
            /// a new member placed in name order still needs its own unused number, since the
            /// existing numbers are structure indices. Application here is 220, while
            /// ResetTypesP3.Application is 7.
            /// </summary>
            ActivateWatchdog = 219,
            Application = 220,
            ClosedManualFalseEchoList = 221,
            Commmand_72_150_2182 = 222,
            CommunicationState = 223,
            DevInfo = 224,
            DeviceMode = 225,
            DeviceStatus = 226,
            EBO_CHANGE_COUNTER = 227,
            /// <summary>
            /// The EBO_DTM_* members, 228 to 234, form another packet transfer set with action,
            /// busy, close request, data, packet count, pointer and status entries.
            /// </summary>
            EBO_DTM_ACTION = 228,
            EBO_DTM_BUSY = 229,
            EBO_DTM_CLOSE_REQUEST = 230,
            EBO_DTM_DATA = 231,
            EBO_DTM_PACKET_COUNT = 232,
            EBO_DTM_PACKET_POINTER = 233,
            EBO_DTM_STATUS = 234,
            EchoCurveAdditionalDataEntireLevel = 235,
            EchoCurveAdditionalDataInterfaceLevel = 236,
            EchoCurveAdditionalDataInterfaceLevelPercent = 237,
            EventStatus = 238,
            FalseEchoControl = 239,
            FalseEchoDetails = 240,
            FalseEchoFlex = 241,
            FalseEchoFlexInfo = 242,
            FalseEchoFunctions = 243,
            FalseEchoFunctionsP2 = 244,
            FalseEchoGradient = 245,
            FalseEchoList = 246,
            FalseEchoManualSingle = 247,
            FalseEchoPanelCmds = 248,
            FalseEchoRegion = 249,
            FalseEchoUploadInfo = 250,
            FalseEchos = 251,
            FdtTypeManagement = 252,
            FunctionCheckRequired = 253,
            MainParFl = 254,
            ManualFalseEchoControl = 255,
            ManualFalseEchoList = 256,
            ManualFalseEchoUpload = 257,
            Measurement = 258,
            MicrowaveCouplingTestResult = 259,
            PerformMicrowaveCouplingTest = 260,
            PhysicalRepresentation = 261,
            Predefined = 262,
            ProzessStatus = 263,
            RangeEchoAttr = 264,
            ReferencedParameters = 265,
            /// <summary>
            /// The S_LIN_* members, 266 to 271, form a further transfer set of action, address
            /// pointer, packet count, data, status and finished entries.
            /// </summary>
            S_LIN_ACTION_REQUEST = 266,
            S_LIN_ADDR_PTR = 267,
            S_LIN_PACKET_COUNT = 268,
            S_LIN_PACKET_DATA_REQUEST = 269,
            S_LIN_STATUS_REQUEST = 270,
            S_LIN_TRANSMISSION_FINISHED = 271,
            SdInfo = 272,
            SignalStatus01 = 273,
            StartDevice = 274,
            SwVersions = 275,
            /// <summary>
            /// The VVO_STRUCT_AssistData_* members, 276 to 281, form a further transfer set with
            /// request, response, count, pointer, read and finished entries.
            /// </summary>
            VVO_STRUCT_AssistData_DataRequest = 276,
            VVO_STRUCT_AssistData_DataResponse = 277,
            VVO_STRUCT_AssistData_PacketCount = 278,
            VVO_STRUCT_AssistData_PacketPointer = 279,
            VVO_STRUCT_AssistData_ReadData = 280,
            VVO_STRUCT_AssistData_TransmissionFinished = 281,
            /// <summary>
            /// Names starting with a lowercase letter sort after all uppercase ones in ordinal
            /// order, which is why they come last; they are used exactly as written.
            /// </summary>
            eeMemory = 282,
            falseSignalSetFixed = 283,
            in_dev_txt_field_B = 284,
            in_dev_txt_field_B_no = 285,
            in_dev_txt_field_C = 286,
            in_dev_txt_field_C_no = 287,
            pSensor = 288,
            sil = 289,
            sil_status = 290,
            useDefaultAddress = 291,
            vstFalseEchoObject = 292,
            vvo3Blocking0 = 293,
            vvo3FalseSignalState = 294,
            vvo3FalseSignalSuppression = 295,
            vvoStructIdDisplayUnit = 296,
            vvoStructIdFalseEchoCheck = 297,
            vvoStructIdFalseEchoFunctions = 298,
            vvoStructIdPrimaryFalseEchoFunctions = 299,
            /// <summary>
            /// This is the highest value, 300. A new member needs a number not used by any other
            /// member, because two members sharing a value would give the same structure index from
            /// Vvo3IndexNo.
            /// </summary>
            vvoStructIdSecondaryFalseEchoFunctions = 300,
        }

        /// <summary>
        /// VVO3 index of a structure on a device type: the index under which the device's
        /// transaction list (VvoG3Transaction.Index) holds the structure. The structure number
        /// is the index, e.g. ProofTest is structure 149.
        /// </summary>
        /// <param name="structure">the structure</param>
        /// <param name="deviceTypeId">device type id of the device</param>
        public static int Vvo3IndexNo(Vvo3Struct structure, string deviceTypeId)
        {
            // Returns the member's numeric value, e.g. Vvo3Struct.EchoCurveStorageReset gives 132.
            // deviceTypeId does not enter the result, so every device type gets the same index for
            // a given structure.
            return (int)structure;
        }

        /// <summary>
        /// Auswahl im Linearisierungsassistenten (Wert von LinAssist_LinSelection bzw. LinAssistentMode)
        /// </summary>
        public enum LinSelectionPara
        {
            /// <summary>
            /// Behälterberechnung
            /// </summary>
            TankCalculation = 0,
            /// <summary>
            /// Peiltabelle (offline eingegeben)
            /// </summary>
            OfflineTable = 1,
            /// <summary>
            /// Auslitern (online aufgenommen)
            /// </summary>
            OnlineTable = 2,
            /// <summary>
            /// Tabelle importieren
            /// </summary>
            ImportTable = 3,
            /// <summary>
            /// Durchflusskurve
            /// </summary>
            FlowCurve = 4,
        }

        /// <summary>
        /// Zeichen der Symbolschrift für die Testergebnisse (GetFontIcon)
        /// </summary>
        public enum FontIcons
        {
            /// <summary>
            /// Test bestanden
            /// </summary>
            IconTestPass = 0xE95E,
            /// <summary>
            /// Test nicht bestanden
            /// </summary>
            IconTestFail = 0xE995,
        }

        /// <summary>
        /// Zurücksetzen-Typen
        /// </summary>
        /// <remarks>Im Code-Manager nicht als Enum sondern Int verwendet (P2 noch mit falschem Wert eingebettet)</remarks>
        public enum ResetTypesP3
        {
            /// <summary>
            /// Standard
            /// </summary>
            Standard = 1,

            /// <summary>
            /// Kundendienst-Laborparameter
            /// </summary>
            CustomerServiceLaborParameter = 2,

            /// <summary>
            /// Kunde-Parameter
            /// </summary>
            CustomerParameter = 3,

            /// <summary>
            /// Kompletter Sensormodul-Reset
            /// </summary>
            /// <remarks>
            /// IDD-Bezeichnung = "Signalparameter"
            /// </remarks>
            CompleteSignalProcessingReset = 3,

            /// <summary>
            /// Werkseinstellungen
            /// </summary>
            RestoreShippingState = 4,

            /// <summary>
            /// Anwendung
            /// </summary>
            Application = 7,
        }

        /// <summary>
        /// Application types for fbt and flex
        /// </summary>
        public enum AppTypesLiquids
        {
            /// <summary>
            /// StorgeTank
            /// </summary>
            StorgeTank,
            /// <summary>
            /// StorageTankProductAgitation
            /// </summary>
            StorageTankProductAgitation,
            /// <summary>
            /// CargoTank
            /// </summary>
            CargoTank,
            /// <summary>
            /// ReactorTank
            /// </summary>
            ReactorTank,
            /// <summary>
            /// DosingTank
            /// </summary>
            DosingTank,
            /// <summary>
            /// StillingPipe
            /// </summary>
            StillingPipe,
            /// <summary>
            /// Bypass
            /// </summary>
            Bypass,
            /// <summary>
            /// OutsideOfPlasticTank
            /// </summary>
            OutsideOfPlasticTank,
            /// <summary>
            /// OutsideOfMobilePlasticTank
            /// </summary>
            OutsideOfMobilePlasticTank,
            /// <summary>
            /// LevelOfOpenWater
            /// </summary>
            LevelOfOpenWater,
            /// <summary>
            /// OpenFlume
            /// </summary>
            OpenFlume,
            /// <summary>
            /// WaterWeir
            /// </summary>
            WaterWeir,
            /// <summary>
            /// DemonstrationTest
            /// </summary>
            DemonstrationTest,
            /// <summary>
            /// PumpStation
            /// </summary>
            PumpStation,
            /// <summary>
            /// CollectingTank
            /// </summary>
            CollectingTank,
        }

        /// <summary>
        /// Application types for bwt
        /// </summary>
        public enum AppTypesLiquidsFlex
        {
            /// <summary>
            /// Level Measurement Vessel
            /// </summary>
            Level_Measurement_Vessel,
            /// <summary>
            /// Level Measurement Bypass Stilling Pipe
            /// </summary>
            Level_Measurement_Bypass_Stilling_Pipe,
            /// <summary>
            /// Interface Measurement Vessel
            /// </summary>
            Interface_Measurement_Vessel,
            /// <summary>
            /// Interface Measurement Bypass Stilling Pipe
            /// </summary>
            Interface_Measurement_Bypass_Stilling_Pipe,
            /// <summary>
            /// Demonstration
            /// </summary>
            Demonstration,
        }

        /// <summary>
        /// Bus Typen
        /// </summary>
        public enum BusTypes
        {
            /// <summary>
            /// Unbekannt
            /// </summary>
            none,
            /// <summary>
            /// HART
            /// </summary>
            HART,
            /// <summary>
            /// PROFIBUS-PA
            /// </summary>
            PB,
            /// <summary>
            /// FOUNDATION-FieldBus
            /// </summary>
            FF,
        }

        /// <summary>
        /// Anzeigeart
        /// </summary>
        public enum DisplayViewSelection
        {
            /// <summary>
            /// Wert, Einheit, Tag
            /// </summary>
            ValueUnitTag = 10001,
            /// <summary>
            /// Wert, Einheit, Tag, Graph
            /// </summary>
            ValueUnitTagGraph = 10002,
            /// <summary>
            /// Wert und Einheit
            /// </summary>
            Values2 = 10003,
        }

        /// <summary>
        /// Sonden typen
        /// </summary>
        public enum ProbeTypes
        {
            /// <summary>
            /// undefined
            /// </summary>
            undefined = 0,
            /// <summary>
            /// Shaft
            /// </summary>
            Shaft = 1,
            /// <summary>
            /// Horn
            /// </summary>
            Horn = 2,
            /// <summary>
            /// Tube
            /// </summary>
            Tube = 3,
            /// <summary>
            /// Parabolic
            /// </summary>
            Parabolic = 4,
        }
    }
}
