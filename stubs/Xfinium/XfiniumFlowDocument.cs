// Stands in for Xfinium.Pdf.FlowDocument (XFINIUM.PDF, a commercial PDF library that can't be had
// here): the flow document that lays text, headings, tables and images out page by page, with
// header and footer, page events, table of contents and outline. Pages are drawn with PDFsharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;
using Xfinium.Pdf.LogicalStructure;
using SharpPage = PdfSharp.Pdf.PdfPage;
using PdfRectangle = Xfinium.Pdf.Graphics.PdfRectangle;

namespace Xfinium.Pdf.FlowDocument
{
    /// <summary>One piece of laid out content that is not split over pages: a line, a table row, a gap.</summary>
    internal sealed class Slice
    {
        internal Slice(double height, Action<XGraphics, double, double> draw, bool gap = false) { Height = height; Draw = draw; Gap = gap; }
        internal static Slice Space(double height) => new Slice(height, (g, x, y) => { }, true);
        internal readonly double Height;
        internal readonly Action<XGraphics, double, double> Draw;
        internal readonly bool Gap;
        internal double X;
    }

    internal sealed class TextRun
    {
        internal TextRun(string text, PdfFont font, PdfBrush color, double size = double.NaN)
        {
            font = font ?? PdfFont.Default;
            Text = font.Encode(text ?? "");
            Font = font.ToXFont(double.IsNaN(size) ? font.Size : size);
            Brush = color?.ToX() ?? XBrushes.Black;
        }
        internal readonly string Text;
        internal readonly XFont Font;
        internal readonly XBrush Brush;
    }

    internal sealed class TextPiece
    {
        internal string Text;
        internal XFont Font;
        internal XBrush Brush;
        internal double Width;
        internal bool Space;
    }

    internal sealed class TextLine
    {
        internal readonly List<TextPiece> Pieces = new List<TextPiece>();
        internal double Width, Ascent, Height, Indent;
        internal bool Last;

        internal void Fit(XFont font)
        {
            Height = Math.Max(Height, font.GetHeight());
            Ascent = Math.Max(Ascent, font.Metrics.Ascent * font.Size / font.Metrics.UnitsPerEm);
        }
    }

    internal static class TextLayout
    {
        private static readonly XGraphics measure = XGraphics.CreateMeasureContext(new XSize(2000, 2000), XGraphicsUnit.Point, XPageDirection.Downwards);

        internal static double Measure(string text, XFont font)
        {
            lock (measure)
                return measure.MeasureString(text, font).Width;
        }

        /// <summary>Breaks the runs into lines of the width; an empty text gives one empty line if keepEmpty, else none.</summary>
        internal static List<TextLine> Break(IEnumerable<TextRun> runs, double width, double indent, bool wrap, bool breakWords, bool keepEmpty)
        {
            var lines = new List<TextLine>();
            var line = new TextLine { Indent = indent };
            TextPiece space = null;
            XFont font = null;
            void Add(TextPiece p) { line.Pieces.Add(p); line.Width += p.Width; line.Fit(p.Font); }
            void Finish(bool last)
            {
                if (line.Pieces.Count == 0)
                    line.Fit(font);
                line.Last = last;
                lines.Add(line);
                line = new TextLine();
                space = null;
            }

            foreach (var run in runs)
            {
                font = run.Font;
                foreach (Match m in Regex.Matches(run.Text, @"\r\n|\n| +|[^ \r\n]+"))
                {
                    var text = m.Value;
                    if (text[0] == '\r' || text[0] == '\n')
                    {
                        Finish(true);
                        continue;
                    }
                    var w = Measure(text, font);
                    if (text[0] == ' ')
                    {
                        if (line.Pieces.Count > 0)
                            space = new TextPiece { Text = text, Font = font, Brush = run.Brush, Width = w, Space = true };
                        continue;
                    }
                    if (wrap && line.Pieces.Count > 0 && line.Width + (space?.Width ?? 0) + w > width - line.Indent)
                        Finish(false);
                    else if (space != null)
                        Add(space);
                    space = null;
                    while (wrap && breakWords && text.Length > 1 && w > width - line.Indent)
                    {
                        var n = text.Length - 1;
                        while (n > 1 && Measure(text.Substring(0, n), font) > width - line.Indent)
                            n--;
                        Add(new TextPiece { Text = text.Substring(0, n), Font = font, Brush = run.Brush, Width = Measure(text.Substring(0, n), font) });
                        Finish(false);
                        text = text.Substring(n);
                        w = Measure(text, font);
                    }
                    Add(new TextPiece { Text = text, Font = font, Brush = run.Brush, Width = w });
                }
            }
            if (line.Pieces.Count > 0 || (keepEmpty && lines.Count == 0 && font != null))
                Finish(true);
            return lines;
        }

