/*
 * Turns a Navigation tree, deserialized from XML or passed in directly, into a tagged PDF flow
 * document of 595 by 842 point pages. Every public entry point ends in
 * CreatePdfDocumentAsync(Navigation, Stream). That method builds the document, runs
 * GenerateDocumentation on a pool thread and saves to the stream. GenerateDocumentation picks
 * fonts by language, sets up the header and footer, then adds the title, an optional cover page
 * and each selected NavPage, which ReadNavpage walks recursively. Leaf elements become key/value
 * rows, tables or images. Run state lives in instance fields, and GetValue's DeviceData lookups
 * supply both settings and localized labels. Failures are written to Trace and reported as false.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ZALVAREN.Documentation.Contracts;
using Xfinium.Pdf;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;
using Xfinium.Pdf.LogicalStructure;

namespace ZALVAREN.Documentation.Generator
{
    /// <summary>
    /// Holds the state of one generation run in its fields, so an instance builds one document at a
    /// time. _vendorImage is loaded the first time it is needed and reused by later runs on the
    /// same instance.
    /// </summary>
    public class PdfGenerator
    {
        #region Consts

        private const double MARGIN_CONTENT = 80;
        /// <summary>
        /// Multiplier on a font size to get a line height. For the 10-point body font it gives 15
        /// points, which is used for paragraph line spacing, minimum table row heights and the
        /// space estimates before page breaks.
        /// </summary>
        private const double LINE_SPACING_DEFAULT = 1.5;
        /// <summary>
        /// Tighter multiplier for headline and cover-page rows, for example 14 × 1.25 = 17.5 points
        /// for the 14-point cover titles. BeforeContentDraw also uses it to estimate how much room
        /// a headline needs.
        /// </summary>
        private const double LINE_SPACING_HEADLINE = 1.25;

        #endregion

        #region Members

        /// <summary>
        /// Created anew by each CreatePdfDocumentAsync call; every Add and Create method below
        /// appends to it in call order.
        /// </summary>
        private PdfFlowDocument _pdfDocument;
        /// <summary>
        /// Base fonts loaded from embedded resources; every sized font in this class is derived
        /// from one of these two.
        /// </summary>
        private PdfUnicodeTrueTypeFont _fontBaseRegular;
        private PdfUnicodeTrueTypeFont _fontBaseBold;
        /// <summary>
        /// Indexed by headline level: [0] is the 10-point body font, [1] to [4] are bold 16, 14, 12
        /// and 11 points, and [5] to [11] repeat 11 points, so levels up to 11 have an entry.
        /// </summary>
        private PdfUnicodeTrueTypeFont[] _fontsUsed;
        /// <summary>
        /// Parsed input for the current run; GetValue, GetText and GetDescription read its
        /// DeviceData list.
        /// </summary>
        private Navigation _navigation;
        private PdfPngImage _vendorImage;
        /// <summary>
        /// Page counter that pdfDocument_PageCreated writes into the footer; GenerateDocumentation
        /// sets it back to 1 just before the contents pages are generated.
        /// </summary>
        private int _currentPage;
        /// <summary>
        /// Set just before GenerateTableOfContents so that pdfDocument_PageCreated stops skipping
        /// number 2 for the contents pages.
        /// </summary>
        private bool _nextPageIsToc;
        /// <summary>
        /// True only when a cover page was printed; it turns on the table of contents and the
        /// page-number skip.
        /// </summary>
        private bool _withToc;
        /// <summary>
        /// Used only to format the date on the cover page.
        /// </summary>
        private System.Globalization.CultureInfo _cultureInfo;

        #endregion

        #region Constants
        /// <summary>
        /// Page margins in points. 595 − 70 − 43 = 482, the content width that the header, footer,
        /// headline and table code uses as a literal.
        /// </summary>
        public const double MARGIN_LEFT = 70;
        public const double MARGIN_RIGHT = 43;
        public const double MARGIN_TOP = 43;
        public const double MARGIN_BOTTOM = 70;
        public const double MARGIN_FOOTER_BOTTOM = 15;
        public const double MARGIN_RIGHT_OFFSET = 0;

        /// <summary>
        /// Page size in points (portrait); CreatePdfDocumentAsync applies it as the default for
        /// every page.
        /// </summary>
        public const double PAGE_WIDTH = 595;
        public const double PAGE_HEIGHT = 842;

        // Image
        public const string PICTURE_ENCODING__HEX = "hex";
        public const string PICTURE_ENCODING__BASE64 = "base64";
        public const int MAX_PICTURE_WIDTH = 720;
        public const int MAX_PICTURE_HEIGHT = 600;
        public const int PICTURE_RAW_WIDTH = 1024;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for class PdfGenerator
        /// </summary>
        public PdfGenerator()
        {
            // Defaults to the current UI culture; SetCultureInfo can replace it before a document
            // is generated.
            _cultureInfo = System.Globalization.CultureInfo.CurrentUICulture;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Only affects how the cover-page date is formatted, so it must be called before
        /// CreatePdfDocument to take effect.
        /// </summary>
        public void SetCultureInfo(System.Globalization.CultureInfo culture)
        {
            _cultureInfo = culture;
        }

        /// <summary>
        /// Create pdf.
        /// </summary>
        public bool CreatePdfDocument(string? xmlFilePath, string destinationPath)
        {
            // The reader only opens the file. Its BaseStream is handed on, so the XML serializer
            // reads the raw bytes instead of the reader's decoded text. The reader is disposed
            // once the synchronous overload has returned.
            using var fileIdStream = new StreamReader(xmlFilePath);
            return CreatePdfDocument(fileIdStream.BaseStream, destinationPath);
        }

        /// <summary>
        /// Create pdf.
        /// </summary>
        public bool CreatePdfDocument(Stream? xmlContent, string destinationPath)
        {
            // Both deserialization errors and generation errors end here, are written to Trace and
            // give false.
            try
            {
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(Navigation));
                var navigation = (Navigation)serializer.Deserialize(xmlContent);
                // Blocks until the generation task finishes. That task catches its own exceptions
                // and reports them as false.
                return CreatePdfDocumentAsync(navigation, destinationPath).Result;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Error in data source:\nMessage: " + ex.Message, "Invalid data");
                return false;
            }
        }

        /// <summary>
        /// Create pdf.
        /// </summary>
        public async Task<bool> CreatePdfDocument(Stream? xmlContent, Stream? pdfStream)
        {
            try
            {
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(Navigation));
                var navigation = (Navigation)serializer.Deserialize(xmlContent);
                // Same as the string overload but awaits instead of blocking, and writes straight
                // into the caller's stream.
                return await CreatePdfDocumentAsync(navigation, pdfStream);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Error in data source:\nMessage: " + ex.Message, "Invalid data");
                return false;
            }
        }

        /// <summary>
        /// Create pdf.
        /// </summary>
        public async Task<bool> CreatePdfDocumentAsync(Navigation navigation, string? destinationPath)
        {
            // Stays false when destinationPath is null, in which case no file is created.
            var result = false;
            try
            {
                if (destinationPath != null)
                {
                    // File.Create overwrites any existing file. The stream is disposed at the end
                    // of the if block, after the awaited generation has saved into it.
                    using var pdfStream = File.Create(destinationPath);
                    result = await CreatePdfDocumentAsync(navigation, pdfStream);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Error in data source:\nMessage: " + ex.Message, "Invalid data");
            }

            return result;
        }

        /// <summary>
        /// Create pdf.
        /// </summary>
        public async Task<bool> CreatePdfDocumentAsync(Navigation navigation, Stream? pdfStream)
        {
            // Captured by the lambda below and set inside it, since Task.Run here returns no
            // value.
            bool result = false;

            // The whole layout and save runs synchronously on a pool thread; the awaiting caller
            // resumes only after Save or the catch block.
            await Task.Run(() =>
            {
                try
                {
                    var defaults = new PdfFlowDocumentDefaults();
                    defaults.PageDefaults.Width = PAGE_WIDTH;
                    defaults.PageDefaults.Height = PAGE_HEIGHT;
                    defaults.PageDefaults.Margins.Left = MARGIN_LEFT;
                    defaults.PageDefaults.Margins.Top = MARGIN_TOP;
                    defaults.PageDefaults.Margins.Right = MARGIN_RIGHT;
                    defaults.PageDefaults.Margins.Bottom = MARGIN_BOTTOM;
                    // Automatic tagging produces the structure tree that the table-of-contents
                    // section element is appended to in GenerateDocumentation.
                    defaults.EnableAutomaticTagging = true;
                    _pdfDocument = new PdfFlowDocument(defaults);
                    // This handler moves headline markers to a new page when they would start too
                    // close to the page bottom.
                    _pdfDocument.BeforeContentDraw += _pdfDocument_BeforeContentDraw;
                    _pdfDocument.AfterContentDraw += _pdfDocument_AfterContentDraw;
                    _navigation = navigation;

                    // With a null stream or navigation the document object is built but nothing is
                    // generated or saved, and the result stays false.
                    if (pdfStream != null && _navigation != null)
                    {
                        // printCover true and no selection, so every NavPage is selected and the
                        // cover page appears when the Cover value is set.
                        GenerateDocumentation(true, null);
                        // Saved only after GenerateDocumentation has finished, contents pages
                        // included.
                        _pdfDocument.Save(pdfStream);
                        result = true;
                    }
                }
                catch (System.Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("Error while generating the PDF: " + ex.Message);
                    result = false;
                }
            });

            return result;
        }



        #endregion

        #region Private Methods
        /// <summary>
        /// Builds the whole document body in a fixed order: fonts, the DeviceData page, header and
        /// footer, title, optional cover, numbered pages, footnote, metadata and table of contents.
        /// selectedPages holds NavPage Name/Text pairs; null means all pages.
        /// </summary>
        private void GenerateDocumentation(bool printCover, List<KeyValuePair<string, string>>? selectedPages)
        {
            var regularFontName = "Inter-Regular.ttf";
            var boldFontName = "Inter-Bold.ttf";
            // LanguageId may hold a numeric code or a two-letter code, for example "1041" and "JA"
            // pick the same font pair. For the second and third pairs the bold font is the regular
            // file. Any other value keeps the default pair.
            switch (GetValue("LanguageId"))
            {
                case "1041":
                case "JA":
                    regularFontName = "MPLUSRounded1c-Regular.ttf";
                    boldFontName = "MPLUSRounded1c-Bold.ttf";
                    break;
                case "1042":
                case "KO":
                    regularFontName = "NanumGothic-Regular.ttf";
                    boldFontName = "NanumGothic-Regular.ttf";
                    break;
                case "2052":
                case "ZH":
                    regularFontName = "ZCOOLXiaoWei-Regular.ttf";
                    boldFontName = "ZCOOLXiaoWei-Regular.ttf";
                    break;

            }

            using Stream fileIdStreamRegular = typeof(PdfGenerator).Assembly.GetManifestResourceStream(GetType().Namespace + ".Resources.Fonts." + regularFontName);
            using Stream fileIdStreamBold = typeof(PdfGenerator).Assembly.GetManifestResourceStream(GetType().Namespace + ".Resources.Fonts." + boldFontName);
            // Resource names are the namespace plus ".Resources.Fonts." plus the file name chosen
            // above.
            _fontBaseRegular = new PdfUnicodeTrueTypeFont(fileIdStreamRegular, 16, true);
            _fontBaseBold = new PdfUnicodeTrueTypeFont(fileIdStreamBold, 16, true);

            // Create fonts depending on used size
            _fontsUsed = new[]
            {
                    new PdfUnicodeTrueTypeFont(_fontBaseRegular, 10), // default
                    new PdfUnicodeTrueTypeFont(_fontBaseBold, 16), // [1] Header 1, size 16
                    new PdfUnicodeTrueTypeFont(_fontBaseBold, 14), // [2] Header 2, size 14
                    new PdfUnicodeTrueTypeFont(_fontBaseBold, 12), // [3] Header 3, size 12
                    new PdfUnicodeTrueTypeFont(_fontBaseBold, 11), // [4] Header 4, size 11
                    new PdfUnicodeTrueTypeFont(_fontBaseBold, 11), // [5]
                    new PdfUnicodeTrueTypeFont(_fontBaseBold, 11), // [6]
                    new PdfUnicodeTrueTypeFont(_fontBaseBold, 11), // [7]
                    new PdfUnicodeTrueTypeFont(_fontBaseBold, 11), // [8]
                    new PdfUnicodeTrueTypeFont(_fontBaseBold, 11), // [9]
                    new PdfUnicodeTrueTypeFont(_fontBaseBold, 11), // [10]
                    new PdfUnicodeTrueTypeFont(_fontBaseBold, 11) // [11]
            };

            _pdfDocument.XmpMetadata = new PdfXmpMetadata();
            // Needs _fontsUsed and, once pages appear, the footer made by CreateHeaderFooter,
            // because the handler writes into the footer table.
            _pdfDocument.PageCreated += pdfDocument_PageCreated;

            // Unless HideDeviceDate is "1", a synthetic "DeviceData" page holding all DeviceData
            // entries is placed first. These are the same entries GetValue reads, so only the ones
            // marked Visible print. The Find check stops a second run on the same Navigation
            // object from adding it twice, since the insert changes that object.
            if (!(GetValue("HideDeviceDate") == "1"))
            {
                if (_navigation.Items.Find(image => image.Name == "DeviceData") == null)
                {
                    var ln = new NavPage() { Name = "DeviceData", Text = GetValue("DeviceData") };
                    foreach (var e in _navigation.DeviceData)
                    {
                        ln.Items.Add(e);
                    }
                    // Inserted at index 0 so it is numbered 1 and, when the selection is built
                    // below, listed first on the cover.
                    _navigation.Items.Insert(0, ln);
                }
            }

            var cover = GetValue("Cover");

            // With no selection every NavPage is selected in order, keyed by Name with Text as the
            // label shown on the cover.
            if (selectedPages == null)
            {
                selectedPages = new List<KeyValuePair<string, string>>();
                foreach (NavPage p in _navigation.Items)
                    selectedPages.Add(new KeyValuePair<string, string>(p.Name, p.Text));

            }


            try
            {
                // With a non-empty Headline, the title shows Headline and its description row
                // shows HeadlineDescription. Otherwise the title shows SensorDocumentation and has
                // no description row.
                var headline = GetValue("Headline");
                var secDoc = GetValue("SensorDocumentation");
                var headlineDescription = string.Empty;
                if (!string.IsNullOrEmpty(headline))
                {
                    // if device has a name, use name as headline and sensordoc for description
                    headlineDescription = GetValue("HeadlineDescription");
                    secDoc = headline;
                }


                // Must precede any content: the first page created fires pdfDocument_PageCreated,
                // which reads MainFooter.Content[0].
                CreateHeaderFooter();
                CreateTitle(secDoc, headlineDescription);

                // The cover page, and so the table of contents, needs all three: HideDeviceDate
                // not "1", a non-empty Cover value and printCover.
                if (!(GetValue("HideDeviceDate") == "1"))
                {
                    if (cover != "")
                    {
                        if (printCover)
                        {
                            _withToc = true;
                            // One "- " line per selected page label, for example "- Settings" on
                            // its own line, listed under the cover's contents entry.
                            var sectionsList = new System.Text.StringBuilder();
                            foreach (var x in selectedPages)
                            {
                                sectionsList.Append("- ");
                                sectionsList.AppendLine(x.Value);
                            }
                            CreateStartPage(sectionsList.ToString());
                        }
                    }
                }

                // Only printed top-level pages take a number, so a skipped page leaves no gap: if
                // the second is skipped, the third is numbered 2.
                int count = 1;
                bool first = true;
                foreach (NavPage np in _navigation.Items)
                {
                    var print = false;
                    // Linear match of the page Name against the selection keys.
                    foreach (var x in selectedPages)
                    {
                        if (x.Key == np.Name)
                        {
                            print = true;
                            break;
                        }
                    }

                    // The DeviceData page ignores the selection: it prints exactly when at least
                    // one of its items is Visible.
                    if(np.Name == "DeviceData")
                    {
                        // check if there exists any visible element in the device data
                        print = false;
                        foreach(var x in np.Items)
                        {
                            if(x.Visible)
                            {
                                print = true;
                                break;
                            }
                        }
                    }

                    if (print)
                    {
                        // space between for each new NavPage
                        if(first) {
                            first = false;
                        } else {
                            // A 15-point spacer (10 / 2 × 3) goes between top-level pages, but
                            // none goes before the first.
                            AddEmptyContent(new PdfUnicodeTrueTypeFont(_fontBaseRegular, _fontsUsed[0].Size / 2 * 3));
                        }
                         
                        ReadNavpage(np, 1, count++);
                    }
                }

                // A blank body line and the Footnote value follow the last page; an empty Footnote
                // still adds an empty paragraph.
                AddEmptyContent(_fontsUsed[0]);
                AddTextContent(GetValue("Footnote"), _fontsUsed[0]);

                _pdfDocument.DocumentInformation = new PdfDocumentInformation();
                // Document properties are taken from DeviceData values; missing names give empty
                // strings.
                _pdfDocument.DocumentInformation.Creator = GetValue("DTM_Collection");
                _pdfDocument.DocumentInformation.Keywords = GetValue("PdfInfoKeywords");
                _pdfDocument.DocumentInformation.Producer = GetValue("DTMVersionLastSave");
                _pdfDocument.DocumentInformation.Title = GetValue("PdfInfoTitle");

                if (_withToc)
                {
                    // A "Sect" structure element titled with the localized TableOfContent text, so
                    // the tagged contents pages sit in their own section.
                    var pdfStructureElement = new PdfStructureElement("Sect");
                    pdfStructureElement.Title = GetValue("TableOfContent");
                    _pdfDocument.ParentStructureElementForContent.AppendChild(pdfStructureElement);
                    var settings = new PdfFlowDocumentTOCSettings();
                    settings.GenerateDocumentOutline = true;
                    settings.GenerateContentsPage = true;
                    settings.ContentsTextFont = _fontsUsed[0];
                    settings.ContentsTextColor = new PdfBrush(PdfRgbColor.Black);
                    // Together with the numbering in pdfDocument_PageCreated, this places the
                    // contents pages where footer number 2 was left free, after the cover.
                    settings.ContentsPagePosition = 1;
                    settings.ContentsEntryFiller = '.';
                    settings.ContentsHeadingIndent = 12;
                    var contentText = new PdfFormattedContent(GetValue("TableOfContent"));
                    contentText.Paragraphs[0].Blocks[0].Font = _fontsUsed[1];
                    contentText.Paragraphs[0].Blocks[0].Font.Size = 24;
                    contentText.Paragraphs[0].HorizontalAlign = PdfStringHorizontalAlign.Center;
                    contentText.Paragraphs[0].SpacingAfter = 24;
                    settings.ContentsTitle = new PdfFlowTextContent(contentText);
                    settings.ParentStructureElementForTableOfContents = pdfStructureElement;
                    // Counter reset and flag set so that the contents pages count up from 2
                    // without the skip.
                    _nextPageIsToc = true;
                    _currentPage = 1;
                    // Entries come from the PdfFlowHeadingContent items that AddHeadlineContent
                    // adds, which are only numbered headlines at levels 1 to 4.
                    _pdfDocument.GenerateTableOfContents(settings);
                }
            }
            catch (System.Exception ex)
            {
                // Rethrown so that CreatePdfDocumentAsync catches it and reports false.
                System.Diagnostics.Trace.WriteLine("ShowDocumentation Exception: " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Top-level entry: no inherited tab position (-1) and no parent number prefix.
        /// </summary>
        private bool ReadNavpage(NavPage npRoot, int iHeadLevel, int iCurrentNo)
        {
            return ReadNavpage(npRoot, iHeadLevel, -1, "", iCurrentNo);
        }

        /// <summary>
        /// Writes one NavPage: optional page break, headline, its element rows, then each child
        /// page one level deeper. Children's numbers extend this page's number with a dot.
        /// </summary>
        private bool ReadNavpage(NavPage npRoot, int iHeadLevel, int iTabPos, string sParentNo, int iCurrentNo)
        {
            // AddPageBreak forces the page to start on a new PDF page before its headline.
            if (npRoot.AddPageBreak == true)
            { // page break by flag
                NewPage();
            }


            if (npRoot.Text == null)
            {
                // A missing Text falls back to Name; this writes into the NavPage itself.
                npRoot.Text = npRoot.Name;
            }

            // get head level x.n.n
            string structureNoCommaNo = sParentNo + iCurrentNo.ToString();
            // For example, parent "2." and number 3 give "2.3" and the headline "2.3 Settings".
            // Below level 3, or with HideHeadlineNumbers "1", only the text is shown, and
            // AddHeadlineContent then leaves it out of the contents unless the text itself starts
            // with a digit.
            string structureNo = structureNoCommaNo + " " + npRoot.Text;
            if (iHeadLevel > 3 || GetValue("HideHeadlineNumbers") == "1")
            {
                structureNo = npRoot.Text;
            }

            // add headline
            AddHeadlineContent(structureNo, iHeadLevel, npRoot.Underlined);

            // add lines
            if (npRoot.Items.Count > 0)
            {
                // A 5-point spacer, half the body size, between headline and items, added only
                // when there are items.
                AddEmptyContent(new PdfUnicodeTrueTypeFont(_fontBaseRegular, _fontsUsed[0].Size / 2));
            }

            // all sub-lines have the new header value or inherit the value to the lower level if PctTab = -1
            if (npRoot.TabPosPercent != -1)
            {
                // A page's own TabPosPercent replaces the inherited one and passes down to its
                // children; -1 keeps the parent's value.
                iTabPos = npRoot.TabPosPercent;
            }

            foreach(var er in npRoot.Items)
            {
                // Items come before child pages, in list order.
                ReadElementResult(er, iTabPos);
            }

            // sub-pages
            int iSubPageCounter = 1;
            foreach (NavPage npChild in npRoot.ChildNavPages)
            {
                // A 15-point gap precedes each child. Children count from 1 with the prefix
                // "2.3.", giving "2.3.1", "2.3.2" and so on.
                AddEmptyContent(new PdfUnicodeTrueTypeFont(_fontBaseRegular, _fontsUsed[0].Size / 2 * 3));
                ReadNavpage(npChild, iHeadLevel + 1, iTabPos, structureNoCommaNo + ".", iSubPageCounter);
                iSubPageCounter++;
            }

            return true;
        }

        /// <summary>
        /// Invisible elements produce nothing. For a visible one the first match wins: array data
        /// becomes a table, a picture name becomes an image, and anything else becomes a
        /// four-column text row.
        /// </summary>
        private bool ReadElementResult(ElementResult er, int iTabPos)
        {
            if (er.Visible == true)
            {
                if (er.ArrayElements != null && er.ArrayElements.Count > 0)
                {
                    AddTable(er);
                    return true;
                }
                else if (string.IsNullOrEmpty(er.Picture) == false)
                {
                    AddImage(er.Picture, er.Text, er.Description);
                    return true;
                }
                else
                {
                    // Columns are blank indent, label, sync marker and value; widths are
                    // percentages of the table.
                    var tableContent = new PdfFlowTableContent(4);
                    // The last margin argument is 10 × 1.5 − 10 = 5 points, the extra line height
                    // left below each row.
                    tableContent.OuterMargins = new PdfFlowContentMargins(0,0,0,_fontsUsed[0].Size * LINE_SPACING_DEFAULT - _fontsUsed[0].Size);
                    (tableContent.DefaultCell as PdfFlowTableStringCell).Font = _fontsUsed[0];

                    tableContent.Columns[0].WidthIsRelativeToTable = true;
                    tableContent.Columns[1].WidthIsRelativeToTable = true;
                    tableContent.Columns[2].WidthIsRelativeToTable = true;
                    tableContent.Columns[3].WidthIsRelativeToTable = true;
                    // Both width sets add up to 100: 2 + (t − 3) + 4 + (97 − t). A tab position of
                    // 40 gives 2, 37, 4 and 57; no tab gives 2, 47, 4 and 47.
                    if (iTabPos == -1)
                    {
                        tableContent.Columns[0].Width = 2;
                        tableContent.Columns[1].Width = 47;
                        tableContent.Columns[2].Width = 4;
                        tableContent.Columns[3].Width = 47;
                    }
                    else
                    {
                        tableContent.Columns[0].Width = 2;
                        tableContent.Columns[1].Width = iTabPos - 3;
                        tableContent.Columns[2].Width = 4;
                        tableContent.Columns[3].Width = 97 - iTabPos;

                    }
                    // normal
                    if (er.Text != "" && er.Value != "")
                    {
                        // Label/value row, used when both Text and Value are non-empty.
                        var row = new PdfFlowTableRow();

                        row.Cells.Add(new PdfFlowTableStringCell() { Font = _fontsUsed[0] });

                        // Label indented 20 points when IsIndented; spacing before and after
                        // applies only when its Specified flag is set.
                        row.Cells.Add(new PdfFlowTableStringCell(er.Text) { Font = _fontsUsed[0], InnerMargins = new PdfFlowContentMargins(er.IsIndented ? 20 : 0, 0, er.SpacingBeforeSpecified ? er.SpacingBefore : 0, er.SpacingAfterSpecified ? er.SpacingAfter : 0), Multiline = true });
                        // "*" marks an element whose value is not synchronized; synchronized ones
                        // get a blank marker cell.
                        row.Cells.Add(new PdfFlowTableStringCell(er.Synchronized ? "" : "*") { Font = _fontsUsed[0], HorizontalAlign = PdfGraphicAlign.Center });

                        // A plain string cell is enough only when no status mark is needed and the
                        // value has none of the four characters that ReplaceUnsupportedCharacters
                        // swaps for symbol-font blocks.
                        if (string.IsNullOrEmpty(er.TestResult) && !ContainsUnsupportedCharacters(er.Value))
                        {
                            row.Cells.Add(new PdfFlowTableStringCell(er.Value) { Font = _fontsUsed[0], Multiline = true, ForceLongWordsWrap = true });
                        }
                        else
                        {
                            var content = new PdfFormattedContent();
                            content.Paragraphs.Add(new PdfFormattedParagraph(er.Value, _fontsUsed[0]));
                            // Runs before the status mark is inserted, so only the value's own
                            // text is split and scanned.
                            ReplaceUnsupportedCharacters(content, _fontsUsed[0]);

                            if (!string.IsNullOrEmpty(er.TestResult))
                            {
                                // The status symbol becomes the first block of the value, so it
                                // prints ahead of the text.
                                content.Paragraphs.FirstOrDefault()?.Blocks?.Insert(0, GetSpecialCharacter(er.TestResult, _fontsUsed[0].Size));
                            }


                            // A composite cell is needed to host formatted content with mixed
                            // fonts, which a string cell cannot hold.
                            PdfFlowTableCompositeCell cell = new PdfFlowTableCompositeCell();
                            cell.Content.Add(new PdfFlowTextContent(content) { InnerMargins = new PdfFlowContentMargins(0, 0, er.SpacingBeforeSpecified ? er.SpacingBefore : 0, er.SpacingAfterSpecified ? er.SpacingAfter : 0) });

                            row.Cells.Add(cell);
                        }

                        tableContent.Rows.Add(row);
                    }
                    else if (er.Message != "")
                    {
                        // message
                        tableContent.Columns[0].Width = 2;
                        // Message row, used when Text or Value is empty but Message is not. The
                        // columns are set to 2, 96, 1 and 1 so the message spans almost the full
                        // width.
                        tableContent.Columns[1].Width = 96;
                        tableContent.Columns[2].Width = 1;
                        tableContent.Columns[3].Width = 1;

                        var row = new PdfFlowTableRow();
                        // A non-empty Text becomes a separate heading row above the message.
                        if (er.Text != "")
                        {
                            row.Cells.Add(new PdfFlowTableStringCell() { Font = _fontsUsed[0] });
                            row.Cells.Add(new PdfFlowTableStringCell(er.Text) { Font = _fontsUsed[0] });
                            row.Cells.Add(new PdfFlowTableStringCell() { Font = _fontsUsed[0] });
                            row.Cells.Add(new PdfFlowTableStringCell() { Font = _fontsUsed[0] });
                            tableContent.Rows.Add(row);
                            row = new PdfFlowTableRow();
                        }

                        row.Cells.Add(new PdfFlowTableStringCell() { Font = _fontsUsed[0] });
                        // The message uses a copy of the body font with Bold and Italic taken from
                        // the element.
                        row.Cells.Add(new PdfFlowTableStringCell(er.Message) { InnerMargins = new PdfFlowContentMargins(er.IsIndented ? 20 : 0, 0, er.SpacingBeforeSpecified ? er.SpacingBefore : 0, er.SpacingAfterSpecified ? er.SpacingAfter : 0), Multiline = true, Font = new PdfUnicodeTrueTypeFont(_fontsUsed[0]) { Bold = er.IsBold, Italic = er.IsItalic } });
                        row.Cells.Add(new PdfFlowTableStringCell() { Font = _fontsUsed[0] });
                        row.Cells.Add(new PdfFlowTableStringCell() { Font = _fontsUsed[0] });
                        tableContent.Rows.Add(row);
                        
                    }
                    else
                    {
                        // With neither label/value nor message, an empty four-cell row keeps the
                        // vertical rhythm.
                        var row = new PdfFlowTableRow();
                        row.Cells.Add(new PdfFlowTableStringCell() { Font = _fontsUsed[0] });
                        row.Cells.Add(new PdfFlowTableStringCell() { Font = _fontsUsed[0] });
                        row.Cells.Add(new PdfFlowTableStringCell() { Font = _fontsUsed[0] });
                        row.Cells.Add(new PdfFlowTableStringCell() { Font = _fontsUsed[0] });
                        tableContent.Rows.Add(row);
                    }
                    _pdfDocument.AddContent(tableContent);

                }
            }
            // Returns true whether or not anything was drawn.
            return true;
        }


        /// <summary>
        /// Returns the Value of the first DeviceData entry whose Name matches, or "" when there is
        /// no match or no navigation. It serves both document settings such as "Cover" and
        /// localized labels such as "Page".
        /// </summary>
        private string GetValue(string name)
        {
            var xmlParamValue = "";
            if(_navigation != null)
            {
                var result = _navigation.DeviceData.Find(image => image.Name == name);
                if(result != null)
                {
                    xmlParamValue = result.Value;
                }
            }
            return xmlParamValue;
        }

        /// <summary>
        /// Same lookup as GetValue but returns the entry's Text, which the cover page uses as the
        /// label next to the Value.
        /// </summary>
        private string GetText(string name)
        {
            var xmlParamValue = "";
            if (_navigation != null)
            {
                var result = _navigation.DeviceData.Find(image => image.Name == name);
                if (result != null)
                {
                    xmlParamValue = result.Text;
                }
            }
            return xmlParamValue;
        }

        /// <summary>
        /// Same lookup, returning the entry's Description.
        /// </summary>
        private string GetDescription(string name)
        {
            var xmlParamValue = "";
            if (_navigation != null)
            {
                var result = _navigation.DeviceData.Find(image => image.Name == name);
                if (result != null)
                {
                    xmlParamValue = result.Description;
                }
            }
            return xmlParamValue;
        }

        /// <summary>
        /// Title banner: a light-gray single-column table with the title in 22-point bold and, when
        /// the description is not blank, a second row in 12-point regular. A 30-point spacer
        /// follows.
        /// </summary>
        private void CreateTitle(string title, string description)
        {
            var pdfFont = new PdfUnicodeTrueTypeFont(_fontBaseBold, 22);
            var backgroundBrush = new PdfBrush(PdfRgbColor.LightGray);

            var table = new PdfFlowTableContent(new[] { new PdfFlowTableColumn() });
            table.Background = backgroundBrush;

            var row = new PdfFlowTableRow();
            var cell = new PdfFlowTableStringCell(title) { Font = pdfFont, InnerMargins = new PdfFlowContentMargins(5, 5, MARGIN_FOOTER_BOTTOM, 10), Background = backgroundBrush };

            row.Cells.Add(cell);
            row.Cells.Add(new PdfFlowTableStringCell());
            table.Rows.Add(row);

            if (!string.IsNullOrWhiteSpace(description))
            {
                row = new PdfFlowTableRow();
                var cell2 = new PdfFlowTableStringCell(description) { Font = new PdfUnicodeTrueTypeFont(_fontBaseRegular, 12), InnerMargins = new PdfFlowContentMargins(5, 5, MARGIN_FOOTER_BOTTOM, 10), Multiline = true, Background = backgroundBrush };

                row.Cells.Add(cell2);
                table.Rows.Add(row);
            }


            _pdfDocument.AddContent(table);

            // An empty paragraph in a 30-point font serves as the gap after the banner.
            AddEmptyContent(30);
        }

        /// <summary>
        /// Cover page: a two-column table (45% label, 55% value). Empty rows act as spacers around
        /// the device name, tag and serial number, the date, the generator, the contents list and
        /// the notes. It ends with a page break, so the numbered pages start on the next page.
        /// </summary>
        private void CreateStartPage(string selectedSections)
        {
            var pdfFontTitle = new PdfUnicodeTrueTypeFont(_fontBaseBold, 14);
            var pdfFontContent = new PdfUnicodeTrueTypeFont(_fontBaseRegular, 12);
            var table = new PdfFlowTableContent(2);
            // Empty spacer rows get 10 × 1.25 = 12.5 points of height.
            table.MinRowHeight = _fontsUsed[0].Size * LINE_SPACING_HEADLINE;
            (table.DefaultCell as PdfFlowTableStringCell).Font = pdfFontContent;
            table.Columns[0].Width = 45;
            table.Columns[0].WidthIsRelativeToTable = true;
            table.Columns[1].Width = 55;
            table.Columns[1].WidthIsRelativeToTable = true;
            table.Rows.AddRowWithCells();
            table.Rows.AddRowWithCells();
            table.Rows.AddRowWithCells();
            table.Rows.AddRowWithCells();
            var row = new PdfFlowTableRow();
            row.Cells.Add(new PdfFlowTableStringCell(GetText("DeviceName")) { Font = pdfFontTitle, Multiline = true });
            row.Cells.Add(new PdfFlowTableStringCell(GetValue("DeviceName")) { Font = pdfFontTitle, Multiline = true });
            // Title rows are at least 14 × 1.25 = 17.5 points high.
            row.MinHeight = pdfFontTitle.Size * LINE_SPACING_HEADLINE;
            table.Rows.Add(row);
            table.Rows.AddRowWithCells();

            row = new PdfFlowTableRow();
            row.Cells.Add(new PdfFlowTableStringCell(GetText("DeviceTag")) { Font = pdfFontTitle, Multiline = true });
            row.Cells.Add(new PdfFlowTableStringCell(GetValue("DeviceTag")) { Font = pdfFontTitle, Multiline = true });
            row.MinHeight = pdfFontTitle.Size * LINE_SPACING_HEADLINE;
            table.Rows.Add(row);
            table.Rows.AddRowWithCells();

            row = new PdfFlowTableRow();
            row.Cells.Add(new PdfFlowTableStringCell(GetText("Serialnumber")) { Font = pdfFontTitle, Multiline = true });
            row.Cells.Add(new PdfFlowTableStringCell(GetValue("Serialnumber")) { Font = pdfFontTitle, Multiline = true });
            row.MinHeight = pdfFontTitle.Size * LINE_SPACING_HEADLINE;
            table.Rows.Add(row);
            table.Rows.AddRowWithCells();
            table.Rows.AddRowWithCells();
            table.Rows.AddRowWithCells();
            table.Rows.AddRowWithCells();
            var time = DateTime.Now;
            // The backup timestamp must match "yyyy-MM-dd HH:mm:ss" exactly under the invariant
            // culture. Otherwise, or when it is missing, the current local time is shown. Either
            // way it is formatted with _cultureInfo.
            if (DateTime.TryParseExact(GetValue("BackupDateValue"), "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime value))
                time = value;
            table.Rows.AddRowWithCells(new object[] { GetValue("Date"), time.ToString(_cultureInfo) });
            table.Rows.AddRowWithCells(new object[] { GetValue("Generated"), GetValue("DTM_Collection") });
            table.Rows.AddRowWithCells();

            row = new PdfFlowTableRow();
            row.Cells.Add(new PdfFlowTableStringCell(GetValue("Contents")) { Font = pdfFontContent });
            // The SensorDocumentation text followed by the "- " list built in
            // GenerateDocumentation.
            row.Cells.Add(new PdfFlowTableStringCell(GetValue("SensorDocumentation") + "\n" + selectedSections) { Font = pdfFontContent, Multiline = true });
            table.Rows.Add(row);
            table.Rows.AddRowWithCells();
            var notes = GetValue("UserNote");
            // A blank note prints as "---" so the row is never empty.
            if (string.IsNullOrWhiteSpace(notes))
                notes = "---";
            row = new PdfFlowTableRow();
            row.Cells.Add(new PdfFlowTableStringCell(GetValue("Notes")) { Font = pdfFontContent });
            row.Cells.Add(new PdfFlowTableStringCell(notes) { Font = pdfFontContent, Multiline = true, ForceLongWordsWrap = true });
            table.Rows.Add(row);
            table.Rows.AddRowWithCells();

            _pdfDocument.AddContent(table);

            // The contents pages, when generated, are placed after this cover page.
            _pdfDocument.StartNewPage();
        }

        /// <summary>
        /// Header and footer shared by every page. The header is an empty cell beside the vendor
        /// logo, aligned to the bottom right. The footer is a three-column row holding a blank
        /// cell, the tag and serial, and the page number. It must run after _fontsUsed exists and
        /// before any content is added.
        /// </summary>
        private void CreateHeaderFooter()
        {
            _pdfDocument.AfterContentDraw += _pdfDocument_AfterContentDraw;
            _pdfDocument.HeadersFooters.MainHeader = new PdfFlowDocumentHeader() { TopMargin = MARGIN_TOP };

            var devTabLeft = new PdfFlowTableContent(2);
            (devTabLeft.DefaultCell as PdfFlowTableStringCell).Font = _fontsUsed[0];
            var devTabLeftRow = new PdfFlowTableRow();
            devTabLeftRow.Cells.Add(new PdfFlowTableStringCell() { Font = _fontsUsed[0]});

            if (_vendorImage == null)
            {
                // A picture named "VendorImage" in the navigation is used when present; otherwise
                // the embedded Empty.png resource is used.
                var file = _navigation.Pictures.Find(image => image.Name == "VendorImage");
                if (file == null)
                {
                    var ass = typeof(PdfGenerator).Assembly;
                    _vendorImage = new PdfPngImage(ass.GetManifestResourceStream(GetType().Namespace + ".Resources.Empty.png"));
                }
                else
                    _vendorImage = new PdfPngImage(file.GetPicture());
            }

            // The logo is drawn at a third of its logical size, for example 300 × 90 becomes 100 ×
            // 30.
            devTabLeftRow.Cells.Add(new PdfFlowTableImageCell(_vendorImage) { ImageWidth = _vendorImage.LogicalWidth / 3, ImageHeight = _vendorImage.LogicalHeight / 3 });
            (devTabLeftRow.Cells[1] as PdfFlowTableImageCell).HorizontalAlign = PdfGraphicAlign.Far;
            (devTabLeftRow.Cells[1] as PdfFlowTableImageCell).InnerMargins.Right = 0;
            (devTabLeftRow.Cells[1] as PdfFlowTableImageCell).VerticalAlign = PdfGraphicAlign.Far;

            devTabLeft.Rows.Add(devTabLeftRow);
            _pdfDocument.HeadersFooters.MainHeader.Content.Add(devTabLeft);

            _pdfDocument.HeadersFooters.MainFooter = new PdfFlowDocumentFooter() { BottomMargin = MARGIN_FOOTER_BOTTOM };


            // 482 is 595 − 70 − 43, the width between the left and right page margins.
            double contentWidth = 482;
            var footerTable = new PdfFlowTableContent(3) { Tag = "Footer" };
            footerTable.Columns[0].WidthIsRelativeToTable = false;
            // Fixed widths of 120.5, 241 and 120.5 points (25%, 50%, 25%).
            footerTable.Columns[0].Width = contentWidth * 0.25;
            footerTable.Columns[1].WidthIsRelativeToTable = false;
            footerTable.Columns[1].Width = contentWidth * 0.5;
            footerTable.Columns[2].WidthIsRelativeToTable = false;
            footerTable.Columns[2].Width = contentWidth * 0.25;
            footerTable.MinRowHeight = _fontsUsed[0].Size * LINE_SPACING_DEFAULT;
            (footerTable.DefaultCell as PdfFlowTableStringCell).Font = _fontsUsed[0];
            (footerTable.DefaultCell as PdfFlowTableStringCell).OverflowMode = PdfFlowTableStringCellOverflowMode.ScaleToFit;
            (footerTable.DefaultCell as PdfFlowTableStringCell).VerticalAlign = PdfGraphicAlign.Center;


            var footerTableRow = new PdfFlowTableRow();
            footerTableRow.Cells.Add(new PdfFlowTableStringCell() { Font = _fontsUsed[0] });

            // Gives "TAG / SERIAL", only the serial when the tag is empty, or "TAG / " when only
            // the serial is empty.
            var serial = GetValue("DeviceTag");
            if (!string.IsNullOrEmpty(serial))
            {
                serial += " / ";
            }

            serial += GetValue("Serialnumber");
            footerTableRow.Cells.Add(new PdfFlowTableStringCell(serial) { HorizontalAlign = PdfGraphicAlign.Center, Font = _fontsUsed[0] });
            // pdfDocument_PageCreated overwrites this cell's content each time a page is created,
            // using the Page label and _currentPage.
            footerTableRow.Cells.Add(new PdfFlowTableStringCell(GetValue("Page") + " [PageNumber] / [PageCount]") { HorizontalAlign = PdfGraphicAlign.Far, Font = _fontsUsed[0] });
            footerTable.Rows.Add(footerTableRow);

            // A second, empty row below the footer text.
            footerTable.Rows.Add(new PdfFlowTableRow());

            _pdfDocument.HeadersFooters.MainFooter.Content.Add(footerTable);
        }

        /// <summary>
        /// Adds one justified paragraph with line spacing of 1.5 × the font size (15 points for the
        /// 10-point body font). x indents the first line, and its NaN default is passed through
        /// unchanged. An empty text gives a blank line, which the AddEmptyContent overloads use as
        /// a vertical spacer.
        /// </summary>
        private void AddTextContent(string text, PdfFont font = null, double x = double.NaN)
        {
            var f = font ?? _fontsUsed[0];
            var pdfContent = new PdfFormattedContent();
            var paragraphtext = new PdfFormattedParagraph(text, f);
            paragraphtext.LineSpacing = f.Size * LINE_SPACING_DEFAULT;
            paragraphtext.HorizontalAlign = PdfStringHorizontalAlign.Justified;
            paragraphtext.FirstLineIndent = x;

            pdfContent.Paragraphs.Add(paragraphtext);
            var pdfTextContent = new PdfFlowTextContent(pdfContent);
            _pdfDocument.AddContent(pdfTextContent);
        }

        /// <summary>
        /// The height of the spacer follows from the font size given, through the 1.5 line spacing
        /// in AddTextContent.
        /// </summary>
        private void AddEmptyContent(double size)
        {
            AddTextContent(string.Empty, new PdfUnicodeTrueTypeFont(_fontBaseRegular, size));
        }
        private void AddEmptyContent(PdfFont font)
        {
            AddTextContent(string.Empty, font);
        }

        private void AddHeadlineContent(string text, int level, bool underlined)
        {
            // Needs 1.5 × size × (10 − level) points of space below, or the headline starts a new
            // page. Level 1 needs 216 points, level 2 needs 168, level 3 needs 126 and level 4
            // needs 99.
            if (_pdfDocument.GetAvailableSpace().Height < (LINE_SPACING_DEFAULT * _fontsUsed[level].Size * (10 - level)))
                _pdfDocument.StartNewPage();


            // An empty 482-point single-row table acts as a marker. Its tag "Headline <level>
            // <text>" lets BeforeContentDraw check the space before the marker is drawn.
            var content = new PdfFlowTableContent(1);
            content.Columns[0].WidthIsRelativeToTable = false;
            content.Columns[0].Width = 482;
            content.MinRowHeight = 0;
            content.Tag = "Headline " + level.ToString() + " " +  text;

            var row = new PdfFlowTableRow();
            row.Cells.Add(new PdfFlowTableStringCell() { Font = _fontsUsed[0] });
            content.Rows.Add(row);

            _pdfDocument.AddContent(content);

            // adding the bookmark in a separeted table cell does not work correctly in the Pdf
            var pdfContent = new PdfFormattedContent(text);

            // The headline font comes from _fontsUsed by level, so the level must be within 0 to
            // 11.
            pdfContent.Paragraphs[0].Blocks[0].Font = _fontsUsed[level];

            pdfContent.Paragraphs[0].SpacingBefore = pdfContent.Paragraphs[0].SpacingAfter = 12;


            // An empty text adds no paragraph, although the marker table and any underline are
            // still added.
            if (!string.IsNullOrEmpty(text))
            {
                // Only a headline starting with a digit at level 4 or above becomes a heading
                // entry in the table of contents. For example "2.3 Settings" at level 2 becomes a
                // level-2 heading, while unnumbered headlines become plain text. AutoNumber is off
                // because the number is already in the text.
                if (int.TryParse(text.Substring(0,1), out _) && level <= 4)
                {
                    var cell = new PdfFlowHeadingContent(pdfContent);
                    cell.Level = level;
                    cell.AutoNumber = false;
                    _pdfDocument.AddContent(cell);
                }
                else
                {
                    var cell = new PdfFlowTextContent(pdfContent);
                    _pdfDocument.AddContent(cell);
                }
            }


            if (underlined)
            {
                // The underline is a bordered, empty one-row table 482 points wide with no minimum
                // row height, drawn directly below the headline.
                var labelTopLine2 = new PdfFlowTableContent(1);
                labelTopLine2.Columns[0].WidthIsRelativeToTable = false;
                labelTopLine2.Columns[0].Width = 482;
                labelTopLine2.Border = new PdfPen(PdfRgbColor.Black, 1);
                labelTopLine2.MinRowHeight = 0;

                var rr = new PdfFlowTableRow();
                rr.Cells.Add(new PdfFlowTableStringCell() { Font = _fontsUsed[0] });
                labelTopLine2.Rows.Add(rr);

                _pdfDocument.AddContent(labelTopLine2);
            }
        }

        /// <summary>
        /// Looks up the picture by name and decodes it with SkiaSharp. It is re-encoded as PNG
        /// whatever the source format, then centred at a size scaled to the available width. A new
        /// page starts when the image and its optional title and description do not fit.
        /// </summary>
        private void AddImage(string fileName, string text = "", string description = "")
        {
            var file = _navigation.Pictures.Find(image => image.Name == fileName);

            bool isTitleSet = string.IsNullOrEmpty(text) == false;
            bool isDescriptionSet = string.IsNullOrEmpty(description) == false;
            PdfPngImage pngFile;

            double estimatedHeight = 0;

            if (isTitleSet)
            {
                // Space estimate for the title line: 1.5 × 12 = 18 points; the description adds
                // 1.5 × 10 = 15.
                estimatedHeight += LINE_SPACING_DEFAULT * _fontsUsed[3].Size;
            }
            if (isDescriptionSet)
            {
                estimatedHeight += LINE_SPACING_DEFAULT * _fontsUsed[0].Size;
            }

            double scalingFactor = file.ScalingFactor;
            var maxWidth = _pdfDocument.GetAvailableSpace().Width;
            int actualHeight;
            int actualWidth;
            double ratio;

            using (var ms = file.GetPicture())
            {
                using (var bitMap = SKBitmap.Decode(ms))
                {
                    actualHeight = bitMap.Height;
                    actualWidth = bitMap.Width;
                    // Cast to float so that, for example, 600 / 800 gives 0.75 instead of integer
                    // 0.
                    ratio = (actualHeight / (float)actualWidth);
                    using (var skImage = SKImage.FromBitmap(bitMap))
                    {
                        using (var encoded = skImage.Encode())
                        {
                            pngFile = new PdfPngImage(encoded.AsStream(true));
                        }
                    }
                }
            }

            // The image fills the available width times ScalingFactor, with height from the aspect
            // ratio. An available width of 482, a factor of 0.5 and an 800 × 600 image give 241 ×
            // 180.75.
            double imageWidth = maxWidth * scalingFactor;
            double imageHeight = maxWidth * ratio * scalingFactor;

            // Images narrower in pixels than that target are not enlarged. A 200 × 100 image at
            // factor 1 stays 200 × 100 instead of 482 × 241.
            if (actualWidth < imageWidth)
            {
                imageWidth = actualWidth * scalingFactor;
                imageHeight = actualHeight * scalingFactor;
            }

            PdfFlowImageContent image = new PdfFlowImageContent(pngFile);
            image.HorizontalAlign = PdfGraphicAlign.Center;

            image.ImageWidth = imageWidth;
            image.ImageHeight = imageHeight;
            var imageFullHeight = image.ImageHeight;

            var availableheight = _pdfDocument.GetAvailableSpace();

            var imageMinHeightWithText = imageFullHeight + estimatedHeight;

            // Compares the image height plus estimated text height against the space left, so the
            // title is never stranded above an image on the previous page.
            if (availableheight.Height < (imageMinHeightWithText))
                _pdfDocument.StartNewPage();

            if (!string.IsNullOrEmpty(text))
                AddTextContent(text, _fontsUsed[3]);

            _pdfDocument.AddContent(image);

            if (!string.IsNullOrEmpty(description))
                AddTextContent(description);
        }

        /// <summary>
        /// Builds a grid from ArrayElements, one entry per column. The row count comes from the
        /// first column, and every column is read by that row index. A title, an optional header
        /// row, the data rows and an optional signature table are added in that order.
        /// </summary>
        private bool AddTable(ElementResult er)
        {
            var columnCount = er.ArrayElements.Count;
            var rowCountCal = er.ArrayElements[0].Rows.Count;


            // A first column without rows means no title, no table and no trailing spacer are
            // added.
            if (rowCountCal == 0)
                return true;

            if (!string.IsNullOrEmpty(er.Text))
            {
                var text = er.Text;
                // The title uses a 12-point copy of the level-3 font with Bold switched off.
                var pdfFont = new PdfUnicodeTrueTypeFont(_fontsUsed[3]) { Bold = false };
                AddTextContent(text, pdfFont);
            }

            // A 2-point gap between the title and the grid.
            AddEmptyContent(2);
            double contentWidth = 482;

            var te = new PdfFlowTableContent(columnCount);
            te.Border = new PdfPen(PdfRgbColor.DarkGray, 0.5);
            te.MinRowHeight = _fontsUsed[0].Size * LINE_SPACING_DEFAULT;
            (te.DefaultCell as PdfFlowTableStringCell).Font = _fontsUsed[0];

            // columns
            string str;
            string[] arArraystrHead = new string[columnCount];

            // bAnyHead needs a header with visible text. bFound is also set by whitespace-only
            // headers, which are then written as an ordinary first row instead of a styled header
            // row.
            bool bAnyHead = false;
            bool bFound = false;
            for (int idC = 0; idC < columnCount; idC++)
            {
                str = er.ArrayElements[idC].Text;
                bAnyHead = bAnyHead || (string.IsNullOrWhiteSpace(str) == false);
                bFound = bFound || (string.IsNullOrEmpty(str) == false);
                arArraystrHead[idC] = str;

                te.Columns[idC].WidthIsRelativeToTable = false;

                if (er.ArrayElements[idC].WidthSpecified)
                {
                    // Widths are absolute points, truncated: 30% of 482 gives 144 (from 144.6),
                    // and an unspecified column in a three-column table gets 160 (from 160.67).
                    te.Columns[idC].Width = (int)(contentWidth * er.ArrayElements[idC].Width / 100);
                }
                else
                {
                    te.Columns[idC].Width = (int)(contentWidth / columnCount);
                }


            }


            if (bAnyHead == true)
            {
                // table headline
                var rowHead = te.HeaderRows.AddRowWithCells(arArraystrHead);
                for (int c = 0; c < rowHead.Cells.Count; c++)
                {
                    (rowHead.Cells[c] as PdfFlowTableStringCell).Font = new PdfUnicodeTrueTypeFont(_fontsUsed[0]) { Bold = true };
                    (rowHead.Cells[c] as PdfFlowTableStringCell).Multiline = true;
                    (rowHead.Cells[c] as PdfFlowTableStringCell).ForceLongWordsWrap = true;
                    rowHead.Cells[c].Background = new PdfBrush(PdfRgbColor.Silver);
                    rowHead.Cells[c].HorizontalAlign = PdfGraphicAlign.Center;
                    rowHead.Cells[c].VerticalAlign = PdfGraphicAlign.Center;
                }
                // The row gets an empty brush while its cells keep their silver backgrounds.
                rowHead.Background = new PdfBrush();
            }
            else if (bFound == true)
            {
                // table headline as normal row
                var emptyRow = new PdfFlowTableRow();
                for (int idC = 0; idC < columnCount; idC++)
                {
                    emptyRow.Cells.Add(new PdfFlowTableStringCell(arArraystrHead.ElementAtOrDefault(idC)) { Multiline = true, Font = _fontsUsed[0] });
                }
                te.Rows.Add(emptyRow);
            }

            // row
            for (int r = 0; r < rowCountCal; r++)
            {
                var rowContent = new PdfFlowTableRow();
                for (int c = 0; c < columnCount; c++)
                {
                    var strt = new PdfFlowTableStringCell(er.ArrayElements[c].Rows[r].Value) { Font = _fontsUsed[0], HorizontalAlign = PdfGraphicAlign.Center, VerticalAlign = PdfGraphicAlign.Center, Multiline = true, ForceLongWordsWrap = true };
                    rowContent.Cells.Add(strt);
                }
                te.Rows.Add(rowContent);
            }

            // Measured at the full 482-point width before adding.
            double height = te.GetContentHeight(contentWidth);
            var availableheight = _pdfDocument.GetAvailableSpace();

            // A new page starts only when the table is taller than the space left and less than
            // about 140.3 points remain. With 100 points left a 300-point table moves to the next
            // page; with 200 left it starts here and flows on.
            if (availableheight.Height < height &&
                availableheight.Height < 140 + 1d / 3)
                _pdfDocument.StartNewPage();
            _pdfDocument.AddContent(te);

            if (er.SignatureLineSpecified)
            {
                var signatureTable = new PdfFlowTableContent(er.SignatureLine.Count);
                signatureTable.Border = new PdfPen(PdfRgbColor.DarkGray, 0.5);
                // Signature boxes are at least 10 × 1.5 × 5 = 75 points tall, with 8-point labels
                // in the bottom-left corner.
                signatureTable.MinRowHeight = _fontsUsed[0].Size * LINE_SPACING_DEFAULT * 5;
                for (int idC = 0; idC < er.SignatureLine.Count; idC++)
                {
                    // Relative widths apply only to columns whose Width is specified; the rest
                    // keep the table's default width.
                    signatureTable.Columns[idC].WidthIsRelativeToTable = true;
                    if (er.SignatureLine[idC].WidthSpecified)
                    {
                        signatureTable.Columns[idC].Width = er.SignatureLine[idC].Width;
                    }
                }

                PdfFlowTableRow row = new PdfFlowTableRow();
                for (int idC = 0; idC < er.SignatureLine.Count; idC++)
                {
                    var c = new PdfFlowTableStringCell(er.SignatureLine[idC].Text) { HorizontalAlign = PdfGraphicAlign.Near, VerticalAlign = PdfGraphicAlign.Far, InnerMargins = new PdfFlowContentMargins(2), Font = new PdfUnicodeTrueTypeFont(_fontBaseRegular, 8), Multiline = true, ForceLongWordsWrap = true };

                    row.Cells.Add(c);
                }
                signatureTable.Rows.Add(row);

                _pdfDocument.AddContent(signatureTable);
            }

            // A 10-point spacer after every table that was added.
            AddEmptyContent(_fontsUsed[0].Size);

            return true;
        }

        /// <summary>
        /// Returns the start positions of non-overlapping occurrences, stepping past each match by
        /// its length. For example "a≥b≥c" with "≥" gives [1, 3], and "aaa" with "aa" gives [0]. An
        /// empty search value throws.
        /// </summary>
        private List<int> AllIndexesOf(string str, string value)
        {
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException("The string to find may not be empty", "value");
            List<int> indexes = new List<int>();
            for (int index = 0; ; index += value.Length)
            {
                index = str.IndexOf(value, index);
                if (index == -1)
                    return indexes;
                indexes.Add(index);
            }
        }

        /// <summary>
        /// True when the text contains any of the four characters that ReplaceUnsupportedCharacters
        /// handles.
        /// </summary>
        private bool ContainsUnsupportedCharacters(string text)
        {
            var result = false;

            List<string> charsToCheck = new List<string>();

            charsToCheck.Add("≥");
            charsToCheck.Add("≤");
            charsToCheck.Add("✔");
            charsToCheck.Add("✘");

            foreach (var character in charsToCheck)
            {
                result |= text.Contains(character);
            }

            return result;
        }

        /// <summary>
        /// Splits the blocks of the first paragraph around each of the four characters. Each
        /// occurrence becomes the symbol-font block at the same position in the second list, and
        /// text blocks in the given font are kept between them. The same block object is inserted
        /// for every occurrence of a character.
        /// </summary>
        private void ReplaceUnsupportedCharacters(PdfFormattedContent fc, PdfFont font)
        {
            List<string> charsToReplace = new List<string>() { "≥", "≤", "✔", "✘" };
            List<PdfFormattedTextBlock> charsToReplaceWith = new List<PdfFormattedTextBlock>()
            {
                new PdfFormattedTextBlock("³", new PdfStandardFont(PdfStandardFontFace.Symbol, font.Size)),
                new PdfFormattedTextBlock("£", new PdfStandardFont(PdfStandardFontFace.Symbol, font.Size)),
                new PdfFormattedTextBlock("3", new PdfStandardFont(PdfStandardFontFace.ZapfDingbats, font.Size)) {TextColor = new PdfBrush(PdfRgbColor.Green)},
                new PdfFormattedTextBlock("5", new PdfStandardFont(PdfStandardFontFace.ZapfDingbats, font.Size)) {TextColor = new PdfBrush(PdfRgbColor.Red)}
            };
            var firstParagraph = fc.Paragraphs.FirstOrDefault();


            // Switch to the special font at the "index"-positions


            foreach (var character in charsToReplace)
            {
                // Each character starts a fresh scan from the first block, including pieces
                // created for earlier characters.
                int idx = 0;
                var repeat = true;
                while (repeat)
                {
                    var firstBlock = firstParagraph.Blocks[idx];
                    var text = firstBlock.Text;
                    var indices = AllIndexesOf(text, character);

                    // Move indices only inrease if text is cut into two or more parts
                    if (indices.Count > 0)
                    {
                        int numberOfNewBlocks = 0;
                        // Works from the last occurrence backwards, each time inserting at idx, so
                        // the finished order is prefix, symbol, text, symbol, text. For "x≥a≥b"
                        // the blocks become x, symbol, a, symbol, b, followed by the original
                        // block.
                        for (int j = indices.Count - 1; j >= 0; j--)
                        {
                            if (j == 0)
                            {
                                if (indices.Count == 1)
                                {
                                    // With a single occurrence the tail is everything after it,
                                    // for example "5" from "x≥5", or an empty block when the
                                    // character is last.
                                    firstParagraph.Blocks.Insert(idx, new PdfFormattedTextBlock(text.Substring(indices[j] + 1), font));
                                }
                                else
                                {
                                    firstParagraph.Blocks.Insert(idx, new PdfFormattedTextBlock(text.Substring(indices[j] + 1, (indices[j + 1]) - indices[j] - 1), font));
                                }

                                numberOfNewBlocks++;
                                firstParagraph.Blocks.Insert(idx, charsToReplaceWith[charsToReplace.IndexOf(character)]);

                                // A prefix block is added only when the first occurrence is not at
                                // position 0.
                                if (indices[0] > 0)
                                    firstParagraph.Blocks.Insert(idx, new PdfFormattedTextBlock(text.Substring(0, indices[j]), font));

                            }
                            else
                            {
                                if (j == indices.Count - 1)
                                {
                                    firstParagraph.Blocks.Insert(idx, new PdfFormattedTextBlock(text.Substring(indices[j] + 1), font));
                                    numberOfNewBlocks++;
                                }
                                else
                                {
                                    firstParagraph.Blocks.Insert(idx, new PdfFormattedTextBlock(text.Substring(indices[j] + 1, (indices[j + 1]) - indices[j] - 1), font));
                                    numberOfNewBlocks++;
                                }
                                firstParagraph.Blocks.Insert(idx, charsToReplaceWith[charsToReplace.IndexOf(character)]);
                            }
                        }

                        // The original block is removed after all its pieces are in place before
                        // it.
                        firstParagraph.Blocks.Remove(firstBlock);
                        // numberOfNewBlocks counts only the text pieces after each symbol.
                        // Together with idx++, this moves idx past part of the pieces. The scan
                        // then goes on from there; pieces it reaches again no longer contain that
                        // character.
                        idx += numberOfNewBlocks;
                    }

                    idx++;
                    if (idx >= firstParagraph.Blocks.Count)
                        repeat = false;
                }
            }
        }

        /// <summary>
        /// Builds the status mark that goes before a value. Test OK gives green "3 " in
        /// ZapfDingbats, test failed gives red "5 " in ZapfDingbats, and not tested gives dark-gray
        /// "- " in Symbol. The first two use the same glyph codes and colors as the ✔ and ✘
        /// replacements. Any other key leaves "3 " in the body font with a null text color.
        /// </summary>
        private PdfFormattedTextBlock GetSpecialCharacter(string characterKey, double fontSize)
        {
            var standardFont = new PdfFormattedTextBlock("3 ")
            {
                Font = _fontsUsed[0],
            };
            PdfStandardFont specialCharacterFont;
            PdfBrush specialCharacterColor = null;

            switch (characterKey)
            {
                case "SPECIAL_CHARACTER__TEST_OK":
                    specialCharacterFont = new PdfStandardFont(PdfStandardFontFace.ZapfDingbats, fontSize);
                    specialCharacterColor = new PdfBrush(PdfRgbColor.Green);
                    standardFont = new PdfFormattedTextBlock("3 ", specialCharacterFont);
                    break;
                case "SPECIAL_CHARACTER__TEST_FAILED":
                    specialCharacterFont = new PdfStandardFont(PdfStandardFontFace.ZapfDingbats, fontSize);
                    specialCharacterColor = new PdfBrush(PdfRgbColor.Red);
                    standardFont = new PdfFormattedTextBlock("5 ", specialCharacterFont);
                    break;
                case "SPECIAL_CHARACTER__NOT_TESTED":
                    specialCharacterFont = new PdfStandardFont(PdfStandardFontFace.Symbol, fontSize);
                    specialCharacterColor = new PdfBrush(PdfRgbColor.DarkGray);
                    standardFont = new PdfFormattedTextBlock("- ", specialCharacterFont);
                    break;
            }

            standardFont.TextColor = specialCharacterColor;

            return standardFont;
        }
        /// <summary>
        /// Same key-to-text mapping as GetSpecialCharacter, with "3 " also returned for unknown
        /// keys.
        /// </summary>
        private string GetSpecialCharacterValue(string characterKey)
        {
            string value = "3 ";
            switch (characterKey)
            {
                case "SPECIAL_CHARACTER__TEST_OK":
                    value = "3 ";
                    break;
                case "SPECIAL_CHARACTER__TEST_FAILED":
                    value = "5 ";
                    break;
                case "SPECIAL_CHARACTER__NOT_TESTED":
                    value = "- ";
                    break;
            }

            return value;
        }

        /// <summary>
        /// Font part of the same mapping; unknown keys give null.
        /// </summary>
        private PdfStandardFont GetSpecialCharacterFont(string characterKey, double fontSize)
        {
            PdfStandardFont font = null;
            switch (characterKey)
            {
                case "SPECIAL_CHARACTER__TEST_OK":
                    font = new PdfStandardFont(PdfStandardFontFace.ZapfDingbats, fontSize);
                    break;
                case "SPECIAL_CHARACTER__TEST_FAILED":
                    font = new PdfStandardFont(PdfStandardFontFace.ZapfDingbats, fontSize);
                    break;
                case "SPECIAL_CHARACTER__NOT_TESTED":
                    font = new PdfStandardFont(PdfStandardFontFace.Symbol, fontSize);
                    break;

            }

            return font;
        }

        /// <summary>
        /// Color part of the same mapping; unknown keys give null.
        /// </summary>
        private PdfBrush GetSpecialCharacterColor(string characterKey)
        {
            PdfBrush color = null;
            switch (characterKey)
            {
                case "SPECIAL_CHARACTER__TEST_OK":
                    color = new PdfBrush(PdfRgbColor.Green);
                    break;
                case "SPECIAL_CHARACTER__TEST_FAILED":
                    color = new PdfBrush(PdfRgbColor.Red);
                    break;
                case "SPECIAL_CHARACTER__NOT_TESTED":
                    color = new PdfBrush(PdfRgbColor.DarkGray);
                    break;

            }

            return color;
        }
        #endregion

        #region Events

        private void _pdfDocument_AfterContentDraw(object sender, PdfFlowContentDrawEventArgs e)
        {
        }
        /// <summary>
        /// Runs before each content is drawn and acts only on headline marker tables. The level is
        /// the second word of the tag, so "Headline 2 2.3 Settings" gives 2. The page breaks when
        /// top + 100 + level × 1.25 × size exceeds the page height. For level 1 that means a top
        /// above 722 points, for level 2 above 707.
        /// </summary>
        private void _pdfDocument_BeforeContentDraw(object sender, PdfFlowContentDrawEventArgs e)
        {
            var tag = e.Content?.Tag?.ToString();
            if (tag != null && tag.StartsWith("Headline "))
            {
                int level = int.Parse(tag.Split(' ').ElementAtOrDefault(1));
                if ((e.ContentBounds.Top + 100 + (level * LINE_SPACING_HEADLINE * _fontsUsed[level].Size)) > e.Page.Height)
                {
                    NewPage();
                }
            }
        }
        /// <summary>
        /// Single place where ReadNavpage and BeforeContentDraw force a page break.
        /// </summary>
        private void NewPage()
        {
            _pdfDocument.StartNewPage();
        }
        /// <summary>
        /// Counts pages for the footer's page cell. With a table of contents, the page after the
        /// first is numbered 3, which leaves a number for the contents page. The count is set back to
        /// 1 before the contents pages are created, so the first of them is numbered 2.
        /// </summary>
        private void pdfDocument_PageCreated(object sender, PdfFlowPageCreatedEventArgs e)
        {
            // Runs for every page created, including the contents pages added by
            // GenerateTableOfContents. The resulting count is then written into the third cell of
            // the footer's first row, replacing the text set in CreateHeaderFooter.
            _currentPage++;
            if (_withToc && _currentPage == 2 && !_nextPageIsToc)
            {
                _currentPage++;
            }

            ((((sender as PdfFlowDocument).HeadersFooters.MainFooter.Content[0] as PdfFlowTableContent).Rows[0].Cells[2] as PdfFlowTableStringCell).Content) = GetValue("Page") + " " + _currentPage;
        }
        #endregion
    }
}
