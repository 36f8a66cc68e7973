/*
 * Resolves the install folder and the folders below it, using the PathReferences object held by
 * VendorSpecifics. The constructor writes InstallPath into that object. Every path property then
 * combines it with the stored subpaths on each read. LoadXmlException carries the name of the file
 * that failed to load.
 */
using System;
using System.IO;

using System.Xml.Serialization;
using System.Diagnostics;


namespace VendorSpecifics
{
	public class Installation
	{
		/// <summary>
		/// This is the same PathReferences object VendorSpecifics holds, so the InstallPath set
		/// here is seen by every other reader of it.
		/// </summary>
		private PathReferences pahtRef;		

		public Installation( String progid, String assemblyPath )
		{
			// make a new instance with default values
			VendorSpecifics vsInstance = VendorSpecifics.GetInstance( );

			// set path references
			pahtRef = vsInstance.PathReferences;			

			// write to installation structures
			try
			{
				// The install path is the folder that contains the given assembly file.
				pahtRef.InstallPath = Path.GetDirectoryName( assemblyPath );
			}
			catch( Exception e )
			{
				// Any failure is traced and rethrown as ArgumentException with the original as
				// inner exception, leaving InstallPath as it was.
				string msg = "VendorSpecifics.Installation: illegal assemblyPath " + assemblyPath;
				Trace.WriteLine( msg );
				throw new ArgumentException( msg, e );
			}
		}

		/// <summary>
		/// The installation this assembly belongs to: the install path is the folder of this assembly.
		/// </summary>
		public Installation( String progid ) : this( progid, System.Reflection.Assembly.GetExecutingAssembly( ).Location )
		{
		}

		public String InstallPath
		{
			get { return pahtRef.InstallPath; }
		}

		public String AssemblyPath
		{
			get { return Path.Combine( this.InstallPath, pahtRef.AssemblySubPath ); }
		}

		public String ViewerPath
		{
			get { return Path.Combine( this.InstallPath, pahtRef.ViewerSubPath ); }
		}

		public String SilPrinterPath
		{
			get { return Path.Combine( this.InstallPath, pahtRef.SilPrinterSubPath ); }
		}

        public string ToolsInstallPath
        {
            get 
            {
                // With no subpath configured, tools live in the install folder. Otherwise the
                // subpath is tried below InstallPath first, and if that folder does not exist it
                // is taken relative to InstallPath's parent. For example, with subpath Tools and
                // install path X\Main, the result is X\Main\Tools when it exists, else X\Tools.
                if( string.IsNullOrEmpty(pahtRef.ToolsInstallSubPath) )
                {
                    return InstallPath;
                }
                else
                {
                    // enables registry settings like "..\..\DataViewerAddOn"
                    // for 3G install/un-install controler which copies files to
                    // the alternative tool install location
                    if( System.IO.Directory.Exists( System.IO.Path.Combine( InstallPath, pahtRef.ToolsInstallSubPath) ) )
                        return Path.Combine( InstallPath, pahtRef.ToolsInstallSubPath);
                    else
                        return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(InstallPath), pahtRef.ToolsInstallSubPath);
                }
            }
        }


		public String ToolsDataViewerImportPath
		{
            get { return Path.Combine(ToolsInstallPath, pahtRef.ToolsDataViewerImportSubPath ); }
		}

		public String ToolsDataViewerImportFilePath
		{
			get { return Path.Combine( ToolsDataViewerImportPath, pahtRef.ToolsDataViewerImportFilename ); }
		}

		public String ToolsMyZalvarenClientPath
		{
            get { return Path.Combine(ToolsInstallPath, pahtRef.ToolsMyZalvarenClientSubPath); }
		}

		public String ToolsMyZalvarenClientFilePath
		{
			get { return Path.Combine( this.ToolsMyZalvarenClientPath, pahtRef.ToolsMyZalvarenClientFilename ); }
		}
	}

    public class LoadXmlException : System.Exception
    {
        /// <summary>
        /// Name of the XML file involved, kept alongside the message and the inner exception.
        /// </summary>
        public string FileName;

        public LoadXmlException(string filename)
            : base()
        {
            this.FileName = filename;
        }       
        public LoadXmlException(string filename, string message)
            : base(message)
        {
            this.FileName = filename;
        }
        public LoadXmlException(string filename, string message, Exception inner)
            : base(message, inner)
        {
            this.FileName = filename;
        }
    }
}
