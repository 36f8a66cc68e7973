using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace ZALVAREN.VDS.Setting
{
    /// <summary>The countries offered in the customer data (xml/countries.xml).</summary>
    public class Countries
    {
        [XmlElement("Country")]
        public List<string> Items { get; set; } = new List<string>();

        public static Countries LoadCountries(string filePath) => Load<Countries>(filePath);

        internal static T Load<T>(string filePath)
        {
            using (FileStream stream = File.OpenRead(filePath))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }

    /// <summary>The branches of industry offered in the customer data (xml/branches.xml, xml/branchesUS.xml).</summary>
    public class Branches
    {
        [XmlElement("Branch")]
        public List<string> Items { get; set; } = new List<string>();

        public static Branches LoadBranches(string filePath) => Countries.Load<Branches>(filePath);
    }

    /// <summary>The salutations offered in the customer data (xml/salutation.xml).</summary>
    public class Salutations
    {
        [XmlElement("Salutation")]
        public List<string> Items { get; set; } = new List<string>();

        public static Salutations LoadSalutations(string filePath) => Countries.Load<Salutations>(filePath);
    }
}
