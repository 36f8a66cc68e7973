/*
 * Groups the type-info files of one device family in Items and PulsP2P3Items, together with four
 * exclusion lists; ExcludeItems starts with two device names and the other lists start empty.
 */
using System.Collections.Specialized;

namespace DtmDevicesAdditional
{
  public class DeviceFamily
  {
    public StringCollection ExcludeSerieItems;
    public StringCollection ExcludeFieldbusItems;
    public StringCollection ExcludeFamilyItems;
    public StringCollection ExcludeItems;

    /// <summary>
    /// ChangeChannelName fills and walks only Items.
    /// </summary>
    public DeviceTypeFileCollection Items;
    public DeviceTypeFileCollection PulsP2P3Items;

    public DeviceFamily ()
    {
      Items = new DeviceTypeFileCollection ();
      PulsP2P3Items = new DeviceTypeFileCollection ();

      ExcludeSerieItems = new StringCollection ();
      ExcludeFieldbusItems = new StringCollection ();
      ExcludeFamilyItems = new StringCollection ();
      ExcludeItems = new StringCollection () { "VEGAMET 391 SIL", "VEGAPOINT 24" };
    }
  }
}