        internal static void Draw(XGraphics g, TextLine line, double x, double y, double height, double width, PdfStringHorizontalAlign align)
        {
            double free = width - line.Indent - line.Width, gap = 0;
            x += line.Indent;
            if (align == PdfStringHorizontalAlign.Center)
                x += free / 2;
            else if (align == PdfStringHorizontalAlign.Right)
                x += free;
            else if (align == PdfStringHorizontalAlign.Justified && !line.Last && line.Pieces.Any(p => p.Space))
                gap = free / line.Pieces.Count(p => p.Space);
            var baseline = y + (height - line.Height) / 2 + line.Ascent;
            foreach (var p in line.Pieces)
            {
                if (!p.Space)
                    g.DrawString(p.Text, p.Font, p.Brush, x, baseline);
                x += p.Width + (p.Space ? gap : 0);
            }
        }

        internal static PdfStringHorizontalAlign ToText(PdfGraphicAlign align) =>
            align == PdfGraphicAlign.Center ? PdfStringHorizontalAlign.Center : align == PdfGraphicAlign.Far ? PdfStringHorizontalAlign.Right : PdfStringHorizontalAlign.Left;

        internal static double Share(PdfGraphicAlign align, double free) =>
            align == PdfGraphicAlign.Center ? free / 2 : align == PdfGraphicAlign.Far ? free : 0;
    }

    /// <summary>Margins in the order left, right, top, bottom.</summary>
    public class PdfFlowContentMargins
    {
        public PdfFlowContentMargins() { }
        public PdfFlowContentMargins(double all) : this(all, all, all, all) { }
        public PdfFlowContentMargins(double left, double right, double top, double bottom) { Left = left; Right = right; Top = top; Bottom = bottom; }
        public double Left { get; set; }
        public double Right { get; set; }
        public double Top { get; set; }
        public double Bottom { get; set; }
    }

    public abstract class PdfFlowContent
    {
        public object Tag { get; set; }
        public PdfFlowContentMargins OuterMargins { get; set; } = new PdfFlowContentMargins();

        internal abstract List<Slice> Layout(double width);

        internal List<Slice> LayoutWithMargins(double width)
        {
            var m = OuterMargins;
            var slices = Layout(width - m.Left - m.Right);
            slices.ForEach(s => s.X += m.Left);
            if (m.Top > 0)
                slices.Insert(0, Slice.Space(m.Top));
            if (m.Bottom > 0)
                slices.Add(Slice.Space(m.Bottom));
            return slices;
        }
    }

    public class PdfFlowTextContent : PdfFlowContent
    {
        public PdfFlowTextContent(PdfFormattedContent content) { Content = content; }
        public PdfFormattedContent Content { get; set; }
        public PdfFlowContentMargins InnerMargins { get; set; } = new PdfFlowContentMargins();

        internal override List<Slice> Layout(double width)
        {
            var m = InnerMargins;
            var w = width - m.Left - m.Right;
            var slices = new List<Slice>();
            if (m.Top > 0)
                slices.Add(Slice.Space(m.Top));
            foreach (var p in Content.Paragraphs)
            {
                if (p.SpacingBefore > 0)
                    slices.Add(Slice.Space(p.SpacingBefore));
                var lines = TextLayout.Break(p.Blocks.Select(b => new TextRun(b.Text, b.Font, b.TextColor)), w, double.IsNaN(p.FirstLineIndent) ? 0 : p.FirstLineIndent, true, true, true);
                foreach (var line in lines)
                {
                    var h = p.LineSpacing > 0 ? p.LineSpacing : line.Height;
                    slices.Add(new Slice(h, (g, x, y) => TextLayout.Draw(g, line, x + m.Left, y, h, w, p.HorizontalAlign)));
                }
                if (p.SpacingAfter > 0)
                    slices.Add(Slice.Space(p.SpacingAfter));
            }
            if (m.Bottom > 0)
                slices.Add(Slice.Space(m.Bottom));
            return slices;
        }

