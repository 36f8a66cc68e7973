/*
 * Holds a list of structure selections and writes it to or reads it from an XML file with
 * XmlSerializer. When either step fails, it shows a message box with the error text and path and
 * returns false or null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;

namespace ZALVAREN.Comtest
{
    [Serializable]
    public class VVO3StructureCollection
    {
        /// <summary>
        /// This is a public field, so XmlSerializer writes each selection as a child element. The
        /// constructor creates it empty, so items can be added before any load.
        /// </summary>
        public List<StructureSelection> Items;

        public VVO3StructureCollection()
        {
            Items = new List<StructureSelection>();
        }

        public bool Save(string fileName)
        {
            XmlSerializer serializer = new XmlSerializer(this.GetType());
            try
            {
                TextWriter textWriter = new StreamWriter(fileName);
                serializer.Serialize(textWriter, this);
                textWriter.Close();
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Serialization error:" + ex.Message + "\nPath:" + fileName + "\n Type:" + this.GetType().ToString());
                return false;
            }
        }

        /// <summary>
        /// This method is static because no instance exists before loading, so the serializer type
        /// is named with typeof rather than GetType.
        /// </summary>
        public static VVO3StructureCollection Load(string fileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(VVO3StructureCollection));
            try
            {
                using (TextReader textReader = new StreamReader(fileName))
                {
                    return serializer.Deserialize(textReader) as VVO3StructureCollection;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Deserialization error:" + ex.Message + "\nPath:" + fileName);
                return null;
            }
        }
    }
}
