using System;

namespace ZALVAREN.EddDtmSuite
{
    /// <summary>
    /// Names the DTM functions a DTM function calls, given as an array or as one comma separated
    /// string.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class UsedFunctionsAttribute : Attribute
    {
        private string[] functions;

        public UsedFunctionsAttribute()
            : this(new string[0])
        {
        }

        public UsedFunctionsAttribute(string functions)
            : this(new string[] { functions })
        {
        }

        public UsedFunctionsAttribute(string[] functions)
        {
            Functions = functions;
        }

        public string[] Functions
        {
            get { return functions; }
            // an entry may itself hold several comma separated names
            set { functions = Array.FindAll(Array.ConvertAll(String.Join(",", value).Split(','), name => name.Trim()), name => name.Length > 0); }
        }
    }
}
