using System.Windows.Controls;
using System.Windows.Input;

namespace ZALVAREN.ProjectWizzardPW6
{
    /// <summary>
    /// Interaction logic for ctrlUiWpfBluetoothDevices.xaml: the Bluetooth devices a scan found, to be ticked and added
    /// to the project.
    /// </summary>
    public partial class ctrlUiWpfBluetoothDevices : UserControl
    {
        /// <summary>
        /// Static like the USB list's: the wizard and its view model reach the list through it.
        /// </summary>
        public static ctrlUiWpfBluetoothDevices_VM m_Bluetooth_ViewModel;

        public ctrlUiWpfBluetoothDevices()
        {
            this.InitializeComponent();

            this.DataContext = m_Bluetooth_ViewModel = new ctrlUiWpfBluetoothDevices_VM();
        }

        private void txtSearchText_TextChanged(object sender, TextChangedEventArgs e)
        {
            m_Bluetooth_ViewModel.SearchText = txtSearchText.Text;
        }

        /// <summary>
        /// As in the USB list, the newly selected row gets ticked; the device refuses the tick without device info.
        /// </summary>
        private void gridData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0 && e.AddedItems[0] is BluetoothDevice)
                (e.AddedItems[0] as BluetoothDevice).IsChecked = true;
        }

        private void gridData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (gridData.SelectedItem is BluetoothDevice)
                ctrlUiWpFWizzard.DevicesÜbernehmenClick();
        }
    }

    public class ctrlUiWpfBluetoothDevices_VM : DeviceList_VM<BluetoothDevice>
    {
        protected override bool IsChecked(BluetoothDevice device) { return device.IsChecked; }
        protected override bool IsVisible(BluetoothDevice device) { return device.IsVisible; }
        protected override void SetVisible(BluetoothDevice device, bool visible) { device.IsVisible = visible; }
        protected override string[] SearchedTexts(BluetoothDevice device)
        {
            return new string[] { device.Name, device.TAG, device.Serialnumber, device.Adresse };
        }
    }
}
