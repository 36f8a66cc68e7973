/*
 * Holds an XML document string and two flags, read and connected, as plain get/set state. Deriving
 * from MarshalByRefObject lets callers in another application domain use the object by reference
 * through a proxy instead of a copy.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public class DocumentExchange : System.MarshalByRefObject, IDocument
    {
        private string sXmlDocument;
        private bool bDocumentReaded;
        private bool bConnected;

        /// <summary>
        /// XML document string
        /// </summary>
        public string Document
        {
            get { return sXmlDocument; }
            set { sXmlDocument = value; }
        }

        /// <summary>
        /// Read/Wrote servicereport value
        /// </summary>
        public bool DocumentReaded
        {
            get { return bDocumentReaded; }
            set { bDocumentReaded = value; }
        }

        public bool Connected
        {
            get { return bConnected; }
            set { bConnected = value; }
        }
    }
}
