/*
 * Runs the last step of a device test assistant: it starts the test, shows the results, collects
 * an optional comment and writes a PDF report. initPage puts an empty DeviceTestInfo record into
 * navigator.AssistData and calls onAction("metrologyTest"). The outcome comes back later through
 * CallbackMessage. A successful test result fills rtBoxInfo with a pass/fail summary and builds
 * xmlPrintDoc, then addTestDetails appends Failure entries to that document. For Point2x devices
 * the summary and document come instead from getProoftestInfo and setProofTestXml. Separate
 * dynamicValues callbacks cache devStateAscii for that path. ValidatePage puts the comment into
 * xmlPrintDoc and calls Print, so xmlPrintDoc must already have been built by a successful test
 * callback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Controls;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.PictureGeneration;
using static ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.LocalTimeEvents;
using System.IO;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>final page of the metrology assistant: runs the device test, displays the results and prints the test report</summary>
    public class SetupAssistFinalPageP4 : AssistentPageBase
    {
        private Panel panel1;
        private sgNote sgNotePrint;
        /// <summary>
        /// Last device status text from a successful dynamicValues callback. It stays null until
        /// one arrives, and getProoftestInfo then passes "" in its place.
        /// </summary>
        private string devStateAscii;
        /// <summary>
        /// Set only in initPage, when the assistant type is exactly "StartSilMetrologyAssistent".
        /// It selects the header texts, the "SIL" change id sent with the test action, and the
        /// report name and document type in Print. It is also passed to
        /// GenerateMetrologieDocumentation.
        /// </summary>
        private bool silTest = false;
        /// <summary>
        /// Report data for Print. It is built in CallbackMessage or setProofTestXml, then extended
        /// by addTestDetails and ValidatePage, and stays null until a successful test result has
        /// been handled.
        /// </summary>
        private XmlDocument xmlPrintDoc;
        private RTBox rtBoxInfo;
        private RichTextBox rtBoxComment;
        private Label lblComment;
        /// <summary>
        /// rtBoxComment_TextChanged writes this value back into the box when an edit would exceed
        /// the line limit.
        /// </summary>
        private string oldComment = "";    // Variable zum speichern des Ausgelesenen Kommentars
        private System.ComponentModel.Container components = null;

        private enum States : int { uninitialized, connecting, download, ready, error }

        /// <summary>Form constructor</summary>
        public SetupAssistFinalPageP4()
        {
            // Creates the controls before initPage, which clears and configures them.
            InitializeComponent();
        }

        /// <summary>initialising page data</summary>
        protected override bool initPage()
        {
            // Min size of page
            minimumSize = new Size(700, 490);

            // hide header area
            panelPicture.Height = 0;

            // Seeds AssistData with a DeviceTestInfo element whose orderCode and comment are
            // empty. The non-Point2x result branch in CallbackMessage reads both attributes back
            // from AssistData and copies them onto the report root.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml("<DeviceTestInfo/>");
            XmlElement xeChild = (XmlElement)xmlDoc.SelectSingleNode("DeviceTestInfo");
            xeChild.SetAttribute("orderCode", "");
            xeChild.SetAttribute("comment", "");
            navigator.AssistData = xmlDoc.InnerXml.ToString();

            // Plain case-sensitive string comparison, so any other assistant type leaves silTest
            // false.
            if (navigator.AssistentType == "StartSilMetrologyAssistent")
                silTest = true;

            string tab = "\t";

            // Info
            rtBoxInfo.Clear();
            rtBoxInfo.BackColor = System.Drawing.SystemColors.Control;
            rtBoxInfo.AutoScroll = true;
            RtSection section;

            // Placeholder heading shown only for the SIL variant while the test runs.
            // CallbackMessage clears rtBoxInfo before writing results.
            if (silTest)
            {
                section = rtBoxInfo.Add(tab + arg.Dictionary.Text("FentaTia_sId_190318_163540"), "3000");
                section.FontSize = 12;
            }

            // check sgNote
            string FileName = arg.Context.SpecificFunctionContext.StartOptions.ServiceRecordPath;
            // The note names the service record folder that Print writes into. It stays hidden
            // until the non-Point2x result branch shows it.
            sgNotePrint.Label = arg.Dictionary.Text("FentaTia_sId_210331_110253", FileName);
            sgNotePrint.Visible = false;

            rtBoxInfo.RefreshText();

            // The comment caption and box start hidden and empty. CallbackMessage shows them after
            // a successful test result.
            lblComment.Text = arg.Dictionary.Text("FentaTia_sId_210326_125917");
            lblComment.Visible = false;
            rtBoxComment.Clear();
            rtBoxComment.Visible = false;

            // Navigation is locked in both directions for devices other than Point2x, until a
            // successful result unlocks it. Point2x devices are not locked here, and
            // getProoftestInfo unlocks navigation after its summary as well.
            if (!P3Functions.IsPoint2x(arg.Context.DeviceTypeId))
            {
                navigator.BlockStepForward = true;
                navigator.BlockStepBack = true;
            }

            // Starts the device test. The answer arrives asynchronously in CallbackMessage, and
            // the retValues string filled here is not read.
            string changeIds = "";
            if (silTest) changeIds = "SIL";
            string retValues = "";
            onAction("metrologyTest", changeIds, ref retValues);

            return true;

        }


        /// <summary>validate data on button click</summary>
        public override bool ValidatePage()
        {
            // An empty box leaves the comment attribute untouched. For non-Point2x reports that
            // attribute already holds the comment copied from AssistData, while setProofTestXml
            // reports have none.
            if (rtBoxComment.Text != "")
            {
                // Relies on xmlPrintDoc having a DeviceTest root, which is only true after a
                // successful test result.
                XmlElement xeChild = (XmlElement)xmlPrintDoc.SelectSingleNode("DeviceTest");
                xeChild.SetAttribute("comment", rtBoxComment.Text);
            }

            // The page always reports itself valid, even when Print stops early or shows a failure
            // message.
            Print();

            return true;
        }


        /// <summary>evaluate results</summary>
        public override string CallbackMessage(string messageType, object messageData)
        {
            // Only CommServiceResult messages are handled, and the method returns "1" for every
            // message.
            if (messageData is CommServiceResult)
            {
                CommServiceResult csr = (messageData as CommServiceResult);
                // Both the metrology test job and the SIL proof test job deliver an XML string
                // with a DeviceTest root in SpecificData.
                if (csr.JobType == CommJob.JobTypes.metrologyTestP3.ToString() || csr.JobType == CommJob.JobTypes.silProofTest.ToString())
                {
                    // Lese Einstellungen
                    XmlDocument xmlDoc = new XmlDocument();
                    // The document is parsed before Success is checked, so SpecificData must be
                    // XML even for a failed job.
                    xmlDoc.LoadXml(csr.SpecificData as string);

                    // Updating of values depends on read result
                    if (csr.Success != 1)
                    {
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("FentaTia_sId_180926_102907"));
                    }
                    else
                    {
                        string tab = "\t";
                        string row = "\n";
                        int fontSize = 10;

                        string sOk = arg.Dictionary.Text("FentaTia_sId_180927_072529");
                        string sError = arg.Dictionary.Text("FentaTia_sId_180927_072631");
                        string sResult = sOk;

                        //Header
                        rtBoxInfo.Clear();
                        RtSection rtSection;
                        // The heading text depends on whether this is the SIL variant.
                        if (silTest)
                            rtSection = rtBoxInfo.Add(tab + arg.Dictionary.Text("FentaTia_sId_190311_160424") + row, "600");
                        else
                            rtSection = rtBoxInfo.Add(tab + arg.Dictionary.Text("FentaTia_sId_181127_140734") + row, "600");
                        rtSection.FontSize = fontSize;

                        string proofState = "";
                        XmlElement xeChild = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest");
                        // The root result attribute is the overall verdict, where 1 means passed.
                        // int.Parse throws if the attribute is missing or not a number.
                        int iResult = int.Parse(xeChild.GetAttribute("result"));

                        // Point2x devices get their own summary and report. getProoftestInfo
                        // clears rtBoxInfo again, so the heading just added is replaced by its own
                        // heading.
                        if (P3Functions.IsPoint2x(arg.Context.DeviceTypeId))
                        {
                            getProoftestInfo(iResult, xeChild);
                        }
                        else
                        {
                            // Result:
                            if (iResult == 1)
                                proofState = arg.Dictionary.Text("Torberio_sId_510");
                            else
                                proofState = arg.Dictionary.Text("FentaTia_sId_180926_111456");

                            rtSection = rtBoxInfo.Add(row + tab + proofState + row, "900");
                            rtSection.FontSize = fontSize;
                            rtSection = rtBoxInfo.Add(row + row + tab + arg.Dictionary.Text("FentaTia_sId_180927_065655"), "600");
                            rtSection.FontSize = fontSize;

                            // FunctionTest
                            xeChild = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest/FunctionTests");
                            // Each child of FunctionTests becomes one line. Result 0 is skipped, 1
                            // shows the OK text and any other value the error text; for example,
                            // result="2" gives the error text followed by that test's label.
                            foreach (XmlElement xeTest in xeChild.ChildNodes)
                            {
                                iResult = int.Parse(xeTest.GetAttribute("result"));
                                if (iResult != 0)
                                {
                                    sResult = iResult == 1 ? sOk : sError;
                                    rtSection = rtBoxInfo.Add(row + row + tab + sResult + " " + xeTest.GetAttribute("label"), "900");
                                    rtSection.FontSize = fontSize;
                                }
                            }
                            // Once the results are shown, the path note becomes visible,
                            // navigation is unlocked and the base class is told that data changed.
                            rtBoxInfo.RefreshText();
                            sgNotePrint.Visible = true;
                            navigator.BlockStepForward = false;
                            navigator.BlockStepBack = false;
                            this.onDataChanged();
                            
                            string sComment = "";
                            string sOrderCode = "";
                            // Reads the order code and comment seeded into AssistData by initPage,
                            // so that the report root carries them.
                            XmlDocument xmldoc = new XmlDocument();
                            xmldoc.LoadXml(navigator.AssistData);

                            if (xmldoc != null)
                            {
                                XmlElement xeChild1 = (XmlElement)xmldoc.SelectSingleNode("DeviceTestInfo");
                                sOrderCode = xeChild1.GetAttribute("orderCode");
                                sComment = xeChild1.GetAttribute("comment");
                            }

                            //Report
                            XmlElement xeChild2 = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest");
                            xeChild2.SetAttribute("orderCode", sOrderCode);
                            xeChild2.SetAttribute("comment", sComment);

                            // PdfPrint
                            xmlPrintDoc = new XmlDocument();
                            xmlPrintDoc.LoadXml(xmlDoc.InnerXml);

                        }
                        // Runs for both device kinds. addTestDetails needs xmlPrintDoc to hold
                        // DeviceTest/FunctionTests/stateSignal; the copied device result or
                        // setProofTestXml supplies it.
                        lblComment.Visible = true;
                        rtBoxComment.Visible = true;
                        addTestDetails();
                    }
                }
                // Periodic dynamic value results are used only to keep the latest device status
                // text for the Point2x report.
                if (csr.JobType == CommJob.JobTypes.dynamicValues.ToString())
                {
                    if (csr.Success == 1)
                    {
                        XmlElement xeDynValues = (csr.SpecificData as CsrDynValues).GetDynValues();

                        // Result: status
                        XmlElement xeChild = (XmlElement)xeDynValues.SelectSingleNode("DynVal[@name=\"DeviceStatusAscii_DeviceStatusAscii\"]");
                        if (xeChild != null)
                        {
                            string sStausAscii = xeChild.GetAttribute("valueStrFm");
                            if (devStateAscii != sStausAscii)
                            {
                                devStateAscii = sStausAscii;
                            }
                        }
                    }
                }
            }

            return "1";
        }

        /// <summary>
        /// Erzeugt aus StellPro IO und Statussignal Einträge im Prüfreport für V2+
        /// </summary>
        /// <param name="deviceTestResult">Ergebnis deer gesamten Prüfung</param>
        /// <param name="xeChild">Abschnitt mit den Prüfergebnisse batches aus StellPro für die Protokollausgabe</param>
        private void getProoftestInfo(int deviceTestResult, XmlElement xeChild)
        {
            // Builds the Point2x summary. The verdict combines three simulation variables with the
            // device's overall test result, and the method then replaces xmlPrintDoc with a newly
            // built report.
            RtSection rtSection;

            string tab = "\t";
            string row = "\n";
            int fontSize = 10;

            string sOk = arg.Dictionary.Text("FentaTia_sId_180927_072529");
            string sError = arg.Dictionary.Text("FentaTia_sId_180927_072631");
            string sResult = sOk;

            //Header
            rtBoxInfo.Clear();

            rtSection = rtBoxInfo.Add(tab + arg.Dictionary.Text("FentaTia_sId_200709_084428") + row, "600");
            rtSection.FontSize = fontSize;

            // Result
            bool simuStateResult = true;
            bool simuOutput1Result = true;
            bool simuOutput2Result = true;

            // Each simulation variable counts as passed only when its integer value is exactly 1.
            simuStateResult = arg.Variables.GetVariable("SimulationProoftestState").ValueInt == 1;                                              
            simuOutput1Result = arg.Variables.GetVariable("SimulationProoftestOutput1").ValueInt == 1;        

            // Output 2 is checked only when it is visible; otherwise it stays true and cannot fail
            // the verdict. For example, output1 = 1, state = 1, device result = 1 and output 2
            // hidden give the passed text.
            P3PointFunctions proofFunctions = new P3PointFunctions();
            if (proofFunctions.SwitchingOutput2AllVisible(arg))
                simuOutput2Result = arg.Variables.GetVariable("SimulationProoftestOutput2").ValueInt == 1;

            string res = "";
            // All four checks must hold for the passed text. If any one fails, the overall line
            // shows the failed text.
            if (simuOutput1Result && simuOutput2Result && simuStateResult && deviceTestResult == 1)
                res = arg.Dictionary.Text("Torberio_sId_510");
            else
                res = arg.Dictionary.Text("FentaTia_sId_180926_111456");

            rtSection = rtBoxInfo.Add(row + tab + res + row, "900");
            rtSection.FontSize = fontSize;
            rtSection = rtBoxInfo.Add(row + row + tab + arg.Dictionary.Text("FentaTia_sId_180927_065655"), "600");
            rtSection.FontSize = fontSize;


            //Simu 1
            sResult = simuOutput1Result ? sOk : sError;

            rtSection = rtBoxInfo.Add(row + row + tab + sResult + " " + arg.Dictionary.Text("FentaTia_sId_181108_151454"), "900");
            rtSection.FontSize = fontSize;

            // Simu 2
            if (proofFunctions.SwitchingOutput2AllVisible(arg))
            {
                sResult = simuOutput2Result ? sOk : sError;

                rtSection = rtBoxInfo.Add(row + row + tab + sResult + " " + arg.Dictionary.Text("FentaTia_sId_181108_151418"), "900");
                rtSection.FontSize = fontSize;
            }

            //Device state
            sResult = deviceTestResult == 1 ? sOk : sError;
            rtSection = rtBoxInfo.Add(row + row + tab + sResult + " " + arg.Dictionary.Text("FentaTia_sId_180926_072131"), "900");
            rtSection.FontSize = fontSize;

            sResult = simuStateResult ? sOk : sError;
            rtSection = rtBoxInfo.Add(row + row + tab + sResult + " " + arg.Dictionary.Text("FentaTia_sId_200703_135825"), "900");
            rtSection.FontSize = fontSize;

            rtBoxInfo.RefreshText();
            // Unlocks navigation and signals a data change, the same as the non-Point2x branch.
            navigator.BlockStepForward = false;
            navigator.BlockStepBack = false;
            this.onDataChanged();


            // PdfPrint
            xmlPrintDoc = setProofTestXml(simuOutput1Result, simuOutput2Result, simuStateResult, deviceTestResult == 1 ? true : false, devStateAscii == null ? "" : devStateAscii, xeChild);
        }



        /// <summary>
        /// Adds the test details of the newly measured and simulated Values compared to the formal request.
        /// </summary>
        private void addTestDetails()
        {

            // The namespace-specific helper decides which metrology states are valid and turns
            // state numbers into status ids.
            DtmMethodsBase methodsBase = DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);
            // Reads the device state number, the NAMUR category and the semicolon-separated list
            // of detailed state codes; for example, "12;345" becomes the two codes 12 and 345.
            XmlElement xmlElementMetroProof = (XmlElement)xmlPrintDoc.SelectSingleNode("DeviceTest/FunctionTests/stateSignal");
            int stateNo = int.Parse(xmlElementMetroProof.GetAttribute("deviceState"));
            int namurCode = int.Parse(xmlElementMetroProof.GetAttribute("namurState"));
            string[] detailedStateCodes = xmlElementMetroProof.GetAttribute("detailedState").Split(';');
            string[] additionalDetailedStates;

            string value = "";
            string stateNoValue = "";
            XmlElement xmlElementAction;
            MetrologieList metrologieList = new MetrologieList();
            MetrologieList.MetroItem[] items;

            // P3 and other platforms use different metrology list loaders and different fixed
            // lists of info text ids. Each id in the list becomes its own Failure element, in list
            // order.
            if (this.arg.Context.Plattform == "P3")
            {
                items = metrologieList.LoadListP3(this.arg.Context, true, null);
                additionalDetailedStates = new string[] { "ZZ_Generator_sId_20190305_132804_2", "ZZ_Generator_sId_20190305_132804_4", "ZZ_Generator_sId_20190305_132804_0",
                    "ZZ_Generator_sId_20190305_132804_12", "3502", "ZZ_Generator_sId_20190305_132804_21", "ZZ_Generator_sId_20190305_132804_24", "ZZ_Generator_sId_20190305_132804_3",
                    "ZZ_Generator_sId_20190305_132804_30", "ZZ_Generator_sId_20190312_120405_0", "ZZ_Generator_sId_20190305_132804_53", "ZZ_Generator_sId_20190305_132804_55", "Welsalio_sId_160824_090733",
                    "ZZ_Generator_sId_20190305_132804_64", "ZZ_Generator_sId_20190305_132804_82", "torberio_sId_241", "Welsalio_sId_160113_101752", "ZZ_Generator_sId_20190305_132804_7" };
            }
            else
            {
                items = metrologieList.LoadListPT(this.arg.Context, null);
                additionalDetailedStates = new string[] { "ZZ_Generator_sId_20190305_132804_0", "ZZ_Generator_sId_20190305_132804_4", "ZZ_Generator_sId_20190305_132804_3",
                    "ZZ_Generator_sId_20190312_113715_0", "3502", "3580", "ZZ_Generator_sId_20190312_113715_16" };
            }

            // For each info text id, a Failure element is appended to DeviceTest, and then every
            // valid metrology item with that same InfoText is examined.
            for (int i = 0; i < additionalDetailedStates.Length; i++)
            {
                XmlElement xmlElement = this.xmlPrintDoc.CreateElement("Failure");
                xmlElement.SetAttribute("TextId", additionalDetailedStates[i]);
                this.xmlPrintDoc.SelectSingleNode("DeviceTest").AppendChild(xmlElement);
                foreach (MetrologieList.MetroItem item in items)
                {
                    if (additionalDetailedStates[i] != item.InfoText || !item.IsValid)
                        continue;

                    // Items whose detailed state the helper does not accept are left out of the
                    // report.
                    if (methodsBase.IsValidMetrologieStateNo(arg, item.DetailedState))
                    {
                        // Value "1" is the default for an accepted item. Only NAMUR category 4 or
                        // 2 can change it: P3 raises it to "2" first, and a matching detailed code
                        // sets it to "0".
                        value = "1";
                        stateNoValue = "";

                        List<string> errorText = new List<string>();

                        if (namurCode == 4 || namurCode == 2) // ZB aus Kategorie Failure oder Warningausgabe
                        {
                            if (this.arg.Context.Plattform == "P3")
                                value = "2";

                            string sStateNo = methodsBase.GetStatusId(arg, stateNo, namurCode);

                            // An item's DetailedState is either a single code or a range written
                            // "low-high". For example, with range "100-199" and reported code 150,
                            // the value becomes "0" and StateNo becomes the status id.
                            string[] detailedStates = item.DetailedState.Split('-');
                            for (int ds = 0; ds < detailedStateCodes.Length; ds++)
                            {
                                // Codes already consumed by an earlier item are null and are
                                // skipped, so each reported code matches at most one item.
                                if (detailedStateCodes[ds] != null)
                                {
                                    int stateCode = int.Parse(detailedStateCodes[ds]);

                                    if (detailedStates.Length > 1)                                 // range of modification flag
                                    {
                                        if (stateCode >= int.Parse(detailedStates[0]) && stateCode <= int.Parse(detailedStates[1]))
                                        {
                                            value = "0";
                                            stateNoValue = sStateNo;
                                            // Consuming the code keeps it out of the addFailure
                                            // list built at the end.
                                            detailedStateCodes[ds] = null;
                                        }

                                    }
                                    else
                                    {
                                        if (stateCode == int.Parse(detailedStates[0]))
                                        {
                                            // A single-code match also looks up the device error
                                            // description. StateNo then becomes "status id (code)"
                                            // plus the error label, and StateDescription lists the
                                            // possible causes and remedies under two headings.
                                            ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceErrorCodes errorCodes = ZALVAREN.EddDtmSuite.Runtime.VariableHandling.LoadDeviceErrorCodes(arg.Context);
                                            ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceErrorCode errorCode = errorCodes.Items.GetItemByErrorCode(DtmMethodsBase.IntParse(detailedStateCodes[ds]));

                                            value = "0";
                                            stateNoValue = $"{sStateNo} ({detailedStateCodes[ds]})\t\t{errorCode.Label}";
                                            errorText.Add(arg.Dictionary.Text("FentaTia_sId_210205_065116"));  // Erste mögliche Ursache

                                            foreach (ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.ErrorTextContext item2 in errorCode.ReasonTexte)
                                                errorText.Add("- " + item2.Label);

                                            errorText.Add(arg.Dictionary.Text("FentaTia_sId_210205_131556"));  // Erste Abhilfemaßnahmen

                                            foreach (ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.ErrorTextContext item2 in errorCode.RemovalTexte)
                                                errorText.Add("- " + item2.Label);

                                            // Consuming the code keeps it out of the addFailure
                                            // list built at the end.
                                            detailedStateCodes[ds] = null;
                                        }
                                    }
                                }
                            }
                        }

                        // The element name is the DetailedState text itself. The attributes carry
                        // the match result for the report generator.
                        xmlElementAction = this.xmlPrintDoc.CreateElement(item.DetailedState.ToString());
                        xmlElementAction.SetAttribute("DetailedState", item.DetailedState.ToString());
                        xmlElementAction.SetAttribute("InfoText", item.InfoText);
                        xmlElementAction.SetAttribute("TextId", item.TextId);
                        xmlElementAction.SetAttribute("Value", value);
                        xmlElementAction.SetAttribute("StateNo", stateNoValue);
                        // Empty unless a single-code match filled the cause and remedy lines.
                        xmlElementAction.SetAttribute("StateDescription", string.Join("\n", errorText.ToArray()));
                        // SelectSingleNode returns the first DeviceTest/Failure element in
                        // document order.
                        this.xmlPrintDoc.SelectSingleNode("DeviceTest/Failure").AppendChild(xmlElementAction);
                    }
                }
            }

            // Every reported code that no item consumed is listed here, separated by semicolons;
            // for example, remaining codes 12, (consumed) and 7 give "12;7". The attribute is
            // empty when all codes were matched.
            XmlElement xmlElementoAdd = (XmlElement)xmlPrintDoc.SelectSingleNode("DeviceTest");
            xmlElementoAdd.SetAttribute("addFailure", "0");
            string diag = "";
            for (int i = 0; i < detailedStateCodes.Length; i++)
            {
                if (detailedStateCodes[i] != null)
                {
                    if (diag == "")
                        diag += detailedStateCodes[i];
                    else
                        diag += ";" + detailedStateCodes[i];
                }
            }

            xmlElementoAdd.SetAttribute("addFailure", diag);
        }



        /// <summary>
        /// print change list
        /// </summary>
        private void Print()
        {
            DtmMethodsBase methodsBase = DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);
            // If the service record folder cannot be accessed, the user sees a message and no
            // report is written.
            if (!arg.Context.SpecificFunctionContext.CheckServiceRecordPathAccess())
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("taltavio_sId_160223_095805"));     // If the directory is not accessible, you need to close the software.
                return;
            }

            // The file name is the serial number, the test kind and the current local time in
            // yyyy-MM-dd_HH-mm-ss form. For a non-SIL run with serial ABC, that is
            // "ABC_Devicetest_<time>.pdf".
            string deviceTag = arg.Variables.GetVariable("Serialnumber").ValueStr;
            string docTest = "Devicetest";
            DeviceDocumentation.Documentation.DocumentType docType = DeviceDocumentation.Documentation.DocumentType.SilProofTest;

            // The SIL variant uses the name "Prooftest" with DocumentType.DeviceTest. Otherwise
            // the name is "Devicetest" with DocumentType.SilProofTest.
            if (silTest)
            {
                docTest = "Prooftest";
                docType = DeviceDocumentation.Documentation.DocumentType.DeviceTest;
            }


            string fileName = string.Format("{0}_{1}_{2:yyyy-MM-dd_HH-mm-ss}.pdf", deviceTag, docTest, DateTime.Now);

            //get service record path from the addin and add the \\Service record subfolder
            string path = Path.Combine(arg.Context.SpecificFunctionContext.StartOptions.ServiceRecordPath, fileName);

            //create documentation and set parameters
            DeviceDocumentation.Documentation documentation = new DeviceDocumentation.Documentation();

            // Loads the device description data that the documentation environment needs to
            // resolve texts, lists and navigation.
            DeviceDescription.Transactions transactionData = VariableHandling.LoadTransactionData(arg.Context.DeviceTypeId, arg.Context);
            DeviceDescription.EventListLabels listTextPlaceholders = VariableHandling.LoadEventListLabels(arg.Context);
            SelectionLists selectionLists = VariableHandling.LoadEventListEnums(arg.Context);
            DeviceDescription.Pages pages = VariableHandling.LoadNavigationPages(arg.Context.DeviceTypeId, arg.Context);
            DeviceDescription.Treenodes nodes = VariableHandling.LoadNavigationNodesTree(arg.Context.DeviceTypeId, arg.Context);

            // Pfad für die Pictures gegen Überschreiben sichern
            SensorDocumentation.DtmPicturePath = arg.Context.DtmPicturePath;

            // Sets up the documentation with the current variables, parameters and dictionary, the
            // default print selection and the shared picture generator.
            documentation.SetEnvironmentDeviceDocumentation(
                                                arg.Variables,
                                                arg.ParameterList,
                                                transactionData,
                                                arg.Context,
                                                arg.Dictionary,
                                                pages,
                                                nodes,
                                                listTextPlaceholders,
                                                selectionLists,
                                                false,
                                                SensorDocumentation.PictureGenerator,
                                                PrintSelection.Default,
                                                null,
                                                null
                                                );

            // Point2x devices use the WHG proof test layout and all others the metrology layout;
            // both read xmlPrintDoc as built by this page.
            if (P3Functions.IsPoint2x(arg.Context.DeviceTypeId))
            {
                documentation.GenerateWhgProofTestDocumentation(xmlPrintDoc, docType);
            }
            else
            {
                documentation.GenerateMetrologieDocumentation(xmlPrintDoc, silTest, docType);
            }

            // The stream is disposed when the block ends. The viewer saves the document to the
            // path, and the tools import path is passed as the print command.
            using (Stream documenationStream = documentation.WriteDocumenationToStream())
            {
                string sPrintCmd = arg.Context.ToolsDataViewerImportPath;

                bool success = RunViewAndPrint.StartViewerAndSaveDocument(
                    documenationStream,
                    arg.Context.ViewerPath,
                    path,
                    sPrintCmd
                );

                // A failed view or save only shows an info box, and ValidatePage still returns
                // true.
                if (!success)
                {
                    arg.Context.SpecificFunctionContext.FdtInfoBox("Printing DTM failed");
                }
            }
        }

        /// <summary>
        /// Hooked to panelEdit.Resize in InitializeComponent, so the result text is repainted after
        /// the page is resized.
        /// </summary>
        private void panelEdit_Resize(object sender, EventArgs e)
        {
            // Refresh
            rtBoxInfo.Refresh();
        }

        /// <summary>
        /// setzt die Ergebnisse des Proof in das Xml, um den Prüfbericht zu erstellen
        /// </summary>
        /// <param name="simuOutput1Result"></param>
        /// <param name="simuOutput2Result"></param>
        /// <param name="simuStateResult"></param>
        /// <returns></returns>
        private XmlDocument setProofTestXml(bool simuOutput1Result, bool simuOutput2Result, bool simuStateResult, bool deviceTestResult, string simuStateNumber, XmlElement xeChildDeviceTest)
        {

            // Each pair is the pass or fail text followed by two tabs and a second dictionary
            // text. The pairs become the resultText values of the report rows.
            string resOK = arg.Dictionary.Text("FentaTia_sId_180927_072529") + "\t\t" + arg.Dictionary.Text("1");
            string resError = arg.Dictionary.Text("FentaTia_sId_180927_072631") + "\t\t" + arg.Dictionary.Text("2");

            string deviceTestResultOk = arg.Dictionary.Text("FentaTia_sId_180927_072529") + "\t\t" + arg.Dictionary.Text("Torberio_sId_510");
            string deviceTestResultError = arg.Dictionary.Text("FentaTia_sId_180927_072631") + "\t\t" + arg.Dictionary.Text("FentaTia_sId_180926_111456");


            // Used for the serial number source and to decide whether the output 2 row is added.
            DtmMethodsBase methodsBase = DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);
            XmlDocument xmlDoc = new XmlDocument();

            xmlDoc.LoadXml("<DeviceTest/>");

            XmlElement xeChild;
            XmlElement xeChild2;
            xeChild = (XmlElement)xmlDoc.SelectSingleNode("DeviceTest");
            // The root result is "1" only when all three simulations and the device result passed,
            // and "0" otherwise.
            xeChild.SetAttribute("result", (simuOutput1Result && simuOutput2Result && simuStateResult && deviceTestResult == true) ? "1" : "0");
            xeChild.SetAttribute("deviceName", arg.Variables.GetVariable("DeviceName").ValueStr);
            xeChild.SetAttribute("deviceTag", arg.Variables.GetVariable("DeviceTag").ValueStr);
            // The ASCII serial number replaces the plain variable when the helper reports that it
            // is available.
            string sSerialnumber = arg.Variables.GetVariable("Serialnumber").ValueStr;
            if (methodsBase.SerialnumberAsciiAvailable())
                sSerialnumber = arg.Variables.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr;
            xeChild.SetAttribute("serialnumber", sSerialnumber);
            // FMCW, Puls2x and Point2x devices read the firmware text from a different variable
            // than other devices.
            if (P3Functions.IsFmcw(arg.Context.DeviceTypeId) || P3Functions.IsPuls2x(arg.Context.DeviceTypeId) || P3Functions.IsPoint2x(arg.Context.DeviceTypeId))
                xeChild.SetAttribute("firmwareVersionAscii", arg.Variables.GetVariable("DeviceSoftwareVersionAscii_VersionInfoAscii").ValueStr);
            else
                xeChild.SetAttribute("firmwareVersionAscii", arg.Variables.GetVariable("FirmwareVersionAscii").ValueStr);

            // Function tests
            xeChild2 = xmlDoc.CreateElement("FunctionTests");
            // Every test row is a child element of FunctionTests, with a result child element
            // below it.
            xmlDoc.SelectSingleNode("DeviceTest").AppendChild(xeChild2);

            // *** drei Tests: SimuOutput1, SimuOutput2, SimuState ***

            // P3: SimuComplete
            xeChild = xmlDoc.CreateElement("simuComplete");
            // The simulation summary row.
            xeChild.SetAttribute("label", arg.Dictionary.Text("FentaTia_sId_181005_071156"));
            xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(xeChild);

            xeChild2 = xmlDoc.CreateElement("simuCompleteResult");
            xeChild2.SetAttribute("label", arg.Dictionary.Text("FentaTia_sId_200709_084428"));
            // Unlike the root result, this summary row ignores the device test result and uses
            // only the three simulations.
            xeChild2.SetAttribute("resultText", (simuOutput1Result && simuOutput2Result && simuStateResult) ? deviceTestResultOk : deviceTestResultError);
            xeChild.AppendChild(xeChild2);

            // Appending a node that is already a child moves it to the end, so FunctionTests still
            // holds a single simuComplete.
            xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(xeChild);


            // SimuOutput1
            xeChild = xmlDoc.CreateElement("simuOutput1");
            xeChild.SetAttribute("label", arg.Dictionary.Text("FentaTia_sId_181108_151454"));
            xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(xeChild);

            xeChild2 = xmlDoc.CreateElement("simuOutput1Result");
            xeChild2.SetAttribute("label", arg.Dictionary.Text("taltavio_sId_200721_130038"));
            xeChild2.SetAttribute("resultText", (simuOutput1Result) ? resOK : resError);
            xeChild.AppendChild(xeChild2);

            xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(xeChild);


            // SimuOutput2
            P3PointFunctions proofFunctions = methodsBase as P3PointFunctions;
            // The output 2 row is added only when the helper is a P3PointFunctions and reports
            // output 2 as visible; otherwise no row is written for it.
            if (proofFunctions == null ? false : proofFunctions.SwitchingOutput2AllVisible(arg))
            {
                xeChild = xmlDoc.CreateElement("simuOutput2");
                xeChild.SetAttribute("label", arg.Dictionary.Text("FentaTia_sId_181108_151418"));
                xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(xeChild);

                xeChild2 = xmlDoc.CreateElement("simuOutput2Result");
                xeChild2.SetAttribute("label", arg.Dictionary.Text("taltavio_sId_200721_130038"));
                xeChild2.SetAttribute("resultText", (simuOutput2Result) ? resOK : resError);
                xeChild.AppendChild(xeChild2);
                xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(xeChild);
            }


            // SimuState
            xeChild = xmlDoc.CreateElement("simuState");
            xeChild.SetAttribute("label", arg.Dictionary.Text("FentaTia_sId_200703_135825"));
            xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(xeChild);

            xeChild2 = xmlDoc.CreateElement("simuStateResult");
            xeChild2.SetAttribute("label", arg.Dictionary.Text("taltavio_sId_200721_125534"));
            xeChild2.SetAttribute("resultText", (simuStateResult) ? resOK : resError);
            // On a failed state simulation, the element just built is replaced by
            // simuStateResult2, which carries the cached device status text. Only that replacement
            // is appended.
            if (!simuStateResult)
            {
                xeChild2 = xmlDoc.CreateElement("simuStateResult2");
                xeChild2.SetAttribute("label", arg.Dictionary.Text("taltavio_sId_200721_130003"));
                xeChild2.SetAttribute("resultText", simuStateNumber);
            }
            xeChild.AppendChild(xeChild2);

            xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(xeChild);


            // Send documentation data
            XmlElement xmlElChild = (XmlElement)xeChildDeviceTest.SelectSingleNode("FunctionTests/electronicTemp");

            // electronicTemp
            xeChild = xmlDoc.CreateElement("electronicTemp");
            xeChild.SetAttribute("label", arg.Dictionary.Text("FentaTia_sId_180927_071301"));
            xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(xeChild);

            xeChild2 = xmlDoc.CreateElement("electronicTempResult");
            xeChild2.SetAttribute("result", "1");
            xeChild2.SetAttribute("maxValueLabel", xmlElChild.GetAttribute("maxValueLabel"));
            xeChild2.SetAttribute("minValueLabel", xmlElChild.GetAttribute("minValueLabel"));
            xeChild2.SetAttribute("maxValue", xmlElChild.GetAttribute("maxValue"));   // Warning: if this no longer undefined, please update condition where this key is checked!
            xeChild2.SetAttribute("minValue", xmlElChild.GetAttribute("minValue"));

            xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/electronicTemp").AppendChild(xeChild2);

            /* FIT13RuStK does not support frontEndTemp data -> skip when deviceTypeId is "1000024"... */

            if (arg.Context.DeviceTypeId != "1000024")
            {
                //frontEndTemp
                xmlElChild = (XmlElement)xeChildDeviceTest.SelectSingleNode("FunctionTests/frontEndTemp");
                // Same structure as the electronics temperature row.
                xeChild = xmlDoc.CreateElement("frontEndTemp");
                xeChild.SetAttribute("label", arg.Dictionary.Text("FentaTia_sId_201221_085345"));
                xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(xeChild);

                xeChild2 = xmlDoc.CreateElement("frontEndTempResult");
                xeChild2.SetAttribute("result", "1");
                xeChild2.SetAttribute("maxValueLabel", xmlElChild.GetAttribute("maxValueLabel"));
                xeChild2.SetAttribute("minValueLabel", xmlElChild.GetAttribute("minValueLabel"));
                xeChild2.SetAttribute("maxValue", xmlElChild.GetAttribute("maxValue"));   // Warning: if this no longer undefined, please update condition where this key is checked!
                xeChild2.SetAttribute("minValue", xmlElChild.GetAttribute("minValue"));

                xmlDoc.SelectSingleNode("DeviceTest/FunctionTests/frontEndTemp").AppendChild(xeChild2);
            }

            //deviceState
            xmlElChild = (XmlElement)xeChildDeviceTest.SelectSingleNode("FunctionTests/stateSignal");
            // The state signal is copied with result fixed at "2". addTestDetails reads
            // deviceState, namurState and detailedState from this element.
            xeChild = xmlDoc.CreateElement("stateSignal");
            xeChild.SetAttribute("result", "2");
            xeChild.SetAttribute("deviceState", xmlElChild.GetAttribute("deviceState"));
            xeChild.SetAttribute("namurState", xmlElChild.GetAttribute("namurState"));
            xeChild.SetAttribute("detailedState", xmlElChild.GetAttribute("detailedState"));
            xmlDoc.SelectSingleNode("DeviceTest/FunctionTests").AppendChild(xeChild);

            return xmlDoc;
        }

        /// <summary>
        /// Limits the comment to seven lines. Setting Text back raises this handler again with the
        /// restored text, which then becomes oldComment again. The designer also limits the box to
        /// 250 characters.
        /// </summary>
        private void rtBoxComment_TextChanged(object sender, EventArgs e)      // Kommentarfeld
        {
            // Zeige Meldung bei >7 Zeilen und lösche letzte Eingabe und setze Cursor an den Anfang, um den Text in die vorherige Zeile zu setzen und keinen leeren Text zu speichern
            if (rtBoxComment.Lines.Length > 7)
            {
                // For example, typing an eighth line restores the previous seven-line text and
                // shows a message.
                rtBoxComment.Text = oldComment;
                arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("FentaTia_sId_210325_083753"));
            }
            else
            {
                oldComment = rtBoxComment.Text;
            }
        }



        /// <summary>
        /// Designer layout. panel1 fills the edit area and holds the info box, the comment caption,
        /// the comment box and the path note. The comment box and resize handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
    		this.panel1 = new System.Windows.Forms.Panel();
    		this.lblComment = new System.Windows.Forms.Label();
    		this.rtBoxComment = new System.Windows.Forms.RichTextBox();
    		this.rtBoxInfo = new ZALVAREN.EddDtmSuite.Runtime.Controls.RTBox();
    		this.sgNotePrint = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
    		this.panelPicture.SuspendLayout();
    		this.panelEdit.SuspendLayout();
    		this.panelHeader.SuspendLayout();
    		this.panel1.SuspendLayout();
    		this.SuspendLayout();
    		// 
    		// panelPicture
    		// 
    		this.panelPicture.Size = new System.Drawing.Size(632, 48);
    		// 
    		// panelEdit
    		// 
    		this.panelEdit.Controls.Add(this.panel1);
    		this.panelEdit.Location = new System.Drawing.Point(0, 80);
    		this.panelEdit.Size = new System.Drawing.Size(632, 405);
    		this.panelEdit.Resize += new System.EventHandler(this.panelEdit_Resize);
    		// 
    		// panelHeader
    		// 
    		this.panelHeader.Size = new System.Drawing.Size(632, 32);
    		// 
    		// vvoProgressBar1
    		// 
    		this.vvoProgressBar1.Size = new System.Drawing.Size(632, 36);
    		// 
    		// panel1
    		// 
    		this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
    					| System.Windows.Forms.AnchorStyles.Left) 
    					| System.Windows.Forms.AnchorStyles.Right)));
    		this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
    		this.panel1.Controls.Add(this.lblComment);
    		this.panel1.Controls.Add(this.rtBoxComment);
    		this.panel1.Controls.Add(this.rtBoxInfo);
    		this.panel1.Controls.Add(this.sgNotePrint);
    		this.panel1.Location = new System.Drawing.Point(40, 32);
    		this.panel1.Name = "panel1";
    		this.panel1.Size = new System.Drawing.Size(552, 354);
    		this.panel1.TabIndex = 4;
    		// 
    		// lblComment
    		// 
    		this.lblComment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
    		this.lblComment.AutoSize = true;
    		this.lblComment.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    		this.lblComment.Location = new System.Drawing.Point(64, 164);
    		this.lblComment.Name = "lblComment";
    		this.lblComment.Size = new System.Drawing.Size(205, 16);
    		this.lblComment.TabIndex = 8;
    		this.lblComment.Text = "kommentar für die dokumentation";
    		// 
    		// rtBoxComment
    		// 
    		this.rtBoxComment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
    		this.rtBoxComment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
    		this.rtBoxComment.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    		this.rtBoxComment.Location = new System.Drawing.Point(82, 195);
    		this.rtBoxComment.MaxLength = 250;
    		this.rtBoxComment.Name = "rtBoxComment";
    		this.rtBoxComment.Size = new System.Drawing.Size(506, 91);
    		this.rtBoxComment.TabIndex = 7;
    		this.rtBoxComment.Text = "";
    		this.rtBoxComment.TextChanged += new System.EventHandler(this.rtBoxComment_TextChanged);
    		// 
    		// rtBoxInfo
    		// 
    		this.rtBoxInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
    					| System.Windows.Forms.AnchorStyles.Left) 
    					| System.Windows.Forms.AnchorStyles.Right)));
    		this.rtBoxInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    		this.rtBoxInfo.Location = new System.Drawing.Point(24, 16);
    		this.rtBoxInfo.MinimumSize = new System.Drawing.Size(512, 256);
    		this.rtBoxInfo.Name = "rtBoxInfo";
    		this.rtBoxInfo.Size = new System.Drawing.Size(512, 256);
    		this.rtBoxInfo.TabIndex = 6;
    		// 
    		// sgNotePrint
    		// 
    		this.sgNotePrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
    		this.sgNotePrint.BlockNo = null;
    		this.sgNotePrint.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
    		this.sgNotePrint.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    		this.sgNotePrint.HelpLink = null;
    		this.sgNotePrint.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
    		this.sgNotePrint.Label = null;
    		this.sgNotePrint.Location = new System.Drawing.Point(56, 301);
    		this.sgNotePrint.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
    		this.sgNotePrint.MeasValueStatusSymbolInfo = "";
    		this.sgNotePrint.Name = "sgNotePrint";
    		this.sgNotePrint.Size = new System.Drawing.Size(535, 48);
    		this.sgNotePrint.State = ZALVAREN.EddDtmSuite.sgControls.State.Uninitialized;
    		this.sgNotePrint.TabIndex = 5;
    		this.sgNotePrint.ToolTip = null;
    		this.sgNotePrint.ToolTipStatus = null;
    		// 
    		// MetrologyAssistentOnlineDiagnostic
    		// 
    		this.Name = "MetrologyAssistentOnlineDiagnostic";
    		this.Size = new System.Drawing.Size(632, 485);
    		this.panelPicture.ResumeLayout(false);
    		this.panelEdit.ResumeLayout(false);
    		this.panelHeader.ResumeLayout(false);
    		this.panelHeader.PerformLayout();
    		this.panel1.ResumeLayout(false);
    		this.panel1.PerformLayout();
    		this.ResumeLayout(false);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases designer components only on explicit disposal, then lets the base page
            // dispose its own resources.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

    }
}
