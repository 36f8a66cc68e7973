/*
 * Collects localized captions and device values for a generated document. Each settable property
 * is written by XmlSerializer as an attribute of one element. PdfInfoKeywords is derived from
 * several of those values on every read. The class only stores data, and callers must fill every
 * property they need because none has a default.
 */
using System;
using System.Xml.Serialization;

namespace ZALVAREN.Documentation.Contracts
{
    /// <summary>
    /// This class is the interface of the service to transport namings to the creator. It represents
    /// all texts and options which could be translated
    /// by the language service
    /// </summary>
    [Serializable]
    public class DocumentData
    {
        /// <summary>
        /// Each XmlAttribute property must hold a single scalar value, because attributes cannot
        /// contain nested elements.
        /// </summary>
        [XmlAttribute]
        public string DateTextLocalized { get; set; }
        [XmlAttribute]
        public string GeneratedLocalized { get; set; }
        [XmlAttribute]
        public string ContentsTextLocalized { get; set; }
        [XmlAttribute]
        public string FootnoteTextLocalized { get; set; }
        [XmlAttribute]
        public string PageTextLocalized { get; set; }
        [XmlAttribute]
        public string CoverTextLocalized { get; set; }
        [XmlAttribute]
        public string DeviceDataTextLocalized { get; set; }
        [XmlAttribute]
        public string TableOfContentTextLocalized { get; set; }
        [XmlAttribute]
        public string CreatedOnTextLocalized { get; set; }
        [XmlAttribute]
        public string DeviceTagTextLocalized { get; set; }
        [XmlAttribute]
        public string SerialnumberTextLocalized { get; set; }
        [XmlAttribute]
        public string DeviceNameTextLocalized { get; set; }
        [XmlAttribute]
        public string DTMVersionLastSaveTextLocalized { get; set; }

        /// <summary>
        /// Stays DateTime.MinValue if never assigned. It is also the only source of the TimeStamp
        /// in PdfInfoKeywords.
        /// </summary>
        [XmlAttribute]
        public DateTime BackupDateValue { get; set; }
        [XmlAttribute]
        public string DtmCollectionValue { get; set; }

        [XmlAttribute]
        public string PdfInfoTitle { get; set; }
        [XmlAttribute]
        public string DeviceTag { get; set; }
        [XmlAttribute]
        public string DeviceName { get; set; }
        [XmlAttribute]
        public string SerialNumber { get; set; }
        [XmlAttribute]
        public string SerialNumberAscii { get; set; }
        [XmlAttribute]
        public string DTMVersionLastSave { get; set; }
        [XmlAttribute]
        public string DocumentationType { get; set; }
        [XmlAttribute]
        public string DtmId { get; set; }

        /// <summary>
        /// Has no setter, so XmlSerializer does not write it, and its value is rebuilt from the
        /// current properties on every read.
        /// </summary>
        public string PdfInfoKeywords
        {
            get
            {
                // Fills seven positional slots in the order listed. A null property yields an
                // empty segment, for example "Tag: DtmId:" when DeviceTag is null.
                return string.Format("Type:{0} SnrAscii:{1} Snr:{2} Tag:{3} DtmId:{4} DeviceName:{5} TimeStamp:{6}"
                    , DocumentationType
                    , SerialNumberAscii
                    , SerialNumber
                    , DeviceTag
                    , DtmId
                    , DeviceName
                    , BackupDateValue.ToString("yyyy-MM-dd HH:mm:ss"));
            }
        }
    }


}
