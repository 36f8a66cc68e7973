/*
 * Builds the page model for a proof-test PDF report from the current device's variables and
 * localized texts. GenerateProofTestNavigation first picks the title, file-name type and topic
 * subfolder from the approval mode. It then fills hidden DeviceData settings and adds visible
 * pages in print order: device info, comment, test result with signature line, test type,
 * instructions, device-family topics and an optional photo page, with the vendor logo added last.
 * The P3Functions instance resolved from the context's function namespace is used for checks here
 * and is also passed on to topic printing. GetTestResult turns a pass/fail outcome into the symbol
 * key placed on the result element.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using static ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.Reports
{
    /// <summary>
    /// Stateless report builder; every call assembles a new Navigation from the argument and keeps
    /// nothing between calls.
    /// </summary>
    public static class ProofTest
    {
        /// <summary>
        /// Returns the complete Navigation for one report, with the pages in the order they are
        /// added below; hidden settings go to DeviceData and printable pages go to Items.
        /// </summary>
        [ExportedMethod("GenerateProofTestNavigation", "PostPageProofTestDocumentationP4")]
        public static Navigation GenerateProofTestNavigation(DtmMethodArgument arg)
        {
            Navigation navigation = new Navigation();
            // Stays empty unless the approval mode is 1, 2 or 3; it is forwarded to
            // SetupTest.PrintTopics together with the topics.
            string subfolder = "";
            string title = arg.Dictionary.Text("editorA_sId_180926_072131");
            // Nothing below reassigns this, so every file name carries "ProofTest"; only the
            // keyword Type field changes with the approval mode.
            string titleForFilename = "ProofTest";
            string typeForFilename = "ProofTest";

            // Any mode other than 1 to 3, including 0, keeps the plain proof-test title, the type
            // "ProofTest" and an empty subfolder.
            switch (arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt)
            {
                case 1:
                    title = arg.Dictionary.Text("editorA_sId_190311_160408");
                    typeForFilename = "SilProofTest";
                    subfolder = "ProofTest.SIL";
                    break;

                case 2:
                    title = arg.Dictionary.Text("editorB_sId_200608_140624");
                    typeForFilename = "WhgProofTest";
                    subfolder = "ProofTest.WHG";
                    break;

                case 3:
                    title = arg.Dictionary.Text("editorC_sId_201222_100845");
                    typeForFilename = "SilWhgProofTest";
                    subfolder = "ProofTest.SIL.WHG";
                    break;
            }

            // The code below calls p3 members directly, so the function namespace in the context
            // has to resolve to a P3Functions instance.
            P3Functions p3 = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as P3Functions;

            string serialnumberAscii = arg.Variables.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr;
            string serialnumber = arg.Variables.GetVariable("Serialnumber").ValueStr;
            string deviceName = arg.Variables.GetVariable("DeviceName").ValueStr;
            string deviceTag = arg.Variables.GetVariable("DeviceTag").ValueStr;
            string subDeviceType = arg.Context.OnlineInfo.SubDeviceType;
            string firmwareVersionAscii = arg.Variables.GetVariable(p3.GetParNameFirmwareVersionAscii()).ValueStr;
            // Read once so the file name, the PDF keywords and the printed timestamp all refer to
            // the same instant.
            DateTime now = DateTime.Now;
            string methodText = p3.ProofAssistModeList(arg).GetLabelById(arg.Variables.GetVariable("ProofAssist_Mode").ValueInt, arg.Dictionary);
            string checkSum = p3.IsSIL(arg) ? arg.Variables.GetVariable("ParameterModificationChecksumLastLock_Crc32Value").ValueStr : arg.Variables.GetVariable("ParameterModificationCurrentChecksum_Crc32Value").ValueStr;
            string checkSumText = p3.IsSIL(arg) ? arg.Dictionary.Text("editorB_sId_211118_110858") : arg.Dictionary.Text("editorA_sId_210824_145045");
            string picture = arg.Variables.GetVariable("ProofAssist_PictureInfo").ValueStr;
            // Only this lookup uses null-conditional access, so a missing tester variable gives
            // null, which the next check turns into "---".
            string tester = arg.Variables.GetVariable("ProofAssist_Tester")?.ValueStr;
            if (string.IsNullOrEmpty(tester))
            {
                tester = "---";
            }
            string location = arg.Variables.GetVariable("ProofAssist_Location").ValueStr;
            if (string.IsNullOrEmpty(location))
            {
                location = "---";
            }
            string orderNumber = arg.Variables.GetVariable("OrderNumberComplete").ValueStr;

            // Navigation pages for this device type are loaded up front because each PrintTopics
            // call below needs them.
            Pages pages = VariableHandling.LoadNavigationPages(arg.Context.DeviceTypeId, arg.Context);

            // One line per approval that applies: SIL, WHG, both, or an empty string if neither
            // check is true.
            StringBuilder testType = new StringBuilder();
            if (p3.IsSIL(arg))
            {
                testType.AppendLine(arg.Dictionary.Text("sId_46"));
            }
            if (p3.IsWHG(arg))
            {
                testType.AppendLine(arg.Dictionary.Text("6179"));
            }

            // For example, serial 4711 gives "4711_ProofTest_" followed by the local time as
            // yyyy-MM-dd_HH-mm-ss and ".pdf"; the hyphens keep the time free of colons.
            navigation.DocumentFileName = $"{serialnumber}_{titleForFilename}_{now:yyyy-MM-dd_HH-mm-ss}.pdf";
            string comment = arg.Variables.GetVariableOrDefault("ProofAssist_Note", string.Empty).ValueStr;
            // Unlike the file name, this timestamp is converted to UTC, and its colons are escaped
            // so the format string reads them as literal characters.
            string pdfInfoKeywords = $"Type:{typeForFilename} SnrAscii:{serialnumberAscii} Snr:{serialnumber} Tag:{deviceTag} DtmId:{subDeviceType} DeviceName:{deviceName} TimeStamp:{now.ToUniversalTime():yyyy-MM-dd HH\\:mm\\:ss}";

            // The DeviceData entries are marked not visible; they carry the headline, device
            // identity and "1" flags for layout options rather than report rows.
            ElementResult element = new ElementResult("Headline", string.Empty, title) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);
            element = new ElementResult("HeadlineDescription", string.Empty, methodText) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);
            element = new ElementResult("DeviceTag", string.Empty, deviceTag) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);
            element = new ElementResult("Serialnumber", string.Empty, serialnumberAscii) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);
            element = new ElementResult("DeviceName", string.Empty, deviceName) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);
            element = new ElementResult("WideLineSpacing", string.Empty, "1") { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);
            element = new ElementResult("HideDeviceDate", string.Empty, "1") { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);
            element = new ElementResult("HideHeadlineNumbers", string.Empty, "1") { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);
            element = new ElementResult("HideSelectionDialog", string.Empty, "1") { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);
            element = new ElementResult("Date", string.Empty, arg.Dictionary.Text("29036")) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);
            element = new ElementResult("Page", string.Empty, arg.Dictionary.Text("29023")) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);
            element = new ElementResult("TableBackColorArgb", string.Empty, "-64") { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);
            element = new ElementResult("LanguageId", string.Empty, arg.Dictionary.CurrentLanguage.ShortName) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);
            //PDF Info
            element = new ElementResult("PdfInfoTitle", string.Empty, title) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);
            element = new ElementResult("PdfInfoKeywords", string.Empty, pdfInfoKeywords) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);

            //Info
            NavPage part = new NavPage() { Name = "ProofTestInfo", Text = arg.Dictionary.Text("sId_1") + ":", Underlined = false };
            // The info page always lists name, tag, serial, firmware version and order number; the
            // two device-family blocks below append more rows.
            element = new ElementResult("DeviceName", arg.Dictionary.Text("28"), deviceName) { Synchronized = true };
            part.Items.Add(element);
            element = new ElementResult("DeviceTag", arg.Dictionary.Text("editorD_sId_235"), deviceTag) { Synchronized = true };
            part.Items.Add(element);
            element = new ElementResult("Serialnumber", arg.Dictionary.Text("1099"), serialnumberAscii) { Synchronized = true };
            part.Items.Add(element);
            element = new ElementResult("Version", arg.Dictionary.Text("2223"), firmwareVersionAscii) { Synchronized = true };
            part.Items.Add(element);
            element = new ElementResult("OrderNumber", arg.Dictionary.Text("Kopf_sId_171018_67"), orderNumber) { Synchronized = true };
            part.Items.Add(element);
            // Swing devices add hardware version, operating hours with " h" appended to the raw
            // value, and the texts of the min/max and density switch settings.
            if (P3Functions.IsSwing(arg.Context.DeviceTypeId))
            {
                string hardwareVersionAscii = arg.Variables.GetVariable("DeviceHardwareVersionAscii_VersionInfoAscii").ValueStr;
                element = new ElementResult("HardwareVersion", arg.Dictionary.Text("sId_16"), hardwareVersionAscii) { Synchronized = true };
                part.Items.Add(element);
                string operatingHours = arg.Variables.GetVariable("OperatingHoursCounter_OperatingHours").ValueStr;
                element = new ElementResult("OperatingHours", arg.Dictionary.Text("editorA_sId_240905_112615"), operatingHours + " h") { Synchronized = true };
                part.Items.Add(element);
                string minMaxSwitch = SwingP4Functions.GetMinMaxSwitch_SwitchSettingText(arg);
                element = new ElementResult("ModeOfOperation", arg.Dictionary.Text("6063"), minMaxSwitch) { Synchronized = true };
                part.Items.Add(element);
                string densitySwitch = SwingP4Functions.GetDensitySwitch_SwitchSettingText(arg);
                element = new ElementResult("Density", arg.Dictionary.Text("editorA_sId_241202_080858"), densitySwitch) { Synchronized = true };
                part.Items.Add(element);
            }
            // Trac devices add hardware version and application text; this check is separate from
            // the Swing one, so each matching family appends its own rows.
            if (P3Functions.IsTrac(arg.Context.DeviceTypeId))
            {
                string hardwareVersionAscii = arg.Variables.GetVariable("DeviceHardwareVersionAscii_VersionInfoAscii").ValueStr;
                element = new ElementResult("HardwareVersion", arg.Dictionary.Text("sId_16"), hardwareVersionAscii) { Synchronized = true };
                part.Items.Add(element);
                string application = P3TracFunctions.GetApplicationText(arg);
                element = new ElementResult("Application", arg.Dictionary.Text("2224"), application) { Synchronized = true };
                part.Items.Add(element);
            }
            navigation.Items.Add(part);

            //Comment
            part = new NavPage() { Name = "Comment", Text = arg.Dictionary.Text("25") + ":", Underlined = false };
            // An empty or missing note prints as "---" so the comment section never appears blank.
            element = new ElementResult() { Name = "Comment", Message = string.IsNullOrEmpty(comment) ? "---" : comment, Synchronized = true };
            part.Items.Add(element);
            //Space
            element = new ElementResult("Space1", " ", " \n \n ") { Synchronized = true };
            part.Items.Add(element);
            navigation.Items.Add(part);

            //Test Result
            part = new NavPage() { Name = "TestResult", Text = arg.Dictionary.Text("editorA_sId_181004_155600") + ":", Underlined = false };
            // Devices other than Swing and Trac always report a pass; for those two, only a
            // decision value of 1 counts as passed and anything else as failed.
            bool testResult = true;
            if (P3Functions.IsSwing(arg.Context.DeviceTypeId) || P3Functions.IsTrac(arg.Context.DeviceTypeId))
            {
                testResult = arg.Variables.GetVariable("ProofAssist_TesterDecisionCheck").ValueInt == 1;
            }

            // The same flag chooses both the pass/fail wording and the symbol key from
            // GetTestResult, so the two cannot disagree.
            element = new ElementResult() { Name = "TestResult", Text = arg.Dictionary.Text("editorB_sId_211118_104205"), Value = testResult ? arg.Dictionary.Text("editorC_sId_210416_151102") : arg.Dictionary.Text("editorC_sId_210416_151134"), TestResult = GetTestResult(testResult), Synchronized = true };
            part.Items.Add(element);
            element = new ElementResult("Method", arg.Dictionary.Text("editorB_sId_211118_104339"), methodText) { Synchronized = true };
            part.Items.Add(element);
            // "G" formats the local time in the current culture's general date/time pattern, while
            // the keywords above use UTC.
            element = new ElementResult("TimeStamp", arg.Dictionary.Text("Kopf_sId_171018_69"), String.Format("{0:G}", now)) { Synchronized = true };
            part.Items.Add(element);
            // tester and location already had their "---" fallback applied, so this second check
            // does not change the result.
            element = new ElementResult() { Name = "Tester", Text = arg.Dictionary.Text("editorC_sId_201218_104254"), Value = !string.IsNullOrEmpty(tester) ? tester : "---", Synchronized = true };
            part.Items.Add(element);
            element = new ElementResult() { Name = "TestLocation", Text = arg.Dictionary.Text("editorC_sId_201218_102403"), Value = !string.IsNullOrEmpty(location) ? location : "---", Synchronized = true };
            part.Items.Add(element);
            element = new ElementResult("Checksum", checkSumText, checkSum) { Synchronized = true };
            part.Items.Add(element);
            //Space
            element = new ElementResult("Space1", "", "") { Synchronized = true };
            part.Items.Add(element);
            //Signature Line
            element = new ElementResult("SignatureLine", "", "");
            // Two columns with widths 40 and 60; each header is four line breaks that leave
            // writing space, and the single row holds the caption printed under the date and the
            // signature.
            element.ArrayElements = new List<ArrayColumn>();
            element.ArrayElements.Add(
                new ArrayColumn()
                {
                    Name = "SignatureDate",
                    Text = "\n\n\n\n",
                    Width = 40,
                    Rows = new List<ElementResult>() { new ElementResult() { Value = arg.Dictionary.Text("editorD_sId_137") } }
                }
                );
            element.ArrayElements.Add(
                new ArrayColumn()
                {
                    Name = "TesterSignature",
                    Text = "\n\n\n\n",
                    Width = 60,
                    Rows = new List<ElementResult>() { new ElementResult() { Value = arg.Dictionary.Text("editorA_sId_181004_155639") } }
                }
                );
            part.Items.Add(element);
            navigation.Items.Add(part);

            //TestingType
            part = new NavPage() { Name = "TestTypeHeadline", Text = arg.Dictionary.Text("editorB_sId_211118_113458"), Underlined = true, AddPageBreak = true, TabPosPercent = 73 };
            element = new ElementResult("TestType", arg.Dictionary.Text("editorB_sId_211118_113544"), testType.ToString()) { Synchronized = true };
            part.Items.Add(element);
            navigation.Items.Add(part);

            //Instructions
            part = new NavPage() { Name = "TestTypeHeadline", Text = arg.Dictionary.Text("editorC_sId_210104_123242"), Underlined = true, AddPageBreak = false, TabPosPercent = 73 };
            element = new ElementResult("TestType", arg.Dictionary.Text("editorB_sId_211118_115358"), methodText) { Synchronized = true };
            part.Items.Add(element);
            navigation.Items.Add(part);

            // Each device family supplies its own proof-test topics, and all of them are printed
            // through the same SetupTest.PrintTopics call with the approval-mode subfolder.
            if (P3Functions.IsPuls4x(arg.Context.DeviceTypeId))
            {
                DocumentationTopic[] prooftest = PulsP4Functions.GetProofTestAssistantDocumentationTopics(arg);
                SetupTest.PrintTopics(arg, navigation, p3, pages, DocumentationTopic.DocuPart.ProofTest, subfolder, prooftest);
            }

            if (P3Functions.IsSwing(arg.Context.DeviceTypeId))
            {
                DocumentationTopic[] prooftest = SwingP4Functions.GetProofTestAssistantDocumentationTopics(arg);
                SetupTest.PrintTopics(arg, navigation, p3, pages, DocumentationTopic.DocuPart.ProofTest, subfolder, prooftest);
            }

            if (P3Functions.IsTrac(arg.Context.DeviceTypeId))
            {
                DocumentationTopic[] prooftest = P3TracFunctions.GetProofTestAssistantDocumentationTopics(arg);
                SetupTest.PrintTopics(arg, navigation, p3, pages, DocumentationTopic.DocuPart.ProofTest, subfolder, prooftest);
            }

            // The photo page is added only when picture data is stored; its element names the
            // picture, and the raw data is handed to SetupTest.AddUserPicture.
            if (!string.IsNullOrEmpty(picture))
            {
                part = new NavPage() { Name = "PhotoMeasuringPoint", Text = arg.Dictionary.Text("editorC_sId_201218_105651"), TabPosPercent = 75, Underlined = true, AddPageBreak = true };
                navigation.Items.Add(part);

                element = new ElementResult() { Name = "PhotoMeasuringPointPic", Synchronized = true, Picture = "PhotoMeasuringPointPicture" };
                part.Items.Add(element);

                SetupTest.AddUserPicture(navigation, picture);
            }

            // Added after all pages, so the logo call sees the finished navigation.
            Documentation.AddVendorLogo(navigation, arg);
            return navigation;
        }

        /// <summary>
        /// A true value maps to the OK symbol key and a false value to the FAILED key, and every
        /// input gets one of the two.
        /// </summary>
        private static string GetTestResult(bool testResult)
        {
            if (testResult == true)
            {
                return "SPECIAL_CHARACTER__TEST_OK";
            }
            else
            {
                return "SPECIAL_CHARACTER__TEST_FAILED";
            }
        }

        /// <summary>
        /// Success and Fail map to the same keys as the bool overload; any other enum value yields
        /// an empty string, so no symbol key is produced for it.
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
    }
}
