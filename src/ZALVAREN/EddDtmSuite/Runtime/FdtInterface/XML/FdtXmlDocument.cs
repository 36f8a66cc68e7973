/*
 * Wraps an XmlDocument so XPath queries can use namespace prefixes. After each load, the namespace
 * declarations on the root element are registered in an XmlNamespaceManager, with the default
 * namespace bound to the prefix "x". The element, list and enumerator wrappers all carry that same
 * manager, so queries made from any returned element resolve the same prefixes.
 */
using System;
using System.Collections;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML
{
	/// <summary>Wrapper FdtXmlDocument for XmlDocument</summary>
	public class FdtXmlDocument
	{
		private XmlNamespaceManager nsmgr;
		private XmlDocument doc;
		private string parseError;

		//Constructor
		public FdtXmlDocument()
		{
			parseError = "";
			doc = new XmlDocument();
			// Keeps whitespace-only text nodes, so the loaded tree keeps the input's layout.
			doc.PreserveWhitespace = true;
			// With no resolver, external DTDs and entities are not fetched while loading.
			doc.XmlResolver = null;
			nsmgr = new XmlNamespaceManager(doc.NameTable);
		}

		//Constructor, loads xml
		public FdtXmlDocument(string xml)
		{
			doc = new XmlDocument();
			doc.PreserveWhitespace = true;
			doc.XmlResolver = null;
			nsmgr = new XmlNamespaceManager(doc.NameTable);
			LoadXml(xml);
		}

		/// <summary>Load xml</summary>
		public bool LoadXml(string xml)
		{
			parseError = "";
			try
			{
				doc.LoadXml(xml);
			}
			catch (Exception exc)
			{
				parseError = exc.Message;
				return false;
			}
			// A fresh manager per load drops prefixes bound for a previous document; it shares the
			// document's NameTable as XmlNamespaceManager requires.
			nsmgr = new XmlNamespaceManager(doc.NameTable);
			//parse namespaces
			foreach (XmlAttribute curattr in doc.DocumentElement.Attributes)
			{
				if (curattr.Name == "xmlns")
				{
					// XPath 1.0 has no default namespace, so unprefixed elements must be queried
					// as "x:Name", e.g. "x:FDT".
					nsmgr.AddNamespace("x", curattr.Value);
				}
				else
				{
					// Only the root element's own declarations are read. For "xmlns:fdt" this
					// gives "fdt", which gets registered; an ordinary attribute such as "id" comes
					// back unchanged and is skipped.
					string pre = curattr.Name.Replace("xmlns:","");
					if (pre != curattr.Name) nsmgr.AddNamespace(pre, curattr.Value);
				}
			}
			return true;
		}

		/// <summary>Load xml from file</summary>
		public bool Load(string xmlFile)
		{
			try
			{
				doc.Load(xmlFile);
			}
			catch (Exception exc)
			{
				parseError = exc.Message;
				return false;
			}
			nsmgr = new XmlNamespaceManager(doc.NameTable);
			//parse namespaces
			foreach (XmlAttribute curattr in doc.DocumentElement.Attributes)
			{
				if (curattr.Name == "xmlns")
				{
					nsmgr.AddNamespace("x", curattr.Value);
				}
				else
				{
					string pre = curattr.Name.Replace("xmlns:","");
					if (pre != curattr.Name) nsmgr.AddNamespace(pre, curattr.Value);
				}
			}
			return true;
		}

		//Returns instance to xmlnamespacemanager
		public XmlNamespaceManager NamespaceManager{get{return nsmgr;}}

		//Returns instance to xmldocument
		public XmlDocument Document{get{return doc;}}

		//Parse error
		public string ParseError{get{return parseError;}}

		/// <summary>Returns single element</summary>
		public FdtXmlElement SelectSingleElement(string xPath)
		{
			XmlNode curNd = null;
			FdtXmlElement tmplEl = null;
			// An invalid XPath or an unregistered prefix throws here; the empty catch turns that
			// into a null result, the same as no match.
			try
			{
				curNd = doc.SelectSingleNode(xPath, nsmgr);
			}
			catch
			{
			}
			if (curNd != null) tmplEl = new FdtXmlElement(curNd, nsmgr);
			return tmplEl;
		}

		//rename the default namespace plus nested namespaces (e.g. when prefixing enum's)
		public static void RenameDefaultNamespace(XmlNode nd, XmlNamespaceManager nsmgr, string newDefaultNamespace)
		{
			// Registers on the given manager only the declarations written on nd itself, not on
			// its descendants: its default namespace goes under the supplied prefix and its
			// prefixed declarations under their own prefixes.
			foreach (XmlAttribute curattr in nd.Attributes)
			{
				if (curattr.Name == "xmlns")
				{
					nsmgr.AddNamespace(newDefaultNamespace, curattr.Value);
				}
				else
				{
					string pre = curattr.Name.Replace("xmlns:","");
					if (pre != curattr.Name) nsmgr.AddNamespace(pre, curattr.Value);
				}
			}
		}
	}

	/////////////////////////////////////////////////////////////////////////////////////

	/// <summary>Wrapper FdtXmlElement for XmlElement</summary>
	public class FdtXmlElement
	{
		private XmlElement nd;
		private XmlNamespaceManager nsmgr;

		//Constructor
		public FdtXmlElement(XmlNode newNd, XmlNamespaceManager newnsmgr)
		{
			// The cast throws InvalidCastException if the node is not an element, for example when
			// an XPath selects an attribute or a text node.
			nd = (XmlElement)newNd;
			nsmgr = newnsmgr;
		}

		//Returns instance to xmlelement
		public XmlElement Element{get{return nd;}}

		//Returns single node
		public FdtXmlElement SelectSingleElement(string xPath)
		{
			try
			{
				XmlNode curNd = nd.SelectSingleNode(xPath, nsmgr);
				if (curNd != null)
				{
					return new FdtXmlElement(curNd, nsmgr);
				}
				else
				{
					return null;
				}
			}
			catch
			{
				// Query errors are reported as null, exactly like a missing node.
				return null;
			}
		}

		//Returns xmlnodelist
		public XmlNodeList SelectNodes(string xPath)
		{
			// Unlike SelectSingleElement, exceptions from a bad XPath propagate to the caller.
			return nd.SelectNodes(xPath, nsmgr);
		}

		//Returns wrapped xmlelement list
		public FdtXmlElementList SelectElements(string xPath)
		{
			XmlNodeList nl = nd.SelectNodes(xPath, nsmgr);
			FdtXmlElementList fdtNl = new FdtXmlElementList(nl, nsmgr);
			return fdtNl;
		}

		//Returns attribute value (if specified) or empty string
		public string GetAttribute(string name)
		{
			// XmlElement returns an empty string for a missing attribute, so use AttributeExists
			// to tell missing apart from empty.
			return nd.GetAttribute(name);
		}

		//Sets attribute
		public void SetAttribute(string name, string val)
		{
			nd.SetAttribute(name, val);
		}

		//Attribute exists?
		public bool AttributeExists(string name)
		{
			return (nd.Attributes.GetNamedItem(name) != null);
		}
	}

	/////////////////////////////////////////////////////////////////////////////////////

	//Wrapper XmlElementList enumerator
	public class FdtXmlElementListEnum : IEnumerator
	{
		private XmlNodeList ndlist;
		/// <summary>
		/// Starts before the first item, so the first MoveNext moves to index 0.
		/// </summary>
		private int position = -1;
		private XmlNamespaceManager nsmgr;

		public FdtXmlElementListEnum(XmlNodeList newList, XmlNamespaceManager newnsmgr)
		{
			ndlist = newList;
			nsmgr = newnsmgr;
		}

		//Reset
		public void Reset()
		{
			position = -1;
		}

		//returns current object
		public object Current
		{
			get
			{
				// Each read builds a new wrapper, which throws if the node at this position is not
				// an element.
				FdtXmlElement tmpEl = new FdtXmlElement(ndlist.Item(position), nsmgr);
				return tmpEl;
			}
		}

		//returns next object
		public bool MoveNext()
		{
			position++;
			// For a list of 2 nodes, MoveNext returns true for positions 0 and 1 and false once
			// position reaches 2.
			return (position < ndlist.Count);
		}
	}

	/////////////////////////////////////////////////////////////////////////////////////

	//Wrapper XmlElementList
	public class FdtXmlElementList : IEnumerable
	{
		private XmlNodeList ndlist;
		private XmlNamespaceManager nsmgr;

		//Constructor
		public FdtXmlElementList(XmlNodeList newList, XmlNamespaceManager newnsmgr)
		{
			ndlist = newList;
			nsmgr = newnsmgr;
		}

		//Returns instance to xmlelementlist
		public XmlNodeList List{get{return ndlist;}}

		//get enum
		public IEnumerator GetEnumerator()
		{
			// Each call returns a new enumerator, so separate foreach loops over the same list do
			// not share a position.
			return new FdtXmlElementListEnum(ndlist, nsmgr);
		}
	}
}
