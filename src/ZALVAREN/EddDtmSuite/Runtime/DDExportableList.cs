using System;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Marks a DTM function that builds a selection list as one that may be exported into a
    /// device description.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class DDExportableList : Attribute
    {
    }
}
