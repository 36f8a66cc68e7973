using System.Xml.Schema;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Make a call to a library, so inversion of control.
    /// </summary>
    public interface IFunctionCall
    {
        /// <summary>
        /// Function call to implement various methods in the FDT standard (see Specification IEC 62453 parts 1-6)
        /// </summary>
        /// <param name="name">name of the function</param>
        /// <param name="dtmMethodArgument">argument of the function</param>
        /// <param name="defaultReturn">value returned by default</param>
        /// <returns>result of the function</returns>
        object InvokeFunction(string name, object dtmMethodArgument, object defaultReturn);
    }
}
