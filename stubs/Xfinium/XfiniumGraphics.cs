// Stands in for Xfinium.Pdf (XFINIUM.PDF, a commercial PDF library that can't be had here): the
// document information, fonts, brushes, pens, colours, PNG images and formatted text that the PDF
// generator (part 005) uses. The work is handed on to PDFsharp; fonts go through a font resolver
// that serves the font files the callers load, the standard fonts are drawn with DejaVu Sans
// (Debian fonts-dejavu-core).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using Xfinium.Pdf.Graphics;

namespace Xfinium.Pdf
{
    public class PdfDocumentInformation
    {
        public string Creator { get; set; }
        public string Keywords { get; set; }
        public string Producer { get; set; }
        public string Title { get; set; }
    }

    /// <summary>PDFsharp writes the XMP packet from the document information into every document it saves.</summary>
    public class PdfXmpMetadata
    {
    }

    public class PdfPage
    {
        internal PdfPage(double width, double height) { Width = width; Height = height; }
        public double Width { get; }
        public double Height { get; }
    }
}

namespace Xfinium.Pdf.LogicalStructure
{
    public class PdfStructureElement
    {
        public PdfStructureElement(string type) { Type = type; }
        public string Type { get; }
        public string Title { get; set; }
        public List<PdfStructureElement> Children { get; } = new List<PdfStructureElement>();
        public void AppendChild(PdfStructureElement element) { Children.Add(element); }
    }
}

namespace Xfinium.Pdf.Graphics
{
    public enum PdfGraphicAlign { Near, Center, Far }

    public enum PdfStringHorizontalAlign { Left, Center, Right, Justified }

    public enum PdfStandardFontFace { Helvetica, Symbol, ZapfDingbats }

    public class PdfSize
    {
        public PdfSize(double width, double height) { Width = width; Height = height; }
        public double Width { get; }
        public double Height { get; }
    }

    public class PdfRectangle
    {
        public PdfRectangle(double left, double top, double width, double height) { Left = left; Top = top; Width = width; Height = height; }
        public double Left { get; }
        public double Top { get; }
        public double Width { get; }
        public double Height { get; }
    }

    public class PdfRgbColor
    {
        public PdfRgbColor(byte r, byte g, byte b) { R = r; G = g; B = b; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public static PdfRgbColor Black => new PdfRgbColor(0, 0, 0);
        public static PdfRgbColor DarkGray => new PdfRgbColor(169, 169, 169);
        public static PdfRgbColor LightGray => new PdfRgbColor(211, 211, 211);
        public static PdfRgbColor Silver => new PdfRgbColor(192, 192, 192);
        public static PdfRgbColor Green => new PdfRgbColor(0, 128, 0);
        public static PdfRgbColor Red => new PdfRgbColor(255, 0, 0);
        internal XColor ToX() => XColor.FromArgb(R, G, B);
    }

    public class PdfBrush
    {
        public PdfBrush() : this(PdfRgbColor.Black) { }
        public PdfBrush(PdfRgbColor color) { Color = color; }
        public PdfRgbColor Color { get; set; }
        internal XBrush ToX() => new XSolidBrush(Color.ToX());
    }

    public class PdfPen
    {
        public PdfPen(PdfRgbColor color, double width) { Color = color; Width = width; }
        public PdfRgbColor Color { get; set; }
        public double Width { get; set; }
        internal XPen ToX() => new XPen(Color.ToX(), Width);
    }

    /// <summary>Serves the font files loaded by the fonts to PDFsharp, each under a name made from its content.</summary>
    internal sealed class XfFontResolver : IFontResolver
    {
        private static readonly Dictionary<string, byte[]> faces = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        static XfFontResolver()
        {
            if (GlobalFontSettings.FontResolver == null)
                GlobalFontSettings.FontResolver = new XfFontResolver();
        }

        internal static string Register(byte[] data)
        {
            string name;
            using (var sha = SHA1.Create())
                name = "Xf" + BitConverter.ToString(sha.ComputeHash(data)).Replace("-", "");
            lock (faces)
                faces[name] = data;
            return name;
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            lock (faces)
                return faces.ContainsKey(familyName) ? new FontResolverInfo(familyName, isBold, isItalic) : null;
        }

        public byte[] GetFont(string faceName)
        {
            lock (faces)
                return faces[faceName];
        }
    }

    public abstract class PdfFont
    {
        private static readonly Dictionary<string, XFont> cache = new Dictionary<string, XFont>();
        internal static readonly PdfFont Default = new PdfStandardFont(PdfStandardFontFace.Helvetica, 12);

        protected PdfFont(double size) { Size = size; }

        public double Size { get; set; }
        internal abstract string Family { get; }
        internal virtual bool IsBold => false;
        internal virtual bool IsItalic => false;

        /// <summary>Turns the text into the Unicode characters the font's codes stand for.</summary>
        internal virtual string Encode(string text) => text;

