/*
 * Holds a device description's parameter list and its selection lists as an XML-serializable
 * container with a Version attribute, and answers name lookups over the parameters. Every lookup
 * walks Items in list order and reads each parameter's Name and PropertyList. The reference search
 * looks for ElementPropertyReference entries pointing at a given name. The two alias lookups check
 * an "Alias" constant property before the parameter's own name.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using static ZALVAREN.EddDtmSuite.Editor.KnownProperty;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    public class Parameters
    {
        private string version;

        [XmlArray(ElementName="Items")]
        [XmlArrayItem(typeof(Parameter))]
        public ParameterCollection Items;

        [XmlArray(ElementName="EnumItems")]
        [XmlArrayItem(typeof(GenericSelectionList))]
        public GenericSelectionListCollection EnumItems;

        /// <summary>
        /// Both collections are created here so that lookups and serialization work on an empty
        /// description without null checks; Version starts at "0.0.0" until the XML attribute
        /// overwrites it.
        /// </summary>
        public Parameters()
        {
            Items=new ParameterCollection();
            EnumItems=new GenericSelectionListCollection();
            version="0.0.0";
        }

        [XmlAttribute("Version")]
        public string Version
        {
            get { return version; }
            set { version=value; }
        }


        /// <summary>
        /// Copies the names in Items order, so index i of the result matches Items[i]; an empty
        /// Items gives an empty array, not null.
        /// </summary>
        public string[] GetParameterNames()
        {
            string[] paramNames=new string[Items.Count];
            for (int i=0; i<Items.Count; i++)
            {
                paramNames[i]=Items[i].Name;
            }
            return paramNames;
        }



        /// <summary>
        /// Liefert die Namen der Parameter in der Parameterliste zurück, die den Parameter  
        /// im EDD referenzieren
        /// </summary>
        /// <param name="ReferencedParametername">Name des zu suchenden Parameters</param>
        /// <returns>Liste der referensierenden Parameter</returns>
        public string[] GetParameterNamesWhoReference(String ReferencedParametername)
        {
            // A parameter is added once for each matching reference property it holds, so a
            // parameter with two references to the same target appears twice in the result.
            ArrayList referencetNames=new ArrayList();
            foreach (Parameter param in Items) // Alle Parameter
            {
                foreach (ElementProperty prop in param.PropertyList) // alle Eigenschaften suchen
                {
                    ElementPropertyReference propReference = prop as ElementPropertyReference; 
                    if (propReference != null) // gefunden eine Referenz
                    {
                        if (propReference.VariableReference == ReferencedParametername) // ist es der gewünschte Parameter
                        {
                            referencetNames.Add(param.Name);
                        }
                    }
                }
            }

            string[] ret = new string[referencetNames.Count];
            
            for (int i = 0; i < referencetNames.Count; i++)
            {
                ret[i] = referencetNames[i].ToString();
            }

            return ret;
        }



        /// <summary>
        /// Each item is tested first on its "Alias" constant and then on its Name, and the first
        /// item that matches either way wins. For example, with item 0 named "p1" and item 1 having
        /// Alias "p1", GetUniqueParameter("p1") returns item 0. Returns null when nothing matches.
        /// </summary>
        public Parameter GetUniqueParameter(string alias)
        {
            Parameter par = null;
            for (int i = 0; i < Items.Count; i++)
            {
                var node = Items[i].PropertyList.GetItemByName("Alias") as ElementPropertyConst;  
                if(node != null) 
                {
                    if (alias == node.ConstValue)
                    {
                        par = Items[i];
                        break;
                    };
                };
                if (alias == Items[i].Name)
                {
                    par = Items[i];
                    break;
                }
            }
            return par;
        }


        /// <summary>
        /// Uses the same matching order as GetUniqueParameter but returns the matched parameter's
        /// Name, which differs from the argument when the match came through an alias; returns an
        /// empty string rather than null when nothing matches.
        /// </summary>
        public string GetUniqueParameterName(string alias)
        {
            String par = "";
            for (int i = 0; i < Items.Count; i++)
            {
                var node = Items[i].PropertyList.GetItemByName("Alias") as ElementPropertyConst;  
                if(node!= null) 
                {
                    if (alias == node.ConstValue)
                    {
                        par = Items[i].Name;
                        break;
                    }
                }
                if (alias  == Items[i].Name)
                {
                    par = Items[i].Name;
                    break;
                }
            }
            return par;
            
        }

    }
}
