/*
 * Holds a set of instance variables so they can be turned into an XML string and rebuilt from one
 * with XmlSerializer; the public field and the parameterless constructor are what XmlSerializer
 * needs to write and recreate the object.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    [Serializable]
    public class LinearizationAssiDownloadData
    {
        public Variables.InstanceVariables Variables;

        public LinearizationAssiDownloadData()
        {
            this.Variables = new InstanceVariables();
        }

        public string Serialize()
        {
            XmlSerializer ser = new XmlSerializer(typeof(LinearizationAssiDownloadData));
            StringWriter w = new StringWriter();
            ser.Serialize(w, this);
            return w.ToString();
        }

        /// <summary>
        /// Reverses Serialize. The content must be XML for this root type; otherwise XmlSerializer
        /// throws InvalidOperationException.
        /// </summary>
        public static LinearizationAssiDownloadData DeSerialize(string content)
        {
            XmlSerializer ser = new XmlSerializer(typeof(LinearizationAssiDownloadData));
            StringReader r = new StringReader(content);
            LinearizationAssiDownloadData data = (LinearizationAssiDownloadData)ser.Deserialize(r);
            return data;
        }

        
    }
}