        internal XFont ToXFont(double size)
        {
            var style = (IsBold ? XFontStyleEx.Bold : XFontStyleEx.Regular) | (IsItalic ? XFontStyleEx.Italic : XFontStyleEx.Regular);
            var key = Family + "|" + size + "|" + style;
            lock (cache)
            {
                if (!cache.TryGetValue(key, out var font))
                    cache[key] = font = new XFont(Family, size, style, new XPdfFontOptions(PdfSharp.Pdf.PdfFontEncoding.Unicode));
                return font;
            }
        }
    }

    public class PdfUnicodeTrueTypeFont : PdfFont
    {
        private readonly string family;

        /// <summary>
        /// The embed argument is ignored in this stub: the font data is always registered with the
        /// resolver and drawn from there. In Xfinium.Pdf the argument decides whether the font file
        /// is embedded in the saved PDF.
        /// </summary>
        public PdfUnicodeTrueTypeFont(Stream stream, double size, bool embed) : base(size)
        {
            var data = new MemoryStream();
            stream.CopyTo(data);
            family = XfFontResolver.Register(data.ToArray());
        }

        public PdfUnicodeTrueTypeFont(PdfUnicodeTrueTypeFont font, double size) : base(size)
        {
            family = font.family;
            Bold = font.Bold;
            Italic = font.Italic;
        }

        public PdfUnicodeTrueTypeFont(PdfUnicodeTrueTypeFont font) : this(font, font.Size) { }

        /// <summary>Bold and italic are simulated on the loaded face.</summary>
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        internal override string Family => family;
        internal override bool IsBold => Bold;
        internal override bool IsItalic => Italic;
    }

    public class PdfStandardFont : PdfFont
    {
        private static string dejaVu;
        // Symbol codes of the relational and arithmetic signs, and their Unicode characters.
        private const string SymbolCodes = "\u002D\u00A3\u00B0\u00B1\u00B3\u00B4\u00B8\u00B9\u00BB";
        private const string SymbolChars = "\u2212\u2264\u00B0\u00B1\u2265\u00D7\u00F7\u2260\u2248";

        public PdfStandardFont(PdfStandardFontFace face, double size) : base(size) { Face = face; }

        public PdfStandardFontFace Face { get; }

        /// <summary>
        /// In this stub, every standard face, Symbol and ZapfDingbats included, is drawn from the
        /// same DejaVu Sans file, which is read once and cached. Xfinium.Pdf instead refers to the
        /// PDF's built-in standard fonts and embeds no font file for them.
        /// </summary>
        internal override string Family =>
            dejaVu ?? (dejaVu = XfFontResolver.Register(File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf")));

        internal override string Encode(string text)
        {
            switch (Face)
            {
                case PdfStandardFontFace.Symbol:
                    return new string(text.Select(c => SymbolCodes.IndexOf(c) < 0 ? c : SymbolChars[SymbolCodes.IndexOf(c)]).ToArray());
                case PdfStandardFontFace.ZapfDingbats:
                    // The dingbats from '!' to '~' stand in Unicode's Dingbats block in the same order.
                    return new string(text.Select(c => c > ' ' && c < 0x7F ? (char)(0x2700 + c - 0x20) : c).ToArray());
                default:
                    return text;
            }
        }
    }

    public class PdfPngImage
    {
        internal readonly XImage Image;

        public PdfPngImage(Stream stream)
        {
            var data = new MemoryStream();
            stream.CopyTo(data);
            data.Position = 0;
            Image = XImage.FromStream(data);
        }

        public double LogicalWidth => Image.PointWidth;
        public double LogicalHeight => Image.PointHeight;
    }
}

namespace Xfinium.Pdf.Graphics.FormattedContent
{
    public class PdfFormattedTextBlock
    {
        public PdfFormattedTextBlock(string text) { Text = text; }
        public PdfFormattedTextBlock(string text, PdfFont font) { Text = text; Font = font; }
        public string Text { get; set; }
        public PdfFont Font { get; set; }
        public PdfBrush TextColor { get; set; }
    }

    public class PdfFormattedParagraph
    {
        public PdfFormattedParagraph(string text, PdfFont font) { Blocks.Add(new PdfFormattedTextBlock(text, font)); }
        public List<PdfFormattedTextBlock> Blocks { get; } = new List<PdfFormattedTextBlock>();
        public PdfStringHorizontalAlign HorizontalAlign { get; set; }
        public double SpacingBefore { get; set; }
        public double SpacingAfter { get; set; }
        /// <summary>Distance from line to line in points; unset, each line takes the height of its font.</summary>
        public double LineSpacing { get; set; } = double.NaN;
        public double FirstLineIndent { get; set; } = double.NaN;
    }

    public class PdfFormattedContent
    {
        public PdfFormattedContent() { }
        public PdfFormattedContent(string text) { Paragraphs.Add(new PdfFormattedParagraph(text, null)); }
        public List<PdfFormattedParagraph> Paragraphs { get; } = new List<PdfFormattedParagraph>();
    }
}