        internal string Text => string.Concat(Content.Paragraphs.SelectMany(p => p.Blocks).Select(b => b.Text));
    }

    /// <summary>A text that is listed in the table of contents and the outline at its level.</summary>
    public class PdfFlowHeadingContent : PdfFlowTextContent
    {
        public PdfFlowHeadingContent(PdfFormattedContent content) : base(content) { }
        public int Level { get; set; } = 1;
        public bool AutoNumber { get; set; }
    }

    public class PdfFlowImageContent : PdfFlowContent
    {
        public PdfFlowImageContent(PdfPngImage image) { Image = image; ImageWidth = image.LogicalWidth; ImageHeight = image.LogicalHeight; }
        public PdfPngImage Image { get; }
        public PdfGraphicAlign HorizontalAlign { get; set; }
        public double ImageWidth { get; set; }
        public double ImageHeight { get; set; }

        internal override List<Slice> Layout(double width)
        {
            var dx = TextLayout.Share(HorizontalAlign, width - ImageWidth);
            return new List<Slice> { new Slice(ImageHeight, (g, x, y) => g.DrawImage(Image.Image, x + dx, y, ImageWidth, ImageHeight)) };
        }
    }

    public class PdfFlowTableColumn
    {
        /// <summary>Points, or with WidthIsRelativeToTable a share of the width the other columns leave.</summary>
        public double Width { get; set; } = 1;
        public bool WidthIsRelativeToTable { get; set; } = true;
    }

    public abstract class PdfFlowTableCell
    {
        internal PdfGraphicAlign? horizontalAlign, verticalAlign;
        public PdfGraphicAlign HorizontalAlign { get => horizontalAlign ?? PdfGraphicAlign.Near; set => horizontalAlign = value; }
        public PdfGraphicAlign VerticalAlign { get => verticalAlign ?? PdfGraphicAlign.Near; set => verticalAlign = value; }
        public PdfBrush Background { get; set; }
        public PdfFlowContentMargins InnerMargins { get; set; } = new PdfFlowContentMargins();

        /// <summary>Lays the content out in the width, returns its height and how to draw it at its top left corner.</summary>
        internal abstract double Prepare(double width, PdfFlowTableStringCell defaults, out Action<XGraphics, double, double> draw);
    }

    public enum PdfFlowTableStringCellOverflowMode { Clip, ScaleToFit }

    public class PdfFlowTableStringCell : PdfFlowTableCell
    {
        internal PdfFlowTableStringCellOverflowMode? overflowMode;
        public PdfFlowTableStringCell() { }
        public PdfFlowTableStringCell(string content) { Content = content; }
        public string Content { get; set; }
        public PdfFont Font { get; set; }
        public bool Multiline { get; set; }
        public bool ForceLongWordsWrap { get; set; }
        public PdfFlowTableStringCellOverflowMode OverflowMode { get => overflowMode ?? PdfFlowTableStringCellOverflowMode.Clip; set => overflowMode = value; }

        internal override double Prepare(double width, PdfFlowTableStringCell defaults, out Action<XGraphics, double, double> draw)
        {
            var font = Font ?? defaults?.Font;
            var lines = TextLayout.Break(new[] { new TextRun(Content, font, null) }, width, 0, Multiline, ForceLongWordsWrap, false);
            if ((overflowMode ?? defaults?.overflowMode) == PdfFlowTableStringCellOverflowMode.ScaleToFit && lines.Any(l => l.Width > width))
            {
                var size = (font ?? PdfFont.Default).Size * width / lines.Max(l => l.Width);
                lines = TextLayout.Break(new[] { new TextRun(Content, font, null, size) }, width, 0, Multiline, ForceLongWordsWrap, false);
            }
            var align = TextLayout.ToText(horizontalAlign ?? defaults?.horizontalAlign ?? PdfGraphicAlign.Near);
            draw = (g, x, y) =>
            {
                foreach (var line in lines)
                {
                    TextLayout.Draw(g, line, x, y, line.Height, width, align);
                    y += line.Height;
                }
            };
            return lines.Sum(l => l.Height);
        }
    }

