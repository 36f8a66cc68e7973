using System.Windows.Controls;
using System.Windows.Input;

namespace ZALVAREN.ProjectWizzardPW6
{
    /// <summary>
    /// Interaction logic for ctrlUiWpfEthernetDevices.xaml: the Ethernet devices a scan found, to be ticked and added
    /// to the project.
    /// </summary>
    public partial class ctrlUiWpfEthernetDevices : UserControl
    {
        /// <summary>
        /// Static like the USB list's: the wizard and its view model reach the list through it.
        /// </summary>
        public static ctrlUiWpfEthernetDevices_VM m_Ethernet_ViewModel;

        public ctrlUiWpfEthernetDevices()
        {
            this.InitializeComponent();

            this.DataContext = m_Ethernet_ViewModel = new ctrlUiWpfEthernetDevices_VM();
        }

        private void txtSearchText_TextChanged(object sender, TextChangedEventArgs e)
        {
            m_Ethernet_ViewModel.SearchText = txtSearchText.Text;
        }

        /// <summary>
        /// As in the USB list, the newly selected row gets ticked; the device refuses the tick without device info.
        /// </summary>
        private void gridData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0 && e.AddedItems[0] is EthernetDevice)
                (e.AddedItems[0] as EthernetDevice).IsChecked = true;
        }

        private void gridData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (gridData.SelectedItem is EthernetDevice)
                ctrlUiWpFWizzard.DevicesÜbernehmenClick();
        }
    }

    public class ctrlUiWpfEthernetDevices_VM : DeviceList_VM<EthernetDevice>
    {
        protected override bool IsChecked(EthernetDevice device) { return device.IsChecked; }
        protected override bool IsVisible(EthernetDevice device) { return device.IsVisible; }
        protected override void SetVisible(EthernetDevice device, bool visible) { device.IsVisible = visible; }
        protected override string[] SearchedTexts(EthernetDevice device)
        {
            return new string[] { device.Name, device.TAG, device.Serialnumber, device.Adresse };
        }
    }
}
