/*
 * Models the pages of a generic wizard for XML and JSON serialization and for editing. A
 * GenericWizardPage carries its identity and texts, a list of element properties (constant, method
 * or variable-reference values) and the list of pages that may follow it. CompareTo and Clone walk
 * both lists with the same handling for each property kind, so a new ElementProperty kind needs
 * matching branches in both. NextWizardPage stores only a target page name. The collection types
 * add lookups by name on top of List, and AssistantSummaryItem is a separate row of label, value
 * and display kind.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Newtonsoft.Json;


using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Editor.KnownProperty;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    public class GenericWizardPage : INamedItem
    {
        private string name;
        private string page;
        private string description;
        /// <summary>
        /// Excluded from XML and JSON by the attributes on its property, so it exists only at run
        /// time; Clone shares the same object rather than copying it.
        /// </summary>
        private Object configurationContext;
        private string note;

        private NextWizardPagesCollection nextWizardPages;
        private ElementProperties propertyList;

        [XmlAttribute]
        public string Name
        {
            get
            {
                // An empty name is replaced by the page name and stored, so after the first read
                // that value sticks even if Page changes later: name empty and page "Start" gives
                // "Start" from then on.
                if (name == String.Empty)
                    name = page;
                return name;
            }
            set
            {
                // Trim is called on the value, so assigning null throws NullReferenceException;
                // the same holds for Page.
                name = value.Trim();
            }
        }

        [XmlAttribute]
        public string Page
        {
            get
            {
                return page;
            }
            set
            {
                page = value.Trim();
            }
        }

        [XmlAttribute]
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        [XmlIgnore]
        [JsonIgnore]
        public Object ConfigurationContext
        {
            get
            {
                return configurationContext;
            }
            set
            {
                configurationContext = value;
            }
        }

        [XmlAttribute]
        public string Note
        {
            get
            {
                return note;
            }
            set
            {
                note = value;
            }
        }


        public GenericWizardPage()
        {
            name = String.Empty;
            description = String.Empty;
            configurationContext = null;
            page = String.Empty;
            note = String.Empty;
            // Both lists are created here, so Clone and CompareTo find them non-null on a freshly
            // built page.
            propertyList = new ElementProperties();
            nextWizardPages = new NextWizardPagesCollection();
        }

        /// <summary>
        /// Lists every concrete property kind so XmlSerializer can write and read the abstract
        /// ElementProperty entries by their actual type.
        /// </summary>
        [XmlArrayItem(typeof(ElementProperty))]
        [XmlArrayItem(typeof(ElementPropertyConst))]
        [XmlArrayItem(typeof(ElementPropertyMethod))]
        [XmlArrayItem(typeof(ElementPropertyReference))]
        public ElementProperties PropertyList
        {
            get 
            {
                return propertyList;
            }
            set
            {
                propertyList = value;
            }
        }

        public NextWizardPagesCollection NextWizardPages
        {
            get
            {
                return nextWizardPages;
            }
            set
            {
                nextWizardPages = value;
            }
        }



        /// <summary>
        /// Returns true only when every field except ConfigurationContext matches, both property
        /// lists hold the same entries, and both follow-up lists match in order; patches on the
        /// properties are not compared.
        /// </summary>
        public bool CompareTo(GenericWizardPage obj)
        {
            // This side uses the raw name field, the other side its Name property, which there
            // turns an empty name into the page name.
            if (name != obj.Name)
                return false;

            if (page != obj.Page)
                return false;

            if (description != obj.Description)
                return false;

            if (note != obj.Note)
                return false;

            if (PropertyList.Count != obj.PropertyList.Count)
                return false;

            // Entries are looked up in the other list by name, ignoring case, so their order may
            // differ; with equal counts, each entry here must find a partner there.
            for (int i = 0; i < PropertyList.Count; i++)
            {
                ElementProperty item = obj.PropertyList.GetItemByName(PropertyList[i].Name);
                if (item == null)
                    return false;

                ElementPropertyConst constList1 = item as ElementPropertyConst;
                ElementPropertyConst constList2 = PropertyList[i] as ElementPropertyConst;
                // Both sides must be the same kind. The Name check here is case-sensitive, so
                // "Min" against "min" is found by the lookup but fails at this step.
                if (constList2 != null && constList1 != null)
                {
                    if (constList2.Name != constList1.Name)
                        return false;
                    if (constList2.ReturnType != constList1.ReturnType)
                        return false;
                    if (constList2.ConstValue != constList1.ConstValue)
                        return false;
                    continue;
                }

                ElementPropertyMethod methodList1 = item as ElementPropertyMethod;
                ElementPropertyMethod methodList2 = PropertyList[i] as ElementPropertyMethod;
                if (methodList2 != null && methodList1 != null)
                {
                    if (methodList2.Name != methodList1.Name)
                        return false;
                    if (methodList2.ReturnType != methodList1.ReturnType)
                        return false;
                    if (methodList2.Function != methodList1.Function)
                        return false;
                    continue;
                }

                ElementPropertyReference refList1 = item as ElementPropertyReference;
                ElementPropertyReference refList2 = PropertyList[i] as ElementPropertyReference;
                if (refList2 != null && refList1 != null)
                {
                    if (refList2.Name != refList1.Name)
                        return false;
                    if (refList2.ReturnType != refList1.ReturnType)
                        return false;
                    if (refList2.VariableReference != refList1.VariableReference)
                        return false;
                    continue;
                }
                // Reached when the two entries are of different kinds, or of a kind that no branch
                // handles.
                return false;
            }
            
            if (nextWizardPages.Count != obj.NextWizardPages.Count)
                return false;

            // Follow-up pages are compared position by position, using only their target page
            // names.
            for (int i = 0; i < nextWizardPages.Count; i++)
            {
                if (nextWizardPages[i].CompareTo(obj.NextWizardPages[i]) == false)
                    return false;
            }


            return true;
        }

        public GenericWizardPage Clone()
        {
            // Erstelle eine neue Kopie ohne Ansprungpunkt

            GenericWizardPage copy = new GenericWizardPage();

            // Values go through the property setters, so Name and Page are trimmed in the copy.
            copy.Name = this.name;
            copy.Page = this.page;
            copy.Description = this.description;
            copy.ConfigurationContext = this.configurationContext;
            copy.Note = this.note;


            // Each property is rebuilt as a new object of the same kind with its name, return type
            // and value. The copy's patch lists start empty, and entries of any other
            // ElementProperty subclass are left out.
            foreach (ElementProperty item in PropertyList)
            {
                ElementPropertyConst constElement = item as ElementPropertyConst;
                if (constElement != null)
                {
                    ElementPropertyConst newElement = new ElementPropertyConst();
                    newElement.Name = constElement.Name;
                    newElement.ReturnType = constElement.ReturnType;
                    newElement.ConstValue = constElement.ConstValue;
                    copy.PropertyList.Add(newElement);
                }

                ElementPropertyMethod methodElement = item as ElementPropertyMethod;
                if (methodElement != null)
                {
                    ElementPropertyMethod newElement = new ElementPropertyMethod();
                    newElement.Name = methodElement.Name;
                    newElement.ReturnType = methodElement.ReturnType;
                    newElement.Function = methodElement.Function;
                    copy.PropertyList.Add(newElement);
                }

                ElementPropertyReference refElement = item as ElementPropertyReference;
                if (refElement != null)
                {
                    ElementPropertyReference newElement = new ElementPropertyReference();
                    newElement.Name = refElement.Name;
                    newElement.ReturnType = refElement.ReturnType;
                    newElement.VariableReference = refElement.VariableReference;
                    copy.PropertyList.Add(newElement);
                }
            }

            foreach (NextWizardPage item in nextWizardPages)
            {
                copy.NextWizardPages.Add(item.Clone());
            }

            return copy;
        }
    }

    /// <summary>
    /// Points to a follow-up page by name. The constructor starts the name empty and the setter
    /// trims it, so Page is never null.
    /// </summary>
    public class NextWizardPage
    {
        private string page;
        private string branchMethod;

        [XmlAttribute]
        public string Page
        {
            get
            {
                return page;
            }
            set
            {
                page = value.Trim();
            }
        }

        public NextWizardPage()
        {
            page = String.Empty;
            branchMethod = String.Empty;
        }

        /// <summary>
        /// Two entries are equal when their page names match exactly, including case.
        /// </summary>
        public bool CompareTo(NextWizardPage obj)
        {
            if (page != obj.Page)
                return false;

            return true;
        }

        public NextWizardPage Clone()
        {
            NextWizardPage copy = new NextWizardPage();
            copy.Page = page;
            return copy;
        }
    }

    public class AssistantSummaryItem
    {

        public AssistantSummaryItem()
        {
            // New items default to the Value kind.
            this.ItemType = SummaryType.Value;
        }

        // ItemType
        public enum SummaryType
        {
            Value,      // Einfacher Wert (Zwei Spalten)
            Text,       // Freier Text
            Caption     // Überschrift (Fett Hervorgehoben)
        };

        private SummaryType itemType;
        public SummaryType ItemType
        {
            get { return itemType; }
            set { itemType = value; }
        }

        private string label;
        public string Label
        {
            get { return label; }
            set { label = value; }
        }

        private string valueText;
        public string Value
        {
            get { return valueText; }
            set { valueText = value; }
        }

    }

    public class GenericWizardCollection : NamedItemList<GenericWizard>
    {
    }

    /// <summary>
    /// Finds pages by Name ignoring case; a page whose stored name is empty is matched by its page
    /// name.
    /// </summary>
    public class GenericWizardPageCollection : NamedItemList<GenericWizardPage>
    {
    }

    public class NextWizardPagesCollection : List<NextWizardPage>
    {
        /// <summary>
        /// Reading ignores case, but writing matches case-sensitively and appends when nothing
        /// matches; setting "step2" while "Step2" is present therefore adds a second entry instead
        /// of replacing it.
        /// </summary>
        public NextWizardPage this[string name]
        {
            get
            {
                return GetItemByName(name);
            }
            set
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (this[i].Page == name)
                    {
                        this[i] = value;
                        return;
                    }
                }
                this.Add(value);
            }
        }

        /// <summary>
        /// Returns the first entry whose page name equals the argument ignoring case, or null; a
        /// null argument throws NullReferenceException.
        /// </summary>
        public NextWizardPage GetItemByName(String name)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Page.ToUpper() == name.ToUpper())
                {
                    return this[i];
                }
            }
            return null;
        }

    }
}
