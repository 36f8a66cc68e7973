/*
 * Starts an external client executable, found relative to the running assembly's folder, with a
 * command-line switch marking the start or end of the project assistant. Both static methods
 * resolve the same folder, check that the folder and the file exist, log the call, start the
 * process, and return whether the start succeeded. Errors from starting the process are caught and
 * logged rather than thrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace ZALVAREN.ProjectWizzardPW6
{
    /// <summary>
    /// Business Logic der Klasse
    /// </summary>
    public abstract class clsProjektAssistentMessage
    {
        #region Fields

        private static readonly string myZALVARENProgramFile = "myZALVARENClient.exe";
        /// <summary>
        /// Relative to the assembly's directory, not the working directory; three ".." segments
        /// climb three folders up.
        /// </summary>
        private static string myZALVARENProgramPath = "..\\..\\..\\DTM-Tools\\myZALVAREN Client";

        #endregion

        #region Constructors

        /// <summary>
        /// Protected constructor on an abstract class, so the static methods are used without an
        /// instance.
        /// </summary>
        protected clsProjektAssistentMessage()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns true only when Process.Start returns without throwing; it does not wait for the
        /// client or check its exit code.
        /// </summary>
        public static bool SendStartMessage()
        {
            string appPath;
            string processFileName;


            bool retVal = false;

            // Uses the loaded module's own location, so the result does not depend on the
            // process's current directory.
            string codeBase = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
            // GetFullPath collapses the ".." segments: an add-in in C:\A\B\C\D resolves to
            // C:\A\DTM-Tools\myZALVAREN Client.
            appPath = Path.GetFullPath(Path.Combine(codeBase, myZALVARENProgramPath));
            // A missing folder leaves retVal false and writes nothing to the log.
            if (Directory.Exists(appPath))
            {
                processFileName = Path.Combine(appPath, myZALVARENProgramFile);

                if (System.IO.File.Exists(processFileName))
                {
                    try
                    {
                        AppLogger.SetMessage("clsProjektAssistentMessage.SendStartMessage() --> myZalvarenClient.exe /PROJEKTASSISTENTSTART");
                        Process.Start(processFileName, "/PROJEKTASSISTENTSTART");

                        retVal = true;
                    }
                    catch (Exception ex)
                    {
                        AppLogger.SetMessage("Error: clsProjektAssistentMessage.Process.Start --> myZalvarenClient.exe /PROJEKTASSISTENTSTART");
                        AppLogger.SetMessage(ex.Message);
                        retVal = false;
                    }
                }
                else
                    retVal = false;
            }


            return retVal;
        }

        /// <summary>
        /// Same lookup as SendStartMessage with the END switch; nothing enforces calling start
        /// before end.
        /// </summary>
        public static bool SendEndMessage()
        {
            string appPath;
            string processFileName;


            bool retVal = false;

            string codeBase = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
            appPath = Path.GetFullPath(Path.Combine(codeBase, myZALVARENProgramPath));
            if (Directory.Exists(appPath))
            {
                processFileName = Path.Combine(appPath, myZALVARENProgramFile);

                if (System.IO.File.Exists(processFileName))
                {
                    try
                    {
                        AppLogger.SetMessage("clsProjektAssistentMessage.SendEndMessage() --> myZalvarenClient.exe /PROJEKTASSISTENTEND");
                        Process.Start(processFileName, "/PROJEKTASSISTENTEND");


                        retVal = true;
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged and swallowed, so callers see only false.
                        AppLogger.SetMessage("Error: clsProjektAssistentMessage.Process.Start --> myZalvarenClient.exe /PROJEKTASSISTENTEND");
                        AppLogger.SetMessage(ex.Message);
                        retVal = false;
                    }
                }
                else
                    retVal = false;
            }


            return retVal;
        }
        #endregion
    }
}
