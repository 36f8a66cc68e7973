/*
 * Writes any object to an XML file and reads one back by a given type using XmlSerializer,
 * reporting any failure as false or null instead of throwing.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;

namespace ZALVAREN.Comtest
{
    public class GenericSerialization
    {
        public GenericSerialization()
        {
        }

        public static bool SaveObjectAsXml(object obj, string path)
	    {
		    // The serializer is built from the runtime type, so members declared only on a
		    // subclass are written too.
		    XmlSerializer serializer = new XmlSerializer(obj.GetType());
		    try
		    {
			    TextWriter textWriter = new StreamWriter(path);
			    serializer.Serialize(textWriter, obj);
			    textWriter.Close();
			    return true;
		    }
		    catch (Exception)
		    {
			    return false;
		    }
	    }

	    /// <summary>
	    /// The returned object must be cast to t by the caller, and any read or parse failure
	    /// yields null.
	    /// </summary>
	    public static object ReadObjectFromXml(string path, Type t)
	    {
		    XmlSerializer serializer = new XmlSerializer(t);
		    try
		    {		    
			    using (TextReader textReader = new StreamReader(path))
			    {
			    object obj = serializer.Deserialize(textReader);
			    textReader.Close();				
			    return obj;
			    }
		    }
		    catch (Exception)
		    {
			    return null;
		    }
	    }
    }
}
