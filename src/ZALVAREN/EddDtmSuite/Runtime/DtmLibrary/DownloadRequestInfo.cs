/*
 * Holds the settings of a download request as XML attributes and converts them to and from an XML
 * string with XmlSerializer, so a request can be handed between components as plain text and
 * rebuilt on the other side.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    #region using

    using System;
	using System.IO;

    using System.Xml;
    using System.Xml.Serialization;

    #endregion

    [Serializable()]
    public class DownloadRequestInfo
    {
        /// <summary>
        /// The defaults are empty strings, DownloadAll off and SynchronizedMode on. XmlSerializer
        /// needs this parameterless constructor to create instances.
        /// </summary>
        public DownloadRequestInfo()
        {
            this.InstanceDataXml = "";
            this.PageParameterList = "";
            this.DownloadAll = false;
            this.SynchronizedMode = true;
        }
        
        [XmlAttribute]
        public string InstanceDataXml;
        [XmlAttribute]
        public bool DownloadAll;
        [XmlAttribute]
        public string PageParameterList;
        [XmlAttribute]
        public bool SynchronizedMode;

        #region Serializer & Deserialzer for Dialog and DownloadMgr cross domain communcation
            public string Serialize()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(DownloadRequestInfo));
            StringWriter outStream = new StringWriter();
            serializer.Serialize(outStream, this);
            return outStream.ToString();
        }

        /// <summary>
        /// Attributes missing from content keep the constructor defaults. Content that is not a
        /// valid DownloadRequestInfo document makes Deserialize throw InvalidOperationException.
        /// </summary>
        public static DownloadRequestInfo DeSerialize(string content)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(DownloadRequestInfo));
            StringReader inStream = new StringReader(content);
            DownloadRequestInfo downloadRequests = (DownloadRequestInfo)serializer.Deserialize(inStream);
            return downloadRequests;
        }
        #endregion
    }
}
