using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Marks a method of the device function library as a DTM function that the device description
    /// may call; the text tells what the function does. Written [DtmFunction] or [DtmFunctionAttribute].
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class DtmFunctionAttribute : Attribute
    {
        private readonly string description;

        public DtmFunctionAttribute()
            : this(String.Empty)
        {
        }

        public DtmFunctionAttribute(string description)
        {
            this.description = description;
        }

        public string Description
        {
            get { return description; }
        }
    }
}
