/*
 * Keeps one clsScanSettings instance and moves it to and from an XML file under the machine-wide
 * common application data folder, using XmlSerializer. Call LoadSettings before using ScanSettings
 * or SaveSettings, because the instance is only created there. Both methods return false on
 * failure and leave the exception message in LastError.
 */
namespace ZALVAREN.ProjectWizzardPW6
{
    using System;
    using System.IO;
    using System.Xml.Serialization;
    using ZALVAREN.DtmLib;

    /// <summary>
    /// SettingsManager class provides information about settings.
    /// </summary>
    public class SettingsManager
    {
        private string settingPath;
        /// <summary>
        /// The path is relative to the common application data folder. The Zalvaren subfolder must
        /// already exist, because the writer does not create it.
        /// </summary>
        private string settingFileName = "Zalvaren\\ProjectWizzard6_Settings.xml";

        /// <summary>
        /// Stays null until LoadSettings runs. After that it is never null, because the finally
        /// block supplies defaults when the file is missing or unreadable.
        /// </summary>
        private clsScanSettings setting;
        /// <summary>
        /// Only written on failure and never cleared, so after a successful call it can still hold
        /// the message from an earlier failed one.
        /// </summary>
        private string lastError;

        #region Constructor


        public SettingsManager()
        {
            this.settingPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            this.lastError = string.Empty;
        }

        #endregion


        #region Properties


        public clsScanSettings ScanSettings
        {
            get
            {
                return this.setting;
            }
        }

        public string LastError
        {
            get
            {
                return this.lastError;
            }
        }

        #endregion

        public bool SaveSettings()
        {
            try
            {
                XmlSerializer x = new XmlSerializer(typeof(clsScanSettings));
                // StreamWriter creates or overwrites the file, but it throws
                // DirectoryNotFoundException when the folder part of the combined path does not
                // exist.
                TextWriter txt = new StreamWriter(Path.Combine(this.settingPath, this.settingFileName));
                x.Serialize(txt, setting);
                txt.Close();
                return true;
            }
            catch (Exception exp)
            {
                this.lastError = exp.Message;
                if (exp.StackTrace != null)
                {
                    this.lastError += "-> exp.StackTrace";
                }

                return false;
            }
        }

        public bool LoadSettings()
        {
            try
            {
                FileStream fileStream = new FileStream(Path.Combine(this.settingPath, this.settingFileName), FileMode.Open, FileAccess.Read);

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(clsScanSettings));
                this.setting = (clsScanSettings)xmlSerializer.Deserialize(fileStream);
                fileStream.Close();
                return true;
            }
            catch (Exception exp)
            {
                this.lastError = exp.Message;
                if (exp.StackTrace != null)
                {
                    this.lastError += "-> exp.StackTrace";
                }
                
                return false;
            }
            finally
            {
                // Runs after both the success and the failure path. A failed first load still
                // leaves default settings for ScanSettings, and a failed later load keeps the
                // instance loaded before.
                if (this.setting == null)
                {
                    this.setting = new clsScanSettings();
                }
            }
        }

    }
}