    public class PdfFlowTableImageCell : PdfFlowTableCell
    {
        public PdfFlowTableImageCell(PdfPngImage image) { Image = image; ImageWidth = image.LogicalWidth; ImageHeight = image.LogicalHeight; }
        public PdfPngImage Image { get; }
        public double ImageWidth { get; set; }
        public double ImageHeight { get; set; }

        internal override double Prepare(double width, PdfFlowTableStringCell defaults, out Action<XGraphics, double, double> draw)
        {
            var dx = TextLayout.Share(horizontalAlign ?? defaults?.horizontalAlign ?? PdfGraphicAlign.Near, width - ImageWidth);
            draw = (g, x, y) => g.DrawImage(Image.Image, x + dx, y, ImageWidth, ImageHeight);
            return ImageHeight;
        }
    }

    public class PdfFlowTableCompositeCell : PdfFlowTableCell
    {
        public List<PdfFlowContent> Content { get; } = new List<PdfFlowContent>();

        internal override double Prepare(double width, PdfFlowTableStringCell defaults, out Action<XGraphics, double, double> draw)
        {
            var slices = Content.SelectMany(c => c.LayoutWithMargins(width)).ToList();
            draw = (g, x, y) =>
            {
                foreach (var s in slices)
                {
                    s.Draw(g, x + s.X, y);
                    y += s.Height;
                }
            };
            return slices.Sum(s => s.Height);
        }
    }

    public class PdfFlowTableRow
    {
        public List<PdfFlowTableCell> Cells { get; } = new List<PdfFlowTableCell>();
        public double MinHeight { get; set; }
        public PdfBrush Background { get; set; }
    }

    public class PdfFlowTableRowCollection : List<PdfFlowTableRow>
    {
        private readonly PdfFlowTableContent table;
        internal PdfFlowTableRowCollection(PdfFlowTableContent table) { this.table = table; }

        /// <summary>Adds a row with a string cell for each value, or with empty cells for all columns.</summary>
        public PdfFlowTableRow AddRowWithCells(params object[] values)
        {
            var row = new PdfFlowTableRow();
            for (int i = 0; i < (values.Length > 0 ? values.Length : table.Columns.Count); i++)
                row.Cells.Add(new PdfFlowTableStringCell(i < values.Length ? values[i]?.ToString() : null));
            Add(row);
            return row;
        }
    }

    /// <summary>A table; its header rows are repeated on each page it runs on to.</summary>
    public class PdfFlowTableContent : PdfFlowContent
    {
        public PdfFlowTableContent(int columnCount) : this(Enumerable.Range(0, columnCount).Select(i => new PdfFlowTableColumn()).ToArray()) { }

        public PdfFlowTableContent(PdfFlowTableColumn[] columns)
        {
            Columns = new List<PdfFlowTableColumn>(columns);
            Rows = new PdfFlowTableRowCollection(this);
            HeaderRows = new PdfFlowTableRowCollection(this);
        }

        public List<PdfFlowTableColumn> Columns { get; }
        public PdfFlowTableRowCollection Rows { get; }
        public PdfFlowTableRowCollection HeaderRows { get; }
        public PdfFlowTableCell DefaultCell { get; } = new PdfFlowTableStringCell();
        public PdfPen Border { get; set; }
        public PdfBrush Background { get; set; }
        public double MinRowHeight { get; set; }
        internal List<Slice> HeaderSlices;

        public double GetContentHeight(double width) => LayoutWithMargins(width).Sum(s => s.Height);

        internal override List<Slice> Layout(double width)
        {
            double fixedWidth = Columns.Where(c => !c.WidthIsRelativeToTable).Sum(c => c.Width);
            double shares = Columns.Where(c => c.WidthIsRelativeToTable).Sum(c => c.Width);
            var widths = Columns.Select(c => !c.WidthIsRelativeToTable ? c.Width : shares > 0 ? (width - fixedWidth) * c.Width / shares : 0).ToArray();
            HeaderSlices = HeaderRows.Select(r => RowSlice(r, widths)).ToList();
            return HeaderSlices.Concat(Rows.Select(r => RowSlice(r, widths))).ToList();
        }

