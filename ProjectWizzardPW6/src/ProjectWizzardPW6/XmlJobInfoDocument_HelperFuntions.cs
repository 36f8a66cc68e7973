using System;
using System.Xml;

namespace ZALVAREN.ProjectWizzardPW6
{
    /// <summary>
    /// Reads the job info of a found device (a FoundDevice element as root of its own document), as clsScanner's
    /// JobInfo_ members read the job info of the scanned node.
    /// </summary>
    public static class XmlJobInfoDocument_HelperFuntions
    {
        /// <summary>
        /// The value of the attribute, or null when the node or the attribute is missing.
        /// </summary>
        public static String GetSafeAttribute(XmlNode node, String attr)
        {
            XmlAttribute a = node?.Attributes[attr];
            return a?.Value;
        }

        public static string JobInfo_CatalogueIdPlicscomSubdevice(XmlDocument xmlJobInfoDoc)
        {
            return GetSafeAttribute(xmlJobInfoDoc.DocumentElement, "CatalogIdPlicscomSubdevice");
        }

        /// <summary>
        /// A sub-device that can be added: its catalogue entry was found.
        /// </summary>
        public static bool JobInfo_HasSubDevice(XmlDocument xmlJobInfoDoc)
        {
            return !string.IsNullOrEmpty(JobInfo_CatalogueIdPlicscomSubdevice(xmlJobInfoDoc));
        }

        /// <summary>
        /// A PLICSCOM that reported a sub-device, whether or not the catalogue holds it.
        /// </summary>
        public static bool JobInfo_IsPicscomWithSubDevice(XmlDocument xmlJobInfoDoc)
        {
            if (xmlJobInfoDoc == null) return false;
            return !string.IsNullOrEmpty(GetSafeAttribute(xmlJobInfoDoc.DocumentElement, "DeviceTypeIdPlicscomSubdevice"));
        }

        /// <summary>
        /// With no job info the node counts as a gateway, as in clsScanner.
        /// </summary>
        public static bool JobInfo_IsGateway(XmlDocument xmlJobInfoDoc)
        {
            if (xmlJobInfoDoc == null) return true;
            return GetSafeAttribute(xmlJobInfoDoc.DocumentElement, "isGateway") == "yes";
        }

        public static bool JobInfo_IsP3Device(XmlDocument xmlJobInfoDoc)
        {
            if (xmlJobInfoDoc == null) return false;
            return GetSafeAttribute(xmlJobInfoDoc.DocumentElement, "P3device") == "true";
        }

        public static XmlNode JobInfo_XmlDtmInformationPatch(XmlDocument xmlJobInfoDoc)
        {
            return xmlJobInfoDoc.SelectSingleNode("//DtmParameterPatch");
        }
    }
}
