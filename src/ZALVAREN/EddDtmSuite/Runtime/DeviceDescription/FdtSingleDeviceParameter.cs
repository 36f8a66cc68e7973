/*
 * Keeps an FDT DtmItemList for one device and turns framework requests into replies. A template is
 * loaded from the DTM's xml folder and saved as a text snapshot. Each refresh rebuilds a working
 * copy from that snapshot, translating labels and expanding selection-list placeholders from the
 * parameter list and the current device data. Incoming request XML becomes DtmItemListItem
 * objects, treated as a read for a selection list and as a write for an item list, with attributes
 * looked up in the working copy. The caller validates write values with CheckValue, fills in each
 * item's value, status and error flags, then builds the reply with GetResponseXml, or with
 * ErrorResponse when the device cannot be reached.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Collections;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;

using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    public class FdtSingleDeviceParameter
    {
        #region members

        /// <summary>
        /// Working copy of the item list. updateList rebuilds it from originalXml, and every lookup
        /// by id (GetItemProperties, CheckValue, GetResponseXml) reads this copy.
        /// </summary>
        private FdtXmlDocument itemListDoc;
        private DtmContext context;
        /// <summary>
        /// Parameter definitions searched by item id, giving each item a label reference and a
        /// selection-list function.
        /// </summary>
        private Parameters parameterList;
        /// <summary>
        /// Current device data handed to the selection-list functions, so enumerations can depend
        /// on other parameter values; ParameterChanged replaces it.
        /// </summary>
        private InstanceVariables devData;
        /// <summary>
        /// Translates label keys and the error texts set by CheckValue; ChangeLanguage replaces it.
        /// </summary>
        private TextProvider dictionary;

        /// <summary>
        /// Untouched snapshot of the template, taken before any label or enumeration edit.
        /// updateList reloads from it each time, so placeholders are expanded again from scratch
        /// and not on top of an earlier expansion.
        /// </summary>
        private string originalXml;

		/// <summary>
		/// Set from updateList's result by ParameterChanged only; ChangeLanguage refreshes the list
		/// without touching it.
		/// </summary>
		private bool contentChanged;
        #endregion members

        #region constructor

		/// <summary>
		/// Class constructor.
		/// Loads the DtmItemList template, creates the instances of the enumerators and 
		/// fills up the fdt:possibleEnumerations nodes.
		/// When all done update the list to set the default state value of the items.
		/// </summary>
        public FdtSingleDeviceParameter(string fileRef, DtmContext context, Parameters parameterList, InstanceVariables devData, TextProvider dictionary)
        {
            this.context = context;
            this.parameterList = parameterList;
            this.devData = devData;
            this.dictionary = dictionary;

            itemListDoc = new FdtXmlDocument();

            bool loaded;
            try
            {
                // The template is read from DtmPath/xml/fileRef.
                loaded = itemListDoc.Load(Path.Combine(context.DtmPath, Path.Combine("xml",fileRef)));
            }
            catch
            {
                // A load that throws is handled the same as a file that is not found.
                loaded = false;
            }


            if (!loaded)
            {
                System.Diagnostics.Debug.Write("File not found:" + Path.Combine(context.DtmPath, fileRef));

                // Falls back to an empty FDT root with the same namespaces, so the XPath queries
                // in later methods find no items instead of failing on a missing document.
                string emptyXml = "<FDT xmlns=\"x-schema:DTMItemListSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"></FDT>";
                itemListDoc.LoadXml(emptyXml);
                originalXml = itemListDoc.Document.InnerXml;
            }
            else
            {
                // The snapshot must be taken before updateList, which reloads from originalXml and
                // would otherwise start from an empty or stale string.
                originalXml = itemListDoc.Document.InnerXml;
                updateList();
            }


            // Cleared after the initial fill so that building the list at construction is not
            // reported as a change.
            contentChanged = false;

        }

		/// <summary>
		/// Gets or sets the ContentChanged property. Returns true is the list has been changed.
		/// </summary>
        public bool ContentChanged
        {
            get { return contentChanged; }
            set { contentChanged = value; }
        }

        #endregion constructor

        #region puclic


 		/// <summary>
		/// Returns the xml document with the itemList.
		/// </summary>
        public string GetItemList()
        {
            // Returns the working copy as it stands, including translated labels and expanded
            // enumerations from the last updateList call.
            return itemListDoc.Document.InnerXml;
        }

		/// <summary>
		/// If a parameter has change the ItemList should be updated to display the correct selected list value.
		/// </summary>
		public void ParameterChanged(InstanceVariables newData)
        {
            devData = newData;
            // True only when the rebuilt XML differs as text from the previous copy, for example
            // when a selection list now yields a different number of entries.
            contentChanged=updateList();
        }

		/// <summary>
		/// If the language is changed the enumerations in the list need to updated to reflect the text arrray.
		/// </summary>
		public void ChangeLanguage(TextProvider dictionary)
        {
            this.dictionary = dictionary;
            updateList();
        }

		/// <summary>
		/// This function is called by the DtmCom object when the device is not contactable.
        /// This functions generated the xml return string to be returned to the framework.
		/// </summary>
        public string ErrorResponse(string itemSelectionList, string tag, string reason)
        {
            // One timestamp is taken for the whole reply, so every item carries the same time.
            DateTime dt = DateTime.Now;
            DtmUtil util = new DtmUtil();
            ArrayList items = new ArrayList();

            // This function is called for both read (ItemSelectionList) and write (ItemList) ...
            // ... and both need to be handled.
			if (itemSelectionList.IndexOf("<DtmItemSelectionList>") > 0)
			{
			    // read
                items = getSelectedItems(itemSelectionList);
			}
			else
			{
			    // write
                items = getItems(itemSelectionList);
			}

			        
            
            // allocate the item list xml
            string itemList = "<FDT xmlns=\"x-schema:DTMItemListSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">";
            itemList += "<DtmItemList>";

            // now add all items
            for (int i = 0; i < items.Count; i++)
            {
                DtmItemListItem it = items[i] as DtmItemListItem;

                itemList += "<DtmItem fdt:id=\"#\">".Replace("#", util.FormatTextForXML(it.Id));
                itemList += String.Format("<TimeStamp fdt:time=\"{0}-{1}-{2}T{3}:{4}:{5}\"/>", dt.Year.ToString("00"), dt.Month.ToString("00"), dt.Day.ToString("00"), dt.Hour.ToString("00"), dt.Minute.ToString("00"), dt.Second.ToString("00"));
                itemList += "<Quality  qualityBits=\"bad\"/>";
                itemList += "<ItemError>";
                // For "noLock" the tag is passed in the description slot, which errorXmlElement
                // ignores for that type, so only a plain noLock description is written. Any reason
                // other than "noLock" or "noConnection" leaves ItemError empty.
                if (reason == "noLock")
                {
                    itemList += errorXmlElement(errorTypes.noLock, tag, "");
                }
                if (reason == "noConnection")
                {
                    // Here the tag goes into the tag attribute of a noConnection
                    // CommunicationError.
                    itemList += errorXmlElement(errorTypes.noConnection, "", tag);
                }
                itemList += "</ItemError>";
                itemList += "</DtmItem>";
            }

            itemList += "</DtmItemList></FDT>";
            return itemList;
        }

        #endregion public

        #region private

        /// <summary>
        /// Selects which error element errorXmlElement writes.
        /// </summary>
        private enum errorTypes{noConnection, commError, dataError, noLock};

        /// <summary>
        /// Builds an XPath string literal for an id or value placed inside a predicate. Examples:
        /// abc gives "abc"; a"b gives 'a"b'; a"b'c contains both quote kinds, so it becomes
        /// concat("a", '"', "b'c"). A null value is treated as empty.
        /// </summary>
        private static string xpathLiteral(string value)
        {
            if (value == null) value = "";
            if (value.IndexOf('"') < 0) return "\"" + value + "\"";
            if (value.IndexOf('\'') < 0) return "'" + value + "'";
            return "concat(\"" + value.Replace("\"", "\", '\"', \"") + "\")";
        }

		/// <summary>
		/// Returns one error element for an ItemError block. The description is used only by
		/// dataError, where an empty description leaves out the fdt:descriptor attribute. The tag
		/// is used only by the two CommunicationError cases.
		/// </summary>
		private string errorXmlElement(errorTypes etp, string description, string tag)
        {
			DtmUtil util = new DtmUtil();
			
            // allocate a data buffer
            string buf = "";

            switch (etp)
            {
                case errorTypes.noConnection:
                    buf += "<fdt:CommunicationError communicationError=\"noConnection\" tag=\"#\"/>".Replace("#",util.FormatTextForXML(tag));
                    break;
                case errorTypes.commError:
                    buf += "<fdt:CommunicationError communicationError=\"timeout\" tag=\"#\"/>".Replace("#",util.FormatTextForXML(tag));
                    break;
                case errorTypes.dataError:
                    if (description != "")
                    {
                        buf += "<ItemErrorDescription itemErrorDescription=\"invalidValue\" fdt:descriptor=\"#\"/>".Replace("#",util.FormatTextForXML(description));
                    }
                    else
                    {
                        buf += "<ItemErrorDescription itemErrorDescription=\"invalidValue\"/>";
                    }
                    break;
                case errorTypes.noLock:
                    buf += "<ItemErrorDescription itemErrorDescription=\"noLock\"/>";
                    break;
            }
            return buf;
        }
        
        
        

        /// <summary>
        /// Parses a DtmItemSelectionList request into items that carry only an id and the name from
        /// the matching DtmItemInfo. Unparsable XML is reported through the context's OnError and
        /// gives an empty list.
        /// </summary>
        private ArrayList getSelectedItems(string itemSelectionList)
        {
            // allocate an array
            ArrayList itemList = new ArrayList();

            FdtXmlDocument fdtXmlDoc = new FdtXmlDocument();
            fdtXmlDoc.LoadXml( itemSelectionList);

            if (fdtXmlDoc.Document==null || fdtXmlDoc.ParseError!="")
            {
                context.SpecificFunctionContext.OnError("Incorrect DtmItemSelectionList");
                return itemList;
            }

            // Get the DtmItems
            XmlNodeList nl = fdtXmlDoc.Document.SelectNodes("x:FDT/*/x:DtmItemSelection", fdtXmlDoc.NamespaceManager);

            foreach (XmlNode n in nl)
            {
                DtmItemListItem it = new DtmItemListItem();
   
                // get the tariable name, like Device.Class.Tid or IventPSD[0]
                it.Id = n.Attributes.GetNamedItem("fdt:id").Value;

                string da = "";
                string wa = "";

                // The data type and write access are looked up but dropped here; only the name is
                // kept. An id not found in the template leaves Name as set by the item's
                // constructor.
                GetItemProperties(it.Id, ref da, ref wa, ref it.Name);
                
                itemList.Add(it);
            }

            return itemList;

        }


        /// <summary>
        /// Parses a DtmItemList write request the same way as getSelectedItems and also takes each
        /// item's value from its Variant.
        /// </summary>
        private ArrayList getItems(string itemList)
        {
            // allocate an array
            ArrayList outList = new ArrayList();

            FdtXmlDocument fdtXmlDoc = new FdtXmlDocument();
            fdtXmlDoc.LoadXml(itemList);

            if (fdtXmlDoc.Document == null || fdtXmlDoc.ParseError != "")
            {
                context.SpecificFunctionContext.OnError("Incorrect DtmItemList");
                return outList;
            }

            // Get the DtmItems
            XmlNodeList nl = fdtXmlDoc.Document.SelectNodes("x:FDT/*/x:DtmItem", fdtXmlDoc.NamespaceManager);

            foreach (XmlNode n in nl)
            {
                DtmItemListItem it = new DtmItemListItem();
   
                // get the tariable name, like Device.Class.Tid or IventPSD[0]
                it.Id = n.Attributes.GetNamedItem("fdt:id").Value;

                string da = "";
                string wa = "";

                GetItemProperties(it.Id, ref da, ref wa, ref it.Name);

                XmlElement e = n.SelectSingleNode("fdt:Variant/fdt:NumberData", fdtXmlDoc.NamespaceManager) as XmlElement;
                if (e != null)
                {
                    it.Value = e.GetAttribute("number");
                }

                // Checked after NumberData, so when both are present the string value wins. With
                // neither, Value stays as set by the constructor.
                e = n.SelectSingleNode("fdt:Variant/fdt:StringData", fdtXmlDoc.NamespaceManager) as XmlElement;
                if (e != null)
                {
                    it.Value = e.GetAttribute("string");
                }

                outList.Add(it);
            }

            return outList;

        }


        #region returnXml string functions

        /// <summary>
        /// read is used for selection-list requests and write for item-list requests;
        /// GetItemsFromRequest and ErrorResponse choose between them with the same text test.
        /// </summary>
        public enum RequestType { read, write };


        /// <summary>
        /// Builds the reply for items whose results the caller has already filled in. Each item
        /// takes its data type from its DtmItemInfo, falling back to ascii when the id is not in
        /// the template. An item with no error flag gets a quality and a Variant; any flag gives
        /// bad quality and an ItemError.
        /// </summary>
        public string GetResponseXml(DtmItemListItem[] itemList, RequestType request, string tag)
        {
            string dataType = "ascii";
            DateTime dt = DateTime.Now;
            DtmUtil util = new DtmUtil();
            string responseXml = "<FDT xmlns=\"x-schema:DTMItemListSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">";
            responseXml += "<DtmItemList>";

            Debug.Write("GetResponseXml itemListDoc: " + itemListDoc, "FdtSingleDeviceParameter");
            for (int i = 0; i < itemList.Length; ++i)
            {
                try
                {
                    // add the header of the DtmItem element
                    DtmItemListItem item = itemList[i];

                    // dataType is assigned on both branches, so one item's type never carries over
                    // to the next.
                    FdtXmlElement el = itemListDoc.SelectSingleElement("x:FDT/*/x:DtmItemInfo[@fdt:id=" + xpathLiteral(item.Id) + "]");
                    if (el != null)
                    {
                        dataType = el.GetAttribute("fdt:dataType");
                    }
                    else
                    {
                        dataType = "ascii";
                    }

                    responseXml += "<DtmItem fdt:id=\"#\">".Replace("#", util.FormatTextForXML(item.Id));
                    responseXml += String.Format("<TimeStamp fdt:time=\"{0}-{1}-{2}T{3}:{4}:{5}\"/>", dt.Year.ToString("00"), dt.Month.ToString("00"), dt.Day.ToString("00"), dt.Hour.ToString("00"), dt.Minute.ToString("00"), dt.Second.ToString("00"));

                    // normal response ...
                    if (!item.CommError && !item.InvalidValue && !item.UnknownItem && !item.NoLock)
                    {
                        // add the quality
                        if (item.ParameterStatus == 0) responseXml += "<Quality  qualityBits=\"good\"/>";
                        else if (item.ParameterStatus == 0x1d) responseXml += "<Quality  qualityBits=\"goodLocalOverride\"/>";
                        else if (item.ParameterStatus == 0x1e) responseXml += "<Quality  qualityBits=\"uncertain\"/>";
                        else responseXml += "<Quality  qualityBits=\"bad\"/>";

                        responseXml += "<fdt:Variant dataType=\"#\">".Replace("#", dataType);
                        // The three text types are written as StringData. Every other type is
                        // written as NumberData with commas changed to periods, so a value of
                        // "3,14" is sent as 3.14.
                        switch (dataType)
                        {
                            case "ascii":
                            case "packedAscii":
                            case "password":
                                responseXml += "<fdt:StringData string=\"#\"/>".Replace("#", util.FormatTextForXML(item.Value));
                                break;
                            default:
                                responseXml += "<fdt:NumberData number=\"#\"/>".Replace("#", util.FormatTextForXML(item.Value.Replace(",", ".")));
                                break;
                        }
                        responseXml += "</fdt:Variant>";
                    }
                    else
                    {
                        // add the quality if error
                        responseXml += "<Quality  qualityBits=\"bad\"/>";
                        responseXml += "<ItemError>";

                        // Checked in order: invalid or unknown item first, with its
                        // ErrorDescription, then NoLock, then anything else (CommError) as
                        // noConnection carrying the request tag.
                        if (item.InvalidValue || item.UnknownItem)
                        {
                            responseXml += "<ItemErrorDescription itemErrorDescription=\"invalidValue\" fdt:descriptor=\"#\"/>".Replace("#", util.FormatTextForXML(item.ErrorDescription));
                        }
                        else if (item.NoLock)
                        {
                            responseXml += "<ItemErrorDescription itemErrorDescription=\"noLock\"/>";
                        }
                        else
                        {
                            responseXml += "<fdt:CommunicationError communicationError=\"noConnection\" tag=\"#\"/>".Replace("#", util.FormatTextForXML(tag));
                        }

                        responseXml += "</ItemError>";
                    }

                    responseXml += "</DtmItem>";
                }
                catch (Exception e)
                {
                    // An exception while building one item is logged and the loop moves on to the
                    // next item.
                    Debug.Write("GetResponseXml Error: " + e.Message, "FdtSingleDeviceParameter");
                    Debug.Write("GetResponseXml StackTrace: " + e.StackTrace, "FdtSingleDeviceParameter");
                }
            }

            responseXml += "</DtmItemList></FDT>";
            return responseXml;
        }
        #endregion returnXml string functions

        /// <summary>
        /// Retrieves the items currently in the itemlist. Used when writing.
        /// </summary>
        public DtmItemListItem[] GetItemsFromRequest(string itemListXml, ref RequestType requestType)
        {
			// allocate an array
            ArrayList itemList = new ArrayList();

            // Try reading the request as an itemselectionlist
            if (itemListXml.IndexOf("<DtmItemSelectionList>") > 0)
            {
                // it is!
                itemList = getSelectedItems(itemListXml);
                // requestType is returned by reference, so the caller knows whether to read or
                // write the items.
                requestType = RequestType.read;
            }
            else
            {
                itemList = getItems(itemListXml);
                requestType = RequestType.write;
            }
            

            // copy into the result structure
            DtmItemListItem[] result = new DtmItemListItem[itemList.Count];
            // The results are copied from the untyped ArrayList into a typed array for the caller.
            itemList.CopyTo(result);
 
            return result;
        }

        /// <summary>
        /// Retrieves the items currently in the itemlist info element. Used when polling all items in a list.
        /// </summary>
        public DtmItemListItem[] GetItemsFromInfoList()
        {
			// allocate an array
            ArrayList itemList = new ArrayList();

            // Get the DtmItems
            XmlNodeList nl = itemListDoc.Document.SelectNodes("x:FDT/*/x:DtmItemInfo", itemListDoc.NamespaceManager);
            // Lists every DtmItemInfo in the working copy, each with its id and fdt:name, for
            // polling the whole list. No value or flag is set on these items.
            foreach (XmlNode n in nl)
            {
                DtmItemListItem it = new DtmItemListItem();
   
                // get the variable name, like DeviceClass.Tid or IventPSD[0]
                it.Id = n.Attributes.GetNamedItem("fdt:id").Value;
                it.Name = n.Attributes.GetNamedItem("fdt:name").Value;

                itemList.Add(it);
            }

            // copy into the result structure
            DtmItemListItem[] result = new DtmItemListItem[itemList.Count];
            itemList.CopyTo(result);

			return result;
        }

        /// <summary>
        /// Re-load the fdt itemlist xml and update all labels.
        /// </summary>
        private bool updateList()
        {
            // store the current string
            string previous = itemListDoc.Document.InnerXml;

            // reload the original xml
            itemListDoc.LoadXml(originalXml);

            // update all fdt:DtmItemInfo elements
            foreach (XmlNode n in itemListDoc.Document.SelectNodes("x:FDT/*/x:DtmItemInfo", itemListDoc.NamespaceManager))
            {
                // get the tag name
                string id = n.Attributes.GetNamedItem("fdt:id").Value;

                // get the GUI label OR the variable to link the label to
                string label = n.Attributes.GetNamedItem("label").Value;

                // Find parameter
                Parameter para = parameterList.Items.GetItemByName(id);

                // No GUI lable found? Try to get the variable referenco ...
                if (label == "")
                {
                    // An empty label attribute means the label key comes from the parameter's
                    // LabelId property. With no matching parameter, the empty string itself is
                    // passed to the dictionary.
                    if (para != null)
                    {
                        label = (string)para.GetPropertyValue("LabelId", "");
                    }
                }

                // translate all strings
                label = dictionary.Text(label);
                // The translated text is written back into the label attribute of the working
                // copy.
                n.Attributes.GetNamedItem("label").Value = label;

                // If there is a possible enumerations node update then ...
                if (n.SelectSingleNode("x:ValueDescription/x:PossibleEnumerations", itemListDoc.NamespaceManager) != null)
                {
                    // and more the enumerators in the item list.
                    if (para != null)
                    {
                        // The parameter's selection-list function is evaluated against the current
                        // context, device data and dictionary. A result that is not a
                        // SelectionList leaves the template's entries unchanged.
                        SelectionList list = para.GetPropertyValue("ListFunction", context, devData, dictionary, "", 0, null) as SelectionList;
                        if (list != null)
                        {
                            XmlElement node = (XmlElement)n.SelectSingleNode("x:ValueDescription/x:PossibleEnumerations/fdt:EnumeratorEntries/fdt:EnumeratorEntry", itemListDoc.NamespaceManager);
                            if (node!=null)
							{
	                            // Only an entry named $UseSelectionList acts as a placeholder; any
	                            // other first entry is left as written in the template.
	                            if (node.GetAttribute("name")=="$UseSelectionList")
								{
		                            // The first list item reuses the placeholder element itself.
		                            // Each later item gets a shallow clone (attributes only)
		                            // appended to EnumeratorEntries. A three-item list therefore
		                            // yields three entries, each with index set from NumValue and
		                            // name set from Label. An empty list leaves the placeholder in
		                            // place.
		                            bool first = true;
		                            foreach (SelctionListItem it in list.Items)
		                            {
		                                XmlElement useNode;
		                                
		                                if (!first)
		                                {
		                                    useNode = (XmlElement)node.CloneNode(false);
		                                    n.SelectSingleNode("x:ValueDescription/x:PossibleEnumerations/fdt:EnumeratorEntries", itemListDoc.NamespaceManager).AppendChild(useNode);
		                                }
		                                else
		                                {
		                                    useNode = node;
		                                }
		                                first = false;
		                                
		                                useNode.SetAttribute("index", it.NumValue.ToString());
		                                useNode.SetAttribute("name", it.Label);
		                            }

	                            }
							}
                        }
                    }
				
				}
            	
            }




            // get the final string
            string now = itemListDoc.Document.InnerXml;

            // ... to see if it changed
            return (previous != now);

        }

        /// <summary>
        /// Get attributes from an listed item.
        /// </summary>
        public bool GetItemProperties(string id, ref string dataType, ref string writeAccess, ref string name)
        {
            // retreives a DtmItemInfo element for a given tag (id) from the document
            FdtXmlElement el = itemListDoc.SelectSingleElement("x:FDT/*/x:DtmItemInfo[@fdt:id=" + xpathLiteral(id) + "]");
            if (el==null) return false;

            dataType = el.GetAttribute("fdt:dataType");
            writeAccess = el.GetAttribute("fdt:writeAccess");
			name = el.GetAttribute("fdt:name");
			
            return true;
        }

        // Checking function (only for items to be written)
        public bool CheckValue(DtmItemListItem it)
        {
            bool ret = true;

            // retreives a DtmItemInfo element for a given tag (id) from the document
            FdtXmlElement el = itemListDoc.SelectSingleElement("x:FDT/*/x:DtmItemInfo[@fdt:id=" + xpathLiteral(it.Id) + "]");
            if (el == null)
            {
                it.ValidWriteValue = false;
                it.UnknownItem = true;
                return false;
            }

            // Now check data type
            string dataType = el.GetAttribute("fdt:dataType");
            switch (dataType)
            {
                case "float":
                    try
                    {
                        // Parsed only to test the format; the parsed value is discarded.
                        float f = System.Single.Parse(it.Value);
                    }
                    catch
                    {
                        it.ValidWriteValue = false;
                        it.InvalidValue = true;
                        it.ErrorDescription = dictionary.Text("8057");
                        ret = false;
                    }

                    break;

                case "byte":
                case "int":
                case "unsigned":
                case "enumerator":
                    try
                    {
                        // Int32.Parse accepts only values within the Int32 range, so for example
                        // 3000000000 is rejected for all four of these types.
                        int i = System.Int32.Parse(it.Value);
                    }
                    catch
                    {
                        it.ValidWriteValue = false;
                        it.InvalidValue = true;
                        it.ErrorDescription = dictionary.Text("8057");
                        ret = false;
                    }

                    break;

                default:
                    it.ValidWriteValue = true;
                    break;
            }

            // Check selection list
            if (el.SelectSingleElement("x:ValueDescription/x:PossibleEnumerations/fdt:EnumeratorEntries") != null)
            {
                // The value must equal an entry's index attribute as text, so "2" matches
                // index="2" but "02" or " 2" do not.
                FdtXmlElement ent = el.SelectSingleElement("x:ValueDescription/x:PossibleEnumerations/fdt:EnumeratorEntries/fdt:EnumeratorEntry[@index=" + xpathLiteral(it.Value) + "]");
                if (ent == null)
                {
                    it.ErrorDescription = dictionary.Text("22");
                    it.ValidWriteValue = false;
                    it.InvalidValue = true;
                    ret = false;
                }
            }

            return ret;
		}



        #endregion private
    }
	
	/// <summary>
	/// Carries one item through a request. The parse methods fill Id, Name and Value; the caller
	/// sets the status and flags; CheckValue and GetResponseXml read them. Name is not set by the
	/// constructor.
	/// </summary>
	public class DtmItemListItem
	{
		public string Id;
		public string Name;
		public string Value;
		public string OriginalValue;
		public bool CommError;
		public bool InvalidValue;
        public bool NoLock;
        public bool UnknownItem;
		/// <summary>
		/// Mapped to a quality in GetResponseXml: 0 is good, 0x1d and 0x1e have their own
		/// qualities, and any other value is bad.
		/// </summary>
		public int ParameterStatus;
		public bool ValidWriteValue;
        public string ErrorDescription;

        /// <summary>
        /// Starts every item as valid and error-free with empty strings, so the string operations
        /// in GetResponseXml do not meet a null Value or ErrorDescription unless a caller sets one.
        /// </summary>
        public DtmItemListItem()
		{
			Id = "";
			Value = "";
			OriginalValue = "";
			CommError = false;
			ParameterStatus = 0;
			ValidWriteValue = true;
            InvalidValue = false;
            UnknownItem = false;
            NoLock = false;
            ErrorDescription = "";
        }
	}
}