        private Slice RowSlice(PdfFlowTableRow row, double[] widths)
        {
            var defaults = DefaultCell as PdfFlowTableStringCell;
            var count = Math.Min(row.Cells.Count, widths.Length);
            var draws = new Action<XGraphics, double, double>[count];
            var heights = new double[count];
            var height = Math.Max(MinRowHeight, row.MinHeight);
            for (int i = 0; i < count; i++)
            {
                var m = row.Cells[i].InnerMargins;
                heights[i] = row.Cells[i].Prepare(widths[i] - m.Left - m.Right, defaults, out draws[i]);
                height = Math.Max(height, heights[i] + m.Top + m.Bottom);
            }
            return new Slice(height, (g, x, y) =>
            {
                foreach (var brush in new[] { Background, row.Background }.Where(b => b != null))
                    g.DrawRectangle(brush.ToX(), x, y, widths.Sum(), height);
                for (int i = 0; i < widths.Length; i++)
                {
                    if (i < count)
                    {
                        var cell = row.Cells[i];
                        var m = cell.InnerMargins;
                        if (cell.Background != null)
                            g.DrawRectangle(cell.Background.ToX(), x, y, widths[i], height);
                        var dy = TextLayout.Share(cell.verticalAlign ?? defaults?.verticalAlign ?? PdfGraphicAlign.Near, height - m.Top - m.Bottom - heights[i]);
                        var state = g.Save();
                        g.IntersectClip(new XRect(x, y, widths[i], height));
                        draws[i](g, x + m.Left, y + m.Top + dy);
                        g.Restore(state);
                    }
                    if (Border != null)
                        g.DrawRectangle(Border.ToX(), x, y, widths[i], height);
                    x += widths[i];
                }
            });
        }
    }

    public class PdfFlowDocumentHeader
    {
        public double TopMargin { get; set; }
        public List<PdfFlowContent> Content { get; } = new List<PdfFlowContent>();
    }

    public class PdfFlowDocumentFooter
    {
        public double BottomMargin { get; set; }
        public List<PdfFlowContent> Content { get; } = new List<PdfFlowContent>();
    }

    public class PdfFlowDocumentHeadersFooters
    {
        public PdfFlowDocumentHeader MainHeader { get; set; }
        public PdfFlowDocumentFooter MainFooter { get; set; }
    }

    public class PdfFlowPageDefaults
    {
        public double Width { get; set; } = 595;
        public double Height { get; set; } = 842;
        public PdfFlowContentMargins Margins { get; } = new PdfFlowContentMargins(72);
    }

    public class PdfFlowDocumentDefaults
    {
        public PdfFlowPageDefaults PageDefaults { get; } = new PdfFlowPageDefaults();
        public bool EnableAutomaticTagging { get; set; }
    }

    public class PdfFlowDocumentTOCSettings
    {
        public bool GenerateDocumentOutline { get; set; }
        public bool GenerateContentsPage { get; set; }
        public PdfFont ContentsTextFont { get; set; }
        public PdfBrush ContentsTextColor { get; set; }
        /// <summary>Index of the first contents page among the pages.</summary>
        public int ContentsPagePosition { get; set; }
        public char ContentsEntryFiller { get; set; } = '.';
        public double ContentsHeadingIndent { get; set; }
        public PdfFlowTextContent ContentsTitle { get; set; }
        public PdfStructureElement ParentStructureElementForTableOfContents { get; set; }
    }

    public class PdfFlowContentDrawEventArgs : EventArgs
    {
        internal PdfFlowContentDrawEventArgs(PdfFlowContent content, PdfRectangle bounds, PdfPage page) { Content = content; ContentBounds = bounds; Page = page; }
        public PdfFlowContent Content { get; }
        /// <summary>Where the content starts on its page, from the page's top left corner.</summary>
        public PdfRectangle ContentBounds { get; }
        public PdfPage Page { get; }
    }

    public class PdfFlowPageCreatedEventArgs : EventArgs
    {
        internal PdfFlowPageCreatedEventArgs(PdfPage page) { Page = page; }
        public PdfPage Page { get; }
    }

