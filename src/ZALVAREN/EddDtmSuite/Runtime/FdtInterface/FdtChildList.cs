using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;

namespace ZALVAREN.EddDtmSuite.Runtime.FdtInterface
{
    /// <summary>
    /// The system tags of the child DTMs the frame's topology holds below one channel of a DTM.
    /// </summary>
    public class FdtChildList
    {
        private string[] childList;

        /// <summary>
        /// Reads the children of the channel systemTag/channelId from the frame topology. Without
        /// a topology or with an unreadable answer the list stays empty.
        /// </summary>
        public FdtChildList(string systemTag, string channelId, DtmContext context)
        {
            List<string> tags = new List<string>();
            if (context.SpecificFunctionContext.FdtTopology != null)
            {
                FdtXmlDocument doc = new FdtXmlDocument(context.SpecificFunctionContext.FdtTopology.GetChildNodes(systemTag, systemTag + "/" + channelId));
                FdtXmlElement list = doc.ParseError == "" ? doc.SelectSingleElement("x:FDT/x:DtmChildList/x:DtmSystemTagList") : null;
                if (list != null)
                {
                    foreach (FdtXmlElement child in list.SelectElements("x:DtmSystemTag"))
                        tags.Add(child.GetAttribute("systemTag"));
                }
            }
            childList = tags.ToArray();
        }

        public string[] ChildList
        {
            get { return childList; }
        }

        /// <summary>
        /// The number of children below the channel other than the one with the given system tag.
        /// </summary>
        public int ChildCount(string exceptSystemTag)
        {
            int count = 0;
            foreach (string tag in childList)
                if (tag != exceptSystemTag) count++;
            return count;
        }
    }
}
