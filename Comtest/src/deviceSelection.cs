namespace ZALVAREN.Comtest
{
    /// <summary>
    /// One device type revision offered by DeviceSelectionBox: shown by name and bus, told apart by
    /// its VVO and fieldbus communication revisions.
    /// </summary>
    internal class deviceSelection
    {
        public string Name = "";
        public string Bus = "";
        public string VVOcommunicationRevision = "";
        public string HARTCommunicationRevision = "";
        public string PACommunicationRevision = "";
        public string FFCommunicationRevision = "";

        public override string ToString()
        {
            return Name + " (" + Bus + ")";
        }
    }
}
