/*
 * Defines a method attribute that holds a combinable set of scope flags, set once by the
 * constructor and read back through Scope.
 */
using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Tells where the implementation of a DTM function is meant to be used.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ImplementationScope : Attribute
    {
        /// <summary>
        /// Each member is a distinct power of two, so scopes combine with bitwise OR; None is zero.
        /// </summary>
        [Flags]
        public enum Types
        {
            None = 0,
            Static = 1,
            Intrinsic = 2,
            Dtm = 4,
            DtmLibrary = 8,
            AdaptDtm = 16,
            ExecuteAction = 32,
            Master = 64,
            Hart = 128,
            PA = 256,
            FF = 512,
            /// <summary>
            /// The OR of every flag above, which equals 1023.
            /// </summary>
            All = Static | Intrinsic | Dtm | DtmLibrary | AdaptDtm | ExecuteAction | Master | Hart | PA | FF
        }

        private readonly Types scope;

        public ImplementationScope(Types scope)
        {
            this.scope = scope;
        }

        public Types Scope
        {
            get { return scope; }
        }
    }
}
