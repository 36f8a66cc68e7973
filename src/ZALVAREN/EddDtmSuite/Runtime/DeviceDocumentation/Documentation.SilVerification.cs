/*
 * Turns a SIL verification XML report into a navigation structure of printable pages. The pages
 * are a device information page, a SIL parameter table and, for all but one device name, a non-SIL
 * parameter table. The method replaces the shared nav field with a new Navigation and fills it in
 * page order. It reads all labels from the shared dictionary field, which must be set before the
 * call. Each table is built from three parallel columns whose rows are added together, so row i in
 * every column describes the same parameter.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class Documentation
    {
        // Enum for requested document type
        [Flags]
        public enum DocumentType
        {
            /// <summary>
            /// Default documentation
            /// </summary>
            Default = 0,
            /// <summary>
            /// Values from 16 through 256 are single bits that can be combined as flags.
            /// </summary>
            DeviceDocumentation = 16,
            SilDocumentation = 32,
            SilProofTest = 64,
            DeviceTest = 128,
            WhgProofTest = 256,
            /// <summary>
            /// 320 is 64 + 256, so SilWhgProofTest equals SilProofTest | WhgProofTest.
            /// </summary>
            SilWhgProofTest = 320,
            /// <summary>
            /// Curve and measurement values count up from 4096 instead of using separate bits, so
            /// 4097 to 4101 each contain the 4096 bit and a mask test for Echocurve also matches
            /// them.
            /// </summary>
            Echocurve = 4096,
            EchocurveStorage = 4097,
            EchocurveComparison = 4098,
            Impedancecurve = 4099,
            MeasValues = 4100,
            MeasValueDevice = 4101,
        }

        // enum with identification for Menu entry
        private enum FunctionID
        {
            /// <summary>
            /// Menu function identifiers are numbered consecutively from 1 to 30, with none taking
            /// the last value.
            /// </summary>
            fdtOfflineParameterize = 1,
            fdtAdjustSetValue = 2,
            fdtAssetManagement = 3,
            fdtAuditTrail = 4,
            fdtConfiguration = 5,
            fdtDiagnosis = 6,
            fdtForce = 7,
            fdtManagement = 8,
            fdtObserve = 9,
            fdtOfflineCompare = 10,
            fdtOnlineCompare = 11,
            fdtOnlineParameterize = 12,
            fdtIdentify = 13,
            fdtCalibration = 14,
            fdtMainOperation = 15,
            fdtNetworkManagement = 16,
            zalvarenDeviceUpdate = 17,
            zalvarenVvoPassword = 18,
            zalvarenAbout = 19,
            zalvarenServiceLogin = 20,
            zalvarenChildAddress = 21,
            zalvarenChangeSlaveAddress = 22,
            zalvarenHwExchange = 23,
            zalvarenComtest = 24,
            zalvarenParameterDump = 25,
            zalvarenScanAndAdd = 26,
            vetaTestFunc = 27,
            zalvarenChangeDeviceAddress = 28,
            zalvarenCommissioningAssistant = 29,
            none = 30
        }

        #region To create SIL verification report

        /// <summary>
        /// Expects the root element of silDocument to be Verification, with Tag, Snr and Name
        /// attributes and optional SafeParams and NonSilParams children. Each of those children
        /// holds one element per parameter, with Id, ParamId, Name and Value attributes.
        /// </summary>
        public void GenerateSilVerificationDocumentation(XmlDocument silDocument, ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VvoDeviceTypeInfo deviceInfo)
        {
            // Any exception is caught and ignored, for example when the root element is not
            // Verification and verification is null. If it happens before the new Navigation is
            // assigned, nav keeps its previous content; otherwise nav holds the pages added up to
            // the failure.
            try
            {
                PrintDetails printDetails = new PrintDetails();
                // A relative name selected from the document matches only a root element named
                // Verification; the as cast gives null for anything else.
                System.Xml.XmlElement verification = silDocument.SelectSingleNode("Verification") as System.Xml.XmlElement;
                printDetails.Headline = dictionary.Text("editorA_sId_591");
                printDetails.DocumentType = DocumentType.SilDocumentation.ToString();
                printDetails.PrintDeviceData = true;
                // GetAttribute returns an empty string for a missing attribute, so an absent tag
                // or serial number gives empty fields rather than null.
                printDetails.DeviceTag = verification.GetAttribute("Tag");
                printDetails.SerialNr = verification.GetAttribute("Snr");

                // A fresh Navigation is assigned here, which discards pages from any earlier
                // generation on this instance. It happens after printDetails is filled and before
                // WriteNoDeviceData receives it.
                nav = new ZALVAREN.Documentation.Contracts.Navigation();
                this.WriteNoDeviceData(printDetails);

                // create DeviceInformation page
                ZALVAREN.Documentation.Contracts.ElementResult res;
                ZALVAREN.Documentation.Contracts.ArrayColumn arrCol, arrCol1, arrCol2;

                // Pages are added to nav in creation order: device information, then SIL, then
                // optionally non-SIL.
                ZALVAREN.Documentation.Contracts.NavPage navPage = new ZALVAREN.Documentation.Contracts.NavPage();
                navPage.Name = "deviceInfo";
                navPage.Text = dictionary.Text("sId_1");

                this.nav.Items.Add(navPage);

                res = new ZALVAREN.Documentation.Contracts.ElementResult("DeviceName", dictionary.Text("28"), verification.GetAttribute("Name"));
                res.Synchronized = true;
                navPage.Items.Add(res);

                res = new ZALVAREN.Documentation.Contracts.ElementResult("DeviceTag", dictionary.Text("6052"), verification.GetAttribute("Tag"));
                res.Synchronized = true;
                navPage.Items.Add(res);

                res = new ZALVAREN.Documentation.Contracts.ElementResult("Serialnumber", dictionary.Text("1099"), verification.GetAttribute("Snr"));
                res.Synchronized = true;
                navPage.Items.Add(res);

                // The creation date is the local date at generation time, in the current culture's
                // short date format, and is not taken from the report.
                res = new ZALVAREN.Documentation.Contracts.ElementResult("CreationDate", dictionary.Text("editorA_sId_593"), DateTime.Now.ToShortDateString());
                res.Synchronized = true;
                navPage.Items.Add(res);

                ZALVAREN.Documentation.Contracts.NavPage silPage = new ZALVAREN.Documentation.Contracts.NavPage();
                silPage.Name = "sil";
                silPage.Text = dictionary.Text("editorA_sId_592");
                this.nav.Items.Add(silPage);

                res = new ZALVAREN.Documentation.Contracts.ElementResult();
                res.ArrayElements = new List<ZALVAREN.Documentation.Contracts.ArrayColumn>();

                // Column widths 46 + 27 + 27 sum to 100, the same total as the 73 + 27 of the
                // signature line below.
                arrCol = new ZALVAREN.Documentation.Contracts.ArrayColumn("silParameter", dictionary.Text("4208"));
                arrCol.Width = 46;
                arrCol1 = new ZALVAREN.Documentation.Contracts.ArrayColumn("silVerificateion", dictionary.Text("editorA_sId_594"));
                arrCol1.Width = 27;
                arrCol2 = new ZALVAREN.Documentation.Contracts.ArrayColumn("silValue", dictionary.Text("5327"));
                arrCol2.Width = 27;

                // Without SafeParams the SIL table is still added, with headers and a signature
                // line but no rows.
                System.Xml.XmlElement safeParams = verification.SelectSingleNode("SafeParams") as System.Xml.XmlElement;
                if (safeParams != null)
                {
                    // iterate through the childs of the report related to the selected device
                    for (System.Xml.XmlElement safePar = safeParams.FirstChild as System.Xml.XmlElement; safePar != null; safePar = safePar.NextSibling as System.Xml.XmlElement)
                    {
                        string safeParId = safePar.GetAttribute("Id");
                        string safeParParamId = safePar.GetAttribute("ParamId");
                        string safeParName = safePar.GetAttribute("Name");
                        string safeParValue = safePar.GetAttribute("Value");

                        // A parameter becomes a row if any of ParamId, Name or Value is non-empty;
                        // one with all three empty is skipped. Id is not checked, so an empty Id
                        // gives keys such as silParamId with no suffix, and repeated Ids give
                        // repeated keys.
                        if ((!String.IsNullOrEmpty(safeParParamId) || !String.IsNullOrEmpty(safeParName)) || !String.IsNullOrEmpty(safeParValue))
                        {
                            // All three columns get their row in the same iteration, which keeps
                            // their Rows lists the same length and aligned by index.
                            arrCol.Rows.Add(new ZALVAREN.Documentation.Contracts.ElementResult("silParamId" + safeParId, "ParamId", safeParParamId));
                            arrCol1.Rows.Add(new ZALVAREN.Documentation.Contracts.ElementResult("silName" + safeParId, "Name", safeParName));
                            arrCol2.Rows.Add(new ZALVAREN.Documentation.Contracts.ElementResult("silValue" + safeParId, "Value", safeParValue));
                        }
                    }
                }

                res.ArrayElements.Add(arrCol);
                res.ArrayElements.Add(arrCol1);
                res.ArrayElements.Add(arrCol2);

                res.SignatureLine = new List<ZALVAREN.Documentation.Contracts.SignatureLinePart>();

                // The empty 73-wide part spans the first two columns (46 + 27), placing the
                // 27-wide date label directly above the value column.
                res.SignatureLine.Add(new ZALVAREN.Documentation.Contracts.SignatureLinePart("silSigEmpty", "") { Width = 73 });
                res.SignatureLine.Add(new ZALVAREN.Documentation.Contracts.SignatureLinePart("silSigDate", dictionary.Text("editorB_sId_369")) { Width = 27 });

                silPage.Items.Add(res);

                // Generate Non SIL verification
                if (verification.GetAttribute("Name") != "VEGAMET 391")
                {
                    ZALVAREN.Documentation.Contracts.NavPage nonSilPage = new ZALVAREN.Documentation.Contracts.NavPage();
                    nonSilPage.Name = "nonSil";
                    nonSilPage.Text = dictionary.Text("editorA_sId_120319_162250");
                    this.nav.Items.Add(nonSilPage);

                    // Reassigning res and the column variables does not affect the SIL page, which
                    // still holds references to the earlier objects.
                    res = new ZALVAREN.Documentation.Contracts.ElementResult();
                    res.ArrayElements = new List<ZALVAREN.Documentation.Contracts.ArrayColumn>();

                    arrCol = new ZALVAREN.Documentation.Contracts.ArrayColumn("nonSilParameter", dictionary.Text("4208"));
                    arrCol.Width = 46;

                    arrCol1 = new ZALVAREN.Documentation.Contracts.ArrayColumn("nonSilVerificateion", dictionary.Text("editorA_sId_594"));
                    arrCol1.Width = 27;

                    arrCol2 = new ZALVAREN.Documentation.Contracts.ArrayColumn("nonSilValue", dictionary.Text("5327"));
                    arrCol2.Width = 27;

                    // Without NonSilParams the non-SIL table is still added, with headers and a
                    // signature line but no rows.
                    System.Xml.XmlElement nonSafeParams = verification.SelectSingleNode("NonSilParams") as System.Xml.XmlElement;
                    if (nonSafeParams != null)
                    {
                        // iterate through the childs of the report related to the selected device
                        for (System.Xml.XmlElement nonSafePar = nonSafeParams.FirstChild as System.Xml.XmlElement; nonSafePar != null; nonSafePar = nonSafePar.NextSibling as System.Xml.XmlElement)
                        {
                            string nonSafeParId = nonSafePar.GetAttribute("Id");
                            string nonSafeParParamId = nonSafePar.GetAttribute("ParamId");
                            string nonSafeParName = nonSafePar.GetAttribute("Name");
                            string nonSafeParValue = nonSafePar.GetAttribute("Value");

                            if ((!String.IsNullOrEmpty(nonSafeParParamId) || !String.IsNullOrEmpty(nonSafeParName)) || !String.IsNullOrEmpty(nonSafeParValue))
                            {
                                // The nonSil prefix keeps these keys distinct from the SIL table's
                                // keys for the same Id.
                                arrCol.Rows.Add(new ZALVAREN.Documentation.Contracts.ElementResult("nonSilParamId" + nonSafeParId, "ParamId", nonSafeParParamId));
                                arrCol1.Rows.Add(new ZALVAREN.Documentation.Contracts.ElementResult("nonSilName" + nonSafeParId, "Name", nonSafeParName));
                                arrCol2.Rows.Add(new ZALVAREN.Documentation.Contracts.ElementResult("nonSilValue" + nonSafeParId, "Value", nonSafeParValue));
                            }
                        }
                    }

                    res.ArrayElements.Add(arrCol);
                    res.ArrayElements.Add(arrCol1);
                    res.ArrayElements.Add(arrCol2);

                    res.SignatureLine = new List<ZALVAREN.Documentation.Contracts.SignatureLinePart>();
                    res.SignatureLine.Add(new ZALVAREN.Documentation.Contracts.SignatureLinePart("nonSilSigEmpty", "") { Width = 73 });
                    res.SignatureLine.Add(new ZALVAREN.Documentation.Contracts.SignatureLinePart("nonSilSigDate", dictionary.Text("editorB_sId_369")) { Width = 27 });

                    nonSilPage.Items.Add(res);
                }
            }
            catch
            {
                
            }
        }
        #endregion
    }
}