    /// <summary>
    /// Lays each added content out at once from the current position, starting a page when the
    /// next line or row does not fit. A new page raises PageCreated, then gets the header and
    /// footer as they are at that moment.
    /// </summary>
    public class PdfFlowDocument
    {
        private readonly PdfFlowDocumentDefaults defaults;
        private readonly PdfDocument document = new PdfDocument();
        private readonly List<(PdfFlowHeadingContent Heading, SharpPage Page, int Index)> headings = new List<(PdfFlowHeadingContent, SharpPage, int)>();
        private SharpPage page;
        private XGraphics graphics;
        private double y, top, bottom;
        private int insertAt = -1;
        private List<Slice> repeated;

        public PdfFlowDocument(PdfFlowDocumentDefaults defaults) { this.defaults = defaults; }

        public event EventHandler<PdfFlowContentDrawEventArgs> BeforeContentDraw;
        public event EventHandler<PdfFlowContentDrawEventArgs> AfterContentDraw;
        public event EventHandler<PdfFlowPageCreatedEventArgs> PageCreated;

        public PdfFlowDocumentHeadersFooters HeadersFooters { get; } = new PdfFlowDocumentHeadersFooters();
        public PdfDocumentInformation DocumentInformation { get; set; }
        public PdfXmpMetadata XmpMetadata { get; set; }
        public PdfStructureElement ParentStructureElementForContent { get; } = new PdfStructureElement("Document");

        private PdfFlowPageDefaults Page => defaults.PageDefaults;
        private double Width => Page.Width - Page.Margins.Left - Page.Margins.Right;
        private XGraphics Graphics => graphics ?? (graphics = XGraphics.FromPdfPage(page, XGraphicsPdfPageOptions.Append));

        public void StartNewPage()
        {
            graphics?.Dispose();
            graphics = null;
            page = insertAt < 0 ? document.AddPage() : document.InsertPage(insertAt++);
            page.Width = XUnit.FromPoint(Page.Width);
            page.Height = XUnit.FromPoint(Page.Height);
            // The event gets a new PdfPage that carries only the page size, not the page just
            // added, so nothing a handler draws on it reaches the output; XFINIUM.PDF hands the
            // handler the created page itself.
            PageCreated?.Invoke(this, new PdfFlowPageCreatedEventArgs(new PdfPage(Page.Width, Page.Height)));

            top = Page.Margins.Top;
            bottom = Page.Height - Page.Margins.Bottom;
            if (HeadersFooters.MainHeader != null)
                top = Math.Max(top, Draw(HeadersFooters.MainHeader.Content.SelectMany(c => c.LayoutWithMargins(Width)).ToList(), HeadersFooters.MainHeader.TopMargin));
            if (HeadersFooters.MainFooter != null)
            {
                var slices = HeadersFooters.MainFooter.Content.SelectMany(c => c.LayoutWithMargins(Width)).ToList();
                bottom = Math.Min(bottom, Page.Height - HeadersFooters.MainFooter.BottomMargin - slices.Sum(s => s.Height));
                Draw(slices, bottom);
            }
            y = top;
        }

        private double Draw(List<Slice> slices, double at)
        {
            foreach (var s in slices)
            {
                s.Draw(Graphics, Page.Margins.Left + s.X, at);
                at += s.Height;
            }
            return at;
        }

        public PdfSize GetAvailableSpace()
        {
            if (page == null)
                StartNewPage();
            return new PdfSize(Width, bottom - y);
        }

        public void AddContent(PdfFlowContent content)
        {
            if (page == null)
                StartNewPage();
            var slices = content.LayoutWithMargins(Width);
            var args = new PdfFlowContentDrawEventArgs(content, new PdfRectangle(Page.Margins.Left, y, Width, slices.Sum(s => s.Height)), new PdfPage(Page.Width, Page.Height));
            BeforeContentDraw?.Invoke(this, args);
            repeated = (content as PdfFlowTableContent)?.HeaderSlices;
            Place(slices, content as PdfFlowHeadingContent);
            repeated = null;
            AfterContentDraw?.Invoke(this, args);
        }

