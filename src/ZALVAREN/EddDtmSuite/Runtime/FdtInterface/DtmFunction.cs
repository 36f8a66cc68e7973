namespace ZALVAREN.EddDtmSuite.Runtime.FdtInterface
{
    /// <summary>
    /// One entry of the DTM's FDT function list: its id, names, flags and the user interface
    /// (ProgId, ClassId) the frame opens for it. Id stays none until the entry is configured.
    /// </summary>
    public class DtmFunction
    {
        public DtmFunctions.FunctionID Id = DtmFunctions.FunctionID.none;
        public string Name = "";
        public string Label = "";
        public string LabelId = "";
        public string ProgId = "";
        public string ClassId = "";
        public bool Enabled;
        public bool Visible;
        public bool Resizable;
        public bool Printable;
    }
}
