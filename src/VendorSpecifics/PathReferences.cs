/*
 * Holds the install path and the folder and file names that Installation combines with it, each
 * serialized as an XML attribute with its initializer as the default.
 */
using System;
using System.Xml.Serialization;


namespace VendorSpecifics
{
	[Serializable]
	public class PathReferences
	{
        // paths relative to InstallPath
        [XmlAttribute]
        public string AssemblySubPath { get; set; } = "bin";
        [XmlAttribute]
        public string ViewerSubPath { get; set; } = "Viewer";
        [XmlAttribute]
        public string SilPrinterSubPath { get; set; } = "SilPrinter";


        /// <summary>
        /// An empty value makes Installation.ToolsInstallPath use InstallPath itself.
        /// </summary>
        [XmlAttribute]
        public string ToolsInstallSubPath { get; set; } = "";
        [XmlAttribute]
        public string ToolsDataViewerImportSubPath { get; set; } = "DataViewerImport";
        [XmlAttribute]
        public string ToolsMyZalvarenClientSubPath { get; set; } = "myZALVAREN Client";

        [XmlAttribute]
        public string ToolsDataViewerImportFilename { get; set; } = "DataViewerImport.exe";
        [XmlAttribute]
        public string ToolsMyZalvarenClientFilename { get; set; } = "myZALVARENClient.exe";

        [XmlAttribute]
        public string CommServerPath { get; set; } = "";
        [XmlAttribute]
        public string CommServerFilename { get; set; } = "";


        public PathReferences( )
		{ }

        /// <summary>
        /// Has no default; the Installation constructor sets it from the assembly location.
        /// </summary>
        [XmlAttribute]
        public string InstallPath { get; set; }
    }
}
