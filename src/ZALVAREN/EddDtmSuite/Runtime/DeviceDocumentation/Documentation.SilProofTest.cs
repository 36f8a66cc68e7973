/*
 * Turns an XML device test result into a report tree for printing. Both generate methods first
 * read attributes from the DeviceTest root element. They then replace the shared nav field with a
 * new Navigation and hand PrintDetails to WriteNoDeviceData. After that they add NavPages in a
 * fixed order: device info, comment, overall result with a signature table, function test steps,
 * failure simulation groups and device status. The SIL variant also adds a safety-state section
 * driven by the silCheck test, plus a user picture; the setup variant adds a warning page when a
 * failure entry has an unexpected value. GetNavigation hands out whatever tree the last generate
 * call left in nav.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Collections.Generic;
using ZALVAREN.Documentation.Contracts;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.Reports;
using System.Drawing;
using System.Linq;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    /// <summary>
    /// This class is used for getting the documentation data.
    /// </summary>
    public partial class Documentation
    {
        /// <summary>
        /// Generates the SIL proof test documentation.
        /// </summary>
        /// <param name="xmlDoc">The test result document.</param>
        public void GenerateSilProofTestDocumentation(XmlDocument xmlDoc)
        {
            // Changes only when a child element named silCheck has a nonzero result; if no
            // silCheck element exists it stays false. If several exist, the last one decides.
            bool isSilCheckError = false;
            // Any exception ends generation early and is swallowed by the catch below. Pages added
            // before the failure stay in nav.
            try
            {

                PrintDetails details = new PrintDetails();                
                details.Headline = dictionary.Text("Author1_sId_190311_160408");
                details.HeadlineDescription = dictionary.Text("Author1_sId_190311_160408");
                details.DocumentType = DocumentType.SilProofTest.ToString();
                details.PrintDeviceData = true;
                // Each status string joins two dictionary texts separated by two tabs. The report
                // later places these strings as row values.
                string strStepSuccess = dictionary.Text("Author1_sId_180927_072529") + "\t\t" + dictionary.Text("Author2_sId_510");
                string strStepFailure = dictionary.Text("Author1_sId_180927_072631") + "\t\t" + dictionary.Text("Author1_sId_180926_111456");
                string strSuccess = dictionary.Text("Author1_sId_180927_072529") + "\t\t" + dictionary.Text("5");
                string strFailure = dictionary.Text("Author1_sId_180927_072631") + "\t\t" + dictionary.Text("149");
                string strOK = dictionary.Text("Author1_sId_180927_072529") + "\t\t" + dictionary.Text("Author3_sId_210416_151102");
                string strNOK = dictionary.Text("Author1_sId_180927_072631") + "\t\t" + dictionary.Text("Author3_sId_210416_151134");
                // Colors are stored as ARGB integers because SymbolColorArgb takes an int;
                // intNoColor (0) is used where a row gets no symbol color.
                int intGoodColor = Color.MediumSeaGreen.ToArgb();
                int intFailureColor = Color.Red.ToArgb();
                int intNoColor = 0;

                //Geräteinformation
                XmlElement e = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest");
                // SelectSingleNode returns null when the document root is not DeviceTest, so this
                // call then throws and the catch ends the method before nav is replaced.
                // XmlElement.GetAttribute returns an empty string for a missing attribute.
                string deviceName = e.GetAttribute("deviceName");
                string deviceTag = e.GetAttribute("deviceTag");
                string serialnumber = e.GetAttribute("serialnumber");
                string version = e.GetAttribute("firmwareVersionAscii");
                string testdate = e.GetAttribute("testdate");
                // Later compared with "0" only; any other value, the empty string included, takes
                // the failure path and is printed in the device status row.
                string addFailure = e.GetAttribute("addFailure");
                // int.Parse throws for a missing or non-numeric result attribute. Because this
                // happens before nav is reassigned, GetNavigation would then still return the tree
                // from an earlier call.
                int testResult = int.Parse(e.GetAttribute("result"));
                string comment = e.GetAttribute("comment");
                string orderNumber = e.GetAttribute("orderNumber");
                string method = e.GetAttribute("method");
                string testDate = e.GetAttribute("testDate");
                string testLocation = e.GetAttribute("testLocation");
                string checksum = e.GetAttribute("checksum");
                string photoPath = e.GetAttribute("photoPath");                

                // Tag and serial number travel in details to WriteNoDeviceData; the other
                // attributes appear only as rows below.
                details.DeviceTag = deviceTag;
                details.SerialNr = serialnumber;

                // A fresh Navigation is created on every call, so pages from a previous report are
                // never mixed into this one.
                nav = new Navigation();
                WriteNoDeviceData(details);

                //Device test info
                NavPage DeviceTestInfo = new NavPage();
                // Device info page: each following row is an ElementResult built from an internal
                // name, a dictionary caption and the raw attribute value, and marked Synchronized.
                DeviceTestInfo.Name = "DeviceTestInfo";
                DeviceTestInfo.Text = dictionary.Text("sId_1");
                nav.Items.Add(DeviceTestInfo);

                ElementResult element = new ElementResult("DeviceName", dictionary.Text("28"), deviceName);
                element.Synchronized = true;
                DeviceTestInfo.Items.Add(element);

                element = new ElementResult("DeviceTag", dictionary.Text("author2_sId_235"), deviceTag);
                element.Synchronized = true;
                DeviceTestInfo.Items.Add(element);

                element = new ElementResult("Serialnumber", dictionary.Text("1099"), serialnumber);
                element.Synchronized = true;
                DeviceTestInfo.Items.Add(element);

                element = new ElementResult("Version", dictionary.Text("2223"), version);
                element.Synchronized = true;
                DeviceTestInfo.Items.Add(element);

                element = new ElementResult("OrderNumber", dictionary.Text("Kopf_sId_171018_67"), orderNumber);
                element.Synchronized = true;
                DeviceTestInfo.Items.Add(element);

                // Anmerkung/Kommentar
                NavPage comm = new NavPage();
                // Comment page with a single message row and no caption.
                comm.Name = "DeviceTestComment";
                comm.Text = dictionary.Text("25");
                nav.Items.Add(comm);

                // An empty or missing comment is shown as "---", so the padding below always has
                // at least one line to count.
                if (string.IsNullOrEmpty(comment)) comment = "---";

                // Line endings are normalized to LF before splitting, so CRLF, CR and LF each
                // count as one break. Example: "a\r\nb" gives 2 lines, diffLines = 8 - 2 = 6, and
                // six CRLFs are appended, so the block spans eight lines.
                int lines = comment.Replace("\r\n", "\n").Replace("\r", "\n").Split('\n').Length;
                int maxLine = 8;
                int diffLines = maxLine - lines;
                // A comment longer than eight lines is not cut; the padding just becomes zero.
                // Example: 10 lines gives -2, which is clamped to 0.
                if (diffLines < 0) diffLines = 0;

                // The text goes into Message rather than Value, with empty name text and value, so
                // it prints as free text rather than a caption/value pair.
                element = new ElementResult("Comment", "", "") { Message = comment + string.Concat(Enumerable.Repeat("\r\n", diffLines).ToArray()), Synchronized = true };
                comm.Items.Add(element);

                //Testergebnis
                NavPage nsTestResult = new NavPage();
                // Overall result page: the first row shows the OK/NOK string with a colored
                // symbol, followed by method, date, location and checksum rows.
                nsTestResult.Name = "DeviceTestCompleteResult";
                nsTestResult.Text = dictionary.Text("Author1_sId_181004_155600");
                nav.Items.Add(nsTestResult);

                // Only result 1 counts as OK; 0, 2 or any other number prints the NOK string in
                // red.
                string strTestResult = testResult == 1 ? strOK : strNOK;

                // Captions starting with "#" are literal strings passed straight in, not
                // dictionary keys.
                element = new ElementResult("ResultValue", "#Ergebnis des Sensortests", strTestResult);
                element.Synchronized = true;
                element.SymbolColorArgb = testResult == 1 ? intGoodColor : intFailureColor;
                nsTestResult.Items.Add(element);

                element = new ElementResult("Method", "#Verwendete Methode", method);
                element.Synchronized = true;
                nsTestResult.Items.Add(element);

                element = new ElementResult("TestDate", dictionary.Text("Author4_sId_593"), testdate);
                element.Synchronized = true;
                nsTestResult.Items.Add(element);

                // An empty testLocation is replaced with "---" here, while the other rows print
                // empty attributes as they are.
                element = new ElementResult() { Name = "TestLocation", Text = dictionary.Text("Author3_sId_201218_102403"), Value = string.IsNullOrEmpty(testLocation) ? "---" : testLocation, Synchronized = true };
                nsTestResult.Items.Add(element);

                element = new ElementResult("Checksum", "#Checksumme der SIL-Verriegelung", checksum);
                element.Synchronized = true;
                nsTestResult.Items.Add(element);

                // A caption and value of a single space give a blank spacer row before the bold
                // heading.
                element = new ElementResult("ResultSpace1", " ", " ");
                element.Synchronized = true;
                nsTestResult.Items.Add(element);

                // A bold message-only row that heads the signature table below.
                element = new ElementResult();
                element.Message = dictionary.Text("Author3_sId_201218_101909");
                element.Synchronized = true;
                element.IsBold = true;
                nsTestResult.Items.Add(element);

                // Signature table: one element holds three ArrayColumns of widths 20, 40 and 40.
                // Each column's Text is only line breaks (four in the first, three in the others),
                // and each column has a single row whose value is a dictionary caption.
                element = new ElementResult();
                element.ArrayElements = new List<ArrayColumn>();
                ArrayColumn col = new ArrayColumn();
                col.Name = "SignDate";
                col.Text = "\r\n\r\n\r\n\r\n";
                col.Width = 20;
                ElementResult res = new ElementResult("SignDate2", "SignDate", dictionary.Text("author2_sId_137"));
                col.Rows.Add(res);
                element.ArrayElements.Add(col);

                col = new ArrayColumn();
                col.Name = "SignTester";
                col.Text = "\r\n\r\n\r\n";
                col.Width = 40;
                res = new ElementResult("SignTester2", "SignTester", dictionary.Text("Author1_sId_181004_155639"));
                col.Rows.Add(res);
                element.ArrayElements.Add(col);

                col = new ArrayColumn();
                col.Name = "SignValidator";
                col.Text = "\r\n\r\n\r\n";
                col.Width = 40;
                res = new ElementResult("SignValidator2", "SignValidator", dictionary.Text("Author1_sId_181004_155728"));
                col.Rows.Add(res);
                element.ArrayElements.Add(col);

                nsTestResult.Items.Add(element);

                //Funktionstest und Diagnose-Information
                NavPage npTestStepResult = new NavPage();
                // The function test page starts on a new page, and its rows use a tab position of
                // 75 percent.
                npTestStepResult.Name = "DeviceTestStepResult";
                npTestStepResult.Text = dictionary.Text("Author1_sId_181005_071156") + ":";
                npTestStepResult.AddPageBreak = true;
                npTestStepResult.TabPosPercent = 75;
                nav.Items.Add(npTestStepResult);

                // idx1 makes row names unique (Result0, Result1, ...). It advances for every
                // header and detail row across all tests.
                int idx1 = 0;

                e = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests");
                // The foreach casts each child to XmlElement, so a comment or text node among the
                // children throws InvalidCastException. A missing FunctionTests node gives a null
                // e and also throws.
                foreach (XmlElement test in e.ChildNodes)
                {
                    // result 0 means the test is left out entirely; 1 prints success in green; any
                    // other nonzero value prints failure in red.
                    testResult = int.Parse(test.GetAttribute("result"));
                    if (testResult != 0)
                    {
                        strTestResult = testResult == 1 ? strSuccess : strFailure;

                        element = new ElementResult("Result" + idx1++, test.GetAttribute("label"), strTestResult);
                        element.Synchronized = true;
                        element.SymbolColorArgb = testResult == 1 ? intGoodColor : intFailureColor;
                        npTestStepResult.Items.Add(element);

                        // Detail rows: attributes are compared in upper case, so the reserved
                        // names match in any casing. Names ending in LABEL are skipped, because
                        // they only supply captions.
                        foreach (XmlAttribute attr1 in test.Attributes)
                        {
                            string attrName = attr1.Name.ToUpper(CultureInfo.InvariantCulture);
                            if (!attrName.Equals("RESULT") &&
                                !attrName.Equals("LABEL") &&
                                !attrName.Equals("DEVICESTATE") &&
                                !attrName.Equals("NAMURSTATE") &&
                                !attrName.Equals("DETAILEDSTATE"))
                            {
                                if (!attrName.EndsWith("LABEL"))
                                {
                                    // An attribute is shown only if a companion attribute named
                                    // exactly name + "Label" has text. Example: current="4.1" with
                                    // currentLabel="Current" gives the row "Current" / "4.1".
                                    // current without a currentLabel is dropped. The lookup itself
                                    // is case-sensitive.
                                    string label = test.GetAttribute(attr1.Name + "Label");
                                    if (label != "")
                                    {
                                        element = new ElementResult("Result" + idx1++, "\t\t\t\t\t\t" + label, attr1.Value);
                                        element.Synchronized = true;
                                        npTestStepResult.Items.Add(element);
                                    }
                                }
                            }
                        }
                        // The spacer row reuses the current idx1 without advancing it; its
                        // "ResultEmptyLine" prefix keeps it distinct from the Result rows.
                        npTestStepResult.Items.Add(new ElementResult("ResultEmptyLine" + idx1, " ", " ") { Synchronized = true });

                        // Only a silCheck result of 2 marks an error; a later silCheck with result
                        // 1 clears it again.
                        if (test.Name == "silCheck")
                            isSilCheckError = (testResult == 2);
                    }
                }

                //Fehlersimulation
                XmlElement xmlFailureState = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/stateSignal");
                // stateSignal must exist under FunctionTests with numeric deviceState and
                // namurState, otherwise the remaining pages are never added. As a FunctionTests
                // child it was also listed in the loop above.
                int stateDevice = int.Parse(xmlFailureState.GetAttribute("deviceState"));
                int stateNamur = int.Parse(xmlFailureState.GetAttribute("namurState"));

                NavPage npTestStepInfo = new NavPage();
                // Failure simulation page: its entries are placed on child pages grouped by
                // InfoText rather than on the page itself.
                npTestStepInfo.Name = "DeviceTestStepFailure";
                npTestStepInfo.Text = dictionary.Text("Author1_sId_190110_074148") + ":";
                npTestStepInfo.AddPageBreak = true;
                npTestStepInfo.TabPosPercent = 75;
                nav.Items.Add(npTestStepInfo);
                idx1 = 0;

                // inText holds the InfoText of the previous entry. A new child page starts
                // whenever the text changes, so A, A, B, A yields three groups. Entries at the
                // start with an empty InfoText stay on the parent page.
                string inText = "";
                int currRstColorArgb = intNoColor;

                NavPage npSubInfo = npTestStepInfo;
                e = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/Failure");
                foreach (XmlElement element1 in e.ChildNodes)
                {
                    currRstColorArgb = intNoColor;
                    // Here a Value of "1" means success and every other value, missing included,
                    // means failure.
                    if (element1.GetAttribute("Value") == "1")
                    {
                        strTestResult = strSuccess;
                        currRstColorArgb = intGoodColor;
                    }
                    else
                    {
                        strTestResult = strFailure;
                        currRstColorArgb = intFailureColor;
                    }
                    if (element1.GetAttribute("InfoText") != inText)
                    {
                        NavPage npSub = new NavPage();
                        // The Name uses inText before it is updated below, so it carries the
                        // previous group's text; the first child page is named just
                        // "DeviceTestInfo".
                        npSub.Name = "DeviceTestInfo" + inText;
                        npSub.Text = "\r\n" + dictionary.Text(element1.GetAttribute("InfoText"));
                        npSub.TabPosPercent = 75;
                        npSub.Underlined = true;
                        npSubInfo = npSub;
                        npTestStepInfo.ChildNavPages.Add(npSub);
                        inText = element1.GetAttribute("InfoText");
                    }
                    // Value layout: status string, a new line indented by five tabs with StateNo,
                    // a blank line, then StateDescription. TrimEnd removes the trailing breaks
                    // when StateNo or StateDescription is empty.
                    string val = (strTestResult + "\r\n\t\t\t\t\t" +
                        element1.GetAttribute("StateNo") + "\r\n\r\n" +
                        element1.GetAttribute("StateDescription")).TrimEnd();
                    // The caption is looked up through the entry's TextId attribute; the row name
                    // continues the Failure numbering.
                    element = new ElementResult("Failure" + idx1++, dictionary.Text(element1.GetAttribute("TextId")), val);
                    element.SymbolColorArgb = currRstColorArgb;
                    element.Synchronized = true;
                    npSubInfo.Items.Add(element);
                    npSubInfo.Items.Add(new ElementResult("FailureEmptyLine" + idx1, " ", " ") { Synchronized = true });
                }

                //Sicherheitsgerichtet/Sicherheitsrelevanter Betriebszustand
                npSubInfo = new NavPage();
                // The safety-state section is always added after the failure groups. Its single
                // status comes from isSilCheckError, set during the function test loop.
                npSubInfo.Name = "SilTestInfo" + inText;
                npSubInfo.Text = "\r\n" + dictionary.Text("Author1_sId_190311_160740");
                npSubInfo.TabPosPercent = 75;
                npSubInfo.Underlined = true;
                npTestStepInfo.ChildNavPages.Add(npSubInfo);

                if (isSilCheckError)
                {
                    strTestResult = strFailure;
                    currRstColorArgb = intFailureColor;
                }
                else
                {
                    strTestResult = strSuccess;
                    currRstColorArgb = intGoodColor;
                }

                element = new ElementResult("Failure" + idx1++, dictionary.Text("Author1_sId_190320_073220"), strTestResult);
                element.SymbolColorArgb = currRstColorArgb;
                element.Synchronized = true;
                npSubInfo.Items.Add(element);
                // On error, an extra explanatory row follows; its caption starts with a line break
                // and its value is a single space.
                if (isSilCheckError)
                {
                    element = new ElementResult("Failure" + idx1++, "\n" + dictionary.Text("Author1_sId_190313_065842"), " ");
                    element.SymbolColorArgb = currRstColorArgb;
                    element.Synchronized = true;
                    npSubInfo.Items.Add(element);
                }
                npSubInfo.Items.Add(new ElementResult("FailureEmptyLine" + idx1, " ", " ") { Synchronized = true });

                //Gerätestatus/Gerätestatus NE107
                npSubInfo = new NavPage();
                // Device status section: it shows one combined status row and, when addFailure is
                // set, its text as well.
                npSubInfo.Name = "DeviceTestInfo" + inText;
                npSubInfo.Text = "\r\n" + dictionary.Text("Author1_sId_190311_084117");
                npSubInfo.TabPosPercent = 75;
                npSubInfo.Underlined = true;
                npTestStepInfo.ChildNavPages.Add(npSubInfo);

                currRstColorArgb = intNoColor;
                // A failure status is possible only when deviceState is nonzero and namurState is
                // 4; any other combination prints success. Within that case, addFailure "0" prints
                // "-" without color on platform "P3" and success elsewhere, while any other
                // addFailure prints failure. Example: deviceState 3, namurState 4, addFailure "0",
                // not P3 gives green success.
                if (stateDevice != 0 && stateNamur == 4)
                {
                    if (addFailure == "0")
                    {
                        if (context.Plattform == "P3")
                        {
                            strTestResult = "-";
                            currRstColorArgb = intNoColor;
                        }
                        else
                        {
                            strTestResult = strSuccess;
                            currRstColorArgb = intGoodColor;
                        }
                    }
                    else
                    {
                        strTestResult = strFailure;
                        currRstColorArgb = intFailureColor;
                    }
                }
                else
                {
                    strTestResult = strSuccess;
                    currRstColorArgb = intGoodColor;
                }

                // When addFailure is not "0", its text is added under the status on a new line
                // indented by five tabs; an empty addFailure adds only the break.
                if (addFailure == "0")
                    element = new ElementResult("Failure" + idx1++, dictionary.Text("Author1_sId_190311_084835"), strTestResult);
                else
                    element = new ElementResult("Failure" + idx1++, dictionary.Text("Author1_sId_190311_084835"), strTestResult +
                        "\r\n\t\t\t\t\t" + addFailure);
                element.SymbolColorArgb = currRstColorArgb;
                element.Synchronized = true;
                npSubInfo.Items.Add(element);
                npSubInfo.Items.Add(new ElementResult("FailureEmptyLine" + idx1, " ", " ") { Synchronized = true });

                //Foto
                NavPage npPhoto = new NavPage();
                npPhoto.Name = "Photo";
                npPhoto.Text = "\r\n" + dictionary.Text("Author3_sId_201218_105651");
                npPhoto.TabPosPercent = 75;
                npPhoto.Underlined = true;
                // The picture is attached by SetupTest.AddUserPicture, which receives the shared
                // tree and the photoPath attribute as read.
                Reports.SetupTest.AddUserPicture(nav, photoPath);
            }
            catch (Exception ex)
            {
                // The error is only written to Trace under the "Documentation" category. The
                // caller gets no exception, and nav keeps the pages added so far.
                Trace.WriteLine("# GenerateDiagnosisDocumentation Error: " + ex.Message, "Documentation");
                string errText = ex.Message;
            }
        }

        /// <summary>
        /// Generates the setup documentation.
        /// </summary>
        /// <param name="xmlDoc">The test result document.</param>
        /// <param name="fileType">The file type.</param>
        /// <param name="headline">The headline.</param>
        public void GenerateSetupDocumentation(XmlDocument xmlDoc, string fileType, string headline)
        {
            // Builds the setup report with the same page order as the SIL variant. The headline
            // and document type come from the caller, and there are no rows for order number,
            // method, location, checksum or photo. The failure entries here have three possible
            // states.
            try
            {

                PrintDetails details = new PrintDetails();
                details.Headline = headline;
                // Hyphens are removed for the document type, e.g. "Setup-Test" becomes
                // "SetupTest". A null fileType throws here, before nav is replaced.
                details.DocumentType = fileType.Replace("-", "");
                details.PrintDeviceData = true;
                string strStepSuccess = dictionary.Text("Author1_sId_180927_072529") + "\t\t" + dictionary.Text("Author2_sId_510");
                string strStepFailure = dictionary.Text("Author1_sId_180927_072631") + "\t\t" + dictionary.Text("Author1_sId_180926_111456");
                string strSuccess = dictionary.Text("Author1_sId_180927_072529") + "\t\t" + dictionary.Text("5");
                string strFailure = dictionary.Text("Author1_sId_180927_072631") + "\t\t" + dictionary.Text("149");
                int intGoodColor = Color.MediumSeaGreen.ToArgb();
                int intFailureColor = Color.Red.ToArgb();
                int intNoColor = 0;

                //Geräteinformation
                XmlElement e = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest");
                string deviceName = e.GetAttribute("deviceName");
                string deviceTag = e.GetAttribute("deviceTag");
                string serialnumber = e.GetAttribute("serialnumber");
                string version = e.GetAttribute("firmwareVersionAscii");
                string testdate = e.GetAttribute("testdate");
                string addFailure = e.GetAttribute("addFailure");
                int testResult = int.Parse(e.GetAttribute("result"));
                string comment = e.GetAttribute("comment");                

                details.DeviceTag = deviceTag;
                details.SerialNr = serialnumber;

                nav = new Navigation();
                WriteNoDeviceData(details);

                //Device test info
                NavPage DeviceTestInfo = new NavPage();
                DeviceTestInfo.Name = "DeviceTestInfo";
                // Page captions in this method get a trailing colon.
                DeviceTestInfo.Text = dictionary.Text("sId_1") + ":";
                nav.Items.Add(DeviceTestInfo);

                ElementResult element = new ElementResult("DeviceName", dictionary.Text("28"), deviceName);
                element.Synchronized = true;
                DeviceTestInfo.Items.Add(element);

                element = new ElementResult("DeviceTag", dictionary.Text("author2_sId_235"), deviceTag);
                element.Synchronized = true;
                DeviceTestInfo.Items.Add(element);

                element = new ElementResult("Serialnumber", dictionary.Text("1099"), serialnumber);
                element.Synchronized = true;
                DeviceTestInfo.Items.Add(element);

                element = new ElementResult("Version", dictionary.Text("2223"), version);
                element.Synchronized = true;
                DeviceTestInfo.Items.Add(element);

                // Anmerkung/Kommentar
                NavPage comm = new NavPage();
                comm.Name = "DeviceTestComment";
                comm.Text = dictionary.Text("25") + ":";
                nav.Items.Add(comm);

                if (string.IsNullOrEmpty(comment)) comment = "---";

                int lines = comment.Replace("\r\n", "\n").Replace("\r", "\n").Split('\n').Length;
                int maxLine = 8;
                int diffLines = maxLine - lines;
                if (diffLines < 0) diffLines = 0;

                element = new ElementResult("Comment", "", "") { Message = comment + string.Concat(Enumerable.Repeat("\r\n", diffLines).ToArray()), Synchronized = true };
                comm.Items.Add(element);

                //Testergebnis
                NavPage nsTestResult = new NavPage();
                nsTestResult.Name = "DeviceTestCompleteResult";
                nsTestResult.Text = dictionary.Text("Author1_sId_181004_155600") + ":";
                nav.Items.Add(nsTestResult);

                // The overall result uses the step-level success and failure strings; result 1 is
                // success, anything else failure.
                string strTestResult = testResult == 1 ? strStepSuccess : strStepFailure;

                element = new ElementResult("ResultValue", dictionary.Text("Author1_sId_181127_140734"), strTestResult);
                element.Synchronized = true;
                element.SymbolColorArgb = testResult == 1 ? intGoodColor : intFailureColor;
                nsTestResult.Items.Add(element);

                // The single date row uses the lowercase testdate attribute, with the same
                // dictionary caption as the signature date column.
                element = new ElementResult("ResultDate", dictionary.Text("author2_sId_137"), testdate);
                element.Synchronized = true;
                nsTestResult.Items.Add(element);

                element = new ElementResult("ResultSpace", " ", " ");
                element.Synchronized = true;
                nsTestResult.Items.Add(element);

                // Same three-column signature table as in the SIL report, placed directly after
                // the spacer row with no bold heading.
                element = new ElementResult();
                element.ArrayElements = new List<ArrayColumn>();
                ArrayColumn col = new ArrayColumn();
                col.Name = "SignDate";
                col.Text = "\r\n\r\n\r\n\r\n";
                col.Width = 20;
                ElementResult res = new ElementResult("SignDate2", "SignDate", dictionary.Text("author2_sId_137"));
                col.Rows.Add(res);
                element.ArrayElements.Add(col);

                col = new ArrayColumn();
                col.Name = "SignTester";
                col.Text = "\r\n\r\n\r\n";
                col.Width = 40;
                res = new ElementResult("SignTester2", "SignTester", dictionary.Text("Author1_sId_181004_155639"));
                col.Rows.Add(res);
                element.ArrayElements.Add(col);

                col = new ArrayColumn();
                col.Name = "SignValidator";
                col.Text = "\r\n\r\n\r\n";
                col.Width = 40;
                res = new ElementResult("SignValidator2", "SignValidator", dictionary.Text("Author1_sId_181004_155728"));
                col.Rows.Add(res);
                element.ArrayElements.Add(col);

                nsTestResult.Items.Add(element);

                //Funktionstest und Diagnose-Information
                NavPage npTestStepResult = new NavPage();
                npTestStepResult.Name = "DeviceTestStepResult";
                npTestStepResult.Text = dictionary.Text("Author1_sId_181005_071156") + ":";
                npTestStepResult.AddPageBreak = true;
                npTestStepResult.TabPosPercent = 75;
                nav.Items.Add(npTestStepResult);

                // Same row numbering and detail-row rule as the SIL report; no silCheck result is
                // tracked here.
                int idx1 = 0;

                e = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests");
                // Non-element children make the cast throw, and a missing FunctionTests node gives
                // a null e; either way the catch ends the report.
                foreach (XmlElement test in e.ChildNodes)
                {
                    testResult = int.Parse(test.GetAttribute("result"));
                    if (testResult != 0)
                    {
                        strTestResult = testResult == 1 ? strSuccess : strFailure;

                        element = new ElementResult("Result" + idx1++, test.GetAttribute("label"), strTestResult);
                        element.Synchronized = true;
                        element.SymbolColorArgb = testResult == 1 ? intGoodColor : intFailureColor;
                        npTestStepResult.Items.Add(element);

                        foreach (XmlAttribute attr1 in test.Attributes)
                        {
                            string attrName = attr1.Name.ToUpper(CultureInfo.InvariantCulture);
                            if (!attrName.Equals("RESULT") &&
                                !attrName.Equals("LABEL") &&
                                !attrName.Equals("DEVICESTATE") &&
                                !attrName.Equals("NAMURSTATE") &&
                                !attrName.Equals("DETAILEDSTATE"))
                            {
                                if (!attrName.EndsWith("LABEL"))
                                {
                                    string label = test.GetAttribute(attr1.Name + "Label");
                                    if (label != "")
                                    {
                                        element = new ElementResult("Result" + idx1++, "\t\t\t\t\t\t" + label, attr1.Value);
                                        element.Synchronized = true;
                                        npTestStepResult.Items.Add(element);
                                    }
                                }
                            }
                        }
                        npTestStepResult.Items.Add(new ElementResult("ResultEmptyLine" + idx1, " ", " ") { Synchronized = true });
                    }
                }

                //Fehlersimulation
                XmlElement xmlFailureState = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/stateSignal");
                // A missing stateSignal element or non-numeric state attributes abort the report
                // before the failure page is added.
                int stateDevice = int.Parse(xmlFailureState.GetAttribute("deviceState"));
                int stateNamur = int.Parse(xmlFailureState.GetAttribute("namurState"));

                NavPage npTestStepInfo = new NavPage();
                npTestStepInfo.Name = "DeviceTestStepFailure";
                npTestStepInfo.Text = dictionary.Text("Author1_sId_190110_074148") + ":";
                npTestStepInfo.AddPageBreak = true;
                npTestStepInfo.TabPosPercent = 75;
                nav.Items.Add(npTestStepInfo);
                idx1 = 0;
                // Becomes true as soon as any failure entry has a Value other than "0" or "1", a
                // missing Value included, and then adds the warning page at the end.
                bool isStateError = false;
                string inText = "";
                int currRstColorArgb = intNoColor;

                NavPage npSubInfo = npTestStepInfo;
                e = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/Failure");
                foreach (XmlElement element1 in e.ChildNodes)
                {
                    // Resetting to no color matters for the third branch below, which sets no
                    // color of its own.
                    currRstColorArgb = intNoColor;
                    if (element1.GetAttribute("Value") == "1")
                    {
                        strTestResult = strSuccess;
                        currRstColorArgb = intGoodColor;
                    }
                    else if (element1.GetAttribute("Value") == "0")
                    {
                        strTestResult = strFailure;
                        currRstColorArgb = intFailureColor;
                    }
                    else
                    {
                        isStateError = true;
                        strTestResult = "-";
                    }
                    // Grouping by consecutive InfoText works the same as in the SIL report; the
                    // child page name again uses the previous inText.
                    if (element1.GetAttribute("InfoText") != inText)
                    {
                        NavPage npSub = new NavPage();
                        npSub.Name = "DeviceTestInfo" + inText;
                        npSub.Text = "\r\n" + dictionary.Text(element1.GetAttribute("InfoText"));
                        npSub.TabPosPercent = 75;
                        npSub.Underlined = true;
                        npSubInfo = npSub;
                        npTestStepInfo.ChildNavPages.Add(npSub);
                        inText = element1.GetAttribute("InfoText");
                    }
                    // Same value layout as the SIL failure rows; TrimEnd drops trailing breaks
                    // left by empty attributes.
                    string val = (strTestResult + "\r\n\t\t\t\t\t" +
                        element1.GetAttribute("StateNo") + "\r\n\r\n" +
                        element1.GetAttribute("StateDescription")).TrimEnd();
                    element = new ElementResult("Failure" + idx1++, dictionary.Text(element1.GetAttribute("TextId")), val);
                    element.SymbolColorArgb = currRstColorArgb;
                    element.Synchronized = true;
                    npSubInfo.Items.Add(element);
                    npSubInfo.Items.Add(new ElementResult("FailureEmptyLine" + idx1, " ", " ") { Synchronized = true });
                }

                //Gerätestatus/Gerätestatus NE107
                npSubInfo = new NavPage();
                // There is no safety-state section in this report; device status directly follows
                // the failure groups.
                npSubInfo.Name = "DeviceTestInfo" + inText;
                npSubInfo.Text = "\r\n" + dictionary.Text("Author1_sId_190311_084117");
                npSubInfo.TabPosPercent = 75;
                npSubInfo.Underlined = true;
                npTestStepInfo.ChildNavPages.Add(npSubInfo);

                currRstColorArgb = intNoColor;
                // Same decision as in the SIL report: only nonzero deviceState with namurState 4
                // can give "-" or failure; everything else is success.
                if (stateDevice != 0 && stateNamur == 4)
                {
                    if (addFailure == "0")
                    {
                        if (context.Plattform == "P3")
                        {
                            strTestResult = "-";
                            currRstColorArgb = intNoColor;
                        }
                        else
                        {
                            strTestResult = strSuccess;
                            currRstColorArgb = intGoodColor;
                        }
                    }
                    else
                    {
                        strTestResult = strFailure;
                        currRstColorArgb = intFailureColor;
                    }
                }
                else
                {
                    strTestResult = strSuccess;
                    currRstColorArgb = intGoodColor;
                }

                // When addFailure is not "0", its text is shown on a new line under the status.
                if (addFailure == "0")
                    element = new ElementResult("Failure" + idx1++, dictionary.Text("Author1_sId_190311_084835"), strTestResult);
                else
                    element = new ElementResult("Failure" + idx1++, dictionary.Text("Author1_sId_190311_084835"), strTestResult +
                        "\r\n\t\t\t\t\t" + addFailure);
                element.SymbolColorArgb = currRstColorArgb;
                element.Synchronized = true;
                npSubInfo.Items.Add(element);
                npSubInfo.Items.Add(new ElementResult("FailureEmptyLine" + idx1, " ", " ") { Synchronized = true });

                //ggf. Stillstandswarnung
                if (isStateError)
                {
                    // The warning page is added after every other page, without a page break. It
                    // has a single-space caption, two blank spacer rows and two message rows whose
                    // values are a single space.
                    NavPage npTestStepinfo2 = new NavPage();
                    npTestStepinfo2.Name = "npTestStepinfo2";
                    npTestStepinfo2.Text = " ";
                    npTestStepinfo2.TabPosPercent = 75;
                    nav.Items.Add(npTestStepinfo2);

                    element = new ElementResult("ResultSpace", " ", " ");
                    element.Synchronized = true;
                    npTestStepinfo2.Items.Add(element);

                    element = new ElementResult("ResultSpace1", " ", " ");
                    element.Synchronized = true;
                    npTestStepinfo2.Items.Add(element);

                    element = new ElementResult("Info1", dictionary.Text("Author1_sId_181128_141455"), " ");
                    element.Synchronized = true;
                    npTestStepinfo2.Items.Add(element);

                    element = new ElementResult("Info2", dictionary.Text("Author1_sId_181128_141508"), " ");
                    element.Synchronized = true;
                    npTestStepinfo2.Items.Add(element);
                }
            }
            catch (Exception ex)
            {
                // Errors are traced and swallowed as in the SIL report; nav holds whatever was
                // built before the failure.
                Trace.WriteLine("# GenerateDiagnosisDocumentation Error: " + ex.Message, "Documentation");
                string errText = ex.Message;
            }
        }

        /// <summary>
        /// Gets the navigation.
        /// </summary>
        /// <returns>NavItems.</returns>
        public Navigation GetNavigation()
        {
            // Returns the tree from the most recent generate call, including a partial one. If
            // that call failed before replacing nav, the earlier tree is returned.
            return nav;
        }
    }
}
