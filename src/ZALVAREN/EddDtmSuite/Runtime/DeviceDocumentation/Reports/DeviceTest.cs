/*
 * Builds the document structure for a device test report from a JSON test result stored in the
 * DeviceTest_Result variable. Two exported entry points share one private builder and differ only
 * in an isPoint flag, which picks the overall verdict rule and the layout of the performed-tests
 * section. The builder deserializes the result and adds hidden header and PDF metadata entries. It
 * then appends pages in a fixed order: device info, comment, verdict with signature table,
 * performed tests, and one detail page per test category. After the vendor logo is added, the
 * stored result is cleared, so a stored result feeds a single report.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    using ZALVAREN.Documentation.Contracts;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

    using Newtonsoft.Json;

    /// <summary>
    /// Holds no state apart from the shared logger; all report content comes from the
    /// DtmMethodArgument passed to each call.
    /// </summary>
    public static class DeviceTest
    {
        /// <summary>
        /// Shared by every call; it keeps no fields, so calls do not affect each other through it.
        /// </summary>
        private static LoggerDummy _logger = new LoggerDummy();

        /// <summary>
        /// Writes to the debug output only; Debug.WriteLine is conditional on the DEBUG symbol, so
        /// these messages disappear in release builds.
        /// </summary>
        private class LoggerDummy
        {
            public void Log(string message, Exception ex = null)
            {
                Debug.WriteLine(message);
                // The exception is written as a second line after the message, in its ToString
                // form with type, message and stack trace.
                if (ex != null) Debug.WriteLine(ex);
            }
        }
        #region Reports

        /// <summary>
        /// General layout: the overall verdict is the device test flag alone, and the
        /// performed-tests page lists each optional check that has a value.
        /// </summary>
        [ExportedMethod("GenerateDeviceTestNavigation")]
        public static Navigation GenerateDeviceTestNavigation(DtmMethodArgument arg)
        {
            return GenerateDeviceTestNavigation(arg, false);
        }

        /// <summary>
        /// Point layout: the verdict also needs output 1 simulation to pass and output 2 to pass
        /// when it was run, and the performed-tests page uses labeled groups with indented rows.
        /// </summary>
        [ExportedMethod("GeneratePointDeviceTestNavigation")]
        public static Navigation GeneratePointDeviceTestNavigation(DtmMethodArgument arg)
        {
            return GenerateDeviceTestNavigation(arg, true);
        }

        /// <summary>
        /// Returns null after logging when the stored result is empty or is not valid JSON for
        /// MetrologyTestResults; otherwise returns a filled Navigation. Its last step clears
        /// DeviceTest_Result, so each stored result is used by one call only.
        /// </summary>
        private static Navigation GenerateDeviceTestNavigation(DtmMethodArgument arg, bool isPoint)
        {
            var navi = new Navigation();
            MetrologyTestResults testResult;
            // GetVariable is used without a default, so this variable must be defined for the
            // argument.
            var resultData = arg.Variables.GetVariable("DeviceTest_Result").ValueStr;

            // Also catches a result that an earlier call already used, because the builder empties
            // this variable at the end.
            if (string.IsNullOrEmpty(resultData))
            {
                _logger.Log("Error on getting metrology test results: no test result available");
                return null;
            }

            try
            {
                // Any deserialization failure, such as malformed JSON or mismatched types, ends up
                // in the catch below.
                testResult = JsonConvert.DeserializeObject<MetrologyTestResults>(resultData);
            }
            catch (Exception ex)
            {
                _logger.Log("Error on getting metrology test results", ex);
                // The raw JSON is logged on its own line after the exception, so the failing input
                // can be seen.
                _logger.Log(resultData);
                return null;
            }


            #region Report header information

            // Defaults for a plain device test, which the SIL and WHG branches below override.
            // fileTitle goes into the PDF file name and pdfTypeTitle into the Type entry of the
            // PDF keywords.
            var reportTitle = arg.Dictionary.Text("DammR_sId_180926_072131");
            var reportSubtitle = string.Empty;
            var fileTitle = "Devicetest";
            var pdfTypeTitle = "DeviceTest";

            // SIL is checked first and wins when both flags are set. The SIL flag is read with
            // GetVariable, so it must exist; the WHG flag uses GetVariableOrDefault with
            // bool.FalseString as the default. Only the SIL branch sets a subtitle.
            if (arg.Variables.GetVariable("DeviceTest_IsSilTest").ValueBool)
            {
                reportTitle = arg.Dictionary.Text("DammR_sId_190311_160408");
                reportSubtitle = arg.Dictionary.Text("DammR_sId_190311_160601");
                fileTitle = "SIL-Prooftest";
                pdfTypeTitle = "SilProoftest";
            }
            else if (arg.Variables.GetVariableOrDefault("DeviceTest_IsWhgTest", bool.FalseString).ValueBool)
            {
                reportTitle = arg.Dictionary.Text("axel_sId_200608_140624");
                fileTitle = "WHG-Prooftest";
                pdfTypeTitle = "WhgProofTest";
            }

            var deviceSerialnumber = arg.Variables.GetVariable("Serialnumber").ValueStr;
            // The name follows serial_title_yyyy-MM-dd_HH-mm-ss.pdf and uses the timestamp as
            // stored, without a UTC conversion. A plain test gives a name such as
            // "serial_Devicetest_date_time.pdf", with hyphens in place of colons in the time.
            navi.DocumentFileName = $"{deviceSerialnumber}_{fileTitle}_{testResult.Timestamp:yyyy-MM-dd_HH-mm-ss}.pdf";

            // The comment variable is optional; when it is missing, the empty string default later
            // shows as "---".
            var testResultComment = arg.Variables.GetVariableOrDefault("DeviceTest_Comment", string.Empty).ValueStr;

            // The keywords carry both serials. When the DTM methods report no ASCII serial,
            // SnrAscii just repeats the device serial.
            var asciiSerialnumber = deviceSerialnumber;
            var dtmMethods = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            if (dtmMethods.SerialnumberAsciiAvailable())
                asciiSerialnumber = arg.Variables.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr;

            // Here the timestamp is converted to UTC, unlike in the file name. The doubled
            // backslashes become \: in the format string, which makes each colon literal instead
            // of the culture's time separator, so the time always reads as HH:mm:ss.
            var pdfInfoKeywords = $"Type:{pdfTypeTitle} SnrAscii:{asciiSerialnumber} Snr:{deviceSerialnumber} Tag:{testResult.DeviceTag} DtmId:{testResult.DtmId} DeviceName:{testResult.DeviceName} TimeStamp:{testResult.Timestamp.ToUniversalTime():yyyy-MM-dd HH\\:mm\\:ss}";

            // Header entries go into DeviceData rather than onto a page, each marked Synchronized
            // and with Visible false.
            var element = new ElementResult("Headline", string.Empty, reportTitle) { Synchronized = true, Visible = false };
            navi.DeviceData.Add(element);

            // HeadlineDescription is added only when a subtitle was set, which only the SIL branch
            // does.
            if (!string.IsNullOrEmpty(reportSubtitle))
            {
                element = new ElementResult("HeadlineDescription", string.Empty, reportSubtitle) { Synchronized = true, Visible = false };
                navi.DeviceData.Add(element);
            }

            // These header values come from the deserialized result, while the file name above
            // takes the serial from the Serialnumber variable, so the two draw on different
            // sources.
            element = new ElementResult("DeviceTag", string.Empty, testResult.DeviceTag) { Synchronized = true, Visible = false };
            navi.DeviceData.Add(element);

            element = new ElementResult("Serialnumber", string.Empty, testResult.SerialNumber) { Synchronized = true, Visible = false };
            navi.DeviceData.Add(element);

            element = new ElementResult("DeviceName", string.Empty, testResult.DeviceName) { Synchronized = true, Visible = false };
            navi.DeviceData.Add(element);

            // Four flag entries, each with the string value "1".
            element = new ElementResult("WideLineSpacing", string.Empty, "1") { Synchronized = true, Visible = false };
            navi.DeviceData.Add(element);
            element = new ElementResult("HideDeviceDate", string.Empty, "1") { Synchronized = true, Visible = false };
            navi.DeviceData.Add(element);
            element = new ElementResult("HideHeadlineNumbers", string.Empty, "1") { Synchronized = true, Visible = false };
            navi.DeviceData.Add(element);
            element = new ElementResult("HideSelectionDialog", string.Empty, "1") { Synchronized = true, Visible = false };
            navi.DeviceData.Add(element);

            element = new ElementResult("Date", string.Empty, arg.Dictionary.Text("29036")) { Synchronized = true, Visible = false }; // Date
            navi.DeviceData.Add(element);
            element = new ElementResult("Page", string.Empty, arg.Dictionary.Text("29023")) { Synchronized = true, Visible = false }; // Page
            navi.DeviceData.Add(element);
            element = new ElementResult("TableBackColorArgb", string.Empty, "-64") { Synchronized = true, Visible = false };
            navi.DeviceData.Add(element);
            // Uses the short name of the dictionary's current language, so it matches the language
            // of the localized texts used throughout.
            element = new ElementResult("LanguageId", string.Empty, arg.Dictionary.CurrentLanguage.ShortName) { Synchronized = true, Visible = false };
            navi.DeviceData.Add(element);

            // The PDF title reuses the report title chosen above, so SIL and WHG reports also
            // carry their own title in the metadata.
            element = new ElementResult("PdfInfoTitle", string.Empty, reportTitle) { Synchronized = true, Visible = false };
            navi.DeviceData.Add(element);
            element = new ElementResult("PdfInfoKeywords", string.Empty, pdfInfoKeywords) { Synchronized = true, Visible = false };
            navi.DeviceData.Add(element);

            #endregion

            #region DeviceTestInfo

            // Device info page: each row pairs a localized label with a value from the test
            // result, and the heading is localized text followed by a colon.
            var page = new NavPage { Name = "DeviceTestInfo", Text = $"{arg.Dictionary.Text("sId_1")}:", Underlined = false };

            element = new ElementResult("DeviceName", arg.Dictionary.Text("28"), testResult.DeviceName) { Synchronized = true }; // Device type
            page.Items.Add(element);
            element = new ElementResult("DeviceTag", arg.Dictionary.Text("stefan_sId_235"), testResult.DeviceTag) { Synchronized = true }; // Device tag
            page.Items.Add(element);
            element = new ElementResult("Serialnumber", arg.Dictionary.Text("1099"), testResult.SerialNumber) { Synchronized = true }; // Serial Number
            page.Items.Add(element);
            element = new ElementResult("SoftwareVersion", arg.Dictionary.Text("2223"), testResult.SoftwareVersion) { Synchronized = true }; // Software version
            page.Items.Add(element);

            navi.Items.Add(page);

            #endregion

            #region Comment

            // Unlike other rows, the comment is set through Message and has no label text.
            page = new NavPage { Name = "Comment", Text = $"{arg.Dictionary.Text("25")}:", Underlined = false };

            // An empty or missing comment is printed as "---", so the section is never blank.
            element = new ElementResult { Name = "Comment", Message = string.IsNullOrEmpty(testResultComment) ? "---" : testResultComment, Synchronized = true };
            page.Items.Add(element);

            // A spacer row pads short comments to a similar height. No comment or one line gets "
            // \n \n " (three lines), two lines get " \n ", three to five lines get " ", and six or
            // more get no spacer. For example, "first\nsecond" splits into 2 parts and gets the
            // two-line spacer.
            if (string.IsNullOrEmpty(testResultComment))
            {
                element = new ElementResult("Space1", " ", " \n \n ") { Synchronized = true };
            }
            else
            {
                // Lines are counted by '\n' only, so a trailing newline adds an empty part: "a\n"
                // counts as 2.
                var length = testResultComment.Split('\n').Length;

                switch (length)
                {
                    case 1:
                        element = new ElementResult("Space1", " ", " \n \n ") { Synchronized = true };
                        break;
                    case 2:
                        element = new ElementResult("Space1", " ", " \n ") { Synchronized = true };
                        break;
                    case 3:
                    case 4:
                    case 5:
                        element = new ElementResult("Space1", " ", " ") { Synchronized = true };
                        break;
                    default:
                        element = null;
                        break;
                }
            }

            // element is null only in the default case, where the comment is already tall enough.
            if (element != null)
                page.Items.Add(element);

            navi.Items.Add(page);

            #endregion

            #region TestResult

            page = new NavPage { Name = "TestResult", Text = $"{arg.Dictionary.Text("DammR_sId_181004_155600")}:", Underlined = false };

            // In the general layout, IsDeviceTestSuccessfull alone is the verdict.
            var testResultBoll = testResult.IsDeviceTestSuccessfull;

            if (isPoint)
            {
                // A null output 1 result counts as failed, while a null output 2 result counts as
                // passed. For example, device true, output 1 true and output 2 null give positive;
                // output 2 false or output 1 null give negative.
                testResultBoll = testResultBoll
                    && (testResult.IsOutput1SimulationTestSuccessfull ?? false)
                    && (testResult.IsOutput2SimulationTestSuccessfull == null || (testResult.IsOutput2SimulationTestSuccessfull ?? false));
            }

            // The same verdict drives both the localized word and the marker from GetTestResult.
            element = new ElementResult
            {
                Name = "TestResult",
                Text = arg.Dictionary.Text("DammR_sId_181127_140734"),
                Value = testResultBoll ? arg.Dictionary.Text("Stefan_sId_510") : arg.Dictionary.Text("DammR_sId_180926_111456"), // Positive : Negative
                TestResult = GetTestResult(testResultBoll),
                Synchronized = true
            };
            page.Items.Add(element);

            // The "G" format is the current culture's short date with long time.
            element = new ElementResult("TimeStamp", arg.Dictionary.Text("stefan_sId_137"), $"{testResult.Timestamp:G}") { Synchronized = true }; // Time stamp
            page.Items.Add(element);

            // The signature block is a one-row table with column widths 20, 40 and 40. Each column
            // header text is four newlines, which leaves empty lines above each label row.
            element = new ElementResult("SignatureLine", "", "");
            element.ArrayElements = new List<ArrayColumn>();
            element.ArrayElements.Add(new ArrayColumn
            {
                Name = "SignatureDate",
                Text = "\n\n\n\n",
                Width = 20,
                Rows = new List<ElementResult> { new ElementResult { Value = arg.Dictionary.Text("stefan_sId_137") } }  // Time stamp
            });
            element.ArrayElements.Add(new ArrayColumn
            {
                Name = "TesterSignature",
                Text = "\n\n\n\n",
                Width = 40,
                Rows = new List<ElementResult> { new ElementResult { Value = arg.Dictionary.Text("DammR_sId_181004_155639") } }  // Tester
            });
            element.ArrayElements.Add(new ArrayColumn
            {
                Name = "CheckerSignature",
                Text = "\n\n\n\n",
                Width = 40,
                Rows = new List<ElementResult> { new ElementResult { Value = arg.Dictionary.Text("DammR_sId_181004_155728") } }  // Inspector
            });

            page.Items.Add(element);

            navi.Items.Add(page);
            #endregion

            #region PerformedTests

            // Starts on a new page because AddPageBreak is set; the detail pages below use
            // TabPosPercent 75 instead of 73.
            page = new NavPage { Name = "PerformedTests", Text = $"{arg.Dictionary.Text("DammR_sId_181005_071156")}:", Underlined = false, AddPageBreak = true, TabPosPercent = 73 };

            // The point layout writes labeled groups. Each group header has Value " " and no
            // marker, the indented rows under it hold the results, and every row uses SpacingAfter
            // 12.
            if (isPoint)
            {
                element = new ElementResult
                {
                    Name = "PerformedTestsLabel",
                    Text = arg.Dictionary.Text("DammR_sId_181005_071156"), // Performed tests
                    Value = " ",
                    Synchronized = true,
                    SpacingAfter = 12
                };
                page.Items.Add(element);

                // Repeats the verdict computed above, including the output simulation rules.
                element = new ElementResult
                {
                    Name = "GlobalTestResult",
                    Text = arg.Dictionary.Text("DammR_sId_200709_084428"), // Overall test result
                    Value = testResultBoll ? arg.Dictionary.Text("Stefan_sId_510") : arg.Dictionary.Text("DammR_sId_180926_111456"), // Positive : Negative
                    TestResult = GetTestResult(testResultBoll),
                    Synchronized = true,
                    IsIndented = true,
                    SpacingAfter = 12
                };
                page.Items.Add(element);

                element = new ElementResult
                {
                    Name = "SimulationOutput1Label",
                    Text = arg.Dictionary.Text("DammR_sId_181108_151454"), // Simulation output 1
                    Value = " ",
                    Synchronized = true,
                    SpacingAfter = 12
                };
                page.Items.Add(element);

                // A null output 1 result is shown as No with the failed marker.
                element = new ElementResult
                {
                    Name = "SimulationOutput1",
                    Text = arg.Dictionary.Text("axel_sId_200721_130038"), //Output check
                    Value = testResult.IsOutput1SimulationTestSuccessfull ?? false ? arg.Dictionary.Text("5") : arg.Dictionary.Text("149"),  // Yes : No
                    TestResult = GetTestResult(testResult.IsOutput1SimulationTestSuccessfull ?? false),
                    Synchronized = true,
                    IsIndented = true,
                    SpacingAfter = 12,
                };
                page.Items.Add(element);

                // The output 2 group appears only when IsOutput2Available is set. Its row shows
                // null as No, although the verdict treats a null output 2 result as passed.
                if (testResult.IsOutput2Available)
                {
                    element = new ElementResult
                    {
                        Name = "SimulationOutput2Label",
                        Text = arg.Dictionary.Text("DammR_sId_181108_151418"), // Simulation output 2
                        Value = " ",
                        Synchronized = true,
                        SpacingAfter = 12
                    };

                    page.Items.Add(element);

                    element = new ElementResult
                    {
                        Name = "SimulationOutput2",
                        Text = arg.Dictionary.Text("axel_sId_200721_130038"), // Output check
                        Value = testResult.IsOutput2SimulationTestSuccessfull ?? false ? arg.Dictionary.Text("5") : arg.Dictionary.Text("149"),  // Yes : No
                        TestResult = GetTestResult(testResult.IsOutput2SimulationTestSuccessfull ?? false),
                        Synchronized = true,
                        IsIndented = true,
                        SpacingAfter = 12,
                    };
                    page.Items.Add(element);
                }

                element = new ElementResult
                {
                    Name = "TestLogicalProgramFlowControlLabel",
                    Text = arg.Dictionary.Text("DammR_sId_200703_135825"), // Program flow control
                    Value = " ",
                    Synchronized = true,
                    SpacingAfter = 12
                };
                page.Items.Add(element);

                // A passed status-signal test shows Yes with the OK marker. Otherwise the row
                // takes a different label and shows the DeviceStatus text with no marker.
                if (testResult.IsStatusSignalsTestSuccessfull)
                {
                    element = new ElementResult
                    {
                        Name = "TestStatusSignals",
                        Text = arg.Dictionary.Text("axel_sId_200721_125534"), //Status signals
                        Value = arg.Dictionary.Text("5"), //Yes
                        TestResult = GetTestResult(testResult.IsStatusSignalsTestSuccessfull),  // OK! : Failed!
                        Synchronized = true,
                        IsIndented = true,
                        SpacingAfter = 12,
                    };
                }
                else
                {
                    element = new ElementResult
                    {
                        Name = "TestStatusSignals",
                        Text = arg.Dictionary.Text("axel_sId_200721_130003"), // Device status
                        Value = testResult.DeviceStatus,
                        Synchronized = true,
                        IsIndented = true,
                        SpacingAfter = 12,
                    };
                }

                page.Items.Add(element);


                element = new ElementResult
                {
                    Name = "TestElectronicsTemperatureLabel",
                    Text = arg.Dictionary.Text("DammR_sId_180927_071301"), // Device headpiece temperature
                    Value = " ",
                    Synchronized = true,
                    SpacingAfter = 12
                };
                page.Items.Add(element);

                // Temperatures get one decimal and the unit text from the result; for example,
                // 23.46 becomes "23.5" followed by TemperatureUnit, with the culture's decimal
                // separator.
                element = new ElementResult("MinElectronicsTemperature", arg.Dictionary.Text("roland_sId_120423_092009"), $"{testResult.MinElectronicTemperature:f1} {testResult.TemperatureUnit}")
                {
                    IsIndented = true, // Headpiece temperature (min)
                    Synchronized = true,
                    SpacingAfter = 12
                };
                page.Items.Add(element);
                element = new ElementResult("MaxElectronicsTemperature", arg.Dictionary.Text("roland_sId_120423_092027"), $"{testResult.MaxElectronicTemperature:f1} {testResult.TemperatureUnit}")
                {
                    IsIndented = true, // Headpiece temperature (max)
                    Synchronized = true,
                    SpacingAfter = 12
                };
                page.Items.Add(element);

                // The material temperature group is skipped for device types that
                // P3Functions.IsPoint24 matches from the context's DeviceTypeId.
                if (!P3Functions.IsPoint24(arg.Context.DeviceTypeId))
                {
                    element = new ElementResult
                    {
                        Name = "TestMeasuringCellTemperatureLabel",
                        Text = arg.Dictionary.Text("DammR_sId_201221_085345"), // Material temperature
                        Value = " ",
                        Synchronized = true,
                        SpacingAfter = 12
                    };
                    page.Items.Add(element);

                    element = new ElementResult("MinMeasuringCellTemperature", arg.Dictionary.Text("roland_sId_130605_131849"), $"{testResult.MinFrontEndTemperature:f1} {testResult.TemperatureUnit}")
                    {
                        IsIndented = true, // Material temperature (min)
                        Synchronized = true,
                        SpacingAfter = 12
                    };
                    page.Items.Add(element);
                    element = new ElementResult("MaxMeasuringCellTemperature", arg.Dictionary.Text("roland_sId_130605_131823"), $"{testResult.MaxFrontEndTemperature:f1} {testResult.TemperatureUnit}")
                    {
                        IsIndented = true,// Material temperature (max)
                        Synchronized = true,
                        SpacingAfter = 12
                    };
                    page.Items.Add(element);
                }

            }
            else
            {
                #region Point --> in .point is no else part, package different tests

                // In the general layout, each optional check is listed only when its nullable flag
                // has a value. A null leaves the check out entirely rather than showing it as
                // failed.
                if (testResult.IsCurrentTestSuccessfull.HasValue)
                {
                    element = new ElementResult
                    {
                        Name = "TestCurrentOutput",
                        Text = arg.Dictionary.Text("DammR_sId_180927_070327"), // Current output
                        Value = testResult.IsCurrentTestSuccessfull.Value
                            ? arg.Dictionary.Text("5")
                            : arg.Dictionary.Text("149"), // Yes : No
                        TestResult = GetTestResult(testResult.IsCurrentTestSuccessfull.Value),
                        Synchronized = true,
                        SpacingBefore = 12,
                        SpacingAfter = 12
                    };
                    page.Items.Add(element);
                }

                if (testResult.IsLogicalFlowControlTestSuccessfull.HasValue)
                {
                    element = new ElementResult
                    {
                        Name = "TestLogicalProgramFlowControl",
                        Text = arg.Dictionary.Text("DammR_sId_180927_070704"), // Program flow control
                        Value = testResult.IsLogicalFlowControlTestSuccessfull.Value
                            ? arg.Dictionary.Text("5")
                            : arg.Dictionary.Text("149"), // Yes : No
                        TestResult =
                            GetTestResult(testResult
                                .IsLogicalFlowControlTestSuccessfull.Value),
                        Synchronized = true,
                        SpacingAfter = 12
                    };
                    page.Items.Add(element);
                }

                if (testResult.IsRamTestSuccessfull.HasValue)
                {
                    element = new ElementResult
                    {
                        Name = "TestCurrentOutput",
                        Text = arg.Dictionary.Text("DammR_sId_180927_070738"), // RAM test
                        Value = testResult.IsRamTestSuccessfull.Value
                            ? arg.Dictionary.Text("5")
                            : arg.Dictionary.Text("149"), // Yes : No
                        TestResult = GetTestResult(testResult.IsRamTestSuccessfull.Value),
                        Synchronized = true,
                        SpacingAfter = 12
                    };
                    page.Items.Add(element);
                }

                // Status signals are the one check always listed, because that flag is a plain
                // bool.
                element = new ElementResult
                {
                    Name = "TestStatusSignals",
                    Text = arg.Dictionary.Text("DammR_sId_180927_071115"), // Status signals
                    Value = testResult.IsStatusSignalsTestSuccessfull
                        ? arg.Dictionary.Text("5")
                        : arg.Dictionary.Text("149"), // Yes : No
                    TestResult = GetTestResult(testResult.IsStatusSignalsTestSuccessfull),
                    Synchronized = true,
                    SpacingAfter = 12
                };
                page.Items.Add(element);

                // The group is, in order: min timestamp if recorded, min value, max timestamp if
                // recorded, max value. Only the last row carries SpacingAfter 12, which closes the
                // group.
                if (testResult.IsElectronicTemperatureTestSuccessfull.HasValue)
                {
                    element = new ElementResult
                    {
                        Name = "TestElectronicsTemperature",
                        Text = arg.Dictionary.Text("DammR_sId_180927_071301"), // Electronics temperature
                        Value = testResult.IsElectronicTemperatureTestSuccessfull.Value
                            ? arg.Dictionary.Text("5")
                            : arg.Dictionary.Text("149"), // Yes : No
                        TestResult = GetTestResult(testResult.IsElectronicTemperatureTestSuccessfull.Value),
                        Synchronized = true
                    };
                    page.Items.Add(element);

                    if (testResult.MinElectronicTemperatureTimestamp.HasValue)
                    {
                        // Timestamps use "G", the culture's short date with long time.
                        element = new ElementResult("MinElectronicsTemperatureTimestamp", arg.Dictionary.Text("roland_sId_260"), testResult.MinElectronicTemperatureTimestamp.Value.ToString("G"))
                        {
                            IsIndented = true, // Electronics temperature at (time)
                            Synchronized = true
                        };
                        page.Items.Add(element);
                    }

                    element = new ElementResult("MinElectronicsTemperature", arg.Dictionary.Text("roland_sId_120423_092009"), $"{testResult.MinElectronicTemperature:f1} {testResult.TemperatureUnit}")
                    {
                        IsIndented = true, // Electronics temperature (min)
                        Synchronized = true
                    };
                    page.Items.Add(element);

                    if (testResult.MaxElectronicTemperatureTimestamp.HasValue)
                    {
                        element = new ElementResult("MaxElectronicsTemperatureTimestamp", arg.Dictionary.Text("roland_sId_259"), testResult.MaxElectronicTemperatureTimestamp.Value.ToString("G"))
                        {
                            IsIndented = true, // Electronics temperature at (time)
                            Synchronized = true
                        };
                        page.Items.Add(element);
                    }

                    element = new ElementResult("MinElectronicsTemperature", arg.Dictionary.Text("roland_sId_120423_092027"), $"{testResult.MaxElectronicTemperature:f1} {testResult.TemperatureUnit}")
                    {
                        IsIndented = true, // Electronics temperature (max)
                        Synchronized = true,
                        SpacingAfter = 12
                    };
                    page.Items.Add(element);

                }

                // Front end temperature
                if (!double.IsNaN(testResult.MinFrontEndTemperature))
                {
                    // The whole front end block depends only on MinFrontEndTemperature not being
                    // NaN; its pass or fail value is read from the electronics temperature flag.
                    element = new ElementResult
                    {
                        Name = "TestFrontEndTemperature",
                        Text = arg.Dictionary.Text("DammR_sId_201221_085345"), // Front end temperature
                        Value = testResult.IsElectronicTemperatureTestSuccessfull.Value
                            ? arg.Dictionary.Text("5")
                            : arg.Dictionary.Text("149"), // Yes : No
                        TestResult = GetTestResult(testResult.IsElectronicTemperatureTestSuccessfull.Value),
                        Synchronized = true,
                        SpacingBefore = 12,
                    };
                    page.Items.Add(element);

                    element = new ElementResult("MinFrontEndTemperature", arg.Dictionary.Text("roland_sId_130605_131849"), $"{testResult.MinFrontEndTemperature:f1} {testResult.TemperatureUnit}")
                    {
                        IsIndented = true, // Front end temperature (min)
                        Synchronized = true
                    };
                    page.Items.Add(element);
                    element = new ElementResult("MaxFrontEndTemperature", arg.Dictionary.Text("roland_sId_130605_131823"), $"{testResult.MaxFrontEndTemperature:f1} {testResult.TemperatureUnit}")
                    {
                        IsIndented = true,// Front end temperature (max)
                        Synchronized = true,
                    };
                    page.Items.Add(element);
                }

                // Clock control and internal supply voltage are listed only when both the
                // availability flag and a result value are present.
                if (testResult.IsClockControlTestAvailable && testResult.IsClockControlTestSuccessfull.HasValue)
                {
                    element = new ElementResult
                    {
                        Name = "TestQuartzFrequency",
                        Text = arg.Dictionary.Text("DammR_sId_180927_071353"), // Quartz frequency
                        Value = testResult.IsClockControlTestSuccessfull.Value
                            ? arg.Dictionary.Text("5")
                            : arg.Dictionary.Text("149"), // Yes : No
                        TestResult = GetTestResult(testResult.IsClockControlTestSuccessfull.Value),
                        Synchronized = true,
                        SpacingAfter = 12
                    };
                    page.Items.Add(element);
                }

                if (testResult.IsMicrowaveCouplingTestSuccessfull.HasValue)
                {
                    element = new ElementResult
                    {
                        Name = "TestQuartzFrequency",
                        Text = arg.Dictionary.Text("DammR_sId_190311_160740"), // Microwave coupling
                        Value = testResult.IsMicrowaveCouplingTestSuccessfull.Value
                            ? arg.Dictionary.Text("5")
                            : arg.Dictionary.Text("149"), // Yes : No
                        TestResult =
                            GetTestResult(testResult
                                .IsMicrowaveCouplingTestSuccessfull.Value),
                        Synchronized = true,
                        SpacingAfter = 12
                    };
                    page.Items.Add(element);
                }


                if (testResult.IsInternalSupplyVoltageTestAvailable
                    && testResult.IsInternalSupplyVoltageTestSuccessfull.HasValue)
                {

                    element = new ElementResult
                    {
                        Name = "TestInternalSupplyVoltage",
                        Text = arg.Dictionary.Text("DammR_sId_180927_071514"), // Internal supply voltage
                        Value = testResult.IsInternalSupplyVoltageTestSuccessfull.Value
                            ? arg.Dictionary.Text("5")
                            : arg.Dictionary.Text("149"), // Yes : No
                        TestResult =
                            GetTestResult(testResult
                                .IsInternalSupplyVoltageTestSuccessfull.Value),
                        Synchronized = true,
                    };
                    page.Items.Add(element);

                    // Supply voltages get two decimals and photomultiplier voltages one, each
                    // followed by VoltageUnit.
                    element = new ElementResult("SupplyVoltage1", arg.Dictionary.Text("DammR_sId_181009_101755"), $"{testResult.SupplyVoltage1:f2} {testResult.VoltageUnit}")
                    {
                        IsIndented = true, // 1. supply voltage
                        Synchronized = true
                    };
                    page.Items.Add(element);
                    element = new ElementResult("SupplyVoltage2", arg.Dictionary.Text("DammR_sId_181009_101837"), $"{testResult.SupplyVoltage2:f2} {testResult.VoltageUnit}")
                    {
                        IsIndented = true, // 2. supply voltage
                        Synchronized = true
                    };
                    page.Items.Add(element);

                    element = new ElementResult("PhotomultiplierVoltageActual", arg.Dictionary.Text("roland_sId_285"), $"{testResult.PhotomultiplierVoltageActual:f1} {testResult.VoltageUnit}")
                    {
                        IsIndented = true,
                        Synchronized = true
                    };
                    page.Items.Add(element);
                    element = new ElementResult("PhotomultiplierVoltageIncoming", arg.Dictionary.Text("DammR_sId_181009_102042"), $"{testResult.PhotomultiplierVoltageIncoming:f1} {testResult.VoltageUnit}")
                    {
                        IsIndented = true,
                        Synchronized = true
                    };
                    page.Items.Add(element);


                }

                #endregion
            }
            // The single page object holds whichever layout was built and is added once, after the
            // branch.
            navi.Items.Add(page);
            #endregion

            #region Details

            // Heading for the detail section, starting on a new page and added with no rows of its
            // own, ahead of the per-category pages.
            page = new NavPage { Name = "PerformedTests", Text = $"{arg.Dictionary.Text("DammR_sId_190110_074148")}:", Underlined = false, AddPageBreak = true };
            navi.Items.Add(page);

            var hasNotOkTest = false;

            // A null TestDetails leaves only that heading. Otherwise each key becomes one
            // underlined page titled by its localized text, in enumeration order.
            if (testResult.TestDetails != null)
            {
                foreach (var keyValuePair in testResult.TestDetails)
                {
                    page = new NavPage { Name = keyValuePair.Key, Text = arg.Dictionary.Text(keyValuePair.Key), Underlined = true, TabPosPercent = 75 };

                    for (int i = 0; i < keyValuePair.Value.Count; i++)
                    {
                        // Spacing groups the rows of one category: the first row gets 0 before and
                        // later rows 12, while the last row gets 24 after and the others 5. With
                        // three entries this gives 0/5, 12/5, 12/24; a single entry gets 0/24.
                        var spacingBefore = i == 0 ? 0 : 12;
                        var spacingAfter = i == keyValuePair.Value.Count - 1 ? 24 : 5;
                        var testResultText =
                            string.Empty;

                        // Success shows Yes. Fail shows No plus any error message on a new line
                        // after three tabs. NotTested or any other value shows "-" and sets
                        // hasNotOkTest; a failed entry does not set the flag.
                        switch (keyValuePair.Value[i].Result)
                        {
                            case TestResult.Success:
                                testResultText = arg.Dictionary.Text("5");
                                break;
                            case TestResult.Fail:
                                testResultText = arg.Dictionary.Text("149");

                                if (!string.IsNullOrEmpty(keyValuePair.Value[i].ErrorMessage))
                                {
                                    testResultText += $"\n\t\t\t{keyValuePair.Value[i].ErrorMessage}";
                                }

                                break;
                            case TestResult.NotTested:
                            default:
                                testResultText = "-";
                                hasNotOkTest = true;
                                break;
                        }

                        // The entry's TextId serves both as the element name and as the dictionary
                        // key for its label.
                        element = new ElementResult
                        {
                            Name = keyValuePair.Value[i].TextId,
                            Text = arg.Dictionary.Text(keyValuePair.Value[i].TextId),
                            Value = testResultText,
                            TestResult = GetTestResult(keyValuePair.Value[i].Result),
                            Synchronized = true,
                            SpacingBefore = spacingBefore,
                            SpacingAfter = spacingAfter
                        };
                        page.Items.Add(element);
                    }

                    navi.Items.Add(page);
                }
            }

            // The two notes appear only when the device test failed and at least one detail was
            // not tested. They go onto whatever page holds after the loop: the last category page,
            // or the heading page when there were no details.
            if (!testResult.IsDeviceTestSuccessfull && hasNotOkTest)
            {
                element = new ElementResult { Name = "NoteToTestResults1", Text = arg.Dictionary.Text("DammR_sId_181128_141455"), Value = " ", Synchronized = true, SpacingBefore = 36 };
                page.Items.Add(element);
                element = new ElementResult { Name = "NoteToTestResults2", Text = arg.Dictionary.Text("DammR_sId_181128_141508"), Value = " ", Synchronized = true };
                page.Items.Add(element);
            }


            #endregion

            // Called after all pages exist and before the stored result is cleared.
            Documentation.AddVendorLogo(navi, arg);

            // Delete old test result
            arg.Variables.GetVariable("DeviceTest_Result").ValueStr = string.Empty;

            // The returned Navigation holds the header entries in DeviceData and the pages in
            // Items, in the order they were added above.
            return navi;
        }



        /// <summary>
        /// Maps a pass flag to one of two marker tokens, which the rows carry in their TestResult
        /// property.
        /// </summary>
        private static string GetTestResult(bool testResult)
        {
            var test = testResult ? "SPECIAL_CHARACTER__TEST_OK" :
                "SPECIAL_CHARACTER__TEST_FAILED";

            return test;
        }

        /// <summary>
        /// Uses the same two markers for the enum; NotTested and any other value return an empty
        /// string, so those rows carry no marker.
        /// </summary>
        private static string GetTestResult(TestResult testResult)
        {
            switch (testResult)
            {
                case TestResult.Success:
                    return "SPECIAL_CHARACTER__TEST_OK";
                case TestResult.Fail:
                    return "SPECIAL_CHARACTER__TEST_FAILED";
                default:
                    return string.Empty;
            }
        }

        #endregion
    }
}
