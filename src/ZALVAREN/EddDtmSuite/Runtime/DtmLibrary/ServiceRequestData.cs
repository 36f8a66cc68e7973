using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// A service request as the service support page writes it (XML) for the client program that
    /// mails it: the customer's text and contact, device data and the files to attach.
    /// </summary>
    [Serializable]
    public class ServiceRequestData
    {
        public string Message = "";
        public string MobileDeviceInfos = "";
        public string SerialNumber = "";
        public string CustomerPhoneNumber = "";
        public string CustomerMailAddress = "";
        public string[] AttachmentPathes = new string[0];
        public string[] ServiceRecordPathes = new string[0];
        public string CountryCode = "";
        public string LanguageCode = "";
    }
}
