using System.Collections.Generic;
using System.IO;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>This class has to be derived by implementers of any file type</summary>
    public abstract class TrendFileBase
    {
        /// <summary>
        /// Set by subclasses once a file is read; it stays null until then.
        /// </summary>
        protected string sFileVersion;

        public string FileVersion
        {
            get
            {
                return sFileVersion;
            }
        }

        /// <summary>filename of this file</summary>
        protected string filename;
        /// <summary>filepath of this file</summary>
        protected string filepath;
        /// <summary>last error as string</summary>
        protected string lastError;

        private TrendSensorInfo sensorInfo;
        private TrendFileInfo fileInfo;
        protected DtmContext context;
        /// <summary>
        /// This is static, so assigning Dictionary on any instance changes it for all trend files.
        /// </summary>
        public static TextProvider dictionary;
        protected InstanceVariables devData;

        /// <summary>extended file type (extension)</summary>
        public static readonly string DtmTrendExt = VendorSpecifics.FileExtensions.DTMTrendFileExtension;
        /// <summary>P2 type trend file extended file type (extension)</summary>
        public static readonly string DeviceTrendExt = VendorSpecifics.FileExtensions.DeviceTrendFileExtension;
        /// <summary>P3 type trend file extended file type (extension)</summary>
        public static readonly string DeviceTrendP3Ext = VendorSpecifics.FileExtensions.DeviceTrendP3FileExtension;
        /// <summary>
        /// Subclasses set this; it stays 0 until a file has been read.
        /// </summary>
        protected long fileLength = 0;

        #region APIs

        #region Abstract methods

        /// <summary>Open the file (abstract)</summary>
        /// <param name="filepath">Local path</param>
        /// <param name="filename">filename</param>
        /// returns bool
        /// <returns>Success=true, Error=false</returns>
        public abstract bool OpenFile(string filepath, string filename);

        /// <summary>Close the file (abstract)</summary>
        /// Close the file
        public abstract bool CloseFile();

        /// <summary>Save the file as content of filename (abstract)</summary>
        /// <param name="newFilepath">New filepath</param>
        /// <param name="newFilename">New filename</param>
        /// returns bool
        /// <returns>Success=true, Error=false</returns>
        public abstract bool SaveFileAs(string newFilepath, string newFilename);

        /// <summary>Generate a new file, open adequate dialog (abstract)</summary>
        public abstract void NewFile();

        /// <summary>Reads the file content (abstract)</summary>
        /// returns bool
        /// <returns>Success=true, Error=false</returns>
        public abstract bool ReadFile();

        /// <summary>Get the underlying value (abstract)</summary>
        /// <param name="trendData">Values are written into this structure</param>
        /// <returns>Success=true, Error=false</returns>
        public abstract bool GetValue(out TrendData trendData);

        /// <summary>determines is this type allows saving (abstract)</summary>
        /// returns bool
        /// <returns>Success=true, Error=false</returns>
        public abstract bool AllowSaving();

        /// <summary>Returns information about the value columns</summary>
        /// <returns></returns>
        public abstract XmlDocument GetColInfo();
        #endregion

        /// <summary>Constructs abstract TrendFileBase instance, does not open files</summary>
        public TrendFileBase()
        {
            // Empty strings instead of null, so the properties can be concatenated into paths
            // before a file is opened.
            filename = "";
            filepath = "";
            // Comment reads and writes go through this object, so it must exist before Comment is
            // used.
            fileInfo = new TrendFileInfo();
            // Created here, so later code can assume it is never null.
            sensorInfo = new TrendSensorInfo();
        }
        #endregion

        #region properties

        public string Filename
        {
            get
            {
                return filename;
            }
            set
            {
                filename = value;
            }
        }

        public string Filepath
        {
            get
            {
                return filepath;
            }
            set
            {
                filepath = value;
            }
        }

        /// <summary>extended file type (extension)
        /// <para>set this if a subclass has a specific extension</para>
        /// </summary>
        public virtual string Fileext
        {
            get
            {
                // The base accepts any extension; subclasses override this with their own.
                return ".*";
            }
        }

        public string LastError
        {
            get
            {
                return lastError;
            }
        }

        /// <summary>
        /// Write-only. The setter replaces the static dictionary that every instance shares.
        /// </summary>
        public TextProvider Dictionary
        {
            set
            {
                dictionary = value;
            }
        }

        public DtmContext Context
        {
            set
            {
                context = value;
            }
        }

        public InstanceVariables DevData
        {
            set
            {
                devData = value;
            }
        }

        #region File Info

        public string Comment
        {
            get
            {
                // Returns the stored comment, which TrendFileInfo keeps to at most 1000
                // characters.
                return fileInfo.Comment;
            }
            set
            {
                // Text longer than 1000 characters is truncated, so the value read back can be
                // shorter than the value written.
                fileInfo.Comment = value;
            }
        }

        public long FileLength
        {
            get
            {
                return fileLength;
            }
        }

        #endregion

        #endregion
    }
}
