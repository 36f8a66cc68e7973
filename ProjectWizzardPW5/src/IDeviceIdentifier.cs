using System;
using System.Collections.ObjectModel;
using System.Xml;
using PWID.Interfaces;

namespace ZALVAREN.ProjectWizzardPW5
{
    /// <summary>
    /// Identifies the devices of a scan response against the frame's catalogue and hands out the identified ones.
    /// </summary>
    public interface IDeviceIdentifier
    {
        void IdentifyDevices(String scanResponse, ReadOnlyCollection<IPACTwareCatalogueNode> catalogue);
        int SolutionCount { get; }
        XmlNode Solution(int i);
    }
}
