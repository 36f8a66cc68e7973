using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    /// <summary>
    /// Marks a documentation method as exported under a name, optionally with the function that
    /// is called after its page.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportedMethod : Attribute
    {
        private readonly string name;
        private readonly string postPageFunction;

        public ExportedMethod(string name)
            : this(name, String.Empty)
        {
        }

        public ExportedMethod(string name, string postPageFunction)
        {
            this.name = name;
            this.postPageFunction = postPageFunction;
        }

        public string Name
        {
            get { return name; }
        }

        public string PostPageFunction
        {
            get { return postPageFunction; }
        }
    }
}
