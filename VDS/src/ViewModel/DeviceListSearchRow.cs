using System.Windows.Controls;

namespace ZALVAREN.VDS.ViewModel
{
    /// <summary>One row of the device list search: the column to search, the text and the text choices.</summary>
    public class DeviceListSearchRow
    {
        public ComboBox Condition { get; set; }

        public TextBox Text { get; set; }

        public ComboBox TextSelection { get; set; }

        /// <summary>Column searched last; -1 while none was.</summary>
        public int LastSearchColIndex { get; set; }
    }

    /// <summary>The devices selected in the device list.</summary>
    public class SelectedDevicesViewModel
    {
    }

    /// <summary>The data by which a feature tells that a device belongs to it.</summary>
    public class DeviceIdentificationData
    {
    }
}
