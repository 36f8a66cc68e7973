/*
 * Collection of FunctionArgument entries built on NamedItemList; it adds only a parameterless
 * constructor.
 */
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    public class FunctionArguments : NamedItemList<FunctionArgument>
    {
        public FunctionArguments() : base()
        { }
    }
}
