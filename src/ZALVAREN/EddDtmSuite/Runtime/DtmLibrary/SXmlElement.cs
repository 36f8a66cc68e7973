/*
 * Builds an XML fragment as a string. Attributes are appended to an opening tag and child markup
 * is collected line by line. Reading XML then produces `<name .../>` when there are no children,
 * and otherwise a full element whose children are separated by CRLF.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public class SXmlElement
    {
        private string name;
        private string xmlHdr;
        private string xmlElm;
        private int length;

        public SXmlElement(string name)
        {
            this.name = name;
            xmlHdr = "<" + name;
            xmlElm = "";
            length = 0;
        }

        /// <summary>
        /// Text goes into the header exactly as given, and attributes may be added at any time
        /// before XML is read. Example: AddAttribute("id","7") on "item" yields `&lt;item
        /// id="7"/&gt;`.
        /// </summary>
        public void AddAttribute(string name, string content)
        {
            xmlHdr += " " + name + "=\"" + content + "\"";
        }

        public void AddElement(string xml)
        {
            xmlElm += xml + "\r\n";
            length++;
        }

        /// <summary>
        /// Takes the child's XML at the moment of the call, so later changes to that child are not
        /// reflected here.
        /// </summary>
        public void AddElement(SXmlElement xml)
        {
            xmlElm += xml.XML + "\r\n";
            length++;
        }

        /// <summary>
        /// Number of child elements added, not a character count.
        /// </summary>
        public int Length
        {
            get { return length; }        
        }

        public string XML
        {
            get
            {
                // Any AddElement call, even with an empty string, makes xmlElm non-empty ("\r\n"),
                // which switches to the open/close form.
                if (xmlElm == "")
                {
                    return xmlHdr + "/>";
                }
                else
                {
                    return xmlHdr + ">\r\n" + xmlElm + "</" + name + ">";
                }
            }
        }

    }
}
