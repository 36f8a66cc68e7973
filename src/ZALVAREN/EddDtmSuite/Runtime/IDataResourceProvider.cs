using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Linq;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Type of functions available to get internal data from the environment
    /// </summary>
    public interface IDataResourceProvider
    {
        /// <summary>
        /// Returns the data provided by the environment
        /// </summary>
        /// <returns>the provided data</returns>
        object GetData();
    }
}
