/*
 * Reads a file under the common application data folder line by line as name=value pairs. The
 * licence counts as present when a line has exactly one '=' and a 24-character value that,
 * uppercased, starts with the first fixed prefix or equals the second fixed string. A missing file
 * or any read error gives false, and CheckLicense only forwards the result.
 */
using System;
using System.IO;

namespace ZALVAREN.ProjectWizzardPW5
{
	/// <summary>
	/// Lizenzprüfung auf Globales Verzeichnis
	/// </summary>
	public class clsLicenseZALVAREN
	{
		public clsLicenseZALVAREN()
		{
		}

		private static bool GotLicense()
		{
			try
			{
                StreamReader READER = new StreamReader(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Zalvaren\ZALVARENDtmLiKe"));
                string vegadtmlike;
                string licenseID;
                while ((vegadtmlike = READER.ReadLine()) != null)
                {
                    string[] nameValue = vegadtmlike.Split(new char[] { '=' });
                    // GetUpperBound(0) == 1 means the split gave exactly two parts, so a value
                    // that itself contains '=' is rejected.
                    if ((nameValue.GetUpperBound(0) == 1) && (nameValue[1].Length == 24))
                    {
                        licenseID = nameValue[1].ToUpper();
                        if (licenseID.StartsWith("XXXX-XXXX-XXXX-") || (licenseID == ("YYYY-YYYY-YYYY-YYYY-YYYY")))
                        {
                            /* we got a licence */
                            return true;
                        }
                    }
                }
                READER.Close();
			}
			catch (Exception) { }
			return false;
		}

		public static bool CheckLicense()
		{
			bool retval = false;
			if (GotLicense())
			{
				retval = true;
			}
			return retval;
		}
    }
}
