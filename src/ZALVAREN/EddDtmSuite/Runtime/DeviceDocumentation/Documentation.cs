using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.Documentation.Contracts.Enums;
using Fdt1SpecificFunctions;
using static ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.LocalTimeEvents;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using InstanceVariable = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable;
using ImageConverter = Fdt1SpecificFunctions.ImageConverter;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    /// <summary>
    /// The class <c>Documentation</c> handles documentation.
    /// It is used at runtime. 
    /// The component generates a corresponding nav from a set of files. 
    /// The nav can then be converted into HTML or Pdf or ...
    /// </summary>
    public partial class Documentation
    {
        /// <summary>The DTM context</summary>
        private DtmContext context;

        /// <summary>Holds the device data</summary>
        private InstanceVariables devData;

        /// <summary>
        ///   The dictionary
        /// </summary>
        private TextProvider dictionary;

        /// <summary>
        ///   The device type info
        /// </summary>
        private VvoDeviceTypeInfo deviceInfo;

        /// <summary>
        ///   The list with defined parameters
        /// </summary>
        private Parameters parList;

        /// <summary>
        ///   The current transaction list
        /// </summary>
        private Transactions transactionsList;

        /// <summary>
        ///   The pages
        /// </summary>
        private Pages pages;

        /// <summary>
        ///   The tree nodes
        /// </summary>
        private Treenodes treenodes;

        /// <summary>
        ///   The event list lables container
        /// </summary>
        private EventListLabels eventListLabels;

        /// <summary>
        ///   The labels for enumerations
        /// </summary>
        private SelectionLists selectionLists;

        /// <summary>The base timezone for notations of time information.</summary>
        private UtcToLocalTimeEvent setUtcToLocalTime;

        /// <summary>The structure of the generated documentation</summary>
        private Navigation nav;

        /// <summary>Configurable via documentation properties. Selects if Default text handling or specialized for printing is used.</summary>
        private PrintSelection printingSelection;

        /// <summary>Configurable via documentation properties. Defines if Builtinlogo is used (TRUE), or VendorLogo is used (FALSE).</summary>
        private bool useBuiltinLogo;

        /// <summary>Holds the picture generator interface</summary>
        private Func<PictureType, object, string> pictureGenerator;




        /// <summary>
        /// Gets the document structure
        /// </summary>
        public Navigation Document => nav;

        #region new available methodes 
        /// <summary>
        /// Adds the vendor logo.
        /// </summary>
        /// <param name="nav">The navigation.</param>
        /// <param name="arg">The method argument.</param>
        public static void AddVendorLogo(Navigation nav, DtmMethodArgument arg)
        {
            // The path is built by plain concatenation, so DtmPath is expected without a trailing
            // backslash. Otherwise the path gets a double separator, which Windows usually
            // tolerates.
            String pfadVendorBmp = arg.Context.DtmPath + @"\Bitmaps\Documentation\Logo.png";
            // A 1x1 placeholder keeps the logo valid when Logo.png is missing, because a Bitmap
            // needs a size of at least one pixel. The placeholder is replaced only when the file
            // exists.
            Bitmap bmpVendor = new Bitmap(1, 1); // We need at least one dimension to avoid a Parameter "System.ArgumentException" occurred.
            if (File.Exists(pfadVendorBmp))
                bmpVendor = new Bitmap(pfadVendorBmp);
            else
                Trace.WriteLine("Error opening file " + pfadVendorBmp, "Documentation");
            // The bitmap is serialized to bytes here. Nav stores only the bytes, never the Bitmap
            // object.
            Picture vendorLogo = new Picture
            {
                PictureAsBytes = ImageConverter.SerializePicture(bmpVendor)
            };
            // The picture is added to the nav passed in, not to this instance's Document, so the
            // caller decides which navigation gets the logo.
            vendorLogo.Name = "VendorImage";
            // Text holds the expected file name even when the placeholder was used, so a missing
            // file cannot be seen from this entry.
            vendorLogo.Text = Path.GetFileName(pfadVendorBmp);
            // Each call adds one more picture. Calling twice on the same nav leaves two
            // "VendorImage" entries.
            nav.Pictures.Add(vendorLogo);
        }
        #endregion


        /// <summary>
        ///   Initializes a new instance of the <see cref="Documentation" /> class.
        /// </summary>
        /// <remarks>
        ///   Once GenerateDocumentation has been called the Documentation-Object cannot be reused.
        /// </remarks>
        public Documentation()
        {



        }

        #region public methods

        /// <summary>
        ///   Sets the environment device documentation.
        ///   This method has to be called by the DTM itself. 
        /// </summary>
        /// <param name = "devData">The devices data</param>
        /// <param name = "parList">The parameter list</param>
        /// <param name = "transactionList">The current FdtTransaction list</param>
        /// <param name = "context">The context</param>
        /// <param name = "dictionary">The dictionary</param>
        /// <param name = "pages">The pages</param>
        /// <param name = "treenodes">The tree nodes</param>
        /// <param name = "eventListLabels">The event list labels</param>
        /// <param name = "selectionLists">The enumeration labels</param>
        /// <param name = "useBuiltinLogo">TRUE if built-in Logo shall be used, FALSE for Vendor-Logo</param>
        /// <param name = "pictureGenerator">Reference to the PictureGenerator method</param>
        /// <param name = "thisDeviceInfo">The device type info</param>
        /// <param name="setUtcToLocalTime">The reference to the time converting method (optional).</param>
        /// <param name = "printSelection">TRUE to use DD.PrintText (optional). FALSE to use DD.Text (Default).</param>
        public void SetEnvironmentDeviceDocumentation(InstanceVariables devData, Parameters parList, Transactions transactionList, DtmContext context, 
                        TextProvider dictionary, Pages pages, Treenodes treenodes, 
                        EventListLabels eventListLabels, SelectionLists selectionLists,
                        Boolean useBuiltinLogo = false, Func<PictureType, Object, string> pictureGenerator = null, 
                        PrintSelection printSelection = PrintSelection.Default,
                        VvoDeviceTypeInfo thisDeviceInfo = null,
                        UtcToLocalTimeEvent setUtcToLocalTime = null)
        {
            this.devData = devData;
            this.parList = parList;
            this.transactionsList = transactionList;
            this.context = context;
            this.dictionary = dictionary;

            this.pages = pages;
            this.treenodes = treenodes;

            this.eventListLabels = eventListLabels;
            this.selectionLists = selectionLists;
            this.useBuiltinLogo = useBuiltinLogo;
            this.pictureGenerator = pictureGenerator;

            printingSelection = printSelection;
            this.setUtcToLocalTime = setUtcToLocalTime;

            deviceInfo = thisDeviceInfo;
            // When no device info is passed, a fresh one is created whose SubDeviceType comes from
            // the context. Context must therefore not be null in that case.
            if (deviceInfo == null)
            {
                // At this point thisDeviceInfo is always null, so a new VvoDeviceTypeInfo is
                // always created here.
                deviceInfo = thisDeviceInfo ?? new VvoDeviceTypeInfo();
                deviceInfo.SubDeviceType = context.DeviceTypeId;
            }

            // Set enviroment
            VariablesAccess.SetEnv(devData, parList, context, dictionary);

        }

        /// <summary>Sets the environment.</summary>
        /// <param name="devData">The devices data.</param>
        /// <param name="parList">The parameter list.</param>
        /// <param name="context">The DTM context</param>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="labels">The event list lables container.</param>
        /// <param name="enums">The enumeration labels</param>
        public void SetEnv(InstanceVariables devData, Parameters parList, DtmContext context, TextProvider dictionary, EventListLabels labels, SelectionLists enums)
        {
            this.devData = devData;
            this.context = context;
            this.dictionary = dictionary;
            this.parList = parList;
            // Unlike SetEnvironmentDeviceDocumentation, this always discards any earlier device
            // info and starts from an empty one.
            deviceInfo = new VvoDeviceTypeInfo();
            // Set enviroment
            VariablesAccess.SetEnv(devData, parList, context, dictionary);
            // Setup special pages
            SpecialPages.SetEnv(devData, parList, transactionsList, context, dictionary, labels, enums, PrintSelection.Default);

            // This is set after the SpecialPages setup, so SpecialPages.SetEnv sees a device info
            // that has no SubDeviceType yet.
            deviceInfo.SubDeviceType = context.DeviceTypeId;
        }

        /// <summary>
        ///   Writes an special page with an echocurve.
        ///   This method is called by an application
        /// </summary>
        /// <param name = "img">The bitmap with the echocurv</param>
        /// <param name = "Date">The dater, value can be null</param>
        /// <param name = "FileName">FileName, value can be null</param>
        /// <param name = "ShotNr">The shot-no, value can be null</param>
        /// <param name = "Echodata">The array with echodata</param>
        /// <param name = "StoerEchodata">The array with noisedata</param>
        /// <param name = "Note">The note, value can be null</param>
        /// <param name = "details">The print details</param>
        public void Echocurve(Bitmap img, string Date, string FileName, string ShotNr, string[,] Echodata, string[,] StoerEchodata, string Note, PrintDetails details)
        {
            // Setup special pages
            SpecialPages.SetEnv(devData, parList, transactionsList, context, dictionary, eventListLabels, selectionLists, printingSelection);
            // The special page methods all follow the same order. First SpecialPages gets the
            // current fields, including printingSelection, then one page is built as XML, and then
            // it is turned into a fresh Navigation. Skipping the SetEnv call would build the page
            // against whatever environment was applied last.
            SXmlElement root = SpecialPages.SingleEchoCurve(img, Date, FileName, ShotNr, Echodata, StoerEchodata, Note);

            // The element's XML text is parsed again into a document, because
            // GenerateSpecialDocumentation reads pages from a document "root" element.
            FdtXmlDocument doc = new FdtXmlDocument(root.XML);
            GenerateSpecialDocumentation(doc, details);
        }



        /// <summary>
        ///   Writes an special page with an echocurve.
        ///   This method is called by an application
        /// </summary>
        /// <param name = "img">The bitmap with the echocurv</param>
        /// <param name = "Date">The dater, value can be null</param>
        /// <param name = "FileName">FileName, value can be null</param>
        /// <param name = "ShotNr">The shot-no, value can be null</param>
        /// <param name = "Echodata">The array with echodata</param>
        /// <param name = "StoerEchodata">The array with noisedata</param>
        /// <param name = "Note">The note, value can be null</param>
        /// <param name="Unit">The unit of the echocurve</param>
        /// <param name="MeasType">The measuring type</param>
        /// <param name = "details">The print details</param>
        public void Echocurve(Bitmap img, string Date, string FileName, string ShotNr, string[,] Echodata, string[,] StoerEchodata, string Note, string Unit, ZalvarenSubDeviceId.MeasuringTypes MeasType, PrintDetails details)
        {
            // Setup special pages
            SpecialPages.SetEnv(devData, parList, transactionsList, context, dictionary, eventListLabels, selectionLists, printingSelection);
            // This overload is the first one plus unit and measuring type. Those two are passed in
            // the reverse order of this method's parameters.
            SXmlElement root = SpecialPages.SingleEchoCurve(img, Date, FileName, ShotNr, Echodata, StoerEchodata, Note, MeasType, Unit);

            FdtXmlDocument doc = new FdtXmlDocument(root.XML);
            GenerateSpecialDocumentation(doc, details);
        }

        /// <summary>
        /// Writes an special page with an impedance curve.
        /// This method is called by an application
        /// </summary>
        /// <param name="img">The bitmap with the Impedance curve</param>
        /// <param name="Date">The date, value can be null</param>
        /// <param name="FileName">FileName, value can be null</param>
        /// <param name="ShotNr">The shot-no, value can be null</param>
        /// <param name="Note">The note, value can be null</param>
        /// <param name="details">The print details</param>
        public void ImpedanceCurve(Bitmap img, string Date, string FileName, string ShotNr, string Note, PrintDetails details)
        {

            // Setup special pages
            SpecialPages.SetEnv(devData, parList, transactionsList, context, dictionary, eventListLabels, selectionLists, printingSelection);
            SXmlElement root = SpecialPages.SingleImpedanceCurve(img,Date, FileName, ShotNr, Note);

            FdtXmlDocument doc = new FdtXmlDocument(root.XML);
            GenerateSpecialDocumentation(doc, details);
        }

        /// <summary>
        ///   Writes a trendpage
        ///   This method is called by an application.
        /// </summary>
        /// <param name = "bmp">The bitmap with the trendcurve</param>
        /// <param name = "date">The date, value can be null</param>
        /// <param name = "filename">The filename, value can be null</param>
        /// <param name="sRecMode" >Mode of Recording.</param>
        /// <param name="sStartStop" >Start stop condition for recording.</param>
        /// <param name = "details">The print details</param>
        public void DeviceTrend(Bitmap bmp, string date, string filename, string[,] sRecMode, string [,] sStartStop, PrintDetails details)
        {
            // Setup special pages
            SpecialPages.SetEnv(devData, parList, transactionsList, context, dictionary, eventListLabels, selectionLists, printingSelection);
            SXmlElement root = SpecialPages.SingleDeviceTrend(bmp, date, filename, sRecMode, sStartStop);

            FdtXmlDocument doc = new FdtXmlDocument(root.XML);
            GenerateSpecialDocumentation(doc, details);
        }

        /// <summary>
        ///   Writes a trendpage
        /// </summary>
        /// <param name = "bmp">The bitmap with the trendcurve</param>
        /// <param name = "date">The date, value can be null</param>
        /// <param name = "filename">The filename, value can be null</param>
        /// <param name = "details">The print details</param>
        public void DtmTrend(Bitmap bmp, string date, string filename, PrintDetails details)
        {
            // Setup special pages
            SpecialPages.SetEnv(devData, parList, transactionsList, context, dictionary, eventListLabels, selectionLists, printingSelection);
            SXmlElement root = SpecialPages.SingleDtmTrend(bmp, date, filename);

            FdtXmlDocument doc = new FdtXmlDocument(root.XML);
            GenerateSpecialDocumentation(doc, details);
        }

        /// <summary>Writes a special page with an MesurementValue.</summary>
        /// <param name="bmp">The device picture.</param>
        /// <param name="date">The date, value can be null</param>
        /// <param name="filename">The filename, value can be null</param>
        /// <param name="sMeasValueName">The name of MeasurementValue to be printed.</param>
        /// <param name="details">The print details</param>
        public void MeasValue(Bitmap bmp, string date, string filename, PrintDetails details, string sMeasValueName)
        {
            // Setup special pages
            SpecialPages.SetEnv(devData, parList, transactionsList, context, dictionary, eventListLabels, selectionLists, printingSelection);
            SXmlElement root = SpecialPages.SingleMeasValues(bmp, date, filename, sMeasValueName);

            FdtXmlDocument doc = new FdtXmlDocument(root.XML);
            GenerateSpecialDocumentation(doc, details);
        }

        /// <summary>
        /// Writes an special page with an events.
        /// This method is called by an application.
        /// </summary>
        /// <param name="evh">The eventhistory.</param>
        /// <param name="selection">A name of a selection list (event types) which are printed out.</param>
        /// <param name="details">The print details</param>
        public void EventOverviewP3(EventHistory evh, string selection, PrintDetails details)
        {
            // Setup special pages
            SpecialPages.SetEnv(devData, parList, transactionsList, context, dictionary, eventListLabels, selectionLists, printingSelection);
            SXmlElement root = SpecialPages.SingleEventOverviewP3(evh, selection);

            FdtXmlDocument doc = new FdtXmlDocument(root.XML);
            GenerateSpecialDocumentation(doc, details);
        }

        /// <summary>
        /// Writes an special page with an events.
        /// This method is called by an application.
        /// </summary>
        /// <param name="evh">The eventhistory.</param>
        /// <param name="selection">A name of a selection list (event types) which are printed out.</param>
        /// <param name="details">The print details</param>
        public void EventOverviewProTrac(EventHistory evh, string selection, PrintDetails details)
        {
            // Setup special pages
            SpecialPages.SetEnv(devData, parList, transactionsList, context, dictionary, eventListLabels, selectionLists, printingSelection);
            SXmlElement root = SpecialPages.SingleEventOverviewProTrac(evh, selection);

            FdtXmlDocument doc = new FdtXmlDocument(root.XML);
            GenerateSpecialDocumentation(doc, details);
        }

        /// <summary>
        /// Writes an special page with an events.
        /// This method is called by an application.
        /// </summary>
        /// <param name="evh">The eventhistory.</param>
        /// <param name="selection">A name of a selection list (event types) which are printed out.</param>
        /// <param name="details">The print details</param>
        public void EventOverviewPlicsMobile2(EventHistory evh, string selection, PrintDetails details)
        {
            // Setup special pages
            SpecialPages.SetEnv(devData, parList, transactionsList, context, dictionary, eventListLabels, selectionLists, printingSelection);
            SXmlElement root = SpecialPages.SingleEventOverviewPlicsMobile2(evh, selection);

            FdtXmlDocument doc = new FdtXmlDocument(root.XML);
            GenerateSpecialDocumentation(doc, details);
        }

        /// <summary>
        /// Writes a special page with two echocurves.
        /// This method is called by an application
        /// </summary>
        /// <param name="img">The bitmap with the echocurve</param>
        /// <param name="Date">The date.</param>
        /// <param name="FileName">FileName.</param>
        /// <param name="ShotNr">The shot-no.</param>
        /// <param name="Echodata">The array with echodata</param>
        /// <param name="StoerEchodata">The array with noisedata</param>
        /// <param name="Note">The note.</param>
        /// <param name="details">The print details</param>
        public void ComparisonEchocurve(Bitmap img, string Date, string FileName, string ShotNr, string[,] Echodata, string[,] StoerEchodata, string Note, PrintDetails details)
        {

            // Setup special pages
            SpecialPages.SetEnv(devData, parList, transactionsList, context, dictionary, eventListLabels, selectionLists, printingSelection);
            // This is the same as Echocurve except for the extra text id argument, which
            // distinguishes the comparison page.
            SXmlElement root = SpecialPages.SingleEchoCurve(img, Date, FileName, ShotNr, Echodata, StoerEchodata, Note, "author1_sId_134");
            FdtXmlDocument doc = new FdtXmlDocument(root.XML);
            GenerateSpecialDocumentation(doc, details);
        }

        /// <summary>
        /// Writes a special page with a stored echocurve.
        /// This method is called by an application
        /// </summary>
        /// <param name="img">The bitmap with the echocurve</param>
        /// <param name="Date">The date.</param>
        /// <param name="FileName">FileName.</param>
        /// <param name="ShotNr">The shot-no.</param>
        /// <param name="Echodata">The array with echodata</param>
        /// <param name="StoerEchodata">The array with noisedata</param>
        /// <param name="Note">The note.</param>
        /// <param name="details">The print details</param>
        public void EchocurveStorage(Bitmap img, string Date, string FileName, string ShotNr, string[,] Echodata, string[,] StoerEchodata, string Note, PrintDetails details)
        {

            // Setup special pages
            SpecialPages.SetEnv(devData, parList, transactionsList, context, dictionary, eventListLabels, selectionLists, printingSelection);
            // This is the same as Echocurve except for a different text id argument, which marks
            // the stored-curve page.
            SXmlElement root = SpecialPages.SingleEchoCurve(img, Date, FileName, ShotNr, Echodata, StoerEchodata, Note, "author2_sId_447");
            FdtXmlDocument doc = new FdtXmlDocument(root.XML);
            GenerateSpecialDocumentation(doc, details);
        }

        /// <summary>
        /// Writes an special page with the ExportDataCompare values.
        /// This method is called by an application
        /// </summary>
        /// <param name="docCompare">docCompare Data</param>
        /// <param name="details">The print details</param>

        public void ExportDataCompare(XmlDocument docCompare, PrintDetails details)
        {
            // Setup special pages
            SpecialPages.SetEnv(devData, parList, transactionsList, context, dictionary, eventListLabels, selectionLists, printingSelection);
            // The comparison document is handed over as given. Its structure has to match what
            // SingleExportDataCompare reads.
            SXmlElement root = SpecialPages.SingleExportDataCompare(docCompare);

            FdtXmlDocument doc = new FdtXmlDocument(root.XML);
            GenerateSpecialDocumentation(doc, details);
        }

        /// <summary>
        ///   Writes an special page with the tank geometry.
        /// </summary>
        /// <param name = "tank">The tank definition</param>
        /// <param name="sVolUnit">Unit of the volume.</param>
        /// <param name="sVolFormat" >Format of the volume.</param>
        /// <param name="dVolFactor" >Factor for the volume calculation.</param>
        /// <param name = "details">The print details</param>
        public void TankDefinition(LinCurveDefinition tank, string sVolUnit, string sVolFormat, double dVolFactor, PrintDetails details)
        {
            // Setup special pages
            SpecialPages.SetEnv(devData, parList, transactionsList, context, dictionary, eventListLabels, selectionLists, printingSelection);
            // The volume unit, format and factor are passed through unchanged for the tank page.
            SXmlElement root = SpecialPages.SingleTankDefinition(tank, sVolUnit, sVolFormat, dVolFactor);

            FdtXmlDocument doc = new FdtXmlDocument(root.XML);
            GenerateSpecialDocumentation(doc, details);
        }


        /// <summary>
        /// Generates the documentation. (Generates complete HTML structured Documentation.)
        /// </summary>
        /// <param name="comment">Comment {String}: Optional comment, which is printed on the front page under the title.</param>
        public void GenerateDocumentation(string comment = "")
        {
            // Create BuildTree object
            var tree = new BuildTree();
            // All properties must be assigned before tree.SetEnv. XmlTree is read only after
            // SetEnv, so it reflects these values.
            tree.Pages = pages;
            tree.Tree = treenodes;

            // Set environment for the build tree object
            tree.DevData = devData;
            tree.Context = context;
            tree.Dictionary = dictionary;
            tree.ParamList = parList;
            tree.TransactionsList = transactionsList;
            tree.Labels = eventListLabels;
            tree.Enums = selectionLists;
            tree.SetUtcToLocalTime = setUtcToLocalTime;
            tree.PrintingSelection = printingSelection;
            tree.PictureGenerator = pictureGenerator;
            // Tree.SetEnv prepares the tree that XmlTree returns on the next line. Reading XmlTree
            // before this call would skip that preparation.
            tree.SetEnv();
            GenerateDocumentation(tree.XmlTree, comment);

        }

        #endregion

        #region private methods

        /// <summary> Generates the whole device documentation.
        /// </summary>
        /// <param name="xmlTree">The xml tree.</param>
        /// <param name="sComment">Comment {String}: Optional comment, which is printed on the front page under the title.</param>
        private void GenerateDocumentation(FdtXmlDocument xmlTree, string sComment = "")
        {
            // Any failure is only traced. Document then holds whatever was built up to that point,
            // possibly just the cover.
            try
            {
                // Create document object
                nav = new Navigation();

                // Page order is fixed: cover first, then the P3 device data page when it applies,
                // then "Standardparameter" with all tree pages under it.
                WriteDeviceDataForCover(sComment);

                // The platform check is an exact, case-sensitive string comparison.
                if (context.Plattform == "P3")
                {
                    GenerateP3DeviceDataPage();
                }

                // This page comes after the cover page of the device
                var navPage1 = new NavPage();
                navPage1.Name = "Standardparameter";
                // The page title comes from text id "1500" in the dictionary, so it follows the
                // dictionary's language.
                navPage1.Text = dictionary.Text("1500");   //Standardparameter
                nav.Items.Add(navPage1);

                // If the tree has no "root" element, the result is the cover plus an empty
                // "Standardparameter" page.
                var xmlRoot = xmlTree.SelectSingleElement("root");

                // Holds all pages ( = FDT-Pages)
                if (xmlRoot != null)
                {
                    // Write all pages
                    ReadTreenodes(xmlRoot, navPage1);
                }
            }
            catch (Exception ex)
            {
                // Only the message is traced, not the stack.
                Trace.WriteLine("x GenerateDocumentation Error: " + ex.Message, "Documentation");
            }
        }

        /// <summary>Generates a special documentation.
        /// </summary>
        /// <param name="xmlTree">The special xml tree.</param>
        /// <param name="details">The document set.</param>
        public void GenerateSpecialDocumentation(FdtXmlDocument xmlTree, PrintDetails details)
        {
            // Exceptions are swallowed without any trace. A null details or a failing page leaves
            // Document as a new Navigation, possibly empty or partial.
            try
            {
                // Create Navigation object
                nav = new Navigation();

                // Write Device data design cover and data page
                if (details.PrintDeviceData)
                {
                    // PrintDeviceData chooses between the full cover with device data and the
                    // minimal header.
                    WriteDeviceData(details);
                }
                else
                {
                    WriteNoDeviceData(details);
                }

                var xmlRoot = xmlTree.SelectSingleElement("root");

                // Holds all pages ( = pages in XML-File)
                if (xmlRoot != null)
                {
                    // Write all pages
                    ReadTreenodes(xmlRoot, null);
                }
            }
            catch (Exception)
            {
            }

        }





        /// <summary>
        /// Generates the HTML documentation for measured values.
        /// </summary>
        /// <param name="xeDynamicValues">Holds all measured values</param>
        /// <param name="deviceInfo">info about the device and the root driver. Holds version information.</param>
        public void GenerateMeasValuesDocumentation(XmlElement xeDynamicValues, VvoDeviceTypeInfo deviceInfo)
        {
            // The entry trace goes to Debug output only, so it appears only in debug builds.
            Debug.WriteLine("GenerateMeasValuesDocumentation", "GenerateMeasValuesDocumentation");
            try
            {
                // Set device type info
                this.deviceInfo = deviceInfo;

                // Get the device specific functions
                DtmMethodsBase que = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                // The argument is built for block 0.
                var arg = new DtmMethodArgument(devData, context, dictionary, 0, parList);

                //some sets have MeasValuePageList
                var InfoList = (MvItemInfoList)que.InvokeFunction("MeasValuePageList", arg, null);

                //some sets have WindowList
                if (InfoList == null)
                    InfoList = (MvItemInfoList)que.InvokeFunction("MeasValueWindowList", arg, null);
                
                //some sets have MeasValueList
                if (InfoList == null)
                    InfoList = (MvItemInfoList)que.InvokeFunction("MeasValueList", arg, null);

                #region MeasValueList

                var root = new SXmlElement("root");

                // With blocks, each block becomes a Page holding its own Parameters. Without
                // blocks, the Parameters go directly under root with no Page.
                if (InfoList.Blocks != null)
                {
                    foreach (MvItemInfoList infoBlock in InfoList.Blocks)
                    {
                        SXmlElement page = new SXmlElement("Page");
                        AddAttribute("PageName", infoBlock.Name, page);
                        AddAttribute("Label", infoBlock.Label, page);

                        XmlElement xeDynamicBlockValues;

                        // A block with items lists each item. A block without items is shown as a
                        // single parameter carrying its own value.
                        if (infoBlock.Items.Count != 0)
                        {
                            for (Int32 i = 0; i < (infoBlock.Items).Count; i++)
                            {
                                MvItemInfo item = infoBlock.Items[i];
                                // Spacer items only affect layout and produce no row, so the row
                                // count can be lower than Items.Count.
                                if (item.ControlType == MvItemInfo.ContolTypeSelection.Space)
                                    continue;

                                SXmlElement parameter = new SXmlElement("Parameter");
                                // Each item is cast to MvItemInfoList. Any other item type throws,
                                // and the outer catch then ends generation with no new document.
                                AddAttribute("Name", item.Name, parameter);
                                AddAttribute("Text", item.Label, parameter);
                                AddAttribute("Visible", true.ToString(), parameter);

                                // ContentType is compared case-sensitively. "Variable" reads the
                                // device value, "Const" uses the item's fixed text, and anything
                                // else is looked up in the dynamic values.
                                if (item.ContentType == "Variable")
                                {
                                    // The lookup uses the item's own BlockNo, not the block being
                                    // listed.
                                    InstanceVariable var = VariablesAccess.GetInstanceVariable(item.Name, item.BlockNo);
                                    if (var != null)
                                    {
                                        AddAttribute("Value", var.ValueStr, parameter);
                                    }
                                    else
                                    {
                                        // "---" is the placeholder whenever no value is found, so
                                        // a missing value still produces a row.
                                        AddAttribute("Value", "---", parameter);
                                    }
                                }
                                else if (item.ContentType == "Const")
                                {
                                    AddAttribute("Value", item.ValueText, parameter);
                                }
                                else
                                {
                                    // The item name is used directly as an XPath expression. It
                                    // must be a valid element name or path, otherwise
                                    // SelectSingleNode throws and the whole generation is aborted.
                                    xeDynamicBlockValues = (XmlElement)xeDynamicValues.SelectSingleNode(item.Name);
                                    if (xeDynamicBlockValues != null)
                                    {
                                        // The value is the formatted value, a space, then the
                                        // unit. For example, "12.5" and "m" give "12.5 m", and an
                                        // empty unit leaves "12.5 " with a trailing space.
                                        AddAttribute("Value",
                                            xeDynamicBlockValues.GetAttribute("valueStrFm") + " " +
                                            xeDynamicBlockValues.GetAttribute("unitStr"), parameter);
                                    }
                                    else
                                    {
                                        // The fallback matches a DynVal element by its name
                                        // attribute. A name containing a double quote breaks this
                                        // expression.
                                        xeDynamicBlockValues = (XmlElement)xeDynamicValues.SelectSingleNode("DynVal[@name=\"" + item.Name + "\"]");
                                        if (xeDynamicBlockValues != null)
                                        {
                                            AddAttribute("Value",
                                                         xeDynamicBlockValues.GetAttribute("valueStrFm") + " " +
                                                         xeDynamicBlockValues.GetAttribute("unitStr"), parameter);
                                        }
                                        else
                                        {
                                            AddAttribute("Value", "---", parameter);
                                        }
                                    }


                                }
                                page.AddElement(parameter);
                            }

                        }
                        else
                        {
                            // This row gets no Visible attribute, unlike the item rows above.
                            SXmlElement parameter = new SXmlElement("Parameter");
                            AddAttribute("Name", infoBlock.Name, parameter);
                            AddAttribute("Text", infoBlock.Label, parameter);

                            // The same two-step lookup as for items: first an element named after
                            // the block, then a DynVal with a matching name attribute.
                            xeDynamicBlockValues = (XmlElement)xeDynamicValues.SelectSingleNode(infoBlock.Name);
                            if (xeDynamicBlockValues != null)
                            {
                                AddAttribute("Value",
                                    xeDynamicBlockValues.GetAttribute("valueStrFm") + " " +
                                    xeDynamicBlockValues.GetAttribute("unitStr"), parameter);
                            }
                            else
                            {
                                xeDynamicBlockValues = (XmlElement) xeDynamicValues.SelectSingleNode("DynVal[@name=\"" + infoBlock.Name + "\"]");
                                if (xeDynamicBlockValues != null)
                                {
                                    AddAttribute("Value",
                                                 xeDynamicBlockValues.GetAttribute("valueStrFm") + " " +
                                                 xeDynamicBlockValues.GetAttribute("unitStr"), parameter);
                                }
                                else
                                {
                                    AddAttribute("Value", "---", parameter);
                                }
                            }
                            page.AddElement(parameter);
                        }
                        root.AddElement(page);
                    }
                }
                else
                {
                    // The flat list looks values up only through the DynVal name attribute. It has
                    // neither the Variable/Const handling nor the direct element lookup of the
                    // block path.
                    for (int i = 0; i < InfoList.Items.Count; i++)
                    {
                        MvItemInfo item = InfoList.Items[i];
                        if (item.ControlType == MvItemInfo.ContolTypeSelection.Space)
                            continue;
                        SXmlElement parameter = new SXmlElement("Parameter");
                        AddAttribute("Name", item.Name, parameter);
                        AddAttribute("Text", item.Label, parameter);
                        AddAttribute("Visible", true.ToString(), parameter);
                        var vName = item.Name;
                        System.Xml.XmlElement xeValValues = (System.Xml.XmlElement)xeDynamicValues.SelectSingleNode("DynVal[@name=\"" + vName + "\"]");
                        if (xeValValues != null)
                        {
                            AddAttribute("Value", xeValValues.GetAttribute("valueStrFm") + " " + xeValValues.GetAttribute("unitStr"), parameter);
                        }
                        else
                        {
                            AddAttribute("Value", "---", parameter);
                        }
                        root.AddElement(parameter);
                    }
                }

                #endregion

                // The built XML is reparsed so that the same ReadPage/ReadTreenodes path as the
                // other documents can be used.
                var xmlDocument = new FdtXmlDocument(root.XML);

                // Create document object
                nav = new Navigation();

                // Write Device data design cover and data page
                WriteDeviceDataForCover("");

                if (context.Plattform == "P3")
                {
                    GenerateP3DeviceDataPage();
                }

                // This page comes after the cover page of the device
                var navPage1 = new NavPage();
                // The measured values go under their own "MeasRange" page, titled by text id
                // "2001", instead of "Standardparameter".
                navPage1.Name = "MeasRange";
                navPage1.Text = dictionary.Text("2001"); 
                nav.Items.Add(navPage1);

                var xmlDocRoot = xmlDocument.SelectSingleElement("root");

                // Holds all pages ( = FDT-Pages)
                if (xmlDocRoot != null)
                {
                    // Write all pages
                    ReadPage(xmlDocRoot, navPage1);

                    //...and now the dynamicvalues
                    ReadTreenodes(xmlDocRoot, navPage1);
                }
            }
            catch (Exception ex)
            {
                // Errors go only to Debug output, with message and stack, so release builds fail
                // silently and Document may be stale or partial.
                var s = ex.Message;
                System.Diagnostics.Debug.WriteLine("Error: " + s, "GenerateMeasValuesDocumentation");
                System.Diagnostics.Debug.WriteLine("Stack: " + ex.StackTrace, "GenerateMeasValuesDocumentation");
            }
        }
        #endregion
    }
}
