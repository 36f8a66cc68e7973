/*
 * Holds per-file details for a trend file: a date stored as an OLE Automation number, set when the
 * object is created, and a comment whose length is capped on assignment.
 */
using System;
using System.Xml.XPath;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Stores all information about the selected file
	/// </summary>
	public class TrendFileInfo
	{
		public string DateStr;
		public double Date;
        private string comment;
        private int commentLength = 1000;

		public TrendFileInfo()
		{
			Date = DateTime.Now.ToOADate();
			comment = "";
		}

        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                // Longer text is cut rather than rejected: a 1,200-character value keeps only its
                // first 1,000 characters.
                if (value.Length > commentLength) value = value.Substring(0, commentLength);
                comment = value;
            }
        }
    }
}