        private void Place(List<Slice> slices, PdfFlowHeadingContent heading)
        {
            foreach (var s in slices)
            {
                if (y + s.Height > bottom + 0.001 && y > top + 0.001)
                {
                    StartNewPage();
                    if (repeated != null && !repeated.Contains(s))
                        y = Draw(repeated, y);
                }
                s.Draw(Graphics, Page.Margins.Left + s.X, y);
                if (heading != null && !s.Gap)
                {
                    headings.Add((heading, page, document.PageCount - 1));
                    heading = null;
                }
                y += s.Height;
            }
        }

        /// <summary>
        /// Puts the contents pages in at ContentsPagePosition, one entry a heading with its page
        /// number and a link to it, and makes the document outline from the headings.
        /// </summary>
        public void GenerateTableOfContents(PdfFlowDocumentTOCSettings settings)
        {
            if (settings.GenerateContentsPage && page != null)
            {
                var position = Math.Min(settings.ContentsPagePosition, document.PageCount);
                var slices = settings.ContentsTitle?.LayoutWithMargins(Width) ?? new List<Slice>();
                var font = (settings.ContentsTextFont ?? PdfFont.Default).ToXFont((settings.ContentsTextFont ?? PdfFont.Default).Size);
                var brush = settings.ContentsTextColor?.ToX() ?? XBrushes.Black;
                var filler = settings.ContentsEntryFiller.ToString();
                var contentsPages = 0;
                foreach (var h in headings)
                {
                    var text = h.Heading.Text;
                    var indent = (h.Heading.Level - 1) * settings.ContentsHeadingIndent;
                    var line = font.GetHeight() * 1.5;
                    slices.Add(new Slice(line, (g, x, at) =>
                    {
                        var pageNumber = h.Index + 1 + (h.Index >= position ? contentsPages : 0);
                        var number = pageNumber.ToString();
                        var baseline = at + line / 2 + font.Metrics.Ascent * font.Size / font.Metrics.UnitsPerEm / 2;
                        var start = x + indent + TextLayout.Measure(text + " ", font);
                        var end = x + Width - TextLayout.Measure(" " + number, font);
                        var fill = Math.Max(0, (int)((end - start) / TextLayout.Measure(filler, font)));
                        g.DrawString(text, font, brush, x + indent, baseline);
                        g.DrawString(new string(settings.ContentsEntryFiller, fill), font, brush, end - fill * TextLayout.Measure(filler, font), baseline);
                        g.DrawString(number, font, brush, x + Width - TextLayout.Measure(number, font), baseline);
                        var area = g.Transformer.WorldToDefaultPage(new XRect(x + indent, at, Width - indent, line));
                        page.AddDocumentLink(new PdfSharp.Pdf.PdfRectangle(area), pageNumber);
                    }));
                }

                // The entries' numbers count the contents pages, so these are counted first as Place fills them.
                double used = 0;
                contentsPages = 1;
                foreach (var s in slices)
                {
                    if (used + s.Height > bottom - top + 0.001 && used > 0.001)
                    {
                        contentsPages++;
                        used = 0;
                    }
                    used += s.Height;
                }

                insertAt = position;
                StartNewPage();
                Place(slices, null);
                insertAt = -1;
            }

            if (settings.GenerateDocumentOutline)
            {
                var levels = new List<PdfOutlineCollection> { document.Outlines };
                foreach (var h in headings)
                {
                    var level = Math.Max(1, Math.Min(h.Heading.Level, levels.Count));
                    var outline = levels[level - 1].Add(h.Heading.Text, h.Page, true);
                    levels.RemoveRange(level, levels.Count - level);
                    levels.Add(outline.Outlines);
                }
            }
        }

        /// <summary>
        /// This stub never reads XmpMetadata, ParentStructureElementForContent,
        /// EnableAutomaticTagging or ParentStructureElementForTableOfContents, so the saved file
        /// has no XMP stream and no structure tree; XFINIUM.PDF writes the metadata and tags the
        /// content when automatic tagging is on.
        /// </summary>
        public void Save(Stream stream)
        {
            graphics?.Dispose();
            graphics = null;
            if (DocumentInformation != null)
            {
                document.Info.Title = DocumentInformation.Title ?? "";
                document.Info.Creator = DocumentInformation.Creator ?? "";
                document.Info.Keywords = DocumentInformation.Keywords ?? "";
                document.Info.Elements.SetString("/Producer", DocumentInformation.Producer ?? "");
            }
            document.Save(stream, false);
        }
    }
}
