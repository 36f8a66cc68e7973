using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Test of a controller's event, sent from its event page (040 EventList: &lt;VvoDownload Content="1" Delayed="0|1"
    /// EventNo="n"/&gt;): the content is written to the family's transaction MbTest (MbTestDelayed for a delayed test)
    /// of event block n.
    /// </summary>
    public class CommJobEventTestMet : CommJobWriteVvoParameter
    {
        public CommJobEventTestMet(JobRequestData initData, NetCommWrapper commServer, Transactions transactionsList, TextProvider dictionary)
            : base(withParameterData(initData, transactionsList), commServer, dictionary)
        {
            jobType = JobTypes.eventTestMet;
        }

        /// <summary>The request with the ParameterData ("number;index;...") of the event's transaction: its item index
        /// the event's number, its constant indexes as they stand.</summary>
        private static JobRequestData withParameterData(JobRequestData initData, Transactions transactionsList)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(initData.SpecificData);
            VvoTransaction tra = (VvoTransaction)transactionsList.Items.GetItemByName(doc.DocumentElement.GetAttribute("Delayed") == "1" ? "MbTestDelayed" : "MbTest");
            string parameterData = tra.Number.ToString();
            foreach (VvoIndex index in tra.IndexList)
                parameterData += ";" + (index is VvoIndexConst ? ((VvoIndexConst)index).IndexValue.ToString() : doc.DocumentElement.GetAttribute("EventNo"));
            doc.DocumentElement.SetAttribute("ParameterData", parameterData);
            initData.SpecificData = doc.OuterXml;
            return initData;
        }
    }
}
