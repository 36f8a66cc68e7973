/*
 * Describes the page layouts the display offers, as a catalog that XmlSerializer can read and
 * write. XcomPageTypes holds a list of page-type objects. Each subclass of XcomPageType sets its
 * PageType tag and German Description in its constructor and builds default XcomLabel,
 * XcomEditfield and XcomIcon layouts, each anchored at its own ReferencePosition of (0, 0). Those
 * element classes record only anchor and size: lines and pixel width for labels, lines and
 * characters per line for edit fields, and height and weight for icons. Callers look up a layout
 * by its enum value through GetPageType, which scans the list in order.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// Uebersicht aller verfuegbaren Seitentypen
    /// </summary>
    [Serializable]
    public class XcomPageTypes
    {
        /// <summary>
        /// XmlSerializer writes each item under an element named after its concrete class and uses
        /// that name on reading to choose the subclass to create. Only the seventeen subclasses
        /// listed here are recognized as items, so a new page type needs its own XmlArrayItem line
        /// as well as its class.
        /// </summary>
        [XmlArrayItem(typeof(XcomPageType_display_value))]
        [XmlArrayItem(typeof(XcomPageType_menu_main))]
        [XmlArrayItem(typeof(XcomPageType_menu_sub))]
        [XmlArrayItem(typeof(XcomPageType_menu_sub_language))]
        [XmlArrayItem(typeof(XcomPageType_list_single_select))]
        [XmlArrayItem(typeof(XcomPageType_list_multi_select))]
        [XmlArrayItem(typeof(XcomPageType_edit_sensorname))]
        [XmlArrayItem(typeof(XcomPageType_edit_value))]
        [XmlArrayItem(typeof(XcomPageType_edit_value_time_date))]
        [XmlArrayItem(typeof(XcomPageType_edit_value_year))]
        [XmlArrayItem(typeof(XcomPageType_edit_password))]
        [XmlArrayItem(typeof(XcomPageType_dialog_assistent))]
        [XmlArrayItem(typeof(XcomPageType_dialog_ausrichtung))]
        [XmlArrayItem(typeof(XcomPageType_dialog_error))]
        [XmlArrayItem(typeof(XcomPageType_dialog_error_ReasonRemoval))]
        [XmlArrayItem(typeof(XcomPageType_dialog_zugriffschutz))]
        [XmlArrayItem(typeof(XcomPageType_dialog_variations))]
        public List<XcomPageType> SupportedPageTypes { get; set; }

        /// <summary>
        /// Starts with an empty list, so GetPageType finds nothing until items are added or the
        /// list is filled during XmlSerializer reading, which runs this constructor first.
        /// </summary>
        public XcomPageTypes()
        {
            SupportedPageTypes = new List<XcomPageType>();
        }

        /// <summary>
        /// Returns the first entry whose PageType equals pageType, or null when none does. If
        /// several entries share a PageType, the later ones are never returned. Enum values that
        /// have no class here, such as boot_screen or chart_linear, give null unless an entry's
        /// PageType was set to them directly.
        /// </summary>
        public XcomPageType GetPageType(EnXcomPageTypes pageType)
        {
            foreach (var element in this.SupportedPageTypes)
            {
                if (element.PageType == pageType) { return element; }
            }

            return null;
        }

        /// <summary>
        /// Has more members than there are subclasses: boot_screen and the display_messwert,
        /// display_grenzstand and chart values have no class here and no XmlArrayItem entry above.
        /// Enum values are written to XML by name, so renaming a member changes the stored text.
        /// </summary>
        public enum EnXcomPageTypes
        {
            boot_screen,
            display_messwert_1wert,
            display_messwert_1wert_bargraph,
            display_messwert_2werte,
            display_grenzstand_swing,
            display_grenzstand_trac,
            display_value,
            menu_main,
            menu_sub,
            menu_sub_language,
            list_single_select,
            list_multi_select,
            edit_sensorname,
            edit_value,
            edit_value_time_date,
            edit_value_year,
            edit_passsword,
            dialog_assistent,
            dialog_ausrichtung,
            dialog_error,
            dialog_error_ReasonRemoval,
            dialog_zugriffschutz,
            dialog_variations,
            chart_single_value,
            chart_double_value,
            chart_linear
        }
    }

    /// <summary>
    /// Base of every page type. PageType is the key GetPageType matches on, and Description is
    /// plain text that each subclass constructor sets. Neither is set here, so a bare XcomPageType
    /// keeps the first enum value, boot_screen, and a null Description.
    /// </summary>
    [Serializable]
    public class XcomPageType
    {
        public XcomPageTypes.EnXcomPageTypes PageType { get; set; }
        public String Description { get; set; }
    }

    #region Display

    [Serializable]
    public class XcomPageType_display_value : XcomPageType
    {
        public XcomLabel Parameter { get; set; }
        public XcomLabel Question { get; set; }

        /// <summary>
        /// Parameter gets one line and Question gets two lines, both 180 pixels wide in the 14 px
        /// bold font. XmlSerializer runs this constructor before reading, so these values remain
        /// wherever the XML leaves out an element.
        /// </summary>
        public XcomPageType_display_value()
        {
            this.PageType = XcomPageTypes.EnXcomPageTypes.display_value;
            this.Description = "Es werden Informationen angezeigt, die nicht anpassbar oder nur teilweise änderbar sind.";
            this.Parameter = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansBold14px, 1, 180);
            this.Question = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansBold14px, 2, 180);
        }
    }

    #endregion Display

    #region Menu

    [Serializable]
    public class XcomPageType_menu_main : XcomPageType
    {
        public XcomLabel MenueKategorie { get; set; }
        public XcomIcon MenueIcon { get; set; }

        /// <summary>
        /// Category label: one line of 170 pixels in the 18 px semibold font. Icon: 40 by 40, given
        /// as height then weight.
        /// </summary>
        public XcomPageType_menu_main()
        {
            this.PageType = XcomPageTypes.EnXcomPageTypes.menu_main;
            this.Description = "Das Hauptmenue ist die zentrale Navigation des XCOMs.";
            this.MenueKategorie = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansSemiBold18px, 1, 170);
            this.MenueIcon = new XcomIcon(0, 0, 40, 40);
        }
    }

    [Serializable]
    public class XcomPageType_menu_sub : XcomPageType
    {
        public XcomLabel Ueberschrift { get; set; }
        public XcomIcon MenueIcon { get; set; }
        public XcomLabel MenueKategorie { get; set; }

        /// <summary>
        /// The heading is a single 130-pixel line in 14 px bold. The category label below it may
        /// wrap onto two lines of 180 pixels in the larger 18 px font.
        /// </summary>
        public XcomPageType_menu_sub()
        {
            this.PageType = XcomPageTypes.EnXcomPageTypes.menu_sub;
            this.Description = "Das Submenue ist ein untergeordnetes Menue, das aus einem Hauptmenue heraus aufgerufen wird.";
            this.Ueberschrift = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansBold14px, 1, 130);
            this.MenueIcon = new XcomIcon(0, 0, 40, 40);
            this.MenueKategorie = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansSemiBold18px, 2, 180);
        }
    }

    [Serializable]
    public class XcomPageType_menu_sub_language : XcomPageType
    {
        public XcomIcon CountryIcon { get; set; }
        public XcomLabel Sprachbezeichnung { get; set; }

        /// <summary>
        /// The country icon is 65 by 65, larger than the 40 by 40 icons most other pages use. It
        /// sits next to a single 170-pixel language name line.
        /// </summary>
        public XcomPageType_menu_sub_language()
        {
            this.PageType = XcomPageTypes.EnXcomPageTypes.menu_sub_language;
            this.Description = "Die Sprachauswahl ermöglicht es dem Nutzer, die bevorzugte Menüsprache zu wählen.";
            this.CountryIcon = new XcomIcon(0, 0, 65, 65);
            this.Sprachbezeichnung = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansSemiBold18px, 1, 170);
        }
    }

    #endregion Menu

    #region List

    [Serializable]
    public class XcomPageType_list_single_select : XcomPageType
    {
        public XcomLabel Titel { get; set; }
        public XcomLabel ListItem { get; set; }

        /// <summary>
        /// The title fits one 120-pixel line in 14 px bold. Each list entry may wrap over two lines
        /// of 230 pixels in 16 px semibold.
        /// </summary>
        public XcomPageType_list_single_select()
        {
            this.PageType = XcomPageTypes.EnXcomPageTypes.list_single_select;
            this.Description = "Bei der Einfachauswahl kann zu jeder Zeit nur eine Option gewählt werden.";
            this.Titel = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansBold14px, 1, 120);
            this.ListItem = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansSemiBold16px, 2, 230);
        }
    }

    [Serializable]
    public class XcomPageType_list_multi_select : XcomPageType
    {
        public XcomLabel Titel { get; set; }
        public XcomLabel ListItem { get; set; }

        /// <summary>
        /// Unlike single select, each entry here is limited to one 200-pixel line in 14 px bold,
        /// and the title gets 130 pixels.
        /// </summary>
        public XcomPageType_list_multi_select()
        {
            this.PageType = XcomPageTypes.EnXcomPageTypes.list_multi_select;
            this.Description = "Bei der Mehrfachauswahl können mehrere Optionen gleichzeitig ausgewählt werden.";
            this.Titel = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansBold14px, 1, 130);
            this.ListItem = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansBold14px, 1, 200);
        }
    }

    #endregion List

    #region Edit

    [Serializable]
    public class XcomPageType_edit_sensorname : XcomPageType
    {
        public XcomLabel Titel { get; set; }
        public XcomEditfield Eingabefeld { get; set; }
        public XcomIcon Icon { get; set; }

        /// <summary>
        /// The edit field takes 4 lines of 8 characters, so the layout leaves room for 4 × 8 = 32
        /// characters. The icon is 25 high with a weight of 10.
        /// </summary>
        public XcomPageType_edit_sensorname()
        {
            this.PageType = XcomPageTypes.EnXcomPageTypes.edit_sensorname;
            this.Description = "Das Einstellen vom Sensornamen ermöglicht dem Benutzer das wiedererkennen von unterschiedlichen Sensoren.";
            this.Titel = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansBold14px, 1, 120);
            this.Eingabefeld = new XcomEditfield(0, 0, 4, 8);
            this.Icon = new XcomIcon(0, 0, 25, 10);
        }
    }

    [Serializable]
    public class XcomPageType_edit_value : XcomPageType
    {
        public XcomLabel Titel { get; set; }
        public XcomEditfield Eingabefeld { get; set; }
        public XcomIcon Icon { get; set; }

        /// <summary>
        /// Value entry uses one line of 6 characters, the same as the XcomEditfield default, under
        /// a title of up to two 120-pixel lines.
        /// </summary>
        public XcomPageType_edit_value()
        {
            this.PageType = XcomPageTypes.EnXcomPageTypes.edit_value;
            this.Description = "Das Einstellen von Werten ermöglicht es dem Benutzer spezifische Parameter seinen individuellen Bedürfnissen anzupassen.";
            this.Titel = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansBold14px, 2, 120);
            this.Eingabefeld = new XcomEditfield(0, 0, 1, 6);
            this.Icon = new XcomIcon(0, 0, 40, 40);
        }
    }

    [Serializable]
    public class XcomPageType_edit_value_time_date : XcomPageType
    {
        public XcomLabel Titel { get; set; }
        public XcomEditfield Eingabefeld { get; set; }
        public XcomLabel Format { get; set; }

        /// <summary>
        /// Same title and edit field as edit_value. Format adds a one-line, 100-pixel label in 14
        /// px bold.
        /// </summary>
        public XcomPageType_edit_value_time_date()
        {
            this.PageType = XcomPageTypes.EnXcomPageTypes.edit_value_time_date;
            this.Description = "Das Einstellen von Datum/Uhrzeit ermöglicht es dem Benutzer diese seinen individuellen Bedürfnissen anzupassen.";
            this.Titel = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansBold14px, 2, 120);
            this.Eingabefeld = new XcomEditfield(0, 0, 1, 6);
            this.Format = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansBold14px, 1, 100);
        }
    }

    [Serializable]
    public class XcomPageType_edit_value_year : XcomPageType
    {
        public XcomLabel Titel { get; set; }
        public XcomEditfield Eingabefeld { get; set; }
        public XcomLabel Format { get; set; }

        /// <summary>
        /// Year entry allows 4 characters on one line, two fewer than edit_value. The title and
        /// Format label match the date and time page.
        /// </summary>
        public XcomPageType_edit_value_year()
        {
            this.PageType = XcomPageTypes.EnXcomPageTypes.edit_value_year;
            this.Description = "Das Einstellen vom Jahr ermöglicht es dem Benutzer dieses seinen individuellen Bedürfnissen anzupassen.";
            this.Titel = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansBold14px, 2, 120);
            this.Eingabefeld = new XcomEditfield(0, 0, 1, 4);
            this.Format = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansBold14px, 1, 100);
        }
    }

    [Serializable]
    public class XcomPageType_edit_password : XcomPageType
    {
        public XcomLabel Titel { get; set; }
        public XcomEditfield Eingabefeld { get; set; }
        public XcomLabel Format { get; set; }

        /// <summary>
        /// Sets edit_passsword, the enum member as it is spelled there. The edit field holds two
        /// lines of 10 characters, 20 in all.
        /// </summary>
        public XcomPageType_edit_password()
        {
            this.PageType = XcomPageTypes.EnXcomPageTypes.edit_passsword;
            this.Description = "Das Einstellen vom Passwort ermöglicht es dem Benutzer den Zugriff auf das Gerät zu beschränken.";
            this.Titel = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansBold14px, 2, 120);
            this.Eingabefeld = new XcomEditfield(0, 0, 2, 10);
            this.Format = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansBold14px, 1, 100);
        }
    }

    #endregion Edit

    #region Dialog

    [Serializable]
    public class XcomPageType_dialog_assistent : XcomPageType
    {
        public XcomLabel Titel { get; set; }
        public XcomLabel Info { get; set; }

        /// <summary>
        /// Title: one 115-pixel line at 18 px. Info: five lines of 176 pixels at 14 px, the largest
        /// text block among the dialogs with an icon-free layout.
        /// </summary>
        public XcomPageType_dialog_assistent()
        {
            this.PageType = XcomPageTypes.EnXcomPageTypes.dialog_assistent;
            this.Description = "Der Assistent unterstützt den Nutzer dabei, den Prozess innerhalb des Sensors effektiv und fehlerfrei einzurichten.";
            this.Titel = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansSemiBold18px, 1, 115);
            this.Info = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansBold14px, 5, 176);
        }
    }

    [Serializable]
    public class XcomPageType_dialog_ausrichtung : XcomPageType
    {
        public XcomIcon Icon { get; set; }
        public XcomLabel ActionDescription { get; set; }

        /// <summary>
        /// A 40 by 40 icon with a two-line, 160-pixel action text in 16 px semibold.
        /// </summary>
        public XcomPageType_dialog_ausrichtung()
        {
            this.PageType = XcomPageTypes.EnXcomPageTypes.dialog_ausrichtung;
            this.Description = "Der Ausrichtungsbildschirm erlaubt die Anpassung der Bildschirmdarstellung";
            this.Icon = new XcomIcon(0, 0, 40, 40);
            this.ActionDescription = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansSemiBold16px, 2, 160);
        }
    }

    [Serializable]
    public class XcomPageType_dialog_error : XcomPageType
    {
        public XcomIcon Icon { get; set; }
        public XcomLabel Fehlercode { get; set; }
        public XcomLabel Titel { get; set; }
        public XcomLabel Detailstatus { get; set; }

        public XcomPageType_dialog_error()
        {
            this.PageType = XcomPageTypes.EnXcomPageTypes.dialog_error;
            this.Description = "Der Fehlerdialog unterstützt den Nutzer dabei, über aufgetretene Probleme informiert zu werden und hilft ihm dabei, diese zu verstehen und zu beheben.";
            this.Icon = new XcomIcon(0, 0, 40, 40);
            this.Fehlercode = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansSemiBold18px, 1, 128);
            this.Titel = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansSemiBold16px, 2, 200);
            this.Detailstatus = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansBold14px, 1, 140);
        }
    }

    [Serializable]
    public class XcomPageType_dialog_error_ReasonRemoval : XcomPageType
    {
        public XcomLabel Titel { get; set; }
        public XcomLabel Info { get; set; }

        /// <summary>
        /// Uses the same Description text as dialog_error but has no icon or code label: only a
        /// one-line title and a five-line info block, both 200 pixels wide.
        /// </summary>
        public XcomPageType_dialog_error_ReasonRemoval()
        {
            this.PageType = XcomPageTypes.EnXcomPageTypes.dialog_error_ReasonRemoval;
            this.Description = "Der Fehlerdialog unterstützt den Nutzer dabei, über aufgetretene Probleme informiert zu werden und hilft ihm dabei, diese zu verstehen und zu beheben.";
            this.Titel = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansSemiBold16px, 1, 200);
            this.Info = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansBold14px, 5, 200);
        }
    }

    [Serializable]
    public class XcomPageType_dialog_zugriffschutz : XcomPageType
    {
        public XcomIcon Icon { get; set; }
        public XcomLabel Titel { get; set; }
        public XcomLabel ActionDescription { get; set; }

        public XcomPageType_dialog_zugriffschutz()
        {
            this.PageType = XcomPageTypes.EnXcomPageTypes.dialog_zugriffschutz;
            this.Description = "Der Sperrdialog schützt sensible Einstellungen vor unbefugtem Zugriff.";
            this.Icon = new XcomIcon(0, 0, 40, 40);
            this.Titel = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansSemiBold18px, 1, 200);
            this.ActionDescription = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansBold14px, 4, 200);
        }
    }

    [Serializable]
    public class XcomPageType_dialog_variations : XcomPageType
    {
        public XcomIcon Icon { get; set; }
        public XcomLabel Titel { get; set; }
        public XcomLabel Info { get; set; }

        /// <summary>
        /// Same element kinds and sizes as dialog_zugriffschutz, with the four-line text block
        /// named Info.
        /// </summary>
        public XcomPageType_dialog_variations()
        {
            this.PageType = XcomPageTypes.EnXcomPageTypes.dialog_variations;
            this.Description = "Dialogfelder dienen dem Austausch von wichtigen Informationen mit dem Benutzer.";
            this.Icon = new XcomIcon(0, 0, 40, 40);
            this.Titel = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansSemiBold18px, 1, 200);
            this.Info = new XcomLabel(0, 0, XcomLabel.EnFonts.NotoSansBold14px, 4, 200);
        }
    }

    #endregion Dialog

    #region UI-Element Types

    /// <summary>
    /// Text slot on a page. ReferencePosition anchors it, Font picks the typeface size, and
    /// NumberOfLines together with NumberOfAvailablePixels bounds the text it can hold, for example
    /// 2 lines of 180 pixels each.
    /// </summary>
    [Serializable]
    public class XcomLabel
    {
        /// <summary>
        /// The explicit values start at 1, so 0 is not a named font. As an XML attribute the member
        /// name is written, not the number.
        /// </summary>
        public enum EnFonts
        {
            NotoSansBold14px = 1,
            NotoSansSemiBold16px = 2,
            NotoSansSemiBold18px = 3
        }

        /// <summary>
        /// Written as a child element, while Font, NumberOfLines and NumberOfAvailablePixels become
        /// attributes on the label element.
        /// </summary>
        public ReferencePosition ReferencePosition { get; set; }

        [XmlAttribute]
        public EnFonts Font { get; set; }

        [XmlAttribute]
        public int NumberOfLines { get; set; }

        [XmlAttribute]
        public int NumberOfAvailablePixels { get; set; }

        /// <summary>
        /// Needed for XmlSerializer. Gives an empty layout of zero lines and zero pixels at (0, 0)
        /// in the 14 px font.
        /// </summary>
        public XcomLabel()
        {
            this.ReferencePosition = new ReferencePosition(0, 0);
            this.NumberOfLines = 0;
            this.NumberOfAvailablePixels = 0;
            this.Font = EnFonts.NotoSansBold14px;
        }

        /// <summary>
        /// Each call creates a new ReferencePosition, so labels never share a position object and
        /// changing one label's anchor leaves the others unchanged.
        /// </summary>
        public XcomLabel(int referencePointX, int referencePointY, EnFonts font, int numberOfLines, int numberOfAvailablePixels)
        {
            this.ReferencePosition = new ReferencePosition(referencePointX, referencePointY);
            this.NumberOfLines = numberOfLines;
            this.NumberOfAvailablePixels = numberOfAvailablePixels;
            this.Font = font;
        }
    }

    /// <summary>
    /// Edit field sized in characters rather than pixels: room is NumberOfLines ×
    /// NumberOfAvailableCharsPerLine.
    /// </summary>
    [Serializable]
    public class XcomEditfield
    {
        public ReferencePosition ReferencePosition { get; set; }
        [XmlAttribute]
        public int NumberOfLines { get; set; }

        [XmlAttribute]
        public int NumberOfAvailableCharsPerLine { get; set; }

        /// <summary>
        /// The default of one line of six characters matches the value edit pages.
        /// </summary>
        public XcomEditfield()
        {
            this.ReferencePosition = new ReferencePosition(0, 0);
            this.NumberOfLines = 1;
            this.NumberOfAvailableCharsPerLine = 6;
        }

        public XcomEditfield(int referencePointX, int referencePointY, int numberOfLines, int numberOfAvailableCharsPerLine)
        {
            this.ReferencePosition = new ReferencePosition(referencePointX, referencePointY);
            this.NumberOfLines = numberOfLines;
            this.NumberOfAvailableCharsPerLine = numberOfAvailableCharsPerLine;
        }
    }

    /// <summary>
    /// Icon box. The constructor's third and fourth arguments go to Height and Weight in that
    /// order.
    /// </summary>
    [Serializable]
    public class XcomIcon
    {
        public ReferencePosition ReferencePosition { get; set; }

        [XmlAttribute]
        public int Height { get; set; }

        [XmlAttribute]
        public int Weight { get; set; }

        /// <summary>
        /// Zero-sized icon at (0, 0), created by XmlSerializer before it reads the attributes.
        /// </summary>
        public XcomIcon()
        {
            this.ReferencePosition = new ReferencePosition(0, 0);
            this.Height = 0;
            this.Weight = 0;
        }

        public XcomIcon(int referencePointX, int referencePointY, int height, int weight)
        {
            this.ReferencePosition = new ReferencePosition(referencePointX, referencePointY);
            this.Height = height;
            this.Weight = weight;
        }
    }

    /// <summary>
    /// X/Y anchor used by labels, edit fields and icons. Both coordinates are written as XML
    /// attributes.
    /// </summary>
    [Serializable]
    public class ReferencePosition
    {
        [XmlAttribute]
        public int PositionX { get; set; }

        [XmlAttribute]
        public int PositionY { get; set; }

        /// <summary>
        /// Needed for XmlSerializer. Leaves both coordinates at 0.
        /// </summary>
        public ReferencePosition()
        {
        }

        public ReferencePosition(int x, int y)
        {
            this.PositionX = x;
            this.PositionY = y;
        }
    }

    #endregion UI-Element Types
}
