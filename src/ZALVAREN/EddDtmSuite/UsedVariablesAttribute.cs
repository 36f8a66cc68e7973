using System;

namespace ZALVAREN.EddDtmSuite
{
    /// <summary>
    /// Names the instance variables a DTM function reads or writes, given as an array or as one
    /// comma separated string.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class UsedVariablesAttribute : Attribute
    {
        private string[] variables;

        public UsedVariablesAttribute()
            : this(new string[0])
        {
        }

        public UsedVariablesAttribute(string variables)
            : this(new string[] { variables })
        {
        }

        public UsedVariablesAttribute(string[] variables)
        {
            Variables = variables;
        }

        public string[] Variables
        {
            get { return variables; }
            // an entry may itself hold several comma separated names
            set { variables = Array.FindAll(Array.ConvertAll(String.Join(",", value).Split(','), name => name.Trim()), name => name.Length > 0); }
        }
    }
}
