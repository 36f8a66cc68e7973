/*
 * Checks for a licence by reading a key file under the common application data folder line by
 * line. The file is accepted if any "name=value" line has a 24-character value that, ignoring
 * case, starts with a known prefix or equals a known key. Any error, including a missing file,
 * yields false.
 */
using System;
using System.IO;

namespace ZALVAREN.ProjectWizzardPW6
{
    public class clsLicenseZALVAREN
    {
        public clsLicenseZALVAREN()
        {
        }

        private static bool GotLicense()
        {
            try
            {
                StreamReader sr = new StreamReader(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Zalvaren\ZALVARENDtmLiKe"));
                string sLine;
                while ((sLine = sr.ReadLine()) != null)
                {
                    string[] aLine = sLine.Split('=');
                    // An upper bound of 1 means exactly two parts, so lines with no '=' or with
                    // several are skipped.
                    if (aLine.GetUpperBound(0) == 1)
                    {
                        // Values of any other length are skipped before the case-insensitive
                        // comparison.
                        if (aLine[1].Length != 24) continue;
                        var key = aLine[1].ToUpper();
                        if (key.StartsWith("<LICENSE_KEY_PREFIX>") || key == "<LICENSE_KEY>" )
                            return true;
                    }
                }
                sr.Close();
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// Returns GotLicense's result unchanged.
        /// </summary>
        public static bool CheckLicense()
        {
            var returnValue = false;
            if (GotLicense())
                returnValue = true;

            return returnValue;
        }
    }
}
