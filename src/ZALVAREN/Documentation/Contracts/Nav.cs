using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZALVAREN.Documentation.Contracts
{
    /// <summary>
    /// Holds all data of the created report
    /// </summary>
    [Serializable]
    public class Navigation
    {
        [XmlElement]
        public DocumentData DocumentData;

        [XmlArrayItem(typeof(ElementResult))]
        public List<ElementResult> DeviceData;

        /// <summary>
        /// List of all sub pages
        /// </summary>
        [XmlArrayItem(typeof(NavPage))]
        public List<NavPage> Items;

        [XmlArrayItem(typeof(Picture))]
        public List<Picture> Pictures;

        /// <summary>
        /// XmlSerializer reads a public bool named &lt;member&gt;Specified as the switch for
        /// writing that member, so these getters decide what ends up in the XML. Having no setter,
        /// they are never read back, and on load the member just stays at its constructor default
        /// when absent.
        /// </summary>
        public bool DocumentDataSpecified { get => DocumentData != null; }
        /// <summary>
        /// An empty picture list is left out of the XML; a present but empty list would otherwise
        /// be written as an empty element.
        /// </summary>
        public bool PicturesSpecified { get => Pictures?.Count > 0; }

        public int PageWidth { get; set; }
        public int PageHeight { get; set; }

        /// <summary>
        /// Filename of created pdf document
        /// </summary>
        public string DocumentFileName { get; set; }

        /// <summary>
        /// Add a start page with the overview?
        /// </summary>
        public bool WithStartPage { get; set; } = true;

        /// <summary>
        /// Constructor
        /// </summary>
        public Navigation()
        {
            // All three lists start empty rather than null, so callers can add to them right away
            // and a document without those elements still yields usable lists.
            DeviceData = new List<ElementResult>();
            Items = new List<NavPage>();
            Pictures = new List<Picture>();
        }
    }

    /// <summary>
    /// A sub page with tree content
    /// </summary>
    [Serializable]
    public class NavPage
    {
        private string name;
        private string text;
        private bool splitPageAllowed;
        private bool addPageBreak;
        private bool underlined;

        /// <summary>
        /// Tabulator position in percent (0-99)
        /// </summary>
        private int tabPosPercent = -1;

        /// <summary>
        /// List of all child elements (has childs) of this page
        /// </summary>
        [XmlArrayItem(typeof(NavPage))]
        public List<NavPage> ChildNavPages;

        /// <summary>
        /// List of all content elements (no childs) of this page
        /// </summary>
        [XmlArrayItem(typeof(ElementResult))]
        public List<ElementResult> Items;

        /// <summary>
        /// Empty child and item lists are not written; after loading, such a page still has empty
        /// lists from the constructor.
        /// </summary>
        public bool ChildNavPagesSpecified { get => ChildNavPages?.Count > 0; }
        public bool ItemsSpecified { get => Items?.Count > 0; }

        /// <summary>
        /// Contructor
        /// </summary>
        public NavPage()
        {
            ChildNavPages = new List<NavPage>();
            Items = new List<ElementResult>();
            tabPosPercent = -1;
            splitPageAllowed = false;
            addPageBreak = false;
        }

        [XmlAttribute]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        [XmlAttribute]
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        [XmlAttribute]
        public int TabPosPercent
        {
            get { return tabPosPercent; }
            set { tabPosPercent = value; }
        }
        /// <summary>
        /// Zero is treated like unset here; a tab position of 0 percent cannot survive a round trip
        /// and comes back as -1.
        /// </summary>
        public bool TabPosPercentSpecified => TabPosPercent > 0;

        [XmlAttribute]
        public bool Underlined
        {
            get { return underlined; }
            set { underlined = value; }
        }
        /// <summary>
        /// The flags below are only written when true, because false is already the default after
        /// loading.
        /// </summary>
        public bool UnderlinedSpecified => Underlined == true;

        /// <summary>
        /// If true the line in the content list of this group can be interupted by a
        /// page break
        /// </summary>
        [XmlAttribute]
        public bool SplitPageAllowed
        {
            get { return this.splitPageAllowed; }
            set { this.splitPageAllowed = value; }
        }
        public bool SplitPageAllowedSpecified => SplitPageAllowed == true;

        /// <summary>
        /// If true a page break will be added to the content list of this group
        /// </summary>
        [XmlAttribute]
        public bool AddPageBreak
        {
            get { return addPageBreak; }
            set { addPageBreak = value; }
        }

        public bool AddPageBreakSpecified => AddPageBreak == true;
    }

    /// <summary>
    /// This class is used for getting the values for the text elements used by ZALVAREN UDDT
	/// DttResults returns result list.
    /// </summary>
    [Serializable]
    public class ElementResult
    {
        private string resultValue;
        private bool visible;
        private string name;
        private string text;
        private string picture;
        private string description;
        private List<ArrayColumn> arrayElements;
        private bool synchronized;
        private string message;
        private List<SignatureLinePart> signatureLine;
        private int symbolColorArgb;
        private string testResult = string.Empty;
        private string unit;
        private string cddEntry;
        private bool isBold;
        private bool isItalic;
        private double spacingBefore = Double.NaN;
        private double spacingAfter = Double.NaN;
        private bool isIndented;

        /// <summary>
        /// Contructor
        /// </summary>
        public ElementResult()
        {
            resultValue = string.Empty;
            visible = true;
            name = string.Empty;
            text = string.Empty;
            picture = string.Empty;
            description = string.Empty;
            arrayElements = null;
            synchronized = false;
            message = string.Empty;
            signatureLine = null;
            symbolColorArgb = 0;
            unit = String.Empty;
            cddEntry = String.Empty;
        }

        /// <summary>
        /// Contructor
        /// </summary>
        public ElementResult(string sName, string sText, string sValue)
        {
            resultValue = sValue;
            visible = true;
            name = sName;
            text = sText;
            picture = string.Empty;
            description = string.Empty;
            arrayElements = null;
            synchronized = false;
            signatureLine = null;
            symbolColorArgb = 0;
            unit = String.Empty;
            cddEntry = String.Empty;
        }

        /// <summary>
        /// Read name of this result
        /// </summary>
        [XmlAttribute]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Read text of this result
        /// </summary>
        [XmlAttribute]
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Returns the value of the dtm element.
        /// </summary>
        [XmlAttribute]
        public string Value
        {
            get { return resultValue; }
            set { resultValue = value; }
        }

        /// <summary>
        /// Empty values are left out; a missing Value attribute loads back as string.Empty from the
        /// constructor, not null.
        /// </summary>
        public bool ValueSpecified => !string.IsNullOrEmpty(Value);

        /// <summary>
        /// Returns the message of the dtm element as string if they exists in the DTM.
        /// </summary>
        [XmlAttribute]
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        public bool MessageSpecified => !string.IsNullOrEmpty(Message);

        /// <summary>
        /// visible specifies if the value should be shown or not in the dtt.
        /// </summary>
        [XmlAttribute]
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        /// <summary>
        /// Inverted on purpose against the others: Visible defaults to true, so only a hidden
        /// element writes the attribute (Visible="false").
        /// </summary>
        public bool VisibleSpecified => !Visible;

        /// <summary>
        /// Specifies if the value is synchronized
        /// </summary>
        [XmlAttribute]
        public bool Synchronized
        {
            get { return synchronized; }
            set { synchronized = value; }
        }

        public bool SynchronizedSpecified => Synchronized == true;

        /// <summary>
        /// Color of the symbol as ARGB value
        /// </summary>
        [XmlIgnore]
        public int SymbolColorArgb
        {
            get { return symbolColorArgb; }
            set { symbolColorArgb = value; }
        }

        /// <summary>
        /// A check against zero or below excludes every color with alpha 128 or more, e.g. opaque
        /// red 0xFFFF0000 = -65536.
        /// </summary>
        public bool SymbolColorArgbSpecified => SymbolColorArgb > 0;

        /// <summary>
        /// isBold specifies if the value should be shown bold or not in the dtt
        /// </summary>
        [XmlAttribute]
        public bool IsBold
        {
            get { return isBold; }
            set { isBold = value; }
        }

        public bool IsBoldSpecified => IsBold == true;

        /// <summary>
        /// isItalic specifies if the value should be shown italic or not in the dtt
        /// </summary>
        [XmlAttribute]
        public bool IsItalic
        {
            get { return isItalic; }
            set { isItalic = value; }
        }

        public bool IsItalicSpecified => IsItalic == true;

        /// <summary>
        /// Test result of this value
        /// </summary>
        [XmlAttribute]
        public string TestResult
        {
            get { return testResult; }
            set { testResult = value; }
        }

        /// <summary>
        /// TestResult starts as string.Empty from its field initializer in both constructors.
        /// </summary>
        public bool TestResultSpecified => !string.IsNullOrEmpty(TestResult);

        /// <summary>
        /// isIndented specifies if the value should be shown indented or not in the dtt
        /// </summary>
        [XmlAttribute]
        public bool IsIndented
        {
            get { return isIndented; }
            set { isIndented = value; }
        }

        public bool IsIndentedSpecified => IsIndented == true;

        [XmlAttribute]
        public double SpacingBefore
        {
            get { return spacingBefore; }
            set { spacingBefore = value; }
        }

        /// <summary>
        /// NaN marks an unset spacing, so only real numbers are written; a missing attribute loads
        /// back as NaN. A spacing of 0 is still written, which tells it apart from unset.
        /// </summary>
        public bool SpacingBeforeSpecified => !double.IsNaN(spacingBefore);

        [XmlAttribute]
        public double SpacingAfter
        {
            get { return spacingAfter; }
            set { spacingAfter = value; }
        }

        public bool SpacingAfterSpecified => !Double.IsNaN(spacingAfter);

        /// <summary>
        /// Name of the picture resource in pdf archiv if the value should be a picture in the dtt.
        /// If the field is empty the value should be shown as normal text.
        /// </summary>
        [XmlElement]
        public string Picture
        {
            get { return picture; }
            set { picture = value; }
        }

        /// <summary>
        /// Only non-empty picture names are written; empty means the element is shown as plain
        /// text.
        /// </summary>
        public bool PictureSpecified => !String.IsNullOrEmpty(this.Picture);

        /// <summary>
        /// Description of this result
        /// </summary>
        [XmlElement]
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public bool DescriptionSpecified => !string.IsNullOrEmpty(Description);

        /// <summary>
        /// Unit as string that can be appended to the value.
        /// </summary>
        [XmlAttribute]
        public string Unit
        {
            get { return unit; }
            set { unit = value; }
        }

        public bool UnitSpecified => !String.IsNullOrEmpty(Unit);
  
        /// <summary>
        /// CDD chracteristic as string that defines the text of a measurement result within a table.
        /// </summary>
        [XmlAttribute]
        public string CddEntry
        {
            get { return cddEntry; }
            set { cddEntry = value; }
        }

        public bool CddEntrySpecified => !String.IsNullOrEmpty(CddEntry);

        /// <summary>
        /// list of array elements. if null value is a single element
        /// </summary>
        [XmlArrayItem(typeof(ArrayColumn))]
        public List<ArrayColumn> ArrayElements
        {
            get
            {
                if (this.arrayElements == null) return null;
                else return this.arrayElements;
            }
            set
            {
                // The list made here is replaced at once by value, so after the setter the field
                // always equals value, null included.
                if (this.arrayElements == null)
                    this.arrayElements = new List<ArrayColumn>();
                this.arrayElements = value;
            }
        }

        public bool ArrayElementsSpecified => ArrayElements?.Count > 0;

        /// <summary>
        /// list of signature line elements. if null the dtt dont have a signature line after this value
        /// </summary>
        [XmlArrayItem(typeof(SignatureLinePart))]
        public List<SignatureLinePart> SignatureLine
        {
            get
            {
                if (this.signatureLine == null) return null;
                else return this.signatureLine;
            }
            set
            {
                if (this.signatureLine == null)
                    this.signatureLine = new List<SignatureLinePart>();
                this.signatureLine = value;
            }
        }

        /// <summary>
        /// Neither null nor an empty signature list is written to the XML.
        /// </summary>
        public bool SignatureLineSpecified => SignatureLine?.Count > 0;
    }

    /// <summary>
    /// class for a column of a DttArrayElement
    /// </summary>
    [Serializable]
    public class ArrayColumn
    {
        private string name;
        private string text;
        private List<ElementResult> rows;
        private int width;

        /// <summary>
        /// Default Constructor. Sets Column Name and Text to <b>null</b>
        /// </summary>
        public ArrayColumn()
        {
            name = null;
            text = null;
            rows = new List<ElementResult>();
            width = 0;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sName">Column name</param>
        /// <param name="sText">Column text</param>
        public ArrayColumn(string sName, string sText)
        {
            name = sName;
            text = sText;
            rows = new List<ElementResult>();
            width = 0;
        }

        /// <summary>
        /// Property Column Name
        /// </summary>
        [XmlAttribute]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Property Column Text
        /// </summary>
        [XmlAttribute]
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Column Width
        /// </summary>
        [XmlAttribute]
        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        /// <summary>
        /// A width of 0 is not written and means no width was given.
        /// </summary>
        public bool WidthSpecified => Width > 0;

        [XmlArrayItem(typeof(ElementResult))]
        public List<ElementResult> Rows
        {
            get { return rows; }
            set { rows = value; }
        }
        public bool RowsSpecified => Rows?.Count > 0;
    }

    /// <summary>
    /// Contains a picture that can be included in the documnet.
    /// </summary>
    [Serializable]
    public class Picture
    {
        private string name;
        private string text;
        private string pictureAsBytes;
        private string encoding = "hex";
        private double scalingFactor = 1.0d;

        public Picture()
        {
            this.encoding = "hex";
            this.scalingFactor = 1.0d;
        }

        /// <summary>
        /// Returns Memorystream with the transfered picture-bytes decoded from base64 or hex
        /// </summary>
        /// <returns></returns>
        public System.IO.MemoryStream GetPicture()
        {
            // The comparison is case-sensitive. Any value other than exactly "base64", null and
            // "Base64" included, is decoded as hex.
            switch (this.encoding)
            {
                case "base64":
                    return new System.IO.MemoryStream(Convert.FromBase64String(this.pictureAsBytes));
                case "hex":
                default:
                    return new System.IO.MemoryStream(this.HexToBytes(this.pictureAsBytes));
            }
        }

        #region Properties

        /// <summary>
        /// Name of the Picture to identify.
        /// </summary>
        [XmlAttribute]
        public string Name
        {
            get { return name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Text of the Picture. Used as Description of the Picture
        /// </summary>
        [XmlAttribute]
        public string Text
        {
            get { return text; }
            set { this.text = value; }
        }

        /// <summary>
        /// Specifies the encoding of the picture bytes ("hex" or "base64")
        /// </summary>
        [XmlAttribute]
        public string Encoding
        {
            get { return this.encoding; }
            set { this.encoding = value; }
        }

        /// <summary>
        /// Sets a scaling factor for adapting the size of the picture
        /// in different stations of the documtent.
        /// </summary>
        [XmlAttribute]
        public double ScalingFactor
        {
            get { return this.scalingFactor; }
            set { this.scalingFactor = value; }
        }

        /// <summary>
        /// Picture bytes encoded as string
        /// </summary>
        [XmlElement]
        public string PictureAsBytes
        {
            get { return this.pictureAsBytes; }
            set { this.pictureAsBytes = value; }
        }
        #endregion

        /// <summary>
        /// Bad hex pairs become 0 instead of stopping decoding, and an odd final char is dropped,
        /// e.g. "ffzz1" gives { 0xFF, 0x00 }. A null string throws NullReferenceException.
        /// </summary>
        private byte[] HexToBytes(string hex)
        {
            var len = hex.Length / 2;
            var result = new byte[len];
            for (var i = 0; i < len; i++)
            {
                try
                {
                    // HexNumber style accepts both upper and lower case, e.g. "aF" parses to 0xAF.
                    result[i] = byte.Parse(hex.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
                }
                catch (FormatException)
                {
                    result[i] = 0;
                }
                catch (OverflowException)
                {
                    result[i] = 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Converts a hex string into a memory stream. Each byte is stored as 2 chars.
        /// The letters 'a' - 'f' are mapped to ':' - '?' so that subtracting '0'
        /// gives the value of each half byte.
        /// </summary>
        /// <param name="pictureAsBytes"></param>
        /// <returns></returns>
        private System.IO.MemoryStream deserializePicture(string pictureAsBytes)
        {
            pictureAsBytes = pictureAsBytes.ToLower();
            pictureAsBytes = pictureAsBytes.Replace('a', ':');
            pictureAsBytes = pictureAsBytes.Replace('b', ';');
            pictureAsBytes = pictureAsBytes.Replace('c', '<');
            pictureAsBytes = pictureAsBytes.Replace('d', '=');
            pictureAsBytes = pictureAsBytes.Replace('e', '>');
            pictureAsBytes = pictureAsBytes.Replace('f', '?');
            var bytes = System.Text.Encoding.UTF8.GetBytes(pictureAsBytes);
            // Bytes are counted from the UTF-8 form, which matches the char count only for ASCII
            // input; an odd last char is ignored.
            var targetBytes = new byte[bytes.Length >> 1];
            for (var i = 0; i < (bytes.Length >> 1); ++i)
            {
                targetBytes[i] = (byte)((bytes[i << 1] - '0') << 4);
                targetBytes[i] |= (byte)(bytes[(i << 1) + 1] - '0');
            }
            return new System.IO.MemoryStream(targetBytes);
        }
    }

    /// <summary>
    /// class for a signature line element
    /// </summary>
    [Serializable]
    public class SignatureLinePart
    {
        private string name;
        private string text;
        private int width;

        /// <summary>
        /// Default Constructor. Sets Name and Text to <b>null</b>
        /// </summary>
        public SignatureLinePart()
        {
            name = null;
            text = null;
            width = 0;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sName">Signature line part name</param>
        /// <param name="sText">Signature line part text</param>
        public SignatureLinePart(string sName, string sText)
        {
            name = sName;
            text = sText;
            width = 0;
        }

        /// <summary>
        /// Property Signatur Line Part Name
        /// </summary>
        [XmlAttribute]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Property Signatur Line Part Text
        /// </summary>
        [XmlAttribute]
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Signatur Line Part Width
        /// </summary>
        [XmlAttribute]
        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public bool WidthSpecified => Width > 0;
    }
}
