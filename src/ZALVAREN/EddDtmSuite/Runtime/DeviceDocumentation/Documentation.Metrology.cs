/*
 * Builds the navigation tree of report pages (the shared `nav` field) for device test
 * documentation. The two XML-driven methods read a `DeviceTest` result document and build `nav`
 * page by page, in this order: device data, comment, overall result with signature fields, step
 * results, then failure details. `GenerateMetrologieDocumentation` adds SIL proof-test and NAMUR
 * status sections. `GenerateWhgProofTestDocumentation` adds nested sub-steps instead. The
 * remaining methods only hand a `DtmMethodArgument` to report builder classes and store the
 * navigation they return. Every generator replaces `nav`, so only the result of the most recent
 * call is held; texts come from the shared `dictionary` and platform checks from `context`.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Threading;
 
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.Reports;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.Documentation.Contracts;
namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class Documentation
    {
        /// <summary>
        /// Create documentation for metrology tests
        /// </summary>
        /// <param name="xmlDoc">XmlDocument which contain all test values</param>
        /// <param name="silTest"></param>
        /// <param name="documentType">Type of documentation</param>
        public void GenerateMetrologieDocumentation(XmlDocument xmlDoc, bool silTest, DocumentType documentType)
        {
            // Set only while the step loop visits an element named `silCheck` with a non-zero
            // result, and read later by the SIL block to choose the proof-test verdict.
            Boolean silTestStopped = false;

            // Any missing node, missing numeric attribute or failed cast below throws into the
            // catch at the end. Generation then stops, and `nav` keeps whatever pages were already
            // added to it, because `nav` is reassigned early.
            try
            {

                // Collects headline, document type, tag and serial number, which are passed to
                // `WriteNoDeviceData` once the root attributes have been read.
                PrintDetails printDetails = new PrintDetails();

                // The SIL case gets its own headline plus a headline description. The other two
                // branches set the same headline text and leave `HeadlineDescription` unset.
                if (silTest)
                {
                    printDetails.Headline = dictionary.Text("DevA_sId_190311_160408"); //Proof Test SIL-Documentation
                    printDetails.HeadlineDescription = dictionary.Text("DevA_sId_190311_160601"); //Parameter: Offline
                }
                else if(DtmLibrary.P3Functions.IsPoint2x(context.DeviceTypeId))
                {
                    printDetails.Headline = dictionary.Text("DevA_sId_180926_072131"); //Proof Test Documentation
                }
                else
                {
                    printDetails.Headline = dictionary.Text("DevA_sId_180926_072131"); //Proof Test Documentation
                }
                // Stores the enum's name as text, so for example a value named `Pdf` would be
                // stored as the string "Pdf".
                printDetails.DocumentType = documentType.ToString();
                printDetails.PrintDeviceData = true;

                // There are two pairs of verdict strings, each made of two dictionary texts joined
                // by two tabs. `successFull`/`notsuccessFull` are used only for the overall
                // result; the `offlineWarning` pair is used for step, failure, SIL and NAMUR rows.
                string successFull = dictionary.Text("DevA_sId_180927_072529") + "\t\t" + dictionary.Text("DevB_sId_510");
                string notsuccessFull = dictionary.Text("DevA_sId_180927_072631") + "\t\t" + dictionary.Text("DevA_sId_180926_111456");

                string offlineWarningSuccessFull = dictionary.Text("DevA_sId_180927_072529") + "\t\t" + dictionary.Text("5");
                string offlineWarningNotSuccessFull = dictionary.Text("DevA_sId_180927_072631") + "\t\t" + dictionary.Text("149");

                // Colours are kept as ARGB integers because `ElementResult` takes its symbol
                // colour as `SymbolColorArgb`.
                int green = System.Drawing.Color.MediumSeaGreen.ToArgb();
                int red = System.Drawing.Color.Red.ToArgb();
                // ARGB value 0, used as the neutral symbol colour for rows that are neither pass
                // nor fail, such as failure entries whose Value is not "0" or "1".
                int colorGray = 0;

                XmlElement element; 
                // The XPath is evaluated from the document node, so the root element must be named
                // `DeviceTest`. Otherwise the cast yields null and the next `GetAttribute` throws
                // into the catch.
                XmlElement elementRoot = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest");

                string deviceName = elementRoot.GetAttribute("deviceName");
                string tag = elementRoot.GetAttribute("deviceTag");
                string serialnumber = elementRoot.GetAttribute("serialnumber");
                string firmware = elementRoot.GetAttribute("firmwareVersionAscii");
                string date = elementRoot.GetAttribute("testdate");
                string addFailure = elementRoot.GetAttribute("addFailure");
                // `int.Parse` throws if `result` is absent or not an integer. Only the value 1
                // counts as success later; 0, 2 or any other number selects the failure texts and
                // red.
                int resultValue = int.Parse(elementRoot.GetAttribute("result"));
                string comment = elementRoot.GetAttribute("comment");
                printDetails.DeviceTag = tag;
                printDetails.SerialNr = serialnumber;

                // A fresh `Navigation` is created here, so pages from an earlier generation are
                // discarded before any new page is added.
                nav = new Navigation();

                // Called after `DeviceTag` and `SerialNr` are set; this method does not touch
                // `printDetails` again afterwards.
                WriteNoDeviceData(printDetails);

                // ####### Device Test Info #########################################
                ElementResult resultElement;
                // Create navigation for the next page
                NavPage np = new NavPage();
                // The `Synchronized` flag is set on every row built in this method.
                np.Name = "DeviceTestInfo";
                np.Text = dictionary.Text("sId_1") + ":";
                nav.Items.Add(np);
                resultElement = new ElementResult("DeviceName", dictionary.Text("28"), deviceName);//Device Name:
                resultElement.Synchronized = true;
                np.Items.Add(resultElement);
                resultElement = new ElementResult("DeviceTag", dictionary.Text("devB_sId_235"), tag);//Device Tag:
                resultElement.Synchronized = true;
                np.Items.Add(resultElement);
                resultElement = new ElementResult("Serialnumber", dictionary.Text("1099"), serialnumber);//Serialnumber:
                resultElement.Synchronized = true;
                np.Items.Add(resultElement);
                resultElement = new ElementResult("Version", dictionary.Text("2223"), firmware); //Firmware Version:
                resultElement.Synchronized = true;
                np.Items.Add(resultElement);

                // ####### DeviceTestComment #########################################
                NavPage npComment = new NavPage();
                npComment.Name = "DeviceTestComment";
                npComment.Text = dictionary.Text("25") + ":";//Comment:
                nav.Items.Add(npComment);
                // An absent or empty comment attribute is shown as "---", which also counts as one
                // line for the padding below.
                if (String.IsNullOrEmpty(comment))
                    comment = "---";

                // Counts lines after normalising CRLF and lone CR to LF. For example, "a\r\nb"
                // splits into 2 parts, so `restLength` becomes 8 - 2 = 6.
                int oldLength = comment.Replace("\r\n", "\n").Replace("\r", "\n").Split(new[] { '\n' }).Length;
                int restLength = 8 - oldLength;
                if (restLength < 0)
                    restLength = 0;

                resultElement = new ElementResult("Comment", "", "");
                // Pads the comment with `restLength` CRLFs so the comment block takes at least
                // eight lines. "a\r\nb" gets six breaks appended; a comment of ten lines gets
                // none, because the negative rest is clamped to 0 above.
                resultElement.Message = comment + String.Concat(Enumerable.Repeat("\r\n", restLength).ToArray());
                resultElement.Synchronized = true;
                npComment.Items.Add(resultElement);

                // ####### DeviceTestCompleteResult #########################################
                // Create navigation for the next page
                NavPage npTestInfo2 = new NavPage();
                npTestInfo2.Name = "DeviceTestCompleteResult";
                npTestInfo2.Text = dictionary.Text("DevA_sId_181004_155600") + ":";//Complete Test Result:;
                nav.Items.Add(npTestInfo2);

                // Reuses `value` as a scratch variable; it is overwritten again in the failure,
                // SIL and NAMUR sections.
                string value = (resultValue == 1) ? successFull : notsuccessFull;
                if (silTest)
                    resultElement = new ElementResult("ResultValue", dictionary.Text("DevA_sId_190311_160424") /*Proof test Result:*/,value);
                else
                    resultElement = new ElementResult("ResultValue", dictionary.Text("DevA_sId_181127_140734") /*Validation result*/,value);
                resultElement.Synchronized = true;
                // The symbol colour follows the same rule as the text: green only for result 1,
                // red otherwise.
                resultElement.SymbolColorArgb = (resultValue == 1) ? green : red;
                npTestInfo2.Items.Add(resultElement);

                resultElement = new ElementResult("ResultDate", dictionary.Text("devB_sId_137")/*Date:*/, date);
                resultElement.Synchronized = true;
                npTestInfo2.Items.Add(resultElement);

                resultElement = new ElementResult("ResultSpace", " ", " ");
                resultElement.Synchronized = true;
                npTestInfo2.Items.Add(resultElement);

                // SignInsert
                resultElement = new ElementResult();
                // One row holding three side-by-side columns (date, tester, validator) with widths
                // 20, 40 and 40, which sum to 100. Each column's `Text` is only line breaks,
                // giving empty space above its caption row.
                resultElement.ArrayElements = new List<ArrayColumn>();
                ArrayColumn arrayColumn = new ArrayColumn();
                arrayColumn.Name = "SignDate";
                arrayColumn.Text = "\r\n\r\n\r\n\r\n";
                arrayColumn.Width = 20;
                ElementResult value2 = new ElementResult("SignDate2", "SignDate", dictionary.Text("devB_sId_137")/*Date:*/);
                arrayColumn.Rows.Add(value2);
                resultElement.ArrayElements.Add(arrayColumn);

                arrayColumn = new ArrayColumn();
                arrayColumn.Name = "SignTester";
                arrayColumn.Text = "\r\n\r\n\r\n";
                arrayColumn.Width = 40;
                value2 = new ElementResult("SignTester2", "SignTester", dictionary.Text("DevA_sId_181004_155639") /*Tester:*/ );
                arrayColumn.Rows.Add(value2);
                resultElement.ArrayElements.Add(arrayColumn);

                arrayColumn = new ArrayColumn();
                arrayColumn.Name = "SignValidator";
                arrayColumn.Text = "\r\n\r\n\r\n";
                arrayColumn.Width = 40;
                value2 = new ElementResult("SignValidator2", "SignValidator", dictionary.Text("DevA_sId_181004_155728") /*Validator:*/ );
                arrayColumn.Rows.Add(value2);
                resultElement.ArrayElements.Add(arrayColumn);
              
                npTestInfo2.Items.Add(resultElement);

                // ####### DeviceTestStepResult #########################################
                // Create navigation for the next page
                NavPage npTestStepinfo = new NavPage();
                npTestStepinfo.Name = "DeviceTestStepResult";
                npTestStepinfo.Text = dictionary.Text("DevA_sId_181005_071156") + ":"; //Test Step Results:
                // Starts the step results on a new page with the tab position at 75.
                npTestStepinfo.AddPageBreak = true;
                npTestStepinfo.TabPosPercent = 75;
                nav.Items.Add(npTestStepinfo);
                // Suffix for row names. It is post-incremented, so rows are named `Result0`,
                // `Result1` and so on, and the empty-line row after a step takes the already
                // incremented number.
                int counter = 0;

                // ####### Each test #########################################
                element = (XmlElement)xmlDoc.SelectSingleNode("./DeviceTest/FunctionTests");

                // Casting in the `foreach` requires every child of `FunctionTests` to be an
                // element. A comment or text node child would throw an `InvalidCastException` and
                // end generation through the catch.
                foreach (XmlElement e in element.ChildNodes)
                {
                    resultValue = int.Parse(e.GetAttribute("result"));

                    // Steps with result 0 are left out of the report entirely. Result 1 is shown
                    // as passed in green; any other non-zero value is shown as failed in red.
                    if (resultValue != 0)
                    {
                        string value1 = resultValue == 1 ? offlineWarningSuccessFull : offlineWarningNotSuccessFull;
                        resultElement = new ElementResult("Result" + counter++, e.GetAttribute("label"), value1);
                        resultElement.Synchronized = true;
                        resultElement.SymbolColorArgb = (resultValue == 1) ? green : red;
                        npTestStepinfo.Items.Add(resultElement);

                        // Attribute names are compared upper-cased with the invariant culture, so
                        // `Result`, `result` and `RESULT` are all excluded. The state attributes
                        // are excluded because they are evaluated separately in the failure
                        // section.
                        foreach (XmlAttribute a in e.Attributes)
                        {
                            string name = a.Name.ToUpper(CultureInfo.InvariantCulture);
                            if (!name.Equals("RESULT") && !name.Equals("LABEL") &&
                                !name.Equals("DEVICESTATE") && !name.Equals("NAMURSTATE") && !name.Equals("DETAILEDSTATE"))
                            {
                                // Attributes ending in "LABEL" are skipped so that label
                                // attributes never become rows of their own.
                                if (!name.EndsWith("LABEL"))
                                {
                                    // Pairs each value attribute with a sibling named exactly
                                    // `<name>Label`, which is a case-sensitive XML lookup. For
                                    // `pressure="2.5"` with `pressureLabel="Pressure"`, an
                                    // indented row "Pressure" / "2.5" is added; without a
                                    // non-empty label, the attribute is not shown.
                                    string label = e.GetAttribute(a.Name + "Label");
                                    if (label != "")
                                    {
                                        resultElement = new ElementResult("Result" + counter++, "\t\t\t\t\t\t" + label, a.Value);
                                        resultElement.Synchronized = true;
                                 
                                        npTestStepinfo.Items.Add(resultElement);
                                    }
                                }

                            }
                        }
                        // Ends each reported step with a blank row, which also keeps the steps
                        // apart visually.
                        npTestStepinfo.Items.Add(new ElementResult("ResultEmptyLine" + counter.ToString(), " ", " ") { Synchronized = true });
                        // If several `silCheck` elements are reported, the last one decides. A
                        // result of 2 marks the SIL test as stopped; 1 or any other non-zero value
                        // clears the flag.
                        if (e.Name == "silCheck")
                            silTestStopped = resultValue == 2;

                    }
                }

                // ####### Failure #########################################
                XmlElement bitInfo = (XmlElement)xmlDoc.SelectSingleNode("./DeviceTest/FunctionTests/stateSignal");
                // `stateSignal` is read as a child of `FunctionTests`. Both attributes must parse
                // as integers here, even though the element is also visited by the step loop
                // above.
                int deviceState = int.Parse(bitInfo.GetAttribute("deviceState"));
                int namurState = int.Parse(bitInfo.GetAttribute("namurState"));

                NavPage npTestStepinfo2 = new NavPage();
                npTestStepinfo2.Name = "DeviceTestStepFailure";
                npTestStepinfo2.Text = dictionary.Text("DevA_sId_190110_074148") + ":";// "Test Step Failure:";
                npTestStepinfo2.AddPageBreak = true;
                npTestStepinfo2.TabPosPercent = 75;
                nav.Items.Add(npTestStepinfo2);
                // Failure rows restart numbering at 0; their `Failure` prefix keeps them apart
                // from the `Result` rows.
                counter = 0;

                // Becomes true once any failure entry has a Value other than "0" or "1", and then
                // adds the closing information page at the end.
                bool commentNState = false;
                string testFailureDescription = "";
                int failureColor = colorGray;
                // Rows go directly into the failure page until the first `InfoText` change opens a
                // child group page.
                NavPage npCurrentFailure = npTestStepinfo2; 

                element = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/Failure");
                // As with the function tests, every child of `Failure` must be an element for the
                // cast to succeed.
                foreach (XmlElement e in element.ChildNodes)
                {

                    // Reset for every entry so an unknown Value shows gray rather than the
                    // previous entry's colour.
                    failureColor = colorGray;
                    if (e.GetAttribute("Value") == "1")
                    {
                        value = offlineWarningSuccessFull;
                        failureColor = green;
                    }
                    else if (e.GetAttribute("Value") == "0")
                    {
                        value = offlineWarningNotSuccessFull;
                        failureColor = red;
                    }
                    else
                    {
                        commentNState = true;
                        value = "-";
                    }

                    // Groups consecutive entries by `InfoText`, and a new underlined child page
                    // starts on each change. Entries A, A, B give two groups, while A, B, A gives
                    // three. Leading entries with an empty `InfoText` equal the initial "" and
                    // land directly on the failure page.
                    if (e.GetAttribute("InfoText") != testFailureDescription)
                    {
                        
                        NavPage npInfo2 = new NavPage();
                        npInfo2.Name = "DeviceTestInfo" + testFailureDescription;
                        npInfo2.Text = "\r\n" + dictionary.Text(e.GetAttribute("InfoText"));
                        npInfo2.TabPosPercent = 75;
                        npInfo2.Underlined = true;
                        npCurrentFailure = npInfo2;
                        npTestStepinfo2.ChildNavPages.Add(npInfo2);
                        testFailureDescription = e.GetAttribute("InfoText");
                    }
                    // Joins verdict, tab-indented state number and description, and `TrimEnd`
                    // drops the trailing breaks when both are empty. For example, Value "2" with
                    // no `StateNo` or `StateDescription` yields just "-".
                    string ResultValue = (value + "\r\n\t\t\t\t\t" + e.GetAttribute("StateNo") + "\r\n\r\n" + e.GetAttribute("StateDescription")).TrimEnd();
                    // The caption is the dictionary text looked up with the entry's `TextId`
                    // attribute. The counter increment means a row `FailureN` is followed by
                    // `FailureEmptyLine(N+1)`.
                    resultElement = new ElementResult("Failure" + counter++, dictionary.Text(e.GetAttribute("TextId")), ResultValue);
                    resultElement.SymbolColorArgb = failureColor;
                    resultElement.Synchronized = true;
                    npCurrentFailure.Items.Add(resultElement);
                    npCurrentFailure.Items.Add(new ElementResult("FailureEmptyLine" + counter.ToString(), " ", " ") { Synchronized = true });
                }



                // The SIL block is added only for SIL documentation. It is placed as a child group
                // after the failure groups and before the NAMUR/status group.
                if (silTest)
                {
                  
                    NavPage npInfo3 = new NavPage();
                    npInfo3.Name = "SilTestInfo" + testFailureDescription;
                    npInfo3.Text = "\r\n" + dictionary.Text("DevA_sId_190311_160740");
                    npInfo3.TabPosPercent = 75;
                    npInfo3.Underlined = true;
                    npTestStepinfo2.ChildNavPages.Add(npInfo3);

                    // The verdict depends only on the `silCheck` step result: 2 gives failed in
                    // red, while a non-2 result or no reported `silCheck` gives passed in green.
                    if (silTestStopped)
                    {
                        value = offlineWarningNotSuccessFull;
                        failureColor = red;
                    }
                    else
                    {
                        value = offlineWarningSuccessFull;
                        failureColor = green;
                    }

                    resultElement = new ElementResult("Failure" + counter++, dictionary.Text("DevA_sId_190320_073220")/*Prooftest*/, value);
                    resultElement.SymbolColorArgb = failureColor;
                    resultElement.Synchronized = true;
                    npInfo3.Items.Add(resultElement);
                    // The extra instruction row is added only in the stopped case and shares its
                    // red colour.
                    if (silTestStopped)
                    {
                        resultElement = new ElementResult("Failure" + counter++, "\n" + dictionary.Text("DevA_sId_190313_065842")/*Safety action according to project engineering manual or user manual.*/, " ");
                        resultElement.SymbolColorArgb = failureColor;
                        resultElement.Synchronized = true;
                        npInfo3.Items.Add(resultElement);
                    }

                    npInfo3.Items.Add(new ElementResult("FailureEmptyLine" + counter.ToString(), " ", " ") { Synchronized = true });
                }

                // Namur and Status
                NavPage npInfo = new NavPage();
                // The NAMUR/status group is always appended last among the failure child pages,
                // for both SIL and non-SIL documents.
                npInfo.Name = "DeviceTestInfo" + testFailureDescription;
                npInfo.Text = "\r\n" + dictionary.Text("DevA_sId_190311_084117");
                npInfo.TabPosPercent = 75;
                npInfo.Underlined = true;
                npTestStepinfo2.ChildNavPages.Add(npInfo);

                failureColor = colorGray;
                // A fault needs both a non-zero device state and NAMUR state 4; every other
                // combination reports passed. For example, deviceState 3 and namurState 4 with
                // `addFailure` "0" gives passed in green, or "-" in gray on platform "P3"; any
                // other `addFailure` value gives failed in red.
                if ((deviceState != 0) && (namurState == 4))
                {
                    if (addFailure == "0")
                    {
                        // P3:Keine Bit abfrage Ergenis wird auf Grau gesetzt.
                        if (context.Plattform == "P3") 
                        {
                            value = "-";
                            failureColor = colorGray;
                        }
                        else
                        {
                            value = offlineWarningSuccessFull;
                            failureColor = green;
                        }
                    }
                    else
                    {
                        value = offlineWarningNotSuccessFull;
                        failureColor = red;
                    }
                }
                else
                {
                    value = offlineWarningSuccessFull;
                    failureColor = green;
                }

                // Only when `addFailure` is not exactly "0" is its text appended, on an indented
                // second line, after the verdict. A missing attribute reads as "", so it takes
                // this path.
                if (addFailure == "0")
                {
                    resultElement = new ElementResult("Failure" + counter++, dictionary.Text("DevA_sId_190311_084835")/*Text of Message:*/, value);
                }
                else
                {
                    resultElement = new ElementResult("Failure" + counter++, dictionary.Text("DevA_sId_190311_084835")/*Text of Message:*/, value + "\r\n\t\t\t\t\t" + addFailure);
                }
                
                resultElement.SymbolColorArgb = failureColor;
                resultElement.Synchronized = true;
                npInfo.Items.Add(resultElement);
                npInfo.Items.Add(new ElementResult("FailureEmptyLine" + counter.ToString(), " ", " ") { Synchronized = true });


                // Appends a trailing top-level page with two spacer rows and two dictionary texts,
                // shown only when an undetermined failure entry was seen.
                if (commentNState)
                {
                    NavPage npTestStepinfo3 = new NavPage();
                    npTestStepinfo3.Name = "npTestStepinfo2";
                    npTestStepinfo3.Text = " ";
                    npTestStepinfo3.TabPosPercent = 75;
                    nav.Items.Add(npTestStepinfo3);
                    resultElement = new ElementResult("ResultSpace", " ", " ");
                    resultElement.Synchronized = true;
                    npTestStepinfo3.Items.Add(resultElement);
                    resultElement = new ElementResult("ResultSpace1", " ", " ");
                    resultElement.Synchronized = true;
                    npTestStepinfo3.Items.Add(resultElement);
                    resultElement = new ElementResult("Info1", dictionary.Text("DevA_sId_181128_141455"), " ");
                    resultElement.Synchronized = true;
                    npTestStepinfo3.Items.Add(resultElement);
                    resultElement = new ElementResult("Info2", dictionary.Text("DevA_sId_181128_141508"), " ");
                    resultElement.Synchronized = true;
                    npTestStepinfo3.Items.Add(resultElement);


                }
            }
            catch (Exception ex)
            {
                // Errors are only traced, not rethrown, so callers get no signal beyond the
                // incomplete `nav`.
                Trace.WriteLine("# GenerateDiagnosisDocumentation Error: " + ex.Message, "Documentation");

                string ss = ex.Message;
            }

        }

        /// <summary>
        /// Create documentation for WHG Proof Test
        /// </summary>
        /// <param name="xmlDoc">XmlDocument which contain all test values</param>
        /// <param name="documentType">Type of documentation</param>
        public void GenerateWhgProofTestDocumentation(XmlDocument xmlDoc,DocumentType documentType)
        {
            // Any exception ends generation here too, leaving `nav` with the pages built so far.
            try
            {
                PrintDetails printDetails = new PrintDetails();
                // Unlike the metrology method, there is no SIL branch: the headline is fixed, and
                // the same root attributes are read with the same parse rules.
                printDetails.Headline = dictionary.Text("devC_sId_200608_140624");//WHG-Proof
                printDetails.DocumentType = documentType.ToString();
                printDetails.PrintDeviceData = true;

                string successFull = dictionary.Text("DevA_sId_180927_072529") + "\t\t" + dictionary.Text("DevB_sId_510");
                string notsuccessFull = dictionary.Text("DevA_sId_180927_072631") + "\t\t" + dictionary.Text("DevA_sId_180926_111456");

                string offlineWarningSuccessFull = dictionary.Text("DevA_sId_180927_072529") + "\t\t" + dictionary.Text("5");
                string offlineWarningNotSuccessFull = dictionary.Text("DevA_sId_180927_072631") + "\t\t" + dictionary.Text("149");

                int green = System.Drawing.Color.MediumSeaGreen.ToArgb();
                int red = System.Drawing.Color.Red.ToArgb();
                int colorGray = 0;

                XmlElement element;
                XmlElement elementRoot = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest");

                string deviceName = elementRoot.GetAttribute("deviceName");
                string tag = elementRoot.GetAttribute("deviceTag");
                string serialnumber = elementRoot.GetAttribute("serialnumber");
                string firmware = elementRoot.GetAttribute("firmwareVersionAscii");
                string date = elementRoot.GetAttribute("testdate");
                string addFailure = elementRoot.GetAttribute("addFailure");
                int resultValue = int.Parse(elementRoot.GetAttribute("result"));
                string comment = elementRoot.GetAttribute("comment");
                printDetails.DeviceTag = tag;
                printDetails.SerialNr = serialnumber;

                nav = new Navigation();

                WriteNoDeviceData(printDetails); //Tag und Seriennummer

                // ####### Device Test Info #########################################
                ElementResult resultElement;
                // Create navigation for the next page
                NavPage np = new NavPage();
                np.Name = "DeviceTestInfo";
                np.Text = dictionary.Text("sId_1") + ":";//Device Information:
                nav.Items.Add(np); // Tag ,Seriennummer,Geräteart,Firmware
                resultElement = new ElementResult("DeviceName", dictionary.Text("28"), deviceName);//Device Name:
                resultElement.Synchronized = true;
                np.Items.Add(resultElement);
                resultElement = new ElementResult("DeviceTag", dictionary.Text("devB_sId_235"), tag);//Device Tag:
                resultElement.Synchronized = true;
                np.Items.Add(resultElement);
                resultElement = new ElementResult("Serialnumber", dictionary.Text("1099"), serialnumber);//Serialnumber:
                resultElement.Synchronized = true;
                np.Items.Add(resultElement);
                resultElement = new ElementResult("Version", dictionary.Text("2223"), firmware); //Firmware Version:
                resultElement.Synchronized = true;
                np.Items.Add(resultElement);

                // ####### DeviceTestComment #########################################
                NavPage npComment = new NavPage();
                npComment.Name = "DeviceTestComment";
                npComment.Text = dictionary.Text("25") + ":";//Comment:
                nav.Items.Add(npComment);
                if (String.IsNullOrEmpty(comment))
                    comment = "---";

                int oldLength = comment.Replace("\r\n", "\n").Replace("\r", "\n").Split(new[] { '\n' }).Length;
                int restLength = 8 - oldLength;
                if (restLength < 0)
                    restLength = 0;

                resultElement = new ElementResult("Comment", "", "");
                resultElement.Message = comment + String.Concat(Enumerable.Repeat("\r\n", restLength).ToArray());
                resultElement.Synchronized = true;
                npComment.Items.Add(resultElement);

                // ####### DeviceTestCompleteResult #########################################
                // Create navigation for the next page
                NavPage npTestInfo2 = new NavPage();
                npTestInfo2.Name = "DeviceTestCompleteResult";
                npTestInfo2.Text = dictionary.Text("DevA_sId_181004_155600") + ":";//Complete Test Result:;
                nav.Items.Add(npTestInfo2);

                // The overall verdict follows the same rule as in the metrology method: result 1
                // is success in green, and any other value is failure in red.
                string value = (resultValue == 1) ? successFull : notsuccessFull;
                resultElement = new ElementResult("ResultValue", dictionary.Text("devC_sId_200721_133752") /*WHG Proof Result*/, value);
                resultElement.Synchronized = true;
                resultElement.SymbolColorArgb = (resultValue == 1) ? green : red;
                npTestInfo2.Items.Add(resultElement);


                resultElement = new ElementResult("ResultDate", dictionary.Text("devB_sId_137")/*Date:*/, date);
                resultElement.Synchronized = true;
                npTestInfo2.Items.Add(resultElement);

                resultElement = new ElementResult("ResultSpace", " ", " ");
                resultElement.Synchronized = true;
                npTestInfo2.Items.Add(resultElement);

                // SignInsert
                resultElement = new ElementResult();
                resultElement.ArrayElements = new List<ArrayColumn>();
                ArrayColumn arrayColumn = new ArrayColumn();
                arrayColumn.Name = "SignDate";
                arrayColumn.Text = "\r\n\r\n\r\n\r\n";
                arrayColumn.Width = 20;
                ElementResult value2 = new ElementResult("SignDate2", "SignDate", dictionary.Text("devB_sId_137")/*Date:*/);
                arrayColumn.Rows.Add(value2);
                resultElement.ArrayElements.Add(arrayColumn);

                arrayColumn = new ArrayColumn();
                arrayColumn.Name = "SignTester";
                arrayColumn.Text = "\r\n\r\n\r\n";
                arrayColumn.Width = 40;
                value2 = new ElementResult("SignTester2", "SignTester", dictionary.Text("DevA_sId_181004_155639") /*Tester:*/ );
                arrayColumn.Rows.Add(value2);
                resultElement.ArrayElements.Add(arrayColumn);

                arrayColumn = new ArrayColumn();
                arrayColumn.Name = "SignValidator";
                arrayColumn.Text = "\r\n\r\n\r\n";
                arrayColumn.Width = 40;
                value2 = new ElementResult("SignValidator2", "SignValidator", dictionary.Text("DevA_sId_181004_155728") /*Validator:*/ );
                arrayColumn.Rows.Add(value2);
                resultElement.ArrayElements.Add(arrayColumn);

                npTestInfo2.Items.Add(resultElement);

                // ####### DeviceTestStepResult #########################################
                // Create navigation for the next page
                NavPage npTestStepinfo = new NavPage();
                npTestStepinfo.Name = "DeviceTestStepResult";
                npTestStepinfo.Text = dictionary.Text("DevA_sId_181005_071156") + ":";//Test Step Results:
                npTestStepinfo.AddPageBreak = true;
                npTestStepinfo.TabPosPercent = 75;
                nav.Items.Add(npTestStepinfo);
                int counter = 0;

                // ####### Each test #########################################
                element = (XmlElement)xmlDoc.SelectSingleNode("./DeviceTest/FunctionTests");

                // Unlike the metrology loop, every step is listed whatever its result. Its shown
                // value is the `resultText` attribute prefixed with a space, and no colour is set.
                foreach (XmlElement e in element.ChildNodes)
                {
                    resultElement = new ElementResult("Result" + counter++, e.GetAttribute("label"), " " + e.GetAttribute("resultText"));
                    resultElement.Synchronized = true;
            
                    npTestStepinfo.Items.Add(resultElement);
                    npTestStepinfo.Items.Add(new ElementResult("ResultEmptyLine" + counter.ToString(), " ", " ") { Synchronized = true });

                    // Each step's child elements are sub-steps. A sub-step with a non-empty
                    // `label` gets its own indented row, and its attributes are then paired with
                    // their `Label` siblings as in the metrology method. Every added row is
                    // followed by a blank row.
                    foreach (XmlElement sub in e.ChildNodes)
                    {
                        if (sub.GetAttribute("label") != "")
                        {
                            // *** teilpunkte
                            resultElement = new ElementResult("Result" + counter++, "\t\t\t\t\t\t" + sub.GetAttribute("label"), " " + sub.GetAttribute("resultText"));
                            resultElement.Synchronized = true;

                            npTestStepinfo.Items.Add(resultElement);
                            npTestStepinfo.Items.Add(new ElementResult("ResultEmptyLine" + counter.ToString(), " ", " ") { Synchronized = true });
                        }

                        foreach (XmlAttribute a in sub.Attributes)
                        {
                            string name = a.Name.ToUpper(CultureInfo.InvariantCulture);
                            // `RESULTTEXT` is excluded alongside `RESULT` and `LABEL`, because the
                            // result text is already shown on the sub-step row itself.
                            if (!name.Equals("RESULT") && !name.Equals("RESULTTEXT") && !name.Equals("LABEL"))
                            {
                                if (!name.EndsWith("LABEL"))
                                {// unterpunkte
                                    string label = sub.GetAttribute(a.Name + "Label");
                                    if (label != "")
                                    {
                                        resultElement = new ElementResult("Result" + counter++, "\t\t\t\t\t\t" + label, a.Value);
                                        resultElement.Synchronized = true;

                                        npTestStepinfo.Items.Add(resultElement);
                                        npTestStepinfo.Items.Add(new ElementResult("ResultEmptyLine" + counter.ToString(), " ", " ") { Synchronized = true });
                                    }
                                }

                            }
                        }
                    }
                }

                NavPage npTestStepinfo2 = new NavPage();
                npTestStepinfo2.Name = "DeviceTestStepFailure";
                npTestStepinfo2.Text = dictionary.Text("DevA_sId_190110_074148") + ":";// "Test Step Failure:";
                npTestStepinfo2.AddPageBreak = true;
                npTestStepinfo2.TabPosPercent = 75;
                nav.Items.Add(npTestStepinfo2);
                // Failure numbering restarts at 0; the grouping by consecutive `InfoText` works
                // exactly as in the metrology method.
                counter = 0;

                string testFailureDescription = "";
                int failureColor = colorGray;
                NavPage npCurrentFailure = npTestStepinfo2;
                element = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/Failure");
                foreach (XmlElement e in element.ChildNodes)
                {

                    failureColor = colorGray;
                    if (e.GetAttribute("Value") == "1")
                    {
                        value = offlineWarningSuccessFull;
                        failureColor = green;
                    }
                    else if (e.GetAttribute("Value") == "0")
                    {
                        value = offlineWarningNotSuccessFull;
                        failureColor = red;
                    }
                    else
                    {
                        // An unknown Value shows "-" in gray; no closing information page is
                        // tracked or added in this method.
                        value = "-";
                    }

                    if (e.GetAttribute("InfoText") != testFailureDescription)
                    {
                        
                        NavPage npInfo2 = new NavPage();
                        npInfo2.Name = "DeviceTestInfo" + testFailureDescription;
                        npInfo2.Text = "\r\n" + dictionary.Text(e.GetAttribute("InfoText"));
                        npInfo2.TabPosPercent = 75;
                        npInfo2.Underlined = true;
                        npCurrentFailure = npInfo2;
                        npTestStepinfo2.ChildNavPages.Add(npInfo2);
                        testFailureDescription = e.GetAttribute("InfoText");
                    }
                    string ResultValue = (value + "\r\n\t\t\t\t\t" + e.GetAttribute("StateNo") + "\r\n\r\n" + e.GetAttribute("StateDescription")).TrimEnd();
                    resultElement = new ElementResult("Failure" + counter++, dictionary.Text(e.GetAttribute("TextId")), ResultValue);
                    resultElement.SymbolColorArgb = failureColor;
                    resultElement.Synchronized = true;
                    npCurrentFailure.Items.Add(resultElement);
                    npCurrentFailure.Items.Add(new ElementResult("FailureEmptyLine" + counter.ToString(), " ", " ") { Synchronized = true });
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("# GenerateDiagnosisDocumentation Error: " + ex.Message, "Documentation");

                string ss = ex.Message;
            }

        }


        /// <summary>
        /// Create documentation for metrology V3
        /// </summary>
        /// <param name="arg">DtmMethodArguments from GetDeviceTestResults method</param>
        public void GenerateMetrologyDocumentation(DtmMethodArgument arg)
        {
            // A null argument leaves `nav` untouched, so the navigation from any earlier call
            // stays in place.
            if (arg == null)
                return;

            // `nav` is replaced wholesale by whatever the device-test builder returns for this
            // argument.
            nav = Reports.DeviceTest.GenerateDeviceTestNavigation(arg);

        }

        /// <summary>
        /// Create documentation for SIL Lock
        /// </summary>
        /// <param name="arg">DtmMethodArguments from GetDeviceTestResults method</param>
        public void GenerateSilLockDocumentation(DtmMethodArgument arg)
        {
            if (arg == null)
                return;


            // Besides the argument, the shared `pictureGenerator` is handed to the builder.
            nav = SilLockDocumentation.GenerateSilLockNavigation(arg, pictureGenerator);
        }


        /// <summary>
        /// Create documentation for SIL Setup
        /// </summary>
        /// <param name="arg">DtmMethodArguments from GetDeviceTestResults method</param>
        public void GenerateSilSetupDocumentation(DtmMethodArgument arg)
        {
            if (arg == null)
                return;

            // Like the SIL lock variant, this passes `pictureGenerator` along and replaces `nav`
            // with the returned navigation.
            nav = SetupTest.GenerateSetupTestNavigation(arg, pictureGenerator);
        }

        /// <summary>
        /// Create documentation for ProofTest
        /// </summary>
        /// <param name="arg">DtmMethodArguments from GetDeviceTestResults method</param>
        [ExportedMethod("GenerateProofTestNavigation","PostPageProofTestDocumentationP4")]
        public void GenerateProofTestDocumentation(DtmMethodArgument arg)
        {
            if (arg == null)
                return;

            // Unlike the two SIL variants, no `pictureGenerator` is passed; the returned
            // navigation replaces `nav`.
            nav = ProofTest.GenerateProofTestNavigation(arg);

        }

        
    }
}
