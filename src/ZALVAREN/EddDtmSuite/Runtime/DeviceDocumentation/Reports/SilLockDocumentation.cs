/*
 * Builds the page layout for a setup report that is saved as a PDF, from the current device's
 * variables and the localized dictionary texts. The picture generator is first handed to
 * SetupTest, ahead of every SetupTest call in the method. Next, device values are read once and
 * hidden settings go into navigation.DeviceData. After that, the visible pages go into
 * navigation.Items in this order: an info page, a comment and signature page, the setup and
 * special-command topic pages, an optional measuring-point photo page and the vendor logo.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using ZALVAREN.Documentation.Contracts;
    using ZALVAREN.Documentation.Contracts.Enums;

    using static ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

    public class SilLockDocumentation
    {
        /// <summary>
        /// Made available under the name "GenerateSilLockNavigation"; the returned Navigation holds
        /// settings in DeviceData and content pages in Items, each in the order it was added.
        /// </summary>
        [ExportedMethod("GenerateSilLockNavigation")]
        public static Navigation GenerateSilLockNavigation(DtmMethodArgument arg, Func<PictureType, object, string> pictureGenerator)
        {
            // The generator is stored on the static SetupTest class rather than passed on, so it
            // is set before the PrintTopics and AddUserPicture calls below.
            SetupTest.SetPictureGenerator(pictureGenerator);

            var navigation = new Navigation();

            string documentSubject = arg.Dictionary.Text("UserA_sId_220117_161450");
            string documentTypeId = "Setup";
            string documentTypeCaption = "Setup";

            // The explicit cast throws InvalidCastException if the namespace resolves to an object
            // of another type.
            P3Functions func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            // Two serial numbers are kept: the ASCII one is printed on the page and in the
            // keywords, and the numeric one names the file.
            string serialNumber = arg.Variables.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr;
            string serialNumberInt = arg.Variables.GetVariable("Serialnumber").ValueStr;
            string deviceName = arg.Variables.GetVariable("DeviceName").ValueStr;
            string deviceTag = arg.Variables.GetVariable("DeviceTag").ValueStr;
            string dtmObjectId = arg.Context.OnlineInfo.SubDeviceType;
            string firmwareVersion = arg.Variables.GetVariable(func.GetParNameFirmwareVersionAscii()).ValueStr;
            // Captured once, so the file name, the PDF keywords and the TimeStamp row all share
            // the same instant.
            DateTime dateTime = DateTime.Now;

            string setupCheckSum = arg.Variables.GetVariable("ParameterModificationChecksumLastLock_Crc32Value").ValueStr;
            string setupAssist_picture = arg.Variables.GetVariable("SetupAssist_PictureInfo").ValueStr;
            string setupAssist_location = arg.Variables.GetVariable("SetupAssist_Location").ValueStr;
            // An empty or missing location is shown as "---" in the report.
            if (string.IsNullOrEmpty(setupAssist_location))
            {
                setupAssist_location = "---";
            }

            string orderNumberComplete = arg.Variables.GetVariable("OrderNumberComplete").ValueStr;

            StringBuilder sb = new StringBuilder();

            if (func.IsSIL(arg))
            {
                sb.AppendLine(arg.Dictionary.Text("sId_46"));
            }

            if (func.IsWHG(arg))
            {
                sb.AppendLine(arg.Dictionary.Text("6179"));
            }

            // The time part uses hyphens rather than colons, which are not allowed in Windows file
            // names; with serial "1234" the result is "1234_Setup_" followed by the
            // yyyy-MM-dd_HH-mm-ss local time and ".pdf".
            navigation.DocumentFileName = string.Format("{0}_{1}_{2:yyyy-MM-dd_HH-mm-ss}.pdf", serialNumberInt, documentTypeId, dateTime);
            // Falls back to an empty string when the note variable is absent; the comment row
            // later shows "---" for it.
            string comment = arg.Variables.GetVariableOrDefault("SetupAssist_Note", string.Empty).ValueStr;
            // The escaped colons give a literal ':' regardless of the culture's time separator,
            // and the time here is converted to UTC, unlike the file name and the TimeStamp row.
            string properties = string.Format("Type:{0} SnrAscii:{1} Snr:{2} Tag:{3} DtmId:{4} DeviceName:{5} TimeStamp:{6:yyyy-MM-dd HH\\:mm\\:ss}", documentTypeCaption, serialNumber, serialNumberInt, deviceTag, dtmObjectId, deviceName, dateTime.ToUniversalTime());

            ElementResult element;
            // Every DeviceData entry is hidden and synchronized; these name/value pairs are kept
            // apart from the page rows that go into navigation.Items.
            element = new ElementResult("Headline", string.Empty, documentSubject) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);
            element = new ElementResult("DeviceTag", string.Empty, deviceTag) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);
            element = new ElementResult("Serialnumber", string.Empty, serialNumber) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);
            element = new ElementResult("DeviceName", string.Empty, deviceName) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);

            // Switch-style settings are passed as the string "1".
            element = new ElementResult("WideLineSpacing", string.Empty, "1") { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);

            element = new ElementResult("HideDeviceDate", string.Empty, "1") { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);
            element = new ElementResult("HideHeadlineNumbers", string.Empty, "1") { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);
            element = new ElementResult("HideSelectionDialog", string.Empty, "1") { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);

            // date
            element = new ElementResult("Date", string.Empty, arg.Dictionary.Text("29036")) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);

            // Page no
            element = new ElementResult("Page", string.Empty, arg.Dictionary.Text("29023")) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);

            element = new ElementResult("TableBackColorArgb", string.Empty, "-64") { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);

            // Uses the short name of the dictionary's current language, so the language setting
            // matches the language of the texts.
            element = new ElementResult("LanguageId", string.Empty, arg.Dictionary.CurrentLanguage.ShortName) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);

            element = new ElementResult("PdfInfoTitle", string.Empty, documentSubject) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);

            element = new ElementResult("PdfInfoKeywords", string.Empty, properties) { Synchronized = true, Visible = false };
            navigation.DeviceData.Add(element);

            {
                // first page
                // info table:
                // first table:
                var nPage0 = new NavPage() { Name = "SetupTestInfo", Text = arg.Dictionary.Text("sId_1") + ":", Underlined = false };
                element = new ElementResult("DeviceName", arg.Dictionary.Text("28"), deviceName) { Synchronized = true };
                nPage0.Items.Add(element);
                element = new ElementResult("DeviceTag", arg.Dictionary.Text("UserB_sId_235"), deviceTag) { Synchronized = true };
                nPage0.Items.Add(element);
                element = new ElementResult("Serialnumber", arg.Dictionary.Text("1099"), serialNumber) { Synchronized = true };
                nPage0.Items.Add(element);
                element = new ElementResult("Version", arg.Dictionary.Text("2223"), firmwareVersion) { Synchronized = true };
                nPage0.Items.Add(element);
                element = new ElementResult("OrderNumber", arg.Dictionary.Text("UserC_sId_171018_67"), orderNumberComplete) { Synchronized = true };
                nPage0.Items.Add(element);


                navigation.Items.Add(nPage0);

                // Reassigning nPage0 starts the second page; the first page object is already held
                // by navigation.Items.
                nPage0 = new NavPage() { Name = "Comment", Text = arg.Dictionary.Text("25") + ":", Underlined = false };

                // The note goes into Message rather than Value, with "---" when it is empty.
                element = new ElementResult() { Name = "Comment", Message = string.IsNullOrEmpty(comment) ? "---" : comment, Synchronized = true };
                nPage0.Items.Add(element);

                // A value made of line breaks adds vertical space between the comment and the rows
                // below.
                element = new ElementResult("Space1", " ", " \n \n ") { Synchronized = true };
                nPage0.Items.Add(element);

                // "G" gives the general date and long time pattern of the current culture.
                element = new ElementResult("TimeStamp", arg.Dictionary.Text("UserC_sId_171018_69"), string.Format("{0:G}", dateTime)) { Synchronized = true };
                nPage0.Items.Add(element);
                element = new ElementResult() { Name = "TestLocation", Text = arg.Dictionary.Text("UserD_sId_201218_102403"), Value = string.IsNullOrEmpty(setupAssist_location) ? "---" : setupAssist_location, Synchronized = true };
                nPage0.Items.Add(element);

                element = new ElementResult("Checksum", arg.Dictionary.Text("UserE_sId_211118_110858"), setupCheckSum) { Synchronized = true };
                nPage0.Items.Add(element);

                element = new ElementResult("Space1", string.Empty, string.Empty) { Synchronized = true };
                nPage0.Items.Add(element);

                // The signature line is a two-column array at widths 40 and 60; each column's
                // header text of four line breaks leaves empty space above its single caption row.
                element = new ElementResult("SignatureLine", string.Empty, string.Empty);
                element.ArrayElements = new List<ArrayColumn>();

                element.ArrayElements.Add(new ArrayColumn() { Name = "SignatureDate", Text = "\n\n\n\n", Width = 40, Rows = new List<ElementResult>() { new ElementResult() { Value = arg.Dictionary.Text("UserB_sId_137") } } });
                element.ArrayElements.Add(new ArrayColumn() { Name = "TesterSignature", Text = "\n\n\n\n", Width = 60, Rows = new List<ElementResult>() { new ElementResult() { Value = arg.Dictionary.Text("UserF_sId_181004_155639") } } });
                nPage0.Items.Add(element);

                navigation.Items.Add(nPage0);
            }

            DocumentationTopic[] parURLPage;
            // The topic list is chosen by device type id; the Swing variant applies when IsSwing
            // is true and the Puls variant otherwise.
            if (P3Functions.IsSwing(arg.Context.DeviceTypeId))
            {
                parURLPage = SwingP4Functions.GetSilLockDocumentationTopics();
            }
            else
            {
                parURLPage = PulsP4Functions.GetSilLockDocumentationTopics();
            }

            // Setup topics are printed before SpecialCommands topics, so their pages follow the
            // two pages built above in that order.
            SetupTest.PrintTopics(arg, navigation, func, null, DocumentationTopic.DocuPart.Setup, string.Empty, parURLPage);
            SetupTest.PrintTopics(arg, navigation, func, null, DocumentationTopic.DocuPart.SpecialCommands, string.Empty, parURLPage);

            // Messstellenbild, wenn vorhanden
            // -------------------------------
            if (!string.IsNullOrEmpty(setupAssist_picture))
            {
                {
                    // The photo page starts on a new page.
                    var nPage1_1 = new NavPage()
                                       {
                                           Name = "PhotoMeasuringPoint",
                                           Text = arg.Dictionary.Text("UserD_sId_201218_105651"),
                                           TabPosPercent = 75,
                                           Underlined = true,
                                           AddPageBreak = true
                                       };

                    navigation.Items.Add(nPage1_1);

                    // The element refers to the picture only by name; the picture content from the
                    // variable is handed to SetupTest.AddUserPicture.
                    var pic1 = new ElementResult() { Name = "PhotoMeasuringPointPic", Synchronized = true, Picture = "PhotoMeasuringPointPicture" };
                    nPage1_1.Items.Add(pic1);

                    SetupTest.AddUserPicture(navigation, setupAssist_picture);
                }
            }

            // The vendor logo is added only after all pages are in place.
            Documentation.AddVendorLogo(navigation, arg);
            return navigation;
        }
    }
}
