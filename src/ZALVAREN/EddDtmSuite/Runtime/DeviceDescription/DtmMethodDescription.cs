/*
 * Holds the XML-serializable description of one DTM method: its identifiers, the source file and
 * class that implement it, its argument list and three flags. A named list of such descriptions is
 * also defined here. The serializer fills the properties through their setters after the
 * parameterless constructor has set the defaults.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
	/// <summary>
	/// Summary description for DtmMethodDescription.
	/// </summary>
	public class DtmMethodDescription : INamedItem
	{
		private string id;
		private string name;
		private string csFilename;
		private string classname;
		private string [] arguments;
		private bool dtmFunctionAttributeDefined;
		private bool usedVariablesAttributeDefined;
		private bool usedFunctionsAttributeDefined;

		[XmlAttribute]
		public string ID
		{
			set{id=value;}
			get{return id;}
		}

		[XmlAttribute]
		public string Name
		{
			set{name=value;}
			get{return name;}
		}

		[XmlAttribute]
		public string CsFilename
		{
			set{csFilename=value;}
			get{return csFilename;}
		}

		[XmlAttribute]
		public string Classname
		{
			set{classname=value;}
			get{return classname;}
		}

		/// <summary>
		/// Without an XmlAttribute marker, the serializer writes this array as a child element
		/// rather than an attribute. It stays null until something sets it.
		/// </summary>
		public string [] Arguments
		{
			set{arguments=value;}
			get{return arguments;}
		}

		[XmlAttribute]
		public bool DtmFunctionAttributeDefined
		{
			set{dtmFunctionAttributeDefined=value;}
			get{return dtmFunctionAttributeDefined;}
		}

		[XmlAttribute]
		public bool UsedVariablesAttributeDefined
		{
			set{usedVariablesAttributeDefined=value;}
			get{return usedVariablesAttributeDefined;}
		}

		[XmlAttribute]
		public bool UsedFunctionsAttributeDefined
		{
			set{usedFunctionsAttributeDefined=value;}
			get{return usedFunctionsAttributeDefined;}
		}

		/// <summary>
		/// Text fields start as empty strings, so a description read from XML that omits an
		/// attribute reports empty text rather than null. All three flags start false.
		/// </summary>
		public DtmMethodDescription()
		{
			id						= String.Empty;
			name					= String.Empty;
			csFilename				= String.Empty;
			classname				= String.Empty;
			arguments				= null;
			dtmFunctionAttributeDefined=false;
			usedVariablesAttributeDefined=false;
			usedFunctionsAttributeDefined=false;
		}
	}

	/// <summary>
	/// Adds no members to the generic named list and only supplies a concrete collection type for
	/// DtmMethodDescription entries.
	/// </summary>
	public class DtmMethodDescriptionCollection:NamedItemList<DtmMethodDescription>
	{
		public DtmMethodDescriptionCollection()
		{
		}	
	}
}
